/*
 * Starts one copy of the site for the web tests and gives them a small HTTP client. The
 * constructor climbs parent folders to PELTAVEX.slnx, copies the site's src folder into a
 * temporary folder, picks a free loopback port, runs the host script with start and polls until a
 * page answers 200. All requests share one cookie container. Dispose runs the script with stop
 * before deleting the copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using Xunit;

// One test at a time: the site tests share one started site, and Mono's test host is steadier so.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTAVEX.Tests
{
    /// <summary>
    /// A copy of the built site in a temporary folder, started with the README's host/site.sh on a
    /// free loopback port, and stopped again after the tests.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        public readonly string Root;
        public readonly string BaseUrl;
        readonly TempFolder temp = new TempFolder();
        readonly string script;
        readonly CookieContainer cookies = new CookieContainer();
        public static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        public SiteFixture()
        {
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "PELTAVEX.slnx"))) repo = Path.GetDirectoryName(repo);
            string site = Path.Combine(repo, "002_PELTAVEXWebFileExplorer");
            script = Path.Combine(site, "host", "site.sh");
            Root = temp.Combine("site");
            CopyFolder(Path.Combine(site, "src"), Root);

            // Binding to port 0 lets the system choose a free port. The listener is stopped at
            // once so the site can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = "http://127.0.0.1:" + port;

            Run("start", port);
            // Up to 300 tries 200 ms apart, about a minute. Connection failures before the host
            // listens are swallowed.
            for (int i = 0; i < 300; i++)
            {
                try { if (Get("/FileExplorer/AboutUs.aspx").Status == 200) return; } catch (WebException) { }
                Thread.Sleep(200);
            }
            throw new Exception("site did not start");
        }

        /// <summary>
        /// Runs the script with bash and waits for it to exit, passing the port, site root and run
        /// folder in the environment.
        /// </summary>
        void Run(string command, int port)
        {
            var info = new ProcessStartInfo("bash", "\"" + script + "\" " + command) { UseShellExecute = false };
            info.EnvironmentVariables["PORT"] = port.ToString();
            info.EnvironmentVariables["SITE_ROOT"] = Root;
            info.EnvironmentVariables["RUN_DIR"] = temp.Combine("run");
            using (Process p = Process.Start(info)) p.WaitForExit();
        }

        static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            // Thumbs and Temp folders are left out at every level.
            foreach (string d in Directory.GetDirectories(from))
                if (Path.GetFileName(d) != "Thumbs" && Path.GetFileName(d) != "Temp") CopyFolder(d, Path.Combine(to, Path.GetFileName(d)));
        }

        public string PathOf(string relative)
        {
            return Path.Combine(Root, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        public Response Get(string path)
        {
            return Send(path, null, null);
        }

        /// <summary>A web method called as the page's script calls it; returns the "d" of the answer.</summary>
        public dynamic Call(string service, string method, object args)
        {
            Response r = Send("/FileExplorer/WebServices/" + service + "/" + method, Encoding.UTF8.GetBytes(Json.Serialize(args)), "application/json; charset=utf-8");
            Assert.True(r.Status == 200, r.Body);
            // The JSON reply wraps the method's result in d. Deserialized into dictionaries,
            // nested objects can be indexed by key.
            return Json.Deserialize<Dictionary<string, object>>(r.Body)["d"];
        }

        public dynamic Files(string method, object args)
        {
            return Call("FileService.asmx", method, args);
        }

        public Response Send(string path, byte[] body, string contentType)
        {
            var request = (HttpWebRequest)WebRequest.Create(BaseUrl + path);
            // Redirects are not followed, so tests see the 302 and its Location.
            request.AllowAutoRedirect = false;
            request.CookieContainer = cookies;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = contentType;
                using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return new Response { Status = (int)response.StatusCode, Location = response.Headers["Location"], Body = reader.ReadToEnd() };
        }

        public void Dispose()
        {
            Run("stop", 0);
            temp.Dispose();
        }

        public class Response
        {
            public int Status;
            public string Location;
            public string Body;
        }
    }

    /// <summary>
    /// Binds SiteFixture to the site collection, so PageTests and SiteTests share one started site.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }
}
