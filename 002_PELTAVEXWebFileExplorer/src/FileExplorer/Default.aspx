<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="PELTAVEX.Web.FileExplorer.FileExplorer.Default" %>
<%@ Register TagPrefix="fe" TagName="DirectoryInformation" Src="UserControls/DirectoryInformation.ascx" %>
<%@ Register TagPrefix="fe" TagName="FileInfomation" Src="UserControls/FileInfomation.ascx" %>
<%@ Register TagPrefix="fe" TagName="MoveFile" Src="UserControls/MoveFile.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
    <link rel="stylesheet" href="explorer.css" />
</head>
<body>
    <form id="form1" runat="server">
        <div class="fe-head">
            <h1><%= lang.Get("APP_TITLE") %></h1>
            <asp:Literal ID="ltrLanguage" runat="server" />
            <span class="fe-about"><asp:Label ID="lbAboutTitle" runat="server" /> <asp:Label ID="lbVersion" runat="server" />
                <a href="AboutUs.aspx"><%= lang.Get("ABOUT") %></a> <a href="ConfigSystem.aspx"><%= lang.Get("CONFIG") %></a></span>
        </div>
        <div class="fe-bar">
            <button type="button" data-cmd="up"><%= lang.Get("UP") %></button>
            <asp:TextBox ID="tbCurrentPath" runat="server" CssClass="fe-path" />
            <button type="button" data-cmd="go"><%= lang.Get("GO") %></button>
            <button type="button" data-cmd="refresh"><%= lang.Get("REFRESH") %></button>
            <asp:TextBox ID="tbSearchKeyword" runat="server" placeholder="…" />
            <asp:HiddenField ID="hfCurrentPath" runat="server" />
        </div>
        <div class="fe-bar">
            <button type="button" data-cmd="newFolder"><%= lang.Get("NEW_FOLDER") %></button>
            <button type="button" data-cmd="newFile"><%= lang.Get("NEW_FILE") %></button>
            <button type="button" data-cmd="upload"><%= lang.Get("UPLOAD") %></button>
            <button type="button" data-cmd="edit"><%= lang.Get("EDIT") %></button>
            <button type="button" data-cmd="rename"><%= lang.Get("RENAME") %></button>
            <button type="button" data-cmd="remove"><%= lang.Get("DELETE") %></button>
            <button type="button" data-cmd="copy"><%= lang.Get("COPY") %></button>
            <button type="button" data-cmd="move"><%= lang.Get("MOVE") %></button>
            <button type="button" data-cmd="compress"><%= lang.Get("COMPRESS") %></button>
            <button type="button" data-cmd="extract"><%= lang.Get("EXTRACT") %></button>
            <button type="button" data-cmd="download"><%= lang.Get("DOWNLOAD") %></button>
            <button type="button" data-cmd="properties"><%= lang.Get("PROPERTIES") %></button>
        </div>
        <div id="fe-message"></div>
        <table id="fe-list">
            <thead><tr><th><input type="checkbox" id="fe-all" /></th><th><%= lang.Get("NAME") %></th><th><%= lang.Get("SIZE") %></th><th><%= lang.Get("MODIFIED") %></th><th><%= lang.Get("TYPE") %></th></tr></thead>
            <tbody></tbody>
        </table>
        <fe:DirectoryInformation ID="ucDirectoryInformation" runat="server" />
        <fe:FileInfomation ID="ucFileInfomation" runat="server" />
        <fe:MoveFile ID="ucMoveFile" runat="server" />
    </form>
    <script>
        <asp:Literal ID="litScript" runat="server" />
        var fe_text = {<% foreach (string key in "FOLDER FILES FOLDERS BYTES COPY MOVE NEW_FOLDER NEW_FILE RENAME CONFIRM_DELETE ZIP_NAME SELECT_FIRST SELECT_ONE SELECT_ZIP SELECT_TEXT PROPERTIES NAME TYPE LOCATION SIZE CONTENTS CREATED MODIFIED ACCESSED ATTRIBUTES READ_ONLY HIDDEN SYSTEM ARCHIVE WRITABLE BROWSABLE RECURSIVE PERMISSIONS SAVE CLOSE UP TARGET OK".Split(' ')) { %>
            "<%= key %>": "<%= HttpUtility.JavaScriptStringEncode(lang.Get(key)) %>",<% } %>
        };
    </script>
    <script src="explorer.js"></script>
</body>
</html>
