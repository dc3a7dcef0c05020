/*
 * Reads and edits an ASP.NET-style configuration XML document held in memory. It covers connection
 * strings, app settings, compilation, SMTP mail, authentication, custom errors, and the
 * membership, profile and role manager provider lists. Section accessors find their node by
 * walking down from the configuration root through GetElement, and properties read or write
 * attributes through GetAttribute. While AutoAddNode is true, both methods create any missing
 * element or attribute on the way, so even a property read can add empty nodes to the document.
 * The list sections share one pattern: a name query over the add or error children, a lookup by
 * XPath predicate, and Add, Set and Remove methods that check for duplicates or missing entries
 * and throw ArgumentException. Changes stay in the XmlDocument until Save writes it out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PELTAVEX.Helpers.Files
{
    /// <summary>
    /// 配置文件帮助类
    /// </summary>
    public class WebConfiglHelper
    {
        /// <summary>
        /// Default providerName used by AddConnectionString when the caller passes none.
        /// </summary>
        private const string DefProviderName = "System.Data.SqlClient";
        /// <summary>
        /// Serves two roles: the XPath step separator in GetCustomErrors, and the default
        /// applicationName "/" in the three Add...Provider methods.
        /// </summary>
        private const string curr = "/";
        /// <summary>
        /// XPath prefix for attributes; joined with a name such as "name", it selects that
        /// attribute of the context element in the Set... methods below.
        /// </summary>
        private const string attr = "@";
        /// <summary>
        /// Name of the root element. GetConfigurationNode looks for it directly under the document,
        /// so every section path starts here.
        /// </summary>
        private const string configNode = "configuration";

        /// <summary>
        /// 节点 system.web
        /// </summary>
        private const string sysWebNode = "system.web";
        /// <summary>
        /// providers
        /// </summary>
        private const string providersNode = "providers";
        /// <summary>
        /// add
        /// </summary>
        private const string addNode = "add";
        /// <summary>
        /// name
        /// </summary>
        private const string nameAttr = "name";
        /// <summary>
        /// connectionString
        /// </summary>
        private const string connStrAttr = "connectionString";
        /// <summary>
        /// providerName
        /// </summary>
        private const string providerNameAttr = "providerName";
        private const string keyAttr = "key";
        private const string valueAttr = "value";
        private const string typeAttr = "type";
        private const string connStrNameAttr = "connectionStringName";
        private const string appNameAttr = "applicationName";
        /// <summary>
        /// Shared exception message for every argument that is rejected because it is null or
        /// empty.
        /// </summary>
        private const string errStringNotEmptyOrNULL = "不能为空或NULL!";
        #region system.net

        private const string systemNetNode = "system.net";
        private const string httpRuntimeNode = "httpRuntime";
        private const string enableAttr = "enable";

        #endregion

        private const string connNode = "connectionStrings";

        private const string appSetsNode = "appSettings";

        private const string compNode = "compilation";
        private const string tarFrameworkAttr = "targetFramework";
        private const string debugAttr = "debug";

        /// <summary>
        /// mailSettings
        /// </summary>
        private const string mailSettingsNode = "mailSettings";
        /// <summary>
        /// smtp
        /// </summary>
        private const string smtpNode = "smtp";
        private const string fromAttr = "from";
        /// <summary>
        /// network
        /// </summary>
        private const string networkNode = "network";
        /// <summary>
        /// defaultCredentials
        /// </summary>
        private const string defaultCredentialsAttr = "defaultCredentials";
        private const string hostAttr = "host";
        private const string portAttr = "port";
        private const string userNameAttr = "userName";
        private const string passwordAttr = "password";

        /// <summary>
        /// authentication
        /// </summary>
        private const string authNode = "authentication";
        private const string authModeAttr = "mode";
        /// <summary>
        /// forms
        /// </summary>
        private const string formsNode = "forms";
        private const string loginUrlAttr = "loginUrl";
        private const string customErrorsNode = "customErrors";
        private const string defaultRedirectAttr = "defaultRedirect";
        private const string modeAttr = "mode";
        private const string errorNode = "error";
        private const string statusCodeAttr = "statusCode";
        private const string redirectAttr = "redirect";
        #region membership

        private const string membershipNode = "membership";
        private const string defaultProviderAttr = "defaultProvider";
        private const string userIsOnlineTimeWindowAttr = "userIsOnlineTimeWindow";
        /// <summary>
        /// Default type for AddMembershipProvider; the profile and role manager sections have their
        /// own defaults below.
        /// </summary>
        private const string mbsp_defProviderType = "System.Web.Security.SqlMembershipProvider";
        #endregion

        #region profile

        private const string profileNode = "profile";
        private const string enabledAttr = "enabled";
        private const string p_defProviderType = "System.Web.Profile.SqlProfileProvider";

        #endregion

        #region roleManager

        private const string roleManagerNode = "roleManager";
        private const string rm_defProviderType = "System.Web.Security.SqlRoleProvider";

        #endregion

        /// <summary>
        /// 配置文档对象
        /// </summary>
        private XmlDocument doc;

        /// <summary>
        /// True by default, so lookups create missing elements and attributes unless a caller turns
        /// this off.
        /// </summary>
        private bool autoAddNode = true;

        /// <summary>
        /// 自动添加不存在的节点或属性
        /// </summary>
        public bool AutoAddNode
        {
            // The flag is read on every GetElement and GetAttribute call, so changing it affects
            // all later lookups, including those made inside property getters.
            get { return autoAddNode; }
            set { autoAddNode = value; }
        }

        #region 构造函数

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public WebConfiglHelper(XmlDocument xmlDoc)
        {
            // The helper keeps the caller's instance, not a copy, so edits made here show in the
            // caller's document and the other way round; nothing reaches disk until Save.
            this.doc = xmlDoc;
        }

        /// <summary>
        /// 指定配置文件的构造函数
        /// </summary>
        public WebConfiglHelper(string filename)
        {
            // Load parses the whole file at once. The file name is not kept, so Save needs a path,
            // which may be the same file.
            this.doc = new XmlDocument();
            this.doc.Load(filename);
        }

        #endregion

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="filename"></param>
        public void Save(string filename)
        {
            // Writes the in-memory document as it stands, including any empty elements and
            // attributes that lookups created while AutoAddNode was true.
            doc.Save(filename);
        }

        /// <summary>
        /// 获取某配置节下的节点
        /// </summary>
        /// <param name="nodeName">获取的节点名</param>
        /// <param name="parentNode">父级节点</param>
        public XmlNode GetElement(string nodeName, XmlNode parentNode)
        {
            if (string.IsNullOrEmpty(nodeName)) throw new ArgumentException(errStringNotEmptyOrNULL, "nodeName");
            if (parentNode == null) throw new ArgumentNullException("parentNode");

            // nodeName is evaluated as an XPath expression relative to parentNode, so a plain name
            // such as "system.web" matches the first child element with that name.
            XmlNode node = parentNode.SelectSingleNode(nodeName);

            // When nothing matches and AutoAddNode is on, an empty element is created and appended
            // as the last child, so the next call finds it; with AutoAddNode off, null goes back
            // to the caller.
            if (node == null && autoAddNode)
            {
                node = doc.CreateElement(nodeName);
                parentNode.AppendChild(node);
            }

            return node;
        }

        /// <summary>
        /// 获取指定节点下的属性
        /// </summary>
        /// <param name="attrName">属性名称</param>
        /// <param name="elementNode">所述属性的所属节点</param>
        public XmlAttribute GetAttribute(string attrName, XmlNode elementNode)
        {
            if (string.IsNullOrEmpty(attrName)) throw new ArgumentException(errStringNotEmptyOrNULL, "attrName");
            if (elementNode == null) throw new ArgumentNullException("elementNode");

            // "@" plus a name such as "debug" selects the attribute by XPath; SelectSingleNode
            // returns an XmlNode, hence the cast.
            XmlAttribute attr = elementNode.SelectSingleNode("@" + attrName) as XmlAttribute;

            // A created attribute starts with an empty value, so a getter reading it sees ""
            // rather than null; for example, TargetFramework on a file without that attribute
            // reads as "".
            if (attr == null && autoAddNode)
            {
                attr = doc.CreateAttribute(attrName);
                elementNode.Attributes.Append(attr);
            }

            return attr;
        }

        /// <summary>
        /// 获取指定节点下的属性的值
        /// </summary>
        /// <param name="attrName">属性名称</param>
        /// <param name="elementNode">所述属性的所属节点</param>
        public string GetAttributeValue(string attrName, XmlNode elementNode)
        {
            // Goes through GetAttribute, so reading a missing attribute adds it to the element,
            // empty, while AutoAddNode is on.
            return GetAttribute(attrName, elementNode).Value;
        }

        /// <summary>
        /// 设置节点属性的值
        /// </summary>
        /// <param name="attrName">属性名称</param>
        /// <param name="attrValue">值</param>
        /// <param name="elementNode">所述属性的所属节点</param>
        public XmlAttribute SetAttributeValue(string attrName, string attrValue, XmlNode elementNode)
        {
            // Finds or creates the attribute first, then overwrites its value. The attribute is
            // returned so a caller can keep working on it.
            XmlAttribute attr = GetAttribute(attrName, elementNode);

            attr.Value = attrValue;

            return attr;
        }

        /// <summary>
        /// 获取配置文档对象
        /// </summary>
        public XmlDocument GetDocument() { return doc; }
        /// <summary>
        /// 获取 configuration 节点
        /// </summary>
        public XmlNode GetConfigurationNode()
        {
            // The XmlDocument itself is the parent here, so configuration is looked for as the
            // document's root element.
            return GetElement(configNode, doc);
        }

        #region system.web

        /// <summary>
        /// 获取 system.web 节点
        /// </summary>
        public XmlNode GetSystemWebNode()
        {
            // Each call walks again from the root; apart from the connectionStrings node, no
            // section node is cached.
            return GetElement(sysWebNode, GetConfigurationNode());
        }

        /// <summary>
        /// 获取 system.net 节点
        /// </summary>
        public XmlNode GetSystemNetNode()
        {
            return GetElement(systemNetNode, GetConfigurationNode());
        }

        #region httpRuntime

        /// <summary>
        /// 获取 httpRuntime 节点
        /// </summary>
        public XmlNode GetHttpRuntimeNode()
        {
            // httpRuntime is looked up under system.web, not under system.net.
            return GetElement(httpRuntimeNode, GetSystemWebNode());
        }

        /// <summary>
        /// 表示当前应用程序是否脱机。
        /// </summary>
        public bool OffLine
        {
            get
            {
                bool flag;
                // This reads and writes the enable attribute of httpRuntime, which is the opposite
                // of offline. When the attribute is missing or not parseable, the application is
                // enabled, so the property reads as false.
                return bool.TryParse(GetAttributeValue(enableAttr, GetHttpRuntimeNode()), out flag) && !flag;
            }
            // Writes the inverse of value as the enable attribute. bool.ToString gives "True" or
            // "False" with a capital letter, while the other bool setters lowercase. Example:
            // OffLine = true writes enable="False", which the getter parses as false and then
            // negates, giving true.
            set { SetAttributeValue(enableAttr, (!value).ToString(), this.GetHttpRuntimeNode()); }
        }

        #endregion

        #endregion

        #region connectionStrings
        /// <summary>
        /// 数据库设置节点
        /// </summary>
        private XmlNode connectionStringsNode;

        /// <summary>
        /// 获取 connectionStrings 节点
        /// </summary>
        public XmlNode GetConnectionStringsNode()
        {
            // The node is looked up once and kept in connectionStringsNode, and later calls reuse
            // it without searching again. If the lookup gave null (AutoAddNode off and no
            // section), null is stored and the next call searches again.
            if (connectionStringsNode == null)
            {
                connectionStringsNode = GetElement(connNode, this.GetConfigurationNode());
            }
            return connectionStringsNode;
        }

        /// <summary>
        /// 获取所有已存在的连接字符串名称
        /// </summary>
        public IEnumerable<string> GetConnectionStrings()
        {
            // This is a deferred LINQ query, so each enumeration re-reads the add children and
            // takes, for each one, the value of its attribute called name. Add and Set use it to
            // test for duplicates.
            return from d in GetConnectionStringsNode().SelectNodes(addNode).Cast<XmlNode>()
                   select d.Attributes.Cast<XmlAttribute>().First(a => a.Name == nameAttr).Value;
        }

        /// <summary>
        /// 获取指定名称的连接字符串节点
        /// </summary>
        public XmlNode GetConnectionStringNode(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException(errStringNotEmptyOrNULL, nameAttr);

            // Builds a predicate such as add[@name="Main"]. SelectSingleNode returns the first
            // matching entry, or null when none matches.
            XmlNode node = GetConnectionStringsNode().SelectSingleNode(addNode + "[@" + nameAttr + "=\"" + name + "\"]");

            return node;
        }

        /// <summary>
        /// 添加一个连接字符串
        /// </summary>
        public void AddConnectionString(string name, string connStr, string providerName = DefProviderName)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException(errStringNotEmptyOrNULL, nameAttr);
            if (string.IsNullOrEmpty(connStr)) throw new ArgumentException(errStringNotEmptyOrNULL, "connStr");
            if (string.IsNullOrEmpty(providerName)) throw new ArgumentException(errStringNotEmptyOrNULL, providerNameAttr);

            // Contains compares with ordinal string equality, so "Main" and "main" count as
            // different names.
            if (GetConnectionStrings().Contains(name)) throw new ArgumentException(string.Format("已存在名为 {0} 的数据库连接!", name), nameAttr);

            XmlNode parentNode = GetConnectionStringsNode();
            // The element is created through this document so that it can be appended here; a node
            // owned by another XmlDocument could not be.
            XmlElement added = doc.CreateElement(addNode);

            XmlAttribute nameAtt = doc.CreateAttribute(nameAttr);
            XmlAttribute connAtt = doc.CreateAttribute(connStrAttr);
            XmlAttribute typeAtt = doc.CreateAttribute(providerNameAttr);

            XmlAttributeCollection atts = added.Attributes;
            atts.Append(nameAtt);
            atts.Append(connAtt);
            atts.Append(typeAtt);

            // The attributes were attached before this line and get their values after it; the
            // result is the same as setting them first. They are written in the order appended:
            // name, connectionString, providerName.
            parentNode.AppendChild(added);

            connAtt.Value = connStr;
            nameAtt.Value = name;
            typeAtt.Value = providerName;
        }

        /// <summary>
        /// 修改指定的连接字符串
        /// </summary>
        public void SetConnectionString(string oldName, string newName, string connStr, string providerName = null)
        {
            // With this check passed, GetConnectionStringNode gets a non-empty name, so its own
            // argument check cannot fire.
            if (string.IsNullOrEmpty(oldName)) throw new ArgumentException(errStringNotEmptyOrNULL, "oldName");

            XmlNode node = GetConnectionStringNode(oldName);

            if (node == null) throw new ArgumentException(string.Format("不已存在名为 {0} 的数据库连接!", oldName), "oldName");

            if (!string.IsNullOrEmpty(newName))
            {
                // The list includes the entry being edited, so a newName equal to oldName also
                // throws as a duplicate.
                if (GetConnectionStrings().Contains(newName)) throw new ArgumentException(string.Format("已存在名为 {0} 的数据库连接!", newName), "newName");

                // Reads the attribute with SelectSingleNode rather than GetAttribute, so this edit
                // never creates an attribute.
                node.SelectSingleNode(attr + nameAttr).Value = newName;
            }

            if (!string.IsNullOrEmpty(connStr))
            {
                // A null or empty connStr leaves the stored connection string as it is.
                node.SelectSingleNode(attr + connStrAttr).Value = connStr;
            }

            // providerName defaults to null, so a call that leaves it out keeps the stored provider.
            if (!string.IsNullOrEmpty(providerName))
            {
                node.SelectSingleNode(attr + providerNameAttr).Value = providerName;
            }
        }

        /// <summary>
        /// 删除指定名称的连接字符串
        /// </summary>
        public void RemoveConnectionString(string name)
        {
            // GetConnectionStringNode throws ArgumentException first if name is null or empty;
            // only a non-empty name that matches nothing reaches the check below.
            XmlNode node = GetConnectionStringNode(name);

            if (node == null) throw new ArgumentException(string.Format("不存在名为 {0} 的数据库连接配置!", name), nameAttr);

            // RemoveChild accepts the node because the predicate lookup only returns direct add
            // children of connectionStrings.
            GetConnectionStringsNode().RemoveChild(node);
        }
        #endregion

        #region appSettings

        /// <summary>
        /// Unlike connectionStrings, the appSettings node is looked up again on every call.
        /// </summary>
        public XmlNode GetAppSettingsNode()
        {
            return GetElement(appSetsNode, this.GetConfigurationNode());
        }

        /// <summary>
        /// 获取所有已存在的应用程序配置项
        /// </summary>
        public IEnumerable<string> GetAppSettings()
        {
            // Same pattern as GetConnectionStrings, but keyed by the key attribute of each add
            // element.
            return from d in GetAppSettingsNode().SelectNodes(addNode).Cast<XmlNode>()
                   select d.Attributes.Cast<XmlAttribute>().First(a => a.Name == keyAttr).Value;
        }

        /// <summary>
        /// 获取指定名称的配置节点
        /// </summary>
        public XmlNode GetAppSettingNode(string key)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentException(errStringNotEmptyOrNULL, keyAttr);

            // Predicate such as add[@key="Theme"]; null when no entry has that key.
            XmlNode node = GetAppSettingsNode().SelectSingleNode(addNode + "[@" + keyAttr + "=\"" + key + "\"]");

            return node;
        }

        /// <summary>
        /// 添加一个应用程序配置项
        /// </summary>
        /// <param name="key">配置项名称</param>
        /// <param name="value">值，可为 NULL 或 空字符串</param>
        public void AddAppSetting(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentException(errStringNotEmptyOrNULL, nameAttr);
            // A null value is stored as an empty string, so the value attribute is always written.
            if (value == null) value = string.Empty;

            // Keys are compared exactly, so "Theme" and "theme" are distinct entries.
            if (GetAppSettings().Contains(key)) throw new ArgumentException(string.Format("已存在键为 {0} 的程序设置!", key), keyAttr);

            XmlNode parentNode = GetAppSettingsNode();
            XmlElement added = doc.CreateElement(addNode);

            XmlAttribute nameAtt = doc.CreateAttribute(keyAttr);
            XmlAttribute valueAtt = doc.CreateAttribute(valueAttr);

            XmlAttributeCollection atts = added.Attributes;
            atts.Append(nameAtt);
            atts.Append(valueAtt);

            // The key and value attributes are attached before the element joins appSettings, and
            // the document writes key before value.
            parentNode.AppendChild(added);

            valueAtt.Value = value;
            nameAtt.Value = key;
        }

        /// <summary>
        /// 修改指定的应用程序配置项
        /// </summary>
        /// <param name="oldKey">要修改的配置项的名称</param>
        /// <param name="newKey">配置项新的名称，传递 NULL 或 空字符串 忽略修改此项</param>
        /// <param name="value">配置项新的值，传递 NULL 忽略修改此项</param>
        public void SetAppSetting(string oldKey, string newKey, string value)
        {
            if (string.IsNullOrEmpty(oldKey)) throw new ArgumentException(errStringNotEmptyOrNULL, "oldKey");

            XmlNode node = GetAppSettingNode(oldKey);

            if (node == null) throw new ArgumentException(string.Format("不已存在键为 {0} 的程序设置!", oldKey), "oldKey");

            if (!string.IsNullOrEmpty(newKey))
            {
                if (GetAppSettings().Contains(newKey)) throw new ArgumentException(string.Format("已存在键为 {0} 的程序设置!", newKey), "newKey");

                node.SelectSingleNode(attr + keyAttr).Value = newKey;
            }

            // Only null means "leave unchanged" here. An empty string is written and clears the
            // value, unlike SetConnectionString, which ignores empty input.
            if (value != null)
            {
                node.SelectSingleNode(attr + valueAttr).Value = value;
            }
        }

        /// <summary>
        /// 删除指定名称的配置项
        /// </summary>
        public void RemoveAppSetting(string key)
        {
            // A null or empty key throws inside GetAppSettingNode before the not-found check is
            // reached.
            XmlNode node = GetAppSettingNode(key);

            if (node == null) throw new ArgumentException(string.Format("不存在键为 {0} 的程序设置!", key), keyAttr);

            GetAppSettingsNode().RemoveChild(node);
        }
        #endregion

        #region compilation
        /// <summary>
        /// 获取 compilation 节点
        /// </summary>
        public XmlNode GetCompilationNode()
        {
            // compilation is looked up as a child of system.web.
            return GetElement(compNode, this.GetSystemWebNode());
        }

        /// <summary>
        /// 是否启用调试编译
        /// </summary>
        public bool Debug
        {
            get
            {
                bool result;
                // TryParse ignores case, so "True" reads as true. Text such as "1", an empty value
                // or a just-created attribute leaves result at its default of false.
                bool.TryParse(GetAttributeValue(debugAttr, GetCompilationNode()), out result);
                return result;
            }
            // Writes "true" or "false" in lower case.
            set { SetAttributeValue(debugAttr, value.ToString().ToLower(), GetCompilationNode()); }
        }

        /// <summary>
        /// 编译时使用的目标Framework版本
        /// </summary>
        public string TargetFramework
        {
            // Returns the raw string. With AutoAddNode on, an absent attribute reads as "" and is
            // added to the document.
            get { return GetAttributeValue(tarFrameworkAttr, GetCompilationNode()); }
            set { SetAttributeValue(tarFrameworkAttr, value, GetCompilationNode()); }
        }
        #endregion

        #region mailSettings
        /// <summary>
        /// 获取 mailSettings 节点
        /// </summary>
        public XmlNode GetMailSettingsNode()
        {
            // mailSettings is looked up under system.net, so the SMTP paths run configuration,
            // system.net, mailSettings, smtp.
            return GetElement(mailSettingsNode, GetSystemNetNode());
        }

        #region smtp
        /// <summary>
        /// 获取 smtp 节点
        /// </summary>
        public XmlNode GetSmtpNode()
        {
            return GetElement(smtpNode, this.GetMailSettingsNode());
        }

        /// <summary>
        /// 发件人地址
        /// </summary>
        public string SmtpFrom
        {
            // The from attribute sits on the smtp element itself; the server settings below sit on
            // its network child.
            get { return GetAttributeValue(fromAttr, GetSmtpNode()); }
            set { SetAttributeValue(fromAttr, value, GetSmtpNode()); }
        }
        #region network

        /// <summary>
        /// 获取 network 节点
        /// </summary>
        public XmlNode GetSmtpNetworkNode()
        {
            // Each network property walks the whole path from the root on every access.
            return GetElement(networkNode, GetSmtpNode());
        }

        /// <summary>
        /// 是否使用登录凭据
        /// </summary>
        public bool SmtpDefaultCredentials
        {
            get
            {
                bool result;
                // Same parsing as Debug: an empty or non-boolean value reads as false.
                bool.TryParse(GetAttributeValue(defaultCredentialsAttr, GetSmtpNetworkNode()), out result);
                return result;
            }
            set { SetAttributeValue(defaultCredentialsAttr, value.ToString().ToLower(), GetSmtpNetworkNode()); }
        }

        /// <summary>
        /// 示意邮件传送的主机名称
        /// </summary>
        public string SmtpHost
        {
            // Raw host string; "" when the attribute has just been created.
            get { return GetAttributeValue(hostAttr, GetSmtpNetworkNode()); }
            set { SetAttributeValue(hostAttr, value, GetSmtpNetworkNode()); }
        }

        /// <summary>
        /// SMTP服务端口
        /// </summary>
        /// <remarks> 默认：25 </remarks>
        public int SmtpPort
        {
            get
            {
                int result;
                // A failed parse leaves result at 0.
                int.TryParse(this.GetAttributeValue(portAttr, this.GetSmtpNetworkNode()), out result);

                // Any value below 1 falls back to 25. Example: "587" reads as 587, while "",
                // "abc", "0" or "-3" read as 25.
                if (result < 1)
                    result = 25;

                return result;
            }
            set
            {
                // Applies the same lower bound the getter uses, so any port written here reads
                // back as the same number.
                if (value < 1) throw new ArgumentException("端口号不能小于 1 !");
                SetAttributeValue(portAttr, value.ToString(), GetSmtpNetworkNode());
            }
        }

        /// <summary>
        /// 发件人
        /// </summary>
        public string SmtpUserName
        {
            // Read and written as a plain attribute on the network element, with no validation.
            get { return GetAttributeValue(userNameAttr, GetSmtpNetworkNode()); }
            set { SetAttributeValue(userNameAttr, value, GetSmtpNetworkNode()); }
        }

        /// <summary>
        /// 发件人密码
        /// </summary>
        public string SmtpPassword
        {
            // The password is kept as plain attribute text in the document and returned as stored.
            get { return GetAttributeValue(passwordAttr, GetSmtpNetworkNode()); }
            set { SetAttributeValue(passwordAttr, value, GetSmtpNetworkNode()); }
        }
        #endregion

        #endregion

        #endregion

        #region authentication

        /// <summary>
        /// 获取节点authentication
        /// </summary>
        public XmlNode GetAuthenticationNode()
        {
            // authentication is looked up under system.web.
            return GetElement(authNode, GetSystemWebNode());
        }

        /// <summary>
        /// 获取或设置身份验证类型。
        /// </summary>
        public string AuthenticationMode
        {
            get
            {
                // The mode string is passed through unchecked in both directions.
                return GetAttributeValue(authModeAttr, GetAuthenticationNode());
            }
            set
            {
                SetAttributeValue(authModeAttr, value, GetAuthenticationNode());
            }
        }

        #region forms

        /// <summary>
        /// 获取节点 forms
        /// </summary>
        public XmlNode GetFormsNode()
        {
            // forms is looked up under authentication, so the full path is system.web,
            // authentication, forms.
            return GetElement(formsNode, GetAuthenticationNode());
        }

        /// <summary>
        ///  获取或设置用户未经过验证时将浏览器重定向到的 URL 登录页。
        /// </summary>
        public string LoginUrl
        {
            // loginUrl is an attribute of the forms element.
            get { return GetAttributeValue(loginUrlAttr, GetFormsNode()); }
            set { SetAttributeValue(loginUrlAttr, value, GetFormsNode()); }
        }

        #endregion

        #endregion

        #region customErrors

        /// <summary>
        /// 获取节点 customErrors
        /// </summary>
        public XmlNode GetCustomErrorsNode()
        {
            return GetElement(customErrorsNode, GetSystemWebNode());
        }

        /// <summary>
        /// Reads or writes defaultRedirect on the customErrors element; "" when the attribute has
        /// just been created.
        /// </summary>
        public string CustomErrorDefaultRedirect
        {
            get { return GetAttributeValue(defaultRedirectAttr, GetCustomErrorsNode()); }
            set { SetAttributeValue(defaultRedirectAttr, value, GetCustomErrorsNode()); }
        }

        /// <summary>
        /// The mode string is stored exactly as given, with no validation.
        /// </summary>
        public string CustomErrorMode
        {
            get { return GetAttributeValue(modeAttr, GetCustomErrorsNode()); }
            set
            {
                SetAttributeValue(modeAttr, value, GetCustomErrorsNode());
            }
        }

        /// <summary>
        /// 获取所有已存在的配置项
        /// </summary>
        public IEnumerable<string> GetCustomErrors()
        {
            // The XPath error/@statusCode selects the statusCode attributes directly, so an error
            // element without one adds nothing to the list. Each item is cast to XmlAttribute and
            // its value taken.
            return from d in GetCustomErrorsNode().SelectNodes(errorNode + curr + attr + statusCodeAttr).Cast<XmlAttribute>()
                   select d.Value;
        }

        /// <summary>
        /// 获取指定名称的配置节点
        /// </summary>
        public XmlNode GetCustomErrorNode(string statusCode)
        {
            if (string.IsNullOrEmpty(statusCode)) throw new ArgumentException(errStringNotEmptyOrNULL, statusCodeAttr);

            // The predicate uses single quotes, for example error[@statusCode='404']; null is
            // returned when no entry has that code.
            return GetCustomErrorsNode().SelectSingleNode(errorNode + "[@" + statusCodeAttr + "='" + statusCode + "']");
        }

        public void AddCustomError(string statusCode, string redirect)
        {
            if (string.IsNullOrEmpty(statusCode)) throw new ArgumentException(errStringNotEmptyOrNULL, statusCodeAttr);
            if (string.IsNullOrEmpty(redirect)) throw new ArgumentException(errStringNotEmptyOrNULL, redirectAttr);

            if (GetCustomErrors().Contains(statusCode)) throw new ArgumentException(string.Format("已存在错误代码为 {0} 的配置!", statusCode), statusCodeAttr);

            // The new element starts detached; its attributes are set before it is attached.
            XmlElement node = doc.CreateElement(errorNode);

            // SetAttributeValue goes through GetAttribute, which creates the attribute only while
            // AutoAddNode is true, so this path needs AutoAddNode on.
            SetAttributeValue(statusCodeAttr, statusCode, node);
            SetAttributeValue(redirectAttr, redirect, node);

            // Attached at the end of customErrors once both attributes are in place; they are
            // written as statusCode, then redirect.
            GetCustomErrorsNode().AppendChild(node);
        }

        /// <summary>
        /// 修改自定义错误页面路径
        /// </summary>
        /// <param name="oldStatusCode">待修改的错误代码，不可为空或NULL</param>
        /// <param name="newStatusCode">新的错误代码</param>
        /// <param name="redirect">指向错误页面的URL</param>
        public void SetCustomError(string oldStatusCode, string newStatusCode, string redirect)
        {
            if (string.IsNullOrEmpty(oldStatusCode)) throw new ArgumentException(errStringNotEmptyOrNULL, "oldStatusCode");

            // GetCustomErrorNode would also reject empty input, but oldStatusCode has already been
            // checked above.
            XmlNode node = GetCustomErrorNode(oldStatusCode);
            if (node == null) throw new ArgumentException(string.Format("找不到错误代码为 {0} 的配置!", oldStatusCode), "oldStatusCode");

            if (!string.IsNullOrEmpty(newStatusCode))
            {
                // Changes the code on the existing element in place; the new code is written as
                // given.
                SetAttributeValue(statusCodeAttr, newStatusCode, node);
            }

            if (!string.IsNullOrEmpty(redirect))
            {
                SetAttributeValue(redirectAttr, redirect, node);
            }
        }

        /// <summary>
        /// 移除一个自定义错误页面配置
        /// </summary>
        /// <param name="statusCode">错误代码</param>
        public void RemoveCustomError(string statusCode)
        {
            // Checked here as well as in GetCustomErrorNode, so the exception names statusCode as
            // the parameter.
            if (string.IsNullOrEmpty(statusCode)) throw new ArgumentException(errStringNotEmptyOrNULL, statusCodeAttr);

            XmlNode node = GetCustomErrorNode(statusCode);

            if (node == null) throw new ArgumentException(string.Format("找不到错误代码为 {0} 的配置!", statusCode), statusCodeAttr);

            // The node came from a child lookup on customErrors, so RemoveChild accepts it.
            GetCustomErrorsNode().RemoveChild(node);
        }

        #endregion

        #region membership

        /// <summary>
        /// 获取节点 membership
        /// </summary>
        public XmlNode GetMembershipNode()
        {
            // membership is looked up under system.web.
            return GetElement(membershipNode, GetSystemWebNode());
        }

        /// <summary>
        /// 默认Membership提供程序
        /// </summary>
        public string MembershipDefaultProvider
        {
            // Names the provider entry to use by default; the text is not checked against the
            // providers list.
            get { return GetAttributeValue(defaultProviderAttr, GetMembershipNode()); }
            set { SetAttributeValue(defaultProviderAttr, value, GetMembershipNode()); }
        }

        /// <summary>
        /// 用户超时间隔(分)
        /// </summary>
        public int MembershipUserIsOnlineTimeWindow
        {
            get
            {
                int result;
                // A missing, empty or non-numeric value parses as 0.
                int.TryParse(GetAttributeValue(userIsOnlineTimeWindowAttr, this.GetMembershipNode()), out result);
                // Only 0 is replaced, giving a default of 30. Example: "15" reads as 15, and ""
                // reads as 30.
                if (result == 0) result = 30;

                return result;
            }
            set
            {
                // Rejects 0 and negative values, so a value written here reads back unchanged.
                if (value < 1) throw new ArgumentException("不能小于1!");
                SetAttributeValue(userIsOnlineTimeWindowAttr, value.ToString(), GetMembershipNode());
            }
        }

        #region providers

        /// <summary>
        /// 获取节点 providers
        /// </summary>
        public XmlNode GetMembershipProvidersNode()
        {
            // Each provider section has its own providers child; this one is the child of
            // membership.
            return GetElement(providersNode, GetMembershipNode());
        }

        /// <summary>
        /// 获取所有已存在的配置项名称
        /// </summary>
        public IEnumerable<string> GetMembershipProviders()
        {
            // Names come from the name attribute of each add element under the membership
            // providers node.
            return from d in GetMembershipProvidersNode().SelectNodes(addNode).Cast<XmlNode>()
                   select d.Attributes.Cast<XmlAttribute>().First(a => a.Name == nameAttr).Value;
        }

        /// <summary>
        /// 获取指定名称的配置节点
        /// </summary>
        public XmlNode GetMembershipProvider(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException(errStringNotEmptyOrNULL, nameAttr);

            // Predicate such as add[@name="Main"]; null when no provider has that name.
            XmlNode node = GetMembershipProvidersNode().SelectSingleNode(addNode + "[@" + nameAttr + "=\"" + name + "\"]");

            return node;
        }

        /// <summary>
        /// 添加一个配置项
        /// </summary>
        /// <param name="name">配置项名称</param>
        /// <param name="connStrName">连接字符串配置的名称</param>
        /// <param name="type">类</param>
        /// <param name="appName">程序路径</param>
        public void AddMembershipProvider(string name, string connStrName, string type = mbsp_defProviderType, string appName = curr)
        {
            // All four values are required. With the defaults, a call giving only name and
            // connStrName stores the SqlMembershipProvider type and "/" as applicationName.
            if (string.IsNullOrEmpty(name)) throw new ArgumentException(errStringNotEmptyOrNULL, nameAttr);
            if (string.IsNullOrEmpty(connStrName)) throw new ArgumentException(errStringNotEmptyOrNULL, "connStrName");
            if (string.IsNullOrEmpty(type)) throw new ArgumentException(errStringNotEmptyOrNULL, typeAttr);
            if (string.IsNullOrEmpty(appName)) throw new ArgumentException(errStringNotEmptyOrNULL, "appName");

            // Exact, case-sensitive duplicate test against the names already listed.
            if (GetMembershipProviders().Contains(name)) throw new ArgumentException(string.Format("已存在名为 {0} 的提供程序配置!", name), nameAttr);

            XmlNode parentNode = GetMembershipProvidersNode();
            XmlElement added = doc.CreateElement(addNode);

            // The element is attached first. Its attributes are set on the element itself, so they
            // are created whatever the AutoAddNode setting is.
            parentNode.AppendChild(added);

            // SetAttribute creates each attribute or overwrites it. The output order is name,
            // connectionStringName, type, applicationName.
            added.SetAttribute(nameAttr, name);
            added.SetAttribute(connStrNameAttr, connStrName);
            added.SetAttribute(typeAttr, type);
            added.SetAttribute(appNameAttr, appName);
        }

        /// <summary>
        /// 修改指定的配置项
        /// </summary>
        /// <param name="oldName">要修改的配置项名称</param>
        /// <param name="newName">新的配置项名称，传递 NULL 或 空字符串 忽略修改此项</param>
        /// <param name="connStrName">新的连接字符串配置名称，传递 NULL 或 空字符串 忽略修改此项</param>
        /// <param name="type">类</param>
        /// <param name="appName">程序路径</param>
        public void SetMembershipProvider(string oldName, string newName, string connStrName, string type = null, string appName = null)
        {
            if (string.IsNullOrEmpty(oldName)) throw new ArgumentException(errStringNotEmptyOrNULL, "oldName");

            // Returns null for an unknown name; a null or empty oldName was already rejected
            // above.
            XmlNode node = GetMembershipProvider(oldName);

            if (node == null) throw new ArgumentException(string.Format("不已存在名为 {0} 的提供程序配置!", oldName), "oldName");

            if (!string.IsNullOrEmpty(newName))
            {
                // The edited entry's own name is in the list, so renaming to the same name throws.
                if (GetMembershipProviders().Contains(newName)) throw new ArgumentException(string.Format("已存在名为 {0} 的提供程序配置!", newName), "newName");

                // SetAttributeValue goes through GetAttribute, so with AutoAddNode on, a missing
                // name attribute on this entry is created before it is set.
                SetAttributeValue(nameAttr, newName, node);
            }

            if (!string.IsNullOrEmpty(connStrName))
            {
                // A null or empty connStrName keeps the stored connectionStringName.
                SetAttributeValue(connStrNameAttr, connStrName, node);
            }

            // type and appName default to null, so leaving them out keeps the stored values.
            if (!string.IsNullOrEmpty(type))
            {
                SetAttributeValue(typeAttr, type, node);
            }

            if (!string.IsNullOrEmpty(appName))
            {
                SetAttributeValue(appNameAttr, appName, node);
            }
        }

        /// <summary>
        /// 移除一个配置项
        /// </summary>
        public void RemoveMembershipProvider(string name)
        {
            // A null or empty name throws inside GetMembershipProvider before the not-found check.
            XmlNode node = GetMembershipProvider(name);

            if (node == null) throw new ArgumentException(string.Format("不存在名为 {0} 的提供程序配置!", name), nameAttr);

            // The node is a direct child of the providers node, so RemoveChild accepts it.
            GetMembershipProvidersNode().RemoveChild(node);
        }

        #endregion



        #endregion

        #region profile

        /// <summary>
        /// 获取节点 profile
        /// </summary>
        public XmlNode GetProfileNode()
        {
            // profile is looked up under system.web.
            return GetElement(profileNode, GetSystemWebNode());
        }

        /// <summary>
        /// 默认Profile提供程序
        /// </summary>
        public string ProfileDefaultProvider
        {
            get { return GetAttributeValue(defaultProviderAttr, GetProfileNode()); }
            set { SetAttributeValue(defaultProviderAttr, value, GetProfileNode()); }
        }

        /// <summary>
        /// 是否启用配置文件
        /// </summary>
        public bool ProfileEnabled
        {
            get
            {
                bool result;
                // As with Debug, anything other than a case-insensitive "true" or "false" reads as
                // false.
                bool.TryParse(GetAttributeValue(enabledAttr, GetProfileNode()), out result);
                return result;
            }
            // Writes "true" or "false" in lower case.
            set { SetAttributeValue(enabledAttr, value.ToString().ToLower(), GetProfileNode()); }
        }

        #region providers

        /// <summary>
        /// 获取节点 providers
        /// </summary>
        public XmlNode GetProfileProvidersNode()
        {
            // This is the providers child of profile, a separate list from the membership
            // providers even though the element has the same name.
            return GetElement(providersNode, GetProfileNode());
        }

        /// <summary>
        /// 获取所有已存在的配置项名称
        /// </summary>
        public IEnumerable<string> GetProfileProviders()
        {
            // Same name query as the membership version, run against the profile providers node.
            return from d in GetProfileProvidersNode().SelectNodes(addNode).Cast<XmlNode>()
                   select d.Attributes.Cast<XmlAttribute>().First(a => a.Name == nameAttr).Value;
        }

        /// <summary>
        /// 获取指定名称的配置节点
        /// </summary>
        public XmlNode GetProfileProvider(string name)
        {
            // Predicate such as add[@name="Main"]; null when no profile provider has that name.
            if (string.IsNullOrEmpty(name)) throw new ArgumentException(errStringNotEmptyOrNULL, nameAttr);

            XmlNode node = GetProfileProvidersNode().SelectSingleNode(addNode + "[@" + nameAttr + "=\"" + name + "\"]");

            return node;
        }

        /// <summary>
        /// 添加一个配置项
        /// </summary>
        /// <param name="name">配置项名称</param>
        /// <param name="connStrName">连接字符串配置的名称</param>
        /// <param name="type">类</param>
        /// <param name="appName">程序路径</param>
        public void AddProfileProvider(string name, string connStrName, string type = p_defProviderType, string appName = curr)
        {
            // Same rules as AddMembershipProvider; here the default type is SqlProfileProvider and
            // applicationName defaults to "/".
            if (string.IsNullOrEmpty(name)) throw new ArgumentException(errStringNotEmptyOrNULL, nameAttr);
            if (string.IsNullOrEmpty(connStrName)) throw new ArgumentException(errStringNotEmptyOrNULL, "connStrName");
            if (string.IsNullOrEmpty(type)) throw new ArgumentException(errStringNotEmptyOrNULL, typeAttr);
            if (string.IsNullOrEmpty(appName)) throw new ArgumentException(errStringNotEmptyOrNULL, "appName");

            if (GetProfileProviders().Contains(name)) throw new ArgumentException(string.Format("已存在名为 {0} 的提供程序配置!", name), nameAttr);

            XmlNode parentNode = GetProfileProvidersNode();
            XmlElement added = doc.CreateElement(addNode);

            // Attached before its attributes are set, as in the membership version.
            parentNode.AppendChild(added);

            added.SetAttribute(nameAttr, name);
            added.SetAttribute(connStrNameAttr, connStrName);
            added.SetAttribute(typeAttr, type);
            added.SetAttribute(appNameAttr, appName);
        }

        /// <summary>
        /// 修改指定的配置项
        /// </summary>
        /// <param name="oldName">要修改的配置项名称</param>
        /// <param name="newName">新的配置项名称，传递 NULL 或 空字符串 忽略修改此项</param>
        /// <param name="connStrName">新的连接字符串配置名称，传递 NULL 或 空字符串 忽略修改此项</param>
        /// <param name="type">类</param>
        /// <param name="appName">程序路径</param>
        public void SetProfileProvider(string oldName, string newName, string connStrName, string type = null, string appName = null)
        {
            if (string.IsNullOrEmpty(oldName)) throw new ArgumentException(errStringNotEmptyOrNULL, "oldName");

            // Looked up only under profile, so a provider with the same name in another section is
            // not touched.
            XmlNode node = GetProfileProvider(oldName);

            if (node == null) throw new ArgumentException(string.Format("不已存在名为 {0} 的提供程序配置!", oldName), "oldName");

            if (!string.IsNullOrEmpty(newName))
            {
                // The edited entry's own name is included, so renaming to the current name throws.
                if (GetProfileProviders().Contains(newName)) throw new ArgumentException(string.Format("已存在名为 {0} 的提供程序配置!", newName), "newName");

                SetAttributeValue(nameAttr, newName, node);
            }

            if (!string.IsNullOrEmpty(connStrName))
            {
                SetAttributeValue(connStrNameAttr, connStrName, node);
            }

            // As in the membership version, leaving out type or applicationName keeps it.
            if (!string.IsNullOrEmpty(type))
            {
                SetAttributeValue(typeAttr, type, node);
            }

            if (!string.IsNullOrEmpty(appName))
            {
                SetAttributeValue(appNameAttr, appName, node);
            }
        }

        /// <summary>
        /// 移除一个配置项
        /// </summary>
        public void RemoveProfileProvider(string name)
        {
            // A null or empty name throws inside GetProfileProvider before the not-found check.
            XmlNode node = GetProfileProvider(name);

            if (node == null) throw new ArgumentException(string.Format("不存在名为 {0} 的提供程序配置!", name), nameAttr);

            GetProfileProvidersNode().RemoveChild(node);
        }

        #endregion
        #endregion

        #region roleManager
        /// <summary>
        /// 获取节点 roleManager
        /// </summary>
        public XmlNode GetRoleManagerNode()
        {
            // roleManager is looked up under system.web.
            return GetElement(roleManagerNode, GetSystemWebNode());
        }

        /// <summary>
        /// 默认提供程序
        /// </summary>
        public string RoleManagerDefaultProvider
        {
            // Stored as given; nothing checks that a provider with this name exists.
            get { return GetAttributeValue(defaultProviderAttr, GetRoleManagerNode()); }
            set { SetAttributeValue(defaultProviderAttr, value, GetRoleManagerNode()); }
        }

        /// <summary>
        /// 是否启用角色管理
        /// </summary>
        public bool RoleManagerEnabled
        {
            get
            {
                bool result;
                // An empty or non-boolean enabled value reads as false.
                bool.TryParse(GetAttributeValue(enabledAttr, GetRoleManagerNode()), out result);
                return result;
            }
            // Writes "true" or "false" in lower case.
            set { SetAttributeValue(enabledAttr, value.ToString().ToLower(), GetRoleManagerNode()); }
        }

        #region providers

        /// <summary>
        /// 获取节点 providers
        /// </summary>
        public XmlNode GetRoleManagerProvidersNode()
        {
            // This is the providers child of roleManager, kept apart from the membership and
            // profile lists.
            return GetElement(providersNode, GetRoleManagerNode());
        }

        /// <summary>
        /// 获取所有已存在的配置项名称
        /// </summary>
        public IEnumerable<string> GetRoleManagerProviders()
        {
            // Same name query as the other provider lists, run against the role manager providers
            // node.
            return from d in GetRoleManagerProvidersNode().SelectNodes(addNode).Cast<XmlNode>()
                   select d.Attributes.Cast<XmlAttribute>().First(a => a.Name == nameAttr).Value;
        }

        /// <summary>
        /// 获取指定名称的配置节点
        /// </summary>
        public XmlNode GetRoleManagerProvider(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException(errStringNotEmptyOrNULL, nameAttr);

            // Predicate such as add[@name="Main"]; null when no role provider has that name.
            XmlNode node = GetRoleManagerProvidersNode().SelectSingleNode(addNode + "[@" + nameAttr + "=\"" + name + "\"]");

            return node;
        }

        /// <summary>
        /// 添加一个配置项
        /// </summary>
        /// <param name="name">配置项名称</param>
        /// <param name="connStrName">连接字符串配置的名称</param>
        /// <param name="type">类</param>
        /// <param name="appName">程序路径</param>
        public void AddRoleManagerProvider(string name, string connStrName, string type = rm_defProviderType, string appName = curr)
        {
            // Same rules as AddMembershipProvider; here the default type is SqlRoleProvider and
            // applicationName defaults to "/".
            if (string.IsNullOrEmpty(name)) throw new ArgumentException(errStringNotEmptyOrNULL, nameAttr);
            if (string.IsNullOrEmpty(connStrName)) throw new ArgumentException(errStringNotEmptyOrNULL, "connStrName");
            if (string.IsNullOrEmpty(type)) throw new ArgumentException(errStringNotEmptyOrNULL, typeAttr);
            if (string.IsNullOrEmpty(appName)) throw new ArgumentException(errStringNotEmptyOrNULL, "appName");

            if (GetRoleManagerProviders().Contains(name)) throw new ArgumentException(string.Format("已存在名为 {0} 的提供程序配置!", name), nameAttr);

            XmlNode parentNode = GetRoleManagerProvidersNode();
            XmlElement added = doc.CreateElement(addNode);

            // Attached before its attributes are set, as in the other provider sections.
            parentNode.AppendChild(added);

            added.SetAttribute(nameAttr, name);
            added.SetAttribute(connStrNameAttr, connStrName);
            added.SetAttribute(typeAttr, type);
            added.SetAttribute(appNameAttr, appName);
        }

        /// <summary>
        /// 修改指定的配置项
        /// </summary>
        /// <param name="oldName">要修改的配置项名称</param>
        /// <param name="newName">新的配置项名称，传递 NULL 或 空字符串 忽略修改此项</param>
        /// <param name="connStrName">新的连接字符串配置名称，传递 NULL 或 空字符串 忽略修改此项</param>
        /// <param name="type">类</param>
        /// <param name="appName">程序路径</param>
        public void SetRoleManagerProvider(string oldName, string newName, string connStrName, string type = null, string appName = null)
        {
            if (string.IsNullOrEmpty(oldName)) throw new ArgumentException(errStringNotEmptyOrNULL, "oldName");

            // Looked up only under roleManager providers; an unknown name gives null and the check
            // below throws.
            XmlNode node = GetRoleManagerProvider(oldName);

            if (node == null) throw new ArgumentException(string.Format("不已存在名为 {0} 的提供程序配置!", oldName), "oldName");

            if (!string.IsNullOrEmpty(newName))
            {
                // The edited entry's own name is in the list, so a newName equal to oldName throws
                // as a duplicate.
                if (GetRoleManagerProviders().Contains(newName)) throw new ArgumentException(string.Format("已存在名为 {0} 的提供程序配置!", newName), "newName");

                SetAttributeValue(nameAttr, newName, node);
            }

            if (!string.IsNullOrEmpty(connStrName))
            {
                SetAttributeValue(connStrNameAttr, connStrName, node);
            }

            // As in the membership version, leaving out type or applicationName keeps it.
            if (!string.IsNullOrEmpty(type))
            {
                SetAttributeValue(typeAttr, type, node);
            }

            if (!string.IsNullOrEmpty(appName))
            {
                SetAttributeValue(appNameAttr, appName, node);
            }
        }

        /// <summary>
        /// 移除一个配置项
        /// </summary>
        public void RemoveRoleManagerProvider(string name)
        {
            // A null or empty name throws inside GetRoleManagerProvider before the not-found
            // check.
            XmlNode node = GetRoleManagerProvider(name);

            if (node == null) throw new ArgumentException(string.Format("不存在名为 {0} 的提供程序配置!", name), nameAttr);

            GetRoleManagerProvidersNode().RemoveChild(node);
        }

        #endregion

        #endregion
    }
}
