/*
 * Lets the user register this machine with a server, either by typing a user name and password
 * (the Validate button or Enter in the password box, both reaching OnClick) or through Facebook
 * (Connect_Click). Both paths build a URL-encoded form body from cached machine identifiers and
 * the host name and POST it to the registry value "path" plus REGFORMURL. They use a proxy when
 * the static proxy fields say so, then decide the outcome from the response headers. A success or
 * a "Mail has been sent" reply writes values under HKCU\SOFTWARE\GarmeNia\Settings and ends the
 * process. Load must run before a click, because that is where rootPath is read.
 */
using System;
using System.Windows.Forms;
namespace GarmeNia.Activation
{
    using System.IO;
    using System.Management;
    using Microsoft.Win32;
    using System.Text;
    using System.Net;
    using System.Diagnostics;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;

    public class UserActivation : System.Windows.Forms.Form
    {
        public UserActivation(bool httpproxy, string proxyip, string proxyport)
        {
            //
            // Required for Windows Form Designer support
            //

            InitializeComponent();
            // The proxy fields are static, so the most recently constructed form sets the proxy
            // used by every instance.
            isHttpProxy = httpproxy;
            httpProxyip = proxyip;
            httpProxyPort = proxyport;


        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox Password_text;
        private System.Windows.Forms.TextBox Username_text;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        public static bool isHttpProxy = false;
        public static string httpProxyip = "";
        /// <summary>
        /// Parsed with int.Parse only when a request is built, so an empty or non-numeric port
        /// throws inside the try and shows the connection message.
        /// </summary>
        public static string httpProxyPort = "";


        public const string USERNAME = "Username";
        public const string REGFORMURL = "/desktopInstall.html";
        public const string SUBKEY = "SOFTWARE\\GarmeNia\\Settings";
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Button Connect;
        private System.Windows.Forms.Button btnValidate;
        private System.Windows.Forms.GroupBox groupBoxSignIn;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnProxySetting;

        /// <summary>
        /// Windows sends this message to ask whether the session may end; the flag only records it,
        /// and base.WndProc still handles the message normally.
        /// </summary>
        private const int WM_QUERYENDSESSION = 0x0011;
        private bool endSessionPending = false;
        private bool _appClose = true;

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_QUERYENDSESSION) endSessionPending = true;
            base.WndProc(ref m);
        }

