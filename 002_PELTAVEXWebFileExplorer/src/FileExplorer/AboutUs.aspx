<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AboutUs.aspx.cs" Inherits="PELTAVEX.Web.FileExplorer.FileExplorer.AboutUs" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title><%= config.Title %></title>
</head>
<body>
    <form id="form1" runat="server">
        <h1><%= config.Title %></h1>
        <p><%= lang.Get("APP_TITLE") %> <%= config.Version %></p>
    </form>
</body>
</html>
