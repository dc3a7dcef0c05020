// 文件管理器页面的脚本：通过 FileService.asmx 的 web 方法列出和操作当前文件夹（hfCurrentPath）
(function () {
    var $ = function (s, el) { return (el || document).querySelector(s); };
    var $$ = function (s, el) { return [].slice.call((el || document).querySelectorAll(s)); };
    var T = function (k) { return fe_text[k] || k; };
    var esc = function (s) { return String(s == null ? '' : s).replace(/[&<>"']/g, function (c) { return '&#' + c.charCodeAt(0) + ';'; }); };
    var hf = $('#hfCurrentPath'), tbPath = $('#tbCurrentPath'), tbSearch = $('#tbSearchKeyword');
    var list = $('#fe-list tbody'), msg = $('#fe-message');
    var items = {};

    $$('[data-text]').forEach(function (el) { el.textContent = T(el.getAttribute('data-text')); });

    function say(text, bad) {
        msg.textContent = (text || '').replace(/<br\s*\/?>/gi, '\n').trim();
        msg.className = bad ? 'fe-bad' : '';
    }

    // POST 到 web 方法，JSON 参数，回答是 {"d": ...}
    function call(method, args, done) {
        var x = new XMLHttpRequest();
        x.open('POST', fe_url + '/WebServices/FileService.asmx/' + method);
        x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
        x.onload = function () {
            var r = null;
            try { r = JSON.parse(x.responseText); } catch (e) { }
            if (x.status != 200 || !r) return say(method + ': ' + ((r && r.Message) || x.status + ' ' + x.statusText), true);
            done(r.d);
        };
        x.onerror = function () { say(method + ': ' + x.statusText, true); };
        x.send(JSON.stringify(args));
    }

    // 修改文件的操作：显示回答的 message，然后刷新列表
    function change(method, args, then) {
        call(method, args, function (r) {
            load(function () { say(r.message, !r.success); });
            if (then) then(r);
        });
    }

    function date(s) {
        var d = new Date(+/-?\d+/.exec(s)[0]), p = function (n) { return (n < 10 ? '0' : '') + n; };
        return d.getFullYear() + '-' + p(d.getMonth() + 1) + '-' + p(d.getDate()) + ' ' + p(d.getHours()) + ':' + p(d.getMinutes());
    }

    function parent(p) { return p == '~/' ? p : p.replace(/[^\/]+\/?$/, ''); }

    function open(path) {
        path = path.trim();
        if (path.indexOf('~/') != 0) path = '~/' + path.replace(/^[~\/]+/, '');
        if (!/\/$/.test(path)) path += '/';
        hf.value = tbPath.value = path;
        history.replaceState(null, '', '?Path=' + encodeURIComponent(path));
        load();
    }

    function row(item, folder) {
        var name = esc(item.Name), path = esc(item.RelativePath), link = folder
            ? '<a href="#" class="fe-open" data-path="' + path + '/">' + name + '</a>'
            : '<a href="' + esc(base_url + item.RelativePath.substr(2)) + '" target="_blank">' + name + '</a>';
        var icon = item.Type == 'image' ? '<img class="fe-thumb" src="' + esc(fe_url + '/Thumbs/' + item.ThumbnailName) + '" alt="" />'
            : '<span class="fe-icon fe-' + (folder ? 'folder' : esc(item.Type)) + '"></span>';
        return '<tr data-name="' + name.toLowerCase() + '"><td><input type="checkbox" class="fe-select" value="' + path + '" /></td><td>' + icon + link +
            '</td><td>' + (folder ? '' : esc(item.SizeString)) + '</td><td>' + date(item.LastModified) + '</td><td>' + (folder ? T('FOLDER') : esc(item.Type)) + '</td></tr>';
    }

    // 列出当前文件夹（GetFolder 已去掉被保护的路径并生成图片的缩略图）
    function load(then) {
        call('GetFolder', { path: hf.value }, function (r) {
            items = {};
            var html = '';
            (r.Folders || []).forEach(function (f) { items[f.RelativePath] = f; f.folder = true; html += row(f, true); });
            (r.Files || []).forEach(function (f) { items[f.RelativePath] = f; html += row(f, false); });
            list.innerHTML = html;
            $('#fe-all').checked = false;
            filter();
            say(r.Error, true);
            if (then) then();
        });
    }

    function filter() {
        var k = tbSearch.value.trim().toLowerCase();
        $$('tr', list).forEach(function (tr) { tr.style.display = tr.getAttribute('data-name').indexOf(k) < 0 ? 'none' : ''; });
    }

    function selected() {
        return $$('.fe-select', list).filter(function (c) { return c.checked && c.closest('tr').style.display != 'none'; }).map(function (c) { return c.value; });
    }

    // 需要选中项的命令：one 只许一项，test 检查每一项
    function need(one, test, text) {
        var s = selected();
        if (!s.length || (one && s.length > 1) || (test && !s.every(function (p) { return test(items[p]); }))) {
            say(T(text || (s.length ? 'SELECT_ONE' : 'SELECT_FIRST')), true);
            return null;
        }
        return s;
    }

    function panel(id, show) { $(id).style.display = show ? 'block' : 'none'; }

    // 属性面板：FileInfomation / DirectoryInformation
    function properties(path) {
        var folder = items[path].folder, p = $(folder ? '#fe-folder-info' : '#fe-file-info');
        call(folder ? 'GetFolderInfo' : 'GetFileInfo', { path: path }, function (r) {
            var set = function (c, v) { var el = $(c, p); if (el) el.textContent = v; };
            $('.fe-name', p).value = r.Name;
            set('.fe-type', folder ? T('FOLDER') : r.Type + ' (' + r.Extension + ')');
            set('.fe-location', parent(path));
            set('.fe-size', r.SizeString);
            set('.fe-space', '(' + r.Size.toLocaleString() + ' ' + T('BYTES') + ')');
            set('.fe-included', r.FileCount + ' ' + T('FILES') + ', ' + r.FolderCount + ' ' + T('FOLDERS'));
            set('.fe-created', date(r.Created));
            set('.fe-modified', date(r.LastModified));
            set('.fe-accessed', date(r.LastAccessed));
            set('.fe-property', r.Attributes);
            $('.fe-perm', p).innerHTML = r.Permission;
            $$('.fe-attr', p).forEach(function (c) { var a = c.getAttribute('data-attr'); c.checked = !!r['I' + a.substr(1)]; });
            p.setAttribute('data-path', path);
            p.setAttribute('data-name', r.Name);
            panel('#fe-file-info', false); panel('#fe-folder-info', false); panel('#' + p.id, true);
        });
    }

    $$('.fe-info').forEach(function (p) {
        $('.fe-save', p).onclick = function () {
            var path = p.getAttribute('data-path'), name = $('.fe-name', p).value.trim(), args = { path: path };
            $$('.fe-attr', p).forEach(function (c) { args[c.getAttribute('data-attr')] = c.checked; });
            change(p.id == 'fe-folder-info' ? 'SetFolderAttributes' : 'SetFileAttributes', args, function (r) {
                if (r.success && name && name != p.getAttribute('data-name')) change('Rename', { path: path, newName: name });
                panel('#' + p.id, false);
            });
        };
    });

    // 复制、移动：MoveFile 面板用 GetFolders 选目标文件夹
    var move = $('#fe-move'), moving = null;
    function browse(path) {
        moving.target = path;
        $('.fe-target', move).textContent = path;
        call('GetFolders', { path: path }, function (r) {
            $('.fe-folders', move).innerHTML = r.map(function (f) {
                return '<li><a href="#" data-path="' + esc(f.RelativePath) + '/">' + esc(f.Name) + '</a></li>';
            }).join('');
        });
    }
    $('.fe-folders', move).onclick = function (e) {
        if (e.target.tagName == 'A') { e.preventDefault(); browse(e.target.getAttribute('data-path')); }
    };
    $('.fe-move-up', move).onclick = function () { browse(parent(moving.target)); };
    $('.fe-save', move).onclick = function () {
        change(moving.cut ? 'Cut' : 'Copy', { paths: moving.paths.join(','), newPath: moving.target });
        panel('#fe-move', false);
    };
    function pick(cut) {
        var s = need(false);
        if (!s) return;
        moving = { paths: s, cut: cut };
        $('h3', move).textContent = T(cut ? 'MOVE' : 'COPY');
        browse(hf.value);
        panel('#fe-move', true);
    }

    var isText = function (i) { return !i.folder && /^(text|xml|html|stylesheet|javascript|php)$/.test(i.Type); };
    var commands = {
        up: function () { open(parent(hf.value)); },
        go: function () { open(tbPath.value); },
        refresh: function () { load(); },
        newFolder: function () {
            var name = prompt(T('NEW_FOLDER'), '');
            if (name) change('NewFolder', { path: hf.value, name: name });
        },
        newFile: function () {
            var name = prompt(T('NEW_FILE'), '.txt');
            if (name) change('NewFile', { path: hf.value, name: name });
        },
        upload: function () { window.open(fe_url + '/FileUploader.aspx?path=' + encodeURIComponent(hf.value)); },
        edit: function () {
            var s = need(true, isText, 'SELECT_TEXT');
            if (s) window.open(fe_url + '/TextEditor.aspx?Path=' + encodeURIComponent(s[0]));
        },
        rename: function () {
            var s = need(true), name = s && prompt(T('RENAME'), items[s[0]].Name);
            if (name) change('Rename', { path: s[0], newName: name });
        },
        remove: function () {
            var s = need(false);
            if (s && confirm(T('CONFIRM_DELETE') + '\n' + s.join('\n'))) change('Delete', { paths: s.join(','), recursive: true });
        },
        copy: function () { pick(false); },
        move: function () { pick(true); },
        compress: function () {
            var s = need(false), name = s && prompt(T('ZIP_NAME'), (s.length == 1 ? items[s[0]].Name : 'archive') + '.zip');
            if (name) change('Compress', { paths: s.join(','), dest: hf.value, zipName: /\.zip$/i.test(name) ? name : name + '.zip' });
        },
        extract: function () {
            var s = need(true, function (i) { return i.Type == 'zip'; }, 'SELECT_ZIP');
            if (s) change('Extract', { path: s[0], dest: hf.value, overwrite: true });
        },
        download: function () {
            var s = need(false);
            if (s) call('DownloadFiles', { paths: s.join(',') }, function (r) {
                if (r.success) location.href = r.message; else say(r.message, true);
            });
        },
        properties: function () {
            var s = need(true);
            if (s) properties(s[0]);
        }
    };

    $('#form1').addEventListener('submit', function (e) { e.preventDefault(); });
    $$('[data-cmd]').forEach(function (b) { b.onclick = commands[b.getAttribute('data-cmd')]; });
    $$('.fe-close').forEach(function (b) { b.onclick = function () { b.closest('.fe-panel').style.display = 'none'; }; });
    tbPath.onkeydown = function (e) { if (e.key == 'Enter') commands.go(); };
    tbSearch.oninput = filter;
    $('#fe-all').onclick = function () { var on = this.checked; $$('.fe-select', list).forEach(function (c) { c.checked = on; }); };
    list.onclick = function (e) {
        if (e.target.classList.contains('fe-open')) { e.preventDefault(); open(e.target.getAttribute('data-path')); }
    };
    $('.fm-language-select-box').onchange = function () {
        location.href = '?lang=' + this.value + '&Path=' + encodeURIComponent(hf.value);
    };

    tbPath.value = hf.value;
    load();
})();