        /// <summary>
        /// Write-only. The value decides whether the Setting button is visible, which is read at
        /// Load, so set it before the form loads. It also decides whether closing the form ends the
        /// process.
        /// </summary>
        public bool CloseAppOnExit
        {
            set
            {
                _appClose = value;
            }
        }

        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("iexplore", "www.desktop-client.example");
        }

        /// <summary>
        /// This hides Form.Show rather than overriding it, so the Activate call happens only when
        /// Show is called through a UserActivation reference.
        /// </summary>
        public void Show()
        {
            this.Activate();
            base.Show();
        }

        private void Connect_Click(object sender, EventArgs e)
        {
            // These steps run before the try block, so an exception from the Facebook service or
            // the hardware lookups is not turned into the connection message.
            Facebook.Winforms.Components.FacebookService service = new Facebook.Winforms.Components.FacebookService();
            service.ApplicationKey = "YOUR_FACEBOOK_APPLICATION_KEY";
            service.ConnectToFacebook();
            String uid = service.uid.ToString();
            String macaddress = getCPUID();
            String systemname = System.Net.Dns.GetHostName();
            ASCIIEncoding encoding = new ASCIIEncoding();
            // Unlike OnClick, these values go into the body without Uri.EscapeDataString.
            string postData = string.Format("uid={0}&mac={1}&systemname={2}&oldmac={3}", uid, macaddress, systemname, getOldMacAddress());

            byte[] ybyte = encoding.GetBytes(postData);

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(rootPath + REGFORMURL);

                if (isHttpProxy)
                {
                    WebProxy myProxy = new WebProxy(httpProxyip, int.Parse(httpProxyPort));
                    request.Proxy = myProxy;
                }

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must be set before GetRequestStream and must match the bytes
                // written. With ASCII encoding that is one byte per character.
                request.ContentLength = ybyte.Length;
                Stream ostream = request.GetRequestStream();
                ostream.Write(ybyte, 0, ybyte.Length);
                ostream.Close();
                HttpWebResponse httpWRes = (HttpWebResponse)request.GetResponse();
                WebHeaderCollection headerList = httpWRes.Headers;
                // Success is decided by the value of the first response header by position, not by
                // a named header. The "msg" header carries the text shown to the user.
                if (headerList.Get(0).ToString().Equals("success"))
                {
                    // On this path the stored user name comes from the server's "msg" header, not
                    // from the form.
                    String username = headerList.Get("msg");
                    setKey(USERNAME, username);
                    setKey("Systemname", systemname);
                    MessageBox.Show("Thank you for registering GarmeNia.Please restart your Desktop Client.", "GarmeNia");
                    // Exit ends the whole process at once, which is why the message tells the user
                    // to restart the client.
                    System.Environment.Exit(0);
                    this.Close();
                }
                else
                {
                    // A reply without a "msg" header makes Get return null, so Contains throws and
                    // the catch shows the connection message. On this path only Systemname is
                    // stored, while OnClick also stores the user name.
                    if (headerList.Get("msg").Contains("Mail has been sent"))
                    {
                        setKey("Systemname", systemname);
                        MessageBox.Show(headerList.Get("msg") + "Please restart your desktop client after activation.", "GarmeNia");
                        System.Environment.Exit(0);
                    }
                    else
                        MessageBox.Show(headerList.Get("msg"), "GarmeNia");
                }
                httpWRes.Close();

            }
            catch (Exception ex)
            {
                // GetResponse throws WebException for error status codes, so server errors also
                // end here.
                System.Console.WriteLine("Exception = " + ex.Message);
                MessageBox.Show("Connection with the registration server interrupted. Please try after sometime.", "GarmeNia");
            }
        }
        private void Validate_Click(object sender, EventArgs e)
        {
            OnClick();
        }


        /// <summary>
        /// An empty string means "not fetched yet". The result of hardwareID.getUID is cached for
        /// the form's lifetime, and an empty result is fetched again on the next call.
        /// </summary>
        string UUID = "";
        public string getCPUID()
        {
            if (String.IsNullOrEmpty(UUID))
                UUID = hardwareID.getUID();

            return UUID;
        }

        /// <summary>
        /// Cached the same way as UUID and sent as the "oldmac" field by both registration paths.
        /// </summary>
        string oldMacAddress = "";
        public string getOldMacAddress()
        {
            if (string.IsNullOrEmpty(oldMacAddress))
                oldMacAddress = hardwareID.getMacAddress();
            return oldMacAddress;
        }
        private void OnClick()
        {
            // The button is disabled before the empty-field check, so it is greyed even while that
            // quick message is shown.
            btnValidate.Enabled = false;
            String username = Username_text.Text;
            String password = Password_text.Text;
            string macaddress = getCPUID();
            string systemname = System.Net.Dns.GetHostName();
            // Only exactly empty text is rejected; a user name of " " passes and is sent.
            if (username.Equals("") || password.Equals(""))
                MessageBox.Show("Please enter the necessary fields.", "GarmeNia");
            else
            {
                ASCIIEncoding encoding = new ASCIIEncoding();
                // User name and password are percent-encoded so that "&" or "=" in them cannot
                // split fields. For example, "a&b" is sent as "a%26b".
                string postData = string.Format("user={0}&password={1}&mac={2}&systemname={3}&oldmac={4}", Uri.EscapeDataString(username),
                                                Uri.EscapeDataString(password), macaddress, systemname, getOldMacAddress());
                byte[] ybyte = encoding.GetBytes(postData);

                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(rootPath + REGFORMURL);

                    if (isHttpProxy)
                    {
                        WebProxy myProxy = new WebProxy(httpProxyip, int.Parse(httpProxyPort));
                        request.Proxy = myProxy;
                    }

                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = ybyte.Length;
                    Stream ostream = request.GetRequestStream();
                    ostream.Write(ybyte, 0, ybyte.Length);
                    ostream.Close();
                    HttpWebResponse httpWRes = (HttpWebResponse)request.GetResponse();
                    WebHeaderCollection headerList = httpWRes.Headers;
                    if (headerList.Get(0).ToString().Equals("success"))
                    {
                        setKey(USERNAME, username);
                        setKey("Systemname", systemname);
                        MessageBox.Show("Thank you for registering GarmeNia.Please restart your Desktop Client.", "GarmeNia");
                        // Close raises FormClosing, which already exits when _appClose is true.
                        // Otherwise Exit on the next line ends the process.
                        this.Close();
                        System.Environment.Exit(0);
                    }
                    else
                    {
                        if (headerList.Get("msg").Contains("Mail has been sent"))
                        {
                            setKey(USERNAME, username);
                            setKey("Systemname", systemname);
                            MessageBox.Show(headerList.Get("msg") + "Please restart your desktop client after activation.", "GarmeNia");
                            System.Environment.Exit(0);
                        }
                        else
                        {
                            MessageBox.Show(headerList.Get("msg"), "GarmeNia");
                            // Only the password is cleared after a rejection, so the user name
                            // stays for the retry.
                            Password_text.Text = "";
                        }
                    }
                    httpWRes.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Connection with the registration server interrupted. Please try after sometime. Error: " + ex.Message, "GarmeNia");
                }
            }
            // Runs after the empty-field message, a rejection or a caught error, so the user can
            // retry. It is not reached on the paths that exit.
            btnValidate.Enabled = true;
        }

        /// <summary>
        /// Writes a string under HKCU\SOFTWARE\GarmeNia\Settings and creates the key if it is absent.
        /// Flush pushes the value to the store before the key is closed.
        /// </summary>
        public static void setKey(String key, String value)
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(SUBKEY, true);
            if (rk == null)
            {
                rk = Registry.CurrentUser.CreateSubKey(SUBKEY);
            }
            rk.SetValue(key, value);
            rk.Flush();
            rk.Close();
        }
        private void splitContainer1_Panel2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }

        private void splitContainer1_Panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }

        private void groupBoxSignIn_Enter(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Opening with write access and creating the key when it is missing means a read also
        /// creates the settings key. A missing value yields "" rather than null, e.g.
        /// getKey("path") on a fresh profile returns "".
        /// </summary>
        public static String getKey(String key)
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(SUBKEY, true);
            if (rk == null)
            {
                rk = Registry.CurrentUser.CreateSubKey(SUBKEY);
            }
            String value = rk.GetValue(key) == null ? "" : rk.GetValue(key).ToString();
            rk.Close();
            return value;
        }

        /// <summary>
        /// Concatenated directly with REGFORMURL, so the registry "path" value must hold a scheme
        /// and host with no trailing slash. If it is still empty, WebRequest.Create gets a relative
        /// string and throws into the catch.
        /// </summary>
        string rootPath = "";
        private void UserActivation_Load(object sender, EventArgs e)
        {
            // The proxy Setting button is shown only when closing this form ends the application.
            btnProxySetting.Visible=_appClose;
            rootPath = getKey("path");
        }

        /// <summary>
        /// When _appClose is true (the default), any close, by the title bar or by Close(),
        /// terminates the process.
        /// </summary>
        private void UserActivation_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_appClose)
                System.Environment.Exit(0);
        }

        /// <summary>
        /// Enter in the password box submits exactly like the Validate button.
        /// </summary>
        private void Password_text_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                OnClick();
            }
        }


        public static string selectedProxy = "";

        private void btnProxySetting_Click(object sender, EventArgs e)
        {
            // The proxy dialog is modal, so this form waits until it closes.
            httpProxy h = new httpProxy();
            h.ShowDialog();
        }

        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the controls and wires the Validate, Connect, link, password KeyDown, Load and
        /// FormClosing handlers. The constructor calls it before setting any other state.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserActivation));
            this.btnValidate = new System.Windows.Forms.Button();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.Password_text = new System.Windows.Forms.TextBox();
            this.Username_text = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBoxSignIn = new System.Windows.Forms.GroupBox();
            this.btnProxySetting = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Connect = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBoxSignIn.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnValidate
            // 
            this.btnValidate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnValidate.Location = new System.Drawing.Point(136, 99);
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Size = new System.Drawing.Size(108, 32);
            this.btnValidate.TabIndex = 6;
            this.btnValidate.Text = "Validate";
            this.btnValidate.UseVisualStyleBackColor = true;
            this.btnValidate.Click += new System.EventHandler(this.Validate_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.Location = new System.Drawing.Point(117, 151);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(140, 28);
            this.linkLabel1.TabIndex = 5;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "New User? \r\nClick here to Sign up.";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(52, 62);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 15);
            this.label4.TabIndex = 4;
            this.label4.Text = "Password";
            // 
            // Password_text
            // 
            this.Password_text.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Password_text.Location = new System.Drawing.Point(136, 60);
            this.Password_text.Name = "Password_text";
            this.Password_text.PasswordChar = '*';
            this.Password_text.Size = new System.Drawing.Size(156, 20);
            this.Password_text.TabIndex = 3;
            this.Password_text.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Password_text_KeyDown);
            // 
            // Username_text
            // 
            this.Username_text.Location = new System.Drawing.Point(136, 26);
            this.Username_text.Name = "Username_text";
            this.Username_text.Size = new System.Drawing.Size(156, 20);
            this.Username_text.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(52, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 15);
            this.label2.TabIndex = 0;
            this.label2.Text = "Username";
            // 
            // groupBoxSignIn
            // 
            this.groupBoxSignIn.Controls.Add(this.btnProxySetting);
            this.groupBoxSignIn.Controls.Add(this.label2);
            this.groupBoxSignIn.Controls.Add(this.Username_text);
            this.groupBoxSignIn.Controls.Add(this.linkLabel1);
            this.groupBoxSignIn.Controls.Add(this.btnValidate);
            this.groupBoxSignIn.Controls.Add(this.label4);
            this.groupBoxSignIn.Controls.Add(this.Password_text);
            this.groupBoxSignIn.Location = new System.Drawing.Point(16, 66);
            this.groupBoxSignIn.Name = "groupBoxSignIn";
            this.groupBoxSignIn.Size = new System.Drawing.Size(374, 216);
            this.groupBoxSignIn.TabIndex = 6;
            this.groupBoxSignIn.TabStop = false;
            this.groupBoxSignIn.Text = "Sign In";
            this.groupBoxSignIn.Enter += new System.EventHandler(this.groupBoxSignIn_Enter);
            // 
            // btnProxySetting
            // 
            this.btnProxySetting.Location = new System.Drawing.Point(136, 187);
            this.btnProxySetting.Name = "btnProxySetting";
            this.btnProxySetting.Size = new System.Drawing.Size(108, 23);
            this.btnProxySetting.TabIndex = 7;
            this.btnProxySetting.Text = "Setting";
            this.btnProxySetting.UseVisualStyleBackColor = true;
            this.btnProxySetting.Click += new System.EventHandler(this.btnProxySetting_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.Connect);
            this.groupBox1.Location = new System.Drawing.Point(16, 288);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(374, 87);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Social Networks";
            // 
            // Connect
            // 
            this.Connect.BackColor = System.Drawing.Color.Transparent;
            this.Connect.Image = global::GarmeNia.Activation.Properties.Resources.facebook_pic_re;
            this.Connect.Location = new System.Drawing.Point(136, 29);
            this.Connect.Name = "Connect";
            this.Connect.Size = new System.Drawing.Size(108, 34);
            this.Connect.TabIndex = 1;
            this.Connect.UseVisualStyleBackColor = false;
            this.Connect.Click += new System.EventHandler(this.Connect_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::GarmeNia.Activation.Properties.Resources.Validate_new;
            this.pictureBox1.Location = new System.Drawing.Point(-3, -2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(554, 51);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // UserActivation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(408, 384);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxSignIn);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserActivation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Garmenia";
            this.Load += new System.EventHandler(this.UserActivation_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UserActivation_FormClosing);
            this.groupBoxSignIn.ResumeLayout(false);
            this.groupBoxSignIn.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
