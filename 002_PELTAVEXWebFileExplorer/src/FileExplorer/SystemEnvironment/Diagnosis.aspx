<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Diagnosis.aspx.cs" Inherits="PELTAVEX.Web.FileExplorer.FileExplorer.SystemEnvironment.Diagnosis" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Diagnosis</title>
</head>
<body>
    <form id="form1" runat="server">
        <%= GetSystemVariables() %>
    </form>
</body>
</html>
