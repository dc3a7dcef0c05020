<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TextEditor.aspx.cs" Inherits="PELTAVEX.Web.FileExplorer.FileExplorer.TextEditor" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title><%= lang.Get("EDITOR_TITLE") %></title>
    <script type="text/javascript"><asp:Literal ID="litScript" runat="server" /></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="pnlNoFile" runat="server" Visible="false"><p><%= lang.Get("FILE_NOT_FOUND") %></p></asp:Panel>
        <asp:Panel ID="pnlEditor" runat="server">
            <asp:TextBox ID="tbEditor" runat="server" TextMode="MultiLine" EnableViewState="false" Rows="30" style="width:100%" />
            <button type="button" id="save"><%= lang.Get("SAVE") %></button>
            <span id="message"></span>
        </asp:Panel>
    </form>
    <script type="text/javascript">
        // Mono 的多行 TextBox 在文本前多写了 HtmlTextWriter 的缩进（在 pnlEditor 里是一个 Tab），载入时去掉
        var editor = document.getElementById("tbEditor");
        if (editor) editor.value = editor.value.replace(/^\t/, "");
        // 保存：内容用 escape() 编码后提交给 TextFileService.SaveFile，显示返回的 message
        if (editor) document.getElementById("save").onclick = function () {
            var xhr = new XMLHttpRequest();
            xhr.open("POST", "WebServices/TextFileService.asmx/SaveFile");
            xhr.setRequestHeader("Content-Type", "application/json; charset=utf-8");
            xhr.onload = function () {
                var r;
                try { r = JSON.parse(xhr.responseText).d; } catch (e) { r = { message: xhr.status + " " + xhr.statusText }; }
                document.getElementById("message").textContent = r.message;
            };
            xhr.send(JSON.stringify({ path: file_path, content: escape(editor.value) }));
        };
    </script>
</body>
</html>
