/*
 * Loads a language's labels from Languages/<code>.txt under the FileExplorerPath app setting, one
 * "key=>text" pair per line, and returns them by key. A missing or unreadable file leaves the
 * dictionary empty, so every lookup returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.SessionState;
using System.IO;

namespace PELTAVEX.Web.FileExplorer
{
    public class LanguageDictionary
    {

        private Dictionary<string, string> langList;
        public LanguageDictionary(string code, HttpServerUtility server) 
        {
            string FileExplorerPath = ConfigurationManager.AppSettings.Get("FileExplorerPath");
            string langsBase = FileExplorerPath + "/Languages";
            langList = new Dictionary<string, string>();

            string lang = server.MapPath(Path.Combine(langsBase, code + ".txt"));

            if (File.Exists(lang))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(lang))
                    {
                        while (sr.Peek() >= 0)
                        {
                            string line = sr.ReadLine();
                            try
                            {
                                // Splits at the first "=>" only, so "A=>b=>c" gives key "A" and
                                // text "b=>c". Lines without "=>" or with a repeated key throw and
                                // are skipped, so the first occurrence of a key wins.
                                string[] cache = line.Split(new string[] { "=>" }, 2, StringSplitOptions.None);
                                langList.Add(cache[0], cache[1]);
                            }
                            catch (Exception) { }

                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        public string Get(string name) {

            try {
                // Unknown or null names are caught and return an empty string.
                return langList[name];
            }
            catch (Exception) { 
                return "";
            }
        }

    }
}
