/*
 * Drives the program's update command through Child.Driver, with the program copied into a fresh
 * folder, against a file server that Child.Server starts on a free port. Each test writes the
 * offered list (a JSON array of the new version followed by From/To entries) and the offered
 * files, then reads the driver's transcript of message, progress, start and version lines. The
 * constructor stores the server address and a disabled proxy as settings, and some tests switch to
 * a manual proxy aimed at the same server. Dispose stops the server only when one was started.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The update window against the server stand-in (stubs/server.py), each run in a copy of the program's
    /// folder through Driver.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// The whole test build is copied, so an update overwrites the copy and not the files the
        /// tests run from.
        /// </summary>
        static readonly string build = AppDomain.CurrentDomain.BaseDirectory;
        readonly string served = Path.Combine(Path.GetTempPath(), "served-" + Guid.NewGuid().ToString("N"));
        readonly string program = Path.Combine(Path.GetTempPath(), "program-" + Guid.NewGuid().ToString("N"));
        readonly int port;
        Process server;

        public UpdateTests()
        {
            Directory.CreateDirectory(Path.Combine(served, "Downloads"));
            Directory.CreateDirectory(Path.Combine(served, "download", "dcwindow"));
            Directory.CreateDirectory(program);
            foreach (string file in Directory.GetFiles(build))
                File.Copy(file, Path.Combine(program, Path.GetFileName(file)));
            // The port is chosen before any server runs, so settings and list entries can name it;
            // the slow-download test binds it with its own listener.
            port = Child.FreePort();
            Setting("path", "http://127.0.0.1:" + port);
            Setting("HtmlProxySetting", "0");
        }

        public void Dispose()
        {
            // WaitForExit keeps the next test from starting while this server still runs.
            if (server != null) { server.Kill(); server.WaitForExit(); }
        }

        static void Setting(string name, string value) { Child.Host(null, "setkey", name, value); }

        void Serve() { server = Child.Server(served, port); }

        /// <summary>The manual proxy setting, pointed at the server stand-in.</summary>
        void ProxyThroughServer()
        {
            Setting("HtmlProxySetting", "1");
            Setting("HtmlProxyIP", "127.0.0.1");
            Setting("HtmlProxyPort", port.ToString());
        }

        void Offer(string list, params string[] files)
        {
            // The list is written verbatim, so a test can offer malformed text; each named file is
            // served with "new " plus its name, which the asserts read back.
            File.WriteAllText(Path.Combine(served, "Downloads", "dcversionupgrade.txt"), list);
            foreach (string file in files)
                File.WriteAllText(Path.Combine(served, "Downloads", file), "new " + file);
        }

        /// <summary>
        /// From defaults to this server, and To defaults to "/", which the first test shows lands
        /// in the program folder.
        /// </summary>
        string Entry(string file, string host = null, string to = "/") { return "{\"From\": \"http://" + (host ?? "127.0.0.1:" + port) + "/Downloads/" + file + "\", \"To\": \"" + to + "\"}"; }

        /// <summary>
        /// The first argument is the installed version or the converter command; close or cancel
        /// may follow.
        /// </summary>
        string Update(params string[] args) { return Child.Driver(program, null, new[] { "update" }.Concat(args).ToArray()); }

        /// <summary>
        /// Tests expect no .tmp files left in the program folder once a run ends.
        /// </summary>
        string[] Temporary() { return Directory.GetFiles(program, "*.tmp"); }

        [Fact]
        public void ANewerVersionDownloadsEveryFileAndRecordsIt()
        {
            string other = Path.Combine(program, "other");
            Directory.CreateDirectory(other);
            Offer("[\"2.0\", " + Entry("lib.dat") + ", " + Entry("Files_1_0.dll") + ", " + Entry("extra.dat", to: other) + "]", "lib.dat", "Files_1_0.dll", "extra.dat");
            Serve();
            // Installed 1.0 against offered 2.0 downloads every entry, then records version 2.0.
            Assert.Equal("message: Download Complete\nprogress: Download Complete\nstart: True\nversion: 2.0", Update("1.0"));
            Assert.Equal("new lib.dat", File.ReadAllText(Path.Combine(program, "lib.dat")));
            Assert.Equal("new Files_1_0.dll", File.ReadAllText(Path.Combine(program, "Files_1_0.dll")));
            // The other folder receives exactly the one file meant for it.
            Assert.Equal(new[] { Path.Combine(other, "extra.dat") }, Directory.GetFiles(other));
            Assert.Empty(Temporary());
        }

        [Fact]
        public void TheInstalledVersionHasNoUpdates()
        {
            Offer("[\"2.0\", " + Entry("lib.dat") + "]", "lib.dat");
            Serve();
            // With the same version nothing is fetched, so lib.dat never appears.
            Assert.Equal("message: No Updates Available", Update("2.0"));
            Assert.False(File.Exists(Path.Combine(program, "lib.dat")));
        }

        [Fact]
        public void TheConverterDownloadsThroughTheProxy()
        {
            // The converter is fetched from download/dcwindow rather than Downloads, here by way
            // of the proxy.
            File.WriteAllText(Path.Combine(served, "download", "dcwindow", "gsdll32.dll"), "converter");
            Serve();
            ProxyThroughServer();
            Assert.StartsWith("message: Download Complete", Update("converter"));
            Assert.Equal("converter", File.ReadAllText(Path.Combine(program, "gsdll32.dll")));
        }

        [Fact]
        public void WithAManualProxyEveryRequestGoesThroughIt()
        {
            // The update address names a host the test never serves, so the download only succeeds
            // because the proxy setting sends every request to the local server.
            Setting("path", "http://updates.example");
            ProxyThroughServer();
            Offer("[\"2.0\", " + Entry("lib.dat", "updates.example") + "]", "lib.dat");
            Serve();
            Assert.StartsWith("message: Download Complete", Update("1.0"));
            Assert.Equal("new lib.dat", File.ReadAllText(Path.Combine(program, "lib.dat")));
        }

        [Fact]
        public void FailuresAreReportedAndLeaveNothingBehind()
        {
            // The steps run in order on one folder: first no server at all, then an unreadable
            // list, then a list naming a file the server lacks. The partial update must leave
            // neither lib.dat nor any .tmp file.
            Assert.StartsWith("progress: Download Failed, Please try again later\nstart: True\n", Update("1.0"));
            Offer("this is not a list");
            Serve();
            Assert.StartsWith("message: Unable to get update information, please try again.\n", Update("1.0"));
            Offer("[\"2.0\", " + Entry("lib.dat") + ", " + Entry("missing.dat") + "]", "lib.dat");
            Assert.StartsWith("message: Unable to download missing.dat \nError : ", Update("1.0"));
            Assert.Empty(Temporary());
            Assert.False(File.Exists(Path.Combine(program, "lib.dat")));
            // A file that cannot be put in place (here a folder stands in its way) fails the update.
            Directory.CreateDirectory(Path.Combine(program, "lib.dat"));
            Offer("[\"2.0\", " + Entry("lib.dat") + "]", "lib.dat");
            // A folder named lib.dat blocks the file from being put in place, and version 2.0 must
            // not be recorded.
            string blocked = Update("1.0");
            Assert.StartsWith("message: Update Failed \nError : ", blocked);
            Assert.DoesNotContain("version: 2.0", blocked);
        }

        [Fact]
        public void ANewAutoUpdateIsPutInPlaceOnClose()
        {
            Offer("[\"2.0\", " + Entry("AutoUpdate.exe") + "]", "AutoUpdate.exe");
            Serve();
            Assert.StartsWith("message: Download Complete", Update("1.0", "close"));
            string exe = Path.Combine(program, "AutoUpdate.exe");
            // AutoUpdate.exe is replaced after close, so the test polls up to 100 times at 100 ms,
            // about 10 seconds, for its .tmp to disappear.
            for (int i = 0; i < 100 && File.Exists(exe + ".tmp"); i++) Thread.Sleep(100);
            Assert.Equal("new AutoUpdate.exe", File.ReadAllText(exe));
        }

        [Fact]
        public void ClosingDuringADownloadRemovesWhatItFetched()
        {
            // A server that sends the list, then 1 KB of a 1 MB file, and the rest two seconds later.
            TcpListener slow = new TcpListener(IPAddress.Loopback, port);
            slow.Start();
            new Thread(() =>
            {
                try
                {
                    // Request 0 gets the list. Every later request gets a header promising 1048576
                    // bytes: 1024 are sent at once and the remaining 1047552 two seconds later
                    // from a separate thread, so the accept loop stays free.
                    for (int request = 0; ; request++)
                    {
                        Socket client = slow.AcceptSocket();
                        // The request is read once and never parsed; requests differ only by their
                        // count.
                        new NetworkStream(client).Read(new byte[4096], 0, 4096);
                        string list = "[\"2.0\", " + Entry("big.dat") + "]";
                        string head = "HTTP/1.0 200 OK\r\nContent-Length: " + (request == 0 ? list.Length : 1 << 20) + "\r\n\r\n";
                        client.Send(System.Text.Encoding.ASCII.GetBytes(head + (request == 0 ? list : new string('x', 1024))));
                        int rest = request == 0 ? 0 : (1 << 20) - 1024;
                        new Thread(() => { Thread.Sleep(rest > 0 ? 2000 : 0); client.Send(new byte[rest]); client.Close(); }).Start();
                    }
                }
                catch (Exception) { } // stopped
            }) { IsBackground = true }.Start();
            try
            {
                // Cancelling while the body is held back must leave neither big.dat nor its .tmp.
                Update("1.0", "cancel");
                Assert.Empty(Temporary());
                Assert.False(File.Exists(Path.Combine(program, "big.dat")));
            }
            finally { slow.Stop(); }
        }
    }
}
