<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="DirectoryInformation.ascx.cs" Inherits="PELTAVEX.Web.FileExplorer.FileExplorer.UserControls.DirectoryInformation" %>
<%-- 文件夹属性面板：由页面脚本用 GetFolderInfo 填写，SetFolderAttributes 保存 --%>
<div id="fe-folder-info" class="fe-panel fe-info">
    <h3 data-text="PROPERTIES"></h3>
    <table>
        <tr><th data-text="NAME"></th><td><asp:TextBox ID="tbName" runat="server" CssClass="fe-name" /></td></tr>
        <tr><th data-text="TYPE"></th><td><asp:Label ID="lbType" runat="server" CssClass="fe-type" /></td></tr>
        <tr><th data-text="LOCATION"></th><td><asp:Label ID="lbLocation" runat="server" CssClass="fe-location" /></td></tr>
        <tr><th data-text="SIZE"></th><td><asp:Label ID="lbSize" runat="server" CssClass="fe-size" /> <asp:Label ID="lbSpace" runat="server" CssClass="fe-space" /></td></tr>
        <tr><th data-text="CONTENTS"></th><td><asp:Label ID="lbIncluded" runat="server" CssClass="fe-included" /></td></tr>
        <tr><th data-text="CREATED"></th><td><asp:Label ID="lbCreated" runat="server" CssClass="fe-created" /></td></tr>
        <tr><th data-text="MODIFIED"></th><td><span class="fe-modified"></span></td></tr>
        <tr><th data-text="ACCESSED"></th><td><span class="fe-accessed"></span></td></tr>
        <tr><th data-text="ATTRIBUTES"></th><td><asp:Label ID="lbProperty" runat="server" CssClass="fe-property" />
            <div class="fe-attrs">
                <label><input type="checkbox" class="fe-attr" data-attr="isReadOnly" /><span data-text="READ_ONLY"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="isHidden" /><span data-text="HIDDEN"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="isSystem" /><span data-text="SYSTEM"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="isArchive" /><span data-text="ARCHIVE"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="isWritable" /><span data-text="WRITABLE"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="isBrowsable" /><span data-text="BROWSABLE"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="recursive" /><span data-text="RECURSIVE"></span></label>
            </div></td></tr>
        <tr><th data-text="PERMISSIONS"></th><td class="fe-perm"></td></tr>
    </table>
    <button type="button" class="fe-save" data-text="SAVE"></button> <button type="button" class="fe-close" data-text="CLOSE"></button>
</div>
