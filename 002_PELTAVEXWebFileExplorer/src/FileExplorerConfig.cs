/*
 * Loads the explorer's XML settings file and exposes its values. Thumbnail settings, protected
 * paths, editable paths and languages are copied into objects in the constructor. Title, version,
 * language, base path, roles and temp settings are read from or written to the in-memory XML on
 * each access. Setters change only the loaded document, and Save writes it back to the file. The
 * class also renders HTML fragments for the language selector, the protected paths, the system
 * variables and a writability test, using labels from a LanguageDictionary.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Collections.Generic;
using System.Web;
using PELTAVEX.Web.FileExplorer.FileExplorer.Config;
using PELTAVEX.Helpers.Files;

namespace PELTAVEX.Web.FileExplorer
{
    public class FileExplorerConfig
    {

        /// <summary>
        /// In-memory config document; property setters edit it and Save persists it.
        /// </summary>
        private XmlDocument xml;
        private string configPath;
        /// <summary>
        /// Physical path of the application root, used to turn "~/" editable paths into disk paths.
        /// </summary>
        private string basePath;
        /// <summary>
        /// Display names of the available languages, keyed by language code, from the Languages/add
        /// entries.
        /// </summary>
        private  Dictionary<string, string> languages;
        /// <summary>
        /// Labels for the HTML helpers, in the language stored in the file at construction; a later
        /// change to Language does not rebuild it.
        /// </summary>
        private LanguageDictionary lang;


        public FileExplorerConfig(HttpServerUtility server)
        {
            // The config file sits under the FileExplorerPath app setting, for example
            // "~/FileExplorer" gives "~/FileExplorer/Config/config.xml".
            configPath = server.MapPath(ConfigurationManager.AppSettings.Get("FileExplorerPath") + "/Config/config.xml");
            basePath = server.MapPath("~/");
            xml = new XmlDocument();
            // With no resolver, external resources referenced by the file are not fetched while
            // loading.
            xml.XmlResolver = null;
            xml.Load(configPath);

            #region System Config
            ThumbConfig = new ThumConfig();
            ThumbConfig.ThumbPath = getSingleNodeAttribute("//FileExplorer/SystemConfig/Thumb", "path");
            // A missing Thumb node yields "", which makes Convert.ToBoolean and Convert.ToInt16
            // throw FormatException and fails the constructor. Numbers must also fit in a 16-bit
            // integer.
            ThumbConfig.Enabled = Convert.ToBoolean(getSingleNodeAttribute("//FileExplorer/SystemConfig/Thumb", "enabled"));
            ThumbConfig.Width = Convert.ToInt16(getSingleNodeAttribute("//FileExplorer/SystemConfig/Thumb", "width"));
            ThumbConfig.Height = Convert.ToInt16(getSingleNodeAttribute("//FileExplorer/SystemConfig/Thumb", "height"));
            ThumbConfig.JpegQuality = Convert.ToInt16(getSingleNodeAttribute("//FileExplorer/SystemConfig/Thumb", "jpegQuality"));
            ThumbConfig.PngColorDepth = Convert.ToInt16(getSingleNodeAttribute("//FileExplorer/SystemConfig/Thumb", "pngColorDepth"));
            ThumbConfig.PngCompressionLevel = Convert.ToInt16(getSingleNodeAttribute("//FileExplorer/SystemConfig/Thumb", "pngCompressionLevel"));


           
            #endregion

            #region Protected Paths
            ProtectedPaths = new List<ProtectedPath>();
            XmlNode node;
            // Every Path entry must carry all five attributes; a missing one throws
            // NullReferenceException, and a non-boolean flag throws FormatException.
            foreach (object item in xml.SelectNodes("//FileExplorer/ProtectedPaths/Path"))
            {
                node = item as XmlNode;
                ProtectedPath p = new ProtectedPath();
                p.RelativePath = node.Attributes["relativePath"].Value.Trim();
                p.Roles = node.Attributes["overrideRoles"].Value.Trim();
                p.AllowRead = Convert.ToBoolean(node.Attributes["read"].Value);
                p.AllowWrite = Convert.ToBoolean(node.Attributes["write"].Value);
                p.AllowDelete = Convert.ToBoolean(node.Attributes["delete"].Value);
                ProtectedPaths.Add(p);
            }
            #endregion

            languages = new Dictionary<string, string>();
            foreach (object item in xml.SelectNodes("//Languages/add"))
            {
                node = item as XmlNode;
                string code = node.Attributes["key"].Value.Trim();
                string language = node.Attributes["value"].Value.Trim();
                // A duplicate language key makes Dictionary.Add throw ArgumentException, which
                // fails the whole config load.
                languages.Add(code, language);
            }


            #region Editable Paths
            EditablePaths = new List<string>();
            foreach (object item in xml.SelectNodes("//FileExplorer/EditablePaths/Path"))
            {
                node = item as XmlNode;
                // Editable paths are stored untrimmed, unlike protected paths.
                string path = node.Attributes["relativePath"].Value;
                EditablePaths.Add(path);
            }
            #endregion

            // Language here is the value from the file; pages may override it afterwards through
            // the setter.
            lang = new LanguageDictionary(this.Language, server);
        }


        /// <summary>
        /// Each language becomes an option, and the one equal to the current Language is marked
        /// selected.
        /// </summary>
        public string LanguageSelectBox() {
            string selectbox = "<select class='fm-language-select-box'>";
            foreach (KeyValuePair<string, string> keypair in languages) {
                selectbox += string.Format("<option value='{0}' {2}>{1}</option>", keypair.Key, keypair.Value, this.Language == keypair.Key ? "selected='selected'" : "");
            }

            selectbox += "</select>";
            return selectbox;
        }

        public string FileExplorerPath
        {
            get
            {
                return ConfigurationManager.AppSettings.Get("FileExplorerPath");
            }
        }

        /// <summary>
        /// Renders each protected path with an rwx-style mask, so read true, write false, delete
        /// true gives [r-x].
        /// </summary>
        public string GetProtectedPaths()
        {
            string html = "<ul>";
            foreach (ProtectedPath item in ProtectedPaths) {
                html += string.Format("<li><span class='path'>\"{0}\"</span> [{1}{2}{3}]</li>", item.RelativePath, item.AllowRead ? "r" : "-", item.AllowWrite ? "w" : "-", item.AllowDelete ? "x" : "-");
            }
            html += "</ul>";
            return html;
        }

        /// <summary>
        /// Lists the same facts as the diagnosis page plus the .NET runtime version, with labels
        /// and yes/no words looked up in the language dictionary; a missing key shows as an empty
        /// label.
        /// </summary>
        public string GetSystemVariables()
        {
            string html = "<ul>";
            string version = Environment.Version.ToString();
            html += string.Format("<li><label>{1}</label> .Net Framework {0}</li>", version, (lang.Get("DOT_NET_VERSION")));
            html += string.Format("<li><label>{1}</label>{0}</li>", Environment.UserDomainName, (lang.Get("USER_DOMAIN")));
            html += string.Format("<li><label>{1}</label>{0}</li>", Environment.UserName, lang.Get("USER_NAME"));
            html += string.Format("<li><label>{1}</label>{0}</li>", Environment.SystemDirectory, lang.Get("SYSTEM_DIRECTORY"));
            html += string.Format("<li><label>{1}</label>{0}</li>", Environment.OSVersion, lang.Get("OS_VERSION"));
            html += string.Format("<li><label>{1}</label>{0}</li>", Environment.Is64BitProcess ? lang.Get("YES") : lang.Get("NO"), lang.Get("IS_64BIT"));
            html += string.Format("<li><label>{1}</label>{0}</li>", Environment.Is64BitOperatingSystem ? lang.Get("YES") : lang.Get("NO"), lang.Get("IS_64BIT_OS"));
            html += string.Format("<li><label>{1}</label>{0}</li>", Environment.CurrentDirectory, lang.Get("CURRENT_DIRECTORY"));
            html += "</ul>";
            return html;
        }

        /// <summary>
        /// Checks each editable path. If a path is not writable, it tries to grant permissions,
        /// ignoring any error, and checks again. Each path is reported as writable, writable after
        /// the change, or not writable.
        /// </summary>
        public string TestEditablePaths()
        {
            string html = "<ul>";
            foreach (string item in EditablePaths)
            {
                string tpath = item.Replace("~/", basePath).Replace("/", "\\");
                if (FileHelper.CheckSystemPath(tpath))
                {
                    html += string.Format("<li><label>{1}</label>\"{0}\" {2}</li>", item, lang.Get("SUCCESS"), lang.Get("IS_WRITABLE"));
                }
                else {
                    try {
                        FileHelper.SetPermission(tpath, true, true);
                    }
                    catch (Exception)
                    {
                    }
                    if (FileHelper.CheckSystemPath(tpath))
                    {
                        html += string.Format("<li><label>{1}</label>\"{0}\" {2}</li>", item, lang.Get("SUCCESS"), lang.Get("IS_WRITABLE_AFTER"));
                    }
                    else {
                        html += string.Format("<li><label>{1}</label>\"{0}\" {2}</li>", item, lang.Get("FAILED"), lang.Get("IS_NOT_WRITABLE"));
                    }
                }
            }
            html += "</ul>";
            return html;
        }

        /// <summary>
        /// Returns "" when the node is absent, but throws NullReferenceException when the node
        /// exists without the attribute.
        /// </summary>
        private string getSingleNodeAttribute(string xpath, string attrName)
        {
            XmlNode node = xml.SelectSingleNode(xpath);
            if (node != null)
            {
                return node.Attributes[attrName].Value;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Does nothing when the node is absent and throws if the attribute is missing; changes
        /// stay in memory until Save.
        /// </summary>
        private void setSingleNodeAttribute(string xpath, string attrName, string value)
        {
            XmlNode node = xml.SelectSingleNode(xpath);
            if (node != null)
            {
                node.Attributes[attrName].Value = value;
            }
        }

        public string Title
        {
            get { return getSingleNodeAttribute("//FileExplorer", "title"); }
            set { setSingleNodeAttribute("//FileExplorer", "title", value); }
        }

        public string Version
        {
            get { return getSingleNodeAttribute("//FileExplorer", "version"); }
            set { setSingleNodeAttribute("//FileExplorer", "version", value); }
        }

        /// <summary>
        /// language
        /// </summary>
        public string Language
        {
            get { return getSingleNodeAttribute("//FileExplorer", "lang"); }
            set { setSingleNodeAttribute("//FileExplorer", "lang", value); }
        }

        public string BasePath
        {
            get {
                string p = getSingleNodeAttribute("//FileExplorer/SystemConfig/Base", "path");
                // Ensures a trailing slash so callers can replace "~/" or append names: "~/files"
                // becomes "~/files/", and an empty value becomes "/".
                return p.EndsWith("/") ? p : p + "/";
            }
            // The setter stores the value as given, without adding the slash.
            set { setSingleNodeAttribute("//FileExplorer/SystemConfig/Base", "path", value); }
        }

        public string AccessRoles
        {
            get { return getSingleNodeAttribute("//FileExplorer/SystemConfig/Base", "roles"); }
            set { setSingleNodeAttribute("//FileExplorer/SystemConfig/Base", "roles", value); }
        }

        public string TempPath
        {
            get { return getSingleNodeAttribute("//FileExplorer/SystemConfig/Temp", "path"); }
            set { setSingleNodeAttribute("//FileExplorer/SystemConfig/Temp", "path", value); }
        }

        public long TempSecondsToClear
        {
            // Read from the WebServices section, not the Temp node; an empty value throws
            // FormatException.
            get { return Convert.ToInt64(getSingleNodeAttribute("//WebServices/PlupLoadThum", "secondsToClear")); }
            set { setSingleNodeAttribute("//WebServices/PlupLoadThum", "secondsToClear", value.ToString()); }
        }

        public ThumConfig ThumbConfig { get; set; }
        public List<ProtectedPath> ProtectedPaths { get; set; }
        public List<string> EditablePaths { get; set; }

        public void Save()
        {
            // Writes the in-memory document, including any setter changes, back over the config
            // file.
            xml.Save(configPath);
        }
    }
}
