/*
 * Test helpers that give each run its own folder holding Mono's file-backed registry and a local
 * event log, chosen through environment variables in the static constructor so the tests touch no
 * real settings. Reset, SetValue and GetValue work on the same key RegiInfo uses. DownloadSite
 * serves, on a free localhost port, a page linking one file and showing its MD5, serves that
 * file's bytes, and counts the downloads.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace NAVDefUpdater.Tests
{
    /// <summary>
    /// Gives the tests a registry and an event log in a folder of their own, and a download site on localhost.
    /// </summary>
    static class TestEnvironment
    {
        public const string Key = @"SOFTWARE\lansavo\NAVDefUpdater";
        /// <summary>
        /// The Guid ("N" format, no hyphens) gives every test run a new folder, so runs never share
        /// settings.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "navdef-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string EventLogFolder = Path.Combine(Folder, "eventlog");

        static TestEnvironment()
        {
            // The static constructor runs before any member of this class is used, and the tests
            // call Reset before touching Registry, so Mono sees these variables before the
            // registry is first opened.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + EventLogFolder);
        }

        /// <summary>Empties the settings and the event log.</summary>
        public static void Reset()
        {
            // false keeps the first Reset on an empty registry from throwing.
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
            if (Directory.Exists(EventLogFolder))
            {
                Directory.Delete(EventLogFolder, true);
            }
        }

        public static void SetValue(string name, object value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Key))
            {
                key.SetValue(name, value);
            }
        }

        public static object GetValue(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Key))
            {
                // This returns null when either the key or the value is missing, so a test can
                // assert that nothing was written.
                return key == null ? null : key.GetValue(name);
            }
        }

        /// <summary>All event-log entries written so far, oldest first.</summary>
        public static string EventLog()
        {
            StringBuilder text = new StringBuilder();
            string folder = Path.Combine(EventLogFolder, "Application");
            if (Directory.Exists(folder))
            {
                // The files are concatenated in the order Directory.GetFiles returns them.
                foreach (string file in Directory.GetFiles(folder))
                {
                    text.Append(File.ReadAllText(file));
                }
            }
            return text.ToString();
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port. The port is released again before
            // DownloadSite binds it, so another process could take it in between.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string Md5(byte[] data)
        {
            // This gives 32 lowercase hex digits without dashes.
            return BitConverter.ToString(MD5.Create().ComputeHash(data)).Replace("-", "").ToLower();
        }
    }

    /// <summary>
    /// A download page on localhost in the form that SiteReader parses, and the definitions file that it links.
    /// </summary>
    sealed class DownloadSite : IDisposable
    {
        public readonly string BaseURL;
        /// <summary>
        /// The file's bytes are fixed. The default md5 is computed from them so that the page and
        /// the file agree, and passing md5 lets a test publish a checksum that does not match.
        /// </summary>
        public readonly byte[] Content = Encoding.ASCII.GetBytes("definitions");
        public int Downloads;
        readonly HttpListener listener = new HttpListener();
        readonly string fileName;
        readonly string md5;

        public DownloadSite(string fileName, string md5 = null)
        {
            this.fileName = fileName;
            this.md5 = md5 ?? TestEnvironment.Md5(Content);
            // HttpListener prefixes must end with "/", so BaseURL adds the page name after it.
            string prefix = "http://localhost:" + TestEnvironment.FreePort() + "/";
            BaseURL = prefix + "index.html";
            listener.Prefixes.Add(prefix);
            listener.Start();
            // The thread is a background thread so that it does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body;
                    // Any path ending in the file name gets the file; every other path, including
                    // the index, gets the page.
                    if (context.Request.Url.AbsolutePath.EndsWith(fileName))
                    {
                        // Interlocked is used because this thread counts while test threads read
                        // Downloads.
                        Interlocked.Increment(ref Downloads);
                        body = Content;
                    }
                    else
                    {
                        // The page links the file under /defs/ and then shows the MD5 after the
                        // "MD5" link text and a colon, for SiteReader to parse.
                        body = Encoding.ASCII.GetBytes("<html>\n<a href=\"/defs/" + fileName + "\">" + fileName + "</a>\n"
                            + "<a href=\"/md5.html\">MD5</a>: " + md5 + " <a href=\"/index.html\">top</a>\n</html>\n");
                    }
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    // Close sends the response; each request is answered in full before the next
                    // GetContext.
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            // Closing the listener makes GetContext throw, which ends the Serve loop through its
            // empty catch.
            listener.Close();
        }
    }
}
