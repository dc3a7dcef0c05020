<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ContentList.ascx.cs" Inherits="PELTAVEX.Web.FileExplorer.FileExplorer.UserControls.ContentList" %>
<table class="fe-content-list">
    <tbody><asp:Literal ID="ltrListItem" runat="server" /></tbody>
</table>
