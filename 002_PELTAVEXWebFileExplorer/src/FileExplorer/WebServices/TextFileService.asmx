<%@ WebService Language="C#" CodeBehind="TextFileService.cs" Class="PELTAVEX.Web.FileExplorer.FileExplorer.WebServices.TextFileService" %>
