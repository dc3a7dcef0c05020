<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ConfigSystem.aspx.cs" Inherits="PELTAVEX.Web.FileExplorer.FileExplorer.ConfigSystem" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title><%= config.Title %></title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>System</h2>
        <asp:Literal ID="litSystemVariables" runat="server" />
        <h2>Editable paths</h2>
        <asp:Literal ID="litEditablePathTest" runat="server" />
        <h2>Protected paths</h2>
        <asp:Literal ID="litProtectedPaths" runat="server" />
    </form>
</body>
</html>
