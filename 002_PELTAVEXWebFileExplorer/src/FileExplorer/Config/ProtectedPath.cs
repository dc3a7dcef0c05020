/*
 * Holds one protection rule: a relative path, a comma-separated role list, and read, write and
 * delete flags that all default to false. The file service treats a rule as blocking an operation
 * when that operation's flag is false, and lets the user through when any listed role matches.
 * OverrideRoles splits Roles on commas and drops empty entries, so "Admin,,Editor" yields two
 * roles. Roles must be set before OverrideRoles is read, because Split on a null string throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTAVEX.Web.FileExplorer.FileExplorer.Config
{
    public class ProtectedPath
    {
        private string _roles;
        public string Roles
        {
            get { return this._roles; }
            set { this._roles = value; }
        }
        private string _relativePath;
        public string RelativePath
        {
            get { return this._relativePath; }
            set { this._relativePath = value; }
        }
        private bool _allowRead = false;
        public bool AllowRead 
        {
            get { return this._allowRead; }
            set { this._allowRead = value; }
        }
        private bool _allowWrite = false;
        public bool AllowWrite
        {
            get { return this._allowWrite; }
            set { this._allowWrite = value; }
        }
        private bool _allowDelete = false;
        public bool AllowDelete
        {
            get { return this._allowDelete; }
            set { this._allowDelete = value; }
        }

        public List<string> OverrideRoles
        {
            get
            {
                return this.Roles.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            }
        }
    }
}
