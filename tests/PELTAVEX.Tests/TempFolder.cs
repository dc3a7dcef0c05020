/*
 * Gives each test its own folder under the system temp path, named with a fresh GUID, and removes
 * it on Dispose.
 */
using System;
using System.IO;

namespace PELTAVEX.Tests
{
    /// <summary>A folder under the system temp folder, deleted with the test.</summary>
    public sealed class TempFolder : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "peltavex-" + Guid.NewGuid().ToString("N"));

        public TempFolder() { Directory.CreateDirectory(Path); }

        /// <summary>
        /// Creates any missing parent folders, writes the content ("x" by default) and returns the
        /// full path.
        /// </summary>
        public string Write(string relative, string content = "x")
        {
            string full = Combine(relative);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full));
            File.WriteAllText(full, content);
            return full;
        }

        public string Combine(string relative)
        {
            return System.IO.Path.Combine(Path, relative.Replace('/', System.IO.Path.DirectorySeparatorChar));
        }

        public void Dispose()
        {
            // An IOException while deleting is ignored so that cleanup does not fail the test.
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
