<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MoveFile.ascx.cs" Inherits="PELTAVEX.Web.FileExplorer.FileExplorer.UserControls.MoveFile" %>
<%-- 复制、移动的目标文件夹选择面板：由页面脚本用 GetFolders 列出文件夹 --%>
<div id="fe-move" class="fe-panel">
    <h3></h3>
    <p><button type="button" class="fe-move-up" data-text="UP"></button> <span data-text="TARGET"></span> <b class="fe-target"></b></p>
    <ul class="fe-folders"></ul>
    <button type="button" class="fe-save" data-text="OK"></button> <button type="button" class="fe-close" data-text="CLOSE"></button>
</div>
