<%@ WebHandler Language="C#" CodeBehind="Upload.asmx.cs" Class="PELTAVEX.Web.FileExplorer.FileExplorer.WebServices.Upload" %>
