<%@ Control Language="C#" AutoEventWireup="true" Inherits="Obtelix.Web.Control.ObtelixCrtlDateTime" %>
<table cellspacing="0" cellpadding="0" style="width:<%= Width %>px;"><tr>
<td class="ObtelixTextBox_Caption" width="<%= CaptionWidth %>"><%= HttpUtility.HtmlEncode(Caption) %></td>
<td class="ObtelixTextBox_Value" width="<%= Width - CaptionWidth %>"><input type="<%= IsList ? "datetime-local" : "text" %>" id="<%= ClientID %>" name="<%= UniqueID %>" style="width:<%= TxtWidth %>px;" /><% if (Required) { %><font class="Star" >*</font><% } %></td>
</tr></table>
