/*
 * Tests WebUpdateClient both as a separate mono process and in-process. The first test fills a
 * served folder and creates an empty install folder. It copies the runner's dlls, the updater
 * executable and its EBSpusConfig.xml into an app folder. It points the config's ussurl at an
 * HttpListener driven by UpdateService.Program, sets the install path in the registry, and runs
 * the updater twice with "menu". The second test points the runner's own config at a port with no
 * listener and expects -1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace OrderCenter.Tests.WebUpdateClient
{
    /// <summary>The updater against the update-service stand-in serving a folder.</summary>
    [Collection("StartupPath")]
    public class UpdaterTests
    {
        [Fact]
        public void MenuRunDownloadsOutdatedFilesIntoTheInstallFolderOnce()
        {
            string root = NewDir(), served = Path.Combine(root, "served"), install = Path.Combine(root, "install"), app = Path.Combine(root, "app");
            Directory.CreateDirectory(Path.Combine(served, "bin"));
            File.WriteAllText(Path.Combine(served, "a.txt"), "first file");
            // The zero byte checks that binary content arrives unchanged.
            File.WriteAllBytes(Path.Combine(served, "bin", "b.dll"), new byte[] { 1, 2, 3, 0, 4 });
            Directory.CreateDirectory(install);
            Directory.CreateDirectory(app);
            // The copy takes every .dll, any file whose name starts with WebUpdateClient.exe, and
            // the config.
            foreach (string f in Directory.GetFiles(Application.StartupPath))
                if (f.EndsWith(".dll") || Path.GetFileName(f).StartsWith("WebUpdateClient.exe") || f.EndsWith("EBSpusConfig.xml"))
                    File.Copy(f, Path.Combine(app, Path.GetFileName(f)));
            using (var listener = Serve(served, out int port))
            using (new InstallPath(install))
            {
                SetUssUrl(Path.Combine(app, "EBSpusConfig.xml"), "http://127.0.0.1:" + port + "/Update.asmx");
                RunUpdater(app, "menu");
                Assert.Equal("first file", File.ReadAllText(Path.Combine(install, "a.txt")));
                Assert.Equal(new byte[] { 1, 2, 3, 0, 4 }, File.ReadAllBytes(Path.Combine(install, "bin", "b.dll")));

                // The log is deleted so it holds only the second run; no GetFileCompressed call
                // there means nothing was downloaded again.
                File.Delete(Path.Combine(app, "EBSpusLog.Log"));
                RunUpdater(app, "menu");
                Assert.DoesNotContain("GetFileCompressed", File.ReadAllText(Path.Combine(app, "EBSpusLog.Log")));
            }
        }

        [Fact]
        public void UnreachableServiceCountsAsFailureNotAsUpToDate()
        {
            string config = Path.Combine(Application.StartupPath, "EBSpusConfig.xml");
            string saved = File.ReadAllText(config);
            try
            {
                // FreePort returns a port that was just released, so nothing is listening on it.
                SetUssUrl(config, "http://127.0.0.1:" + FreePort() + "/Update.asmx");
                // -1 marks the failure, as distinct from a count that would mean up to date.
                Assert.Equal(-1, global::WebUpdateClient.frmUpdate.GetNumberToUpdate());
            }
            finally { File.WriteAllText(config, saved); }
        }

        static void RunUpdater(string app, string args)
        {
            // MONO_IOMAP=all makes Mono ignore case in paths and map backslashes to slashes.
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "WebUpdateClient.exe") + "\" " + args) { UseShellExecute = false, WorkingDirectory = app };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Waits up to 60 seconds and fails if the updater is still running.
            using (var p = Process.Start(psi))
                Assert.True(p.WaitForExit(60000), "updater did not end");
        }

        static void SetUssUrl(string config, string url)
        {
            var doc = new XmlDocument();
            doc.Load(config);
            // Sets the value attribute on every ussurl under any othersetting element.
            foreach (XmlElement e in doc.SelectNodes("//othersetting/ussurl"))
                e.SetAttribute("value", url);
            doc.Save(config);
        }

        static HttpListener Serve(string folder, out int port)
        {
            port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The service runs on a background thread, so it does not keep the test process alive;
            // disposing the returned listener stops it.
            var service = new global::UpdateService.Program(folder);
            new Thread(() => service.Serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        static int FreePort()
        {
            // Port 0 makes the system pick a free port, which is read and then released when the
            // listener stops.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static string NewDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "oc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        /// <summary>The client install folder the setup writes to the registry, for the length of a test.</summary>
        sealed class InstallPath : IDisposable
        {
            /// <summary>
            /// Holds the key's default value before the test, or null if it had none.
            /// </summary>
            readonly object old;
            public InstallPath(string path)
            {
                // CreateSubKey opens the key or creates it; the default value ("") holds the
                // install path.
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DSDD\CurrentInstPath"))
                {
                    old = k.GetValue("");
                    k.SetValue("", path);
                }
            }
            public void Dispose()
            {
                // Restores the earlier value, or deletes it when there was none; false stops
                // DeleteValue from throwing if the value is missing.
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DSDD\CurrentInstPath"))
                    if (old == null) k.DeleteValue("", false); else k.SetValue("", old);
            }
        }
    }
}
