<%@ WebService Language="C#" CodeBehind="FileService.asmx.cs" Class="PELTAVEX.Web.FileExplorer.FileExplorer.WebServices.FileService" %>
