/*
 * Checks the sign-in dialog against a local registration server process, running each step through
 * Driver in a mono child process and comparing what that process prints. The constructor stores
 * settings through the host's setkey command: the server path on a free loopback port, the proxy
 * switched off, and Username and Systemname blanked. Those stored keys persist from one Driver run
 * to the next, so tests blank Username again where a second sign-in must be seen to store it. Each
 * test starts its own server with two accounts, and Dispose kills whichever server is still held.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GarmeNia.Activation;
using Xunit;

namespace Tests
{
    /// <summary>The sign-in dialog against the registration server stand-in, each run through Driver.</summary>
    public class ActivationTests : IDisposable
    {
        static readonly string build = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Two accounts: ann has a password and Facebook uid 1001, and bob carries mailSent, for
        /// which the tests expect the activation-mail message instead of Thanks.
        /// </summary>
        const string Accounts = "[{\"user\": \"ann\", \"password\": \"secret\", \"facebook\": \"1001\"}, {\"user\": \"bob\", \"password\": \"pw2\", \"mailSent\": true}]";
        const string Thanks = "message: Thank you for registering GarmeNia.Please restart your Desktop Client.";
        /// <summary>
        /// A fresh folder for each test instance; Child.Server writes the accounts file beside it,
        /// in the parent folder, as PORT.json.
        /// </summary>
        readonly string served = Path.Combine(Path.GetTempPath(), "registration-" + Guid.NewGuid().ToString("N"), "files");
        /// <summary>
        /// FreePort releases the port again, so the server started later can bind it.
        /// </summary>
        readonly int port = Child.FreePort();
        Process server;

        public ActivationTests()
        {
            Directory.CreateDirectory(served);
            // HtmlProxySetting 0 is read back as "No Proxy", and blank Username and Systemname
            // make each run's exit lines show only what that run stored.
            foreach (string[] setting in new[] { new[] { "path", "http://127.0.0.1:" + port }, new[] { "HtmlProxySetting", "0" }, new[] { "Username", "" }, new[] { "Systemname", "" } })
                Child.Host(null, "setkey", setting[0], setting[1]);
        }

        public void Dispose()
        {
            // server is null when a test never started one or has already killed it and read its
            // log.
            if (server != null) { server.Kill(); server.WaitForExit(); }
        }

        static string Driver(string environment, params string[] args) { return Child.Driver(build, environment, args); }

        /// <summary>
        /// Thanks comes from the dialog; the Username and Systemname lines are printed at process
        /// exit by Driver.Activate, and Systemname is expected to equal this machine's DNS host
        /// name.
        /// </summary>
        string SignedIn(string user) { return Thanks + "\nUsername: " + user + "\nSystemname: " + System.Net.Dns.GetHostName(); }

        [Fact]
        public void ValidateOrEnterSignsInAKnownUser()
        {
            server = Child.Server(served, port, Accounts);
            Assert.Equal(SignedIn("ann"), Driver(null, "activate", "ann", "secret"));
            // Blanking Username makes the Enter-key run prove that it stores the user itself.
            Child.Host(null, "setkey", "Username", "");
            Assert.Equal(SignedIn("ann"), Driver(null, "activate", "ann", "secret", "enter"));
        }

        [Fact]
        public void RefusalsLeaveTheDialogReadyForAnotherTry()
        {
            // No server has been started yet, so nothing listens on the port; the error text that
            // follows varies, hence StartsWith.
            Assert.StartsWith("message: Connection with the registration server interrupted. Please try after sometime. Error: ", Driver(null, "activate", "ann", "secret"));
            server = Child.Server(served, port, Accounts);
            // A wrong password clears the box, leaves Validate enabled and stores nothing; Run's
            // Trim drops the space after the empty Systemname.
            Assert.Equal("message: Invalid username or password.\npassword: \nvalidate: True\nUsername: \nSystemname:", Driver(null, "activate", "ann", "wrong"));
            // An empty password is refused first, then "retry" types the right one and validates
            // again.
            Assert.Equal("message: Please enter the necessary fields.\n" + SignedIn("ann"), Driver(null, "activate", "ann", "", "retry", "secret"));
        }

        [Fact]
        public void AnAccountAwaitingItsMailIsRecorded()
        {
            server = Child.Server(served, port, Accounts);
            // The awaiting account still has its Username and Systemname stored.
            Assert.Equal("message: Mail has been sent to your email address for activation.Please restart your desktop client after activation.\nUsername: bob\nSystemname: " + System.Net.Dns.GetHostName(),
                Driver(null, "activate", "bob", "pw2"));
        }

        [Fact]
        public void FacebookSignsInAKnownUid()
        {
            server = Child.Server(served, port, Accounts);
            // The uid comes from the FACEBOOK_UID environment variable with user and password left
            // empty; 999 matches no account.
            Assert.Equal(SignedIn("ann"), Driver("FACEBOOK_UID=1001", "activate", "", "", "facebook"));
            Assert.StartsWith("message: This Facebook account is not registered.\n", Driver("FACEBOOK_UID=999", "activate", "", "", "facebook"));
        }

        [Fact]
        public void ProxySettingsAreStoredAndUsed()
        {
            string[] auto = Driver(null, "proxy", "auto").Split('\n');
            // Only "stored: 2" is compared, since the IP and port keys may keep earlier values;
            // Trim removes the trailing spaces that empty boxes leave.
            Assert.Equal(new[] { "message: Setting Saved", "stored: 2", "reopened: Auto-detect proxy settings" }, new[] { auto[0], auto[1].Substring(0, 9), auto[2].Trim() });
            Assert.Equal("message: Kindly enter proxy IP address and port", Driver(null, "proxy", "manual", "", "8080").Split('\n')[0]);
            Assert.Equal("message: IP Address in invalid", Driver(null, "proxy", "manual", "300.1.2.3", "8080").Split('\n')[0]);
            Assert.Equal("message: Setting Saved\nstored: 1 127.0.0.1 " + port + "\nreopened: Manual Proxy Configuration 127.0.0.1 " + port, Driver(null, "proxy", "manual", "127.0.0.1", port.ToString()));
            // The path now names another host, so the sign-in is expected to succeed only through
            // the manual proxy just stored, which points at the server's port.
            Child.Host(null, "setkey", "path", "http://registration.example");
            server = Child.Server(served, port, Accounts);
            Assert.Equal(SignedIn("ann"), Driver(null, "activate", "ann", "secret"));
            string[] none = Driver(null, "proxy", "none").Split('\n');
            Assert.Equal(new[] { "message: Setting Saved", "stored: 0", "reopened: No Proxy" }, new[] { none[0], none[1].Substring(0, 9), none[2].Trim() });
        }

        /// <summary>With stubs/bin (Internet Explorer's stand-in) on PATH, as tests/run sets it.</summary>
        [Fact]
        public void TheSignUpLinkOpensTheSite()
        {
            Assert.Contains("iexplore opens www.desktop-client.example", Driver(null, "activate", "", "", "signup"));
        }

        [Fact]
        public void EachSignInSendsTheFingerprintAndTheOldMac()
        {
            string id = hardwareID.getUID();
            // The fingerprint is expected to be 32 uppercase hex digits.
            Assert.Matches("^[0-9A-F]{32}$", id);
            server = Child.Server(served, port, Accounts);
            Driver(null, "activate", "ann", "secret");
            Driver("FACEBOOK_UID=1001", "activate", "", "", "facebook");
            // The server must have exited before its standard error can be read to the end.
            server.Kill();
            server.WaitForExit();
            string[] forms = server.StandardError.ReadToEnd().Split('\n').Where(l => l.Contains(" form ")).ToArray();
            // Cleared so that Dispose does not kill the server a second time.
            server = null;
            Assert.Equal(2, forms.Length);
            // Both the password and the Facebook sign-in must end their form with the fingerprint
            // as mac, the host name and the MAC address as oldmac.
            Assert.All(forms, form => Assert.EndsWith("mac=" + id + "&systemname=" + System.Net.Dns.GetHostName() + "&oldmac=" + hardwareID.getMacAddress(), form.Trim()));
        }
    }
}
