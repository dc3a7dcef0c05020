<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="FileInfomation.ascx.cs" Inherits="PELTAVEX.Web.FileExplorer.FileExplorer.UserControls.FileInfomation" %>
<%-- 文件属性面板：由页面脚本用 GetFileInfo 填写，SetFileAttributes 保存 --%>
<div id="fe-file-info" class="fe-panel fe-info">
    <h3 data-text="PROPERTIES"></h3>
    <table>
        <tr><th data-text="NAME"></th><td><asp:TextBox ID="tbName" runat="server" CssClass="fe-name" /></td></tr>
        <tr><th data-text="TYPE"></th><td><span class="fe-type"></span></td></tr>
        <tr><th data-text="LOCATION"></th><td><span class="fe-location"></span></td></tr>
        <tr><th data-text="SIZE"></th><td><span class="fe-size"></span> <span class="fe-space"></span></td></tr>
        <tr><th data-text="CREATED"></th><td><span class="fe-created"></span></td></tr>
        <tr><th data-text="MODIFIED"></th><td><span class="fe-modified"></span></td></tr>
        <tr><th data-text="ACCESSED"></th><td><span class="fe-accessed"></span></td></tr>
        <tr><th data-text="ATTRIBUTES"></th><td><span class="fe-property"></span>
            <div class="fe-attrs">
                <label><input type="checkbox" class="fe-attr" data-attr="isReadOnly" /><span data-text="READ_ONLY"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="isHidden" /><span data-text="HIDDEN"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="isSystem" /><span data-text="SYSTEM"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="isArchive" /><span data-text="ARCHIVE"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="isWritable" /><span data-text="WRITABLE"></span></label>
                <label><input type="checkbox" class="fe-attr" data-attr="isBrowsable" /><span data-text="BROWSABLE"></span></label>
            </div></td></tr>
        <tr><th data-text="PERMISSIONS"></th><td class="fe-perm"></td></tr>
    </table>
    <button type="button" class="fe-save" data-text="SAVE"></button> <button type="button" class="fe-close" data-text="CLOSE"></button>
</div>
