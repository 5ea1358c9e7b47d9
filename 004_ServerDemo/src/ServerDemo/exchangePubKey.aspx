<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="exchangePubKey.aspx.cs" Inherits="ServerDemo.exchangePubKey" %>
<html>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnExchangeDes" runat="server" OnClick="Exchange1" />
        <asp:Button ID="btnExchangeRsa" runat="server" OnClick="Exchange2" />
        <asp:Label ID="LabelSendCount" runat="server" />
        <asp:TextBox ID="TextSendCount" runat="server" />
        <asp:Label ID="LabelSend" runat="server" />
        <asp:TextBox ID="TextSend" runat="server" TextMode="MultiLine" />
        <asp:Button ID="btnMulSend" runat="server" OnClick="MulSend" />
    </form>
</body>
</html>
