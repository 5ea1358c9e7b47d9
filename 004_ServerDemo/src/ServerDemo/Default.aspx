<%@ Page Language="C#" AutoEventWireup="true" Inherits="ServerDemo._Default" %>
<html>
<body>
    <form id="form1" runat="server">
        <asp:RadioButton ID="radioLogin" runat="server" GroupName="Device" AutoPostBack="true" OnCheckedChanged="radioLogin_CheckedChanged" />
        <asp:Label ID="Label3" runat="server" />
        <asp:RadioButton ID="radioLogout" runat="server" GroupName="Device" AutoPostBack="true" OnCheckedChanged="radioLogout_CheckedChanged" />
        <asp:Label ID="Label4" runat="server" />
        <asp:TextBox ID="TextBox3" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:RadioButtonList ID="rdlEn" runat="server" />
        <asp:TextBox ID="TextBox1" runat="server" TextMode="MultiLine" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="TextBox2" runat="server" TextMode="MultiLine" />
        <asp:Button ID="Button1" runat="server" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" OnClick="Button2_Click" />
    </form>
</body>
</html>
