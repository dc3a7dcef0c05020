<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FileUploader.aspx.cs" Inherits="PELTAVEX.Web.FileExplorer.FileExplorer.FileUploader" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title><%= lang.Get("UPLOAD_TITLE") %></title>
    <script type="text/javascript" src="node_modules/plupload/js/plupload.full.min.js"></script>
    <script type="text/javascript"><asp:Literal ID="litScript" runat="server" /></script>
</head>
<body>
    <form id="form1" runat="server">
        <button type="button" id="browse"><%= lang.Get("UPLOAD_BROWSE") %></button>
        <button type="button" id="start"><%= lang.Get("UPLOAD_START") %></button>
        <ul id="files"></ul>
    </form>
    <script type="text/javascript">
        // 每个文件一行：名称、大小、进度，以及每个分块返回的 JSON 结果或错误
        function row(file, text) {
            var li = document.getElementById(file.id);
            if (!li) {
                li = document.createElement("li");
                li.id = file.id;
                li.innerHTML = "<span></span> (" + plupload.formatSize(file.size) + ") <b></b> <i></i>";
                li.firstChild.textContent = file.name;
                document.getElementById("files").appendChild(li);
            }
            li.getElementsByTagName("b")[0].textContent = file.percent + "%";
            if (text) li.getElementsByTagName("i")[0].textContent = text;
        }
        // 解析每个分块（及整个文件）的 JSON 回答；出错时该文件失败，队列继续
        function answer(up, file, info) {
            var r;
            try { r = JSON.parse(info.response); } catch (e) { r = { error: { message: info.response } }; }
            row(file, (r.error ? r.error.message : r.result) + (info.total ? " (" + info.offset + "/" + info.total + ")" : ""));
            if (!r.error) return;
            if (info.total && info.offset < info.total) up.trigger("Error", { code: plupload.HTTP_ERROR, message: r.error.message, file: file });
            else file.status = plupload.FAILED;
        }
        var uploader = new plupload.Uploader({
            browse_button: "browse", url: url, chunk_size: "1mb",
            filters: { mime_types: filters, max_file_size: max_file_size },
            init: {
                FilesAdded: function (up, files) { plupload.each(files, function (f) { row(f); }); },
                UploadProgress: function (up, file) { row(file); },
                ChunkUploaded: answer,
                FileUploaded: answer,
                Error: function (up, err) { if (err.file) row(err.file, err.message + (err.response ? " " + err.response : "")); }
            }
        });
        uploader.init();
        document.getElementById("start").onclick = function () { uploader.start(); };
    </script>
</body>
</html>
