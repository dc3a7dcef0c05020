/*
 * Pairs a name with a relative path; Path strips every "~/" from RelativePath.
 */
using System;

namespace PELTAVEX.Helpers.Files.Resource
{
    public class JsonFolder
    {
        public string Name { get; set; }
        public string RelativePath { get; set; }
        public string Path
        {
            get { return RelativePath.Replace("~/", ""); }
        }
    }
}
