/*
 * Lets the user pick no proxy, auto-detect or a manual HTTP proxy, and saves the choice as a mode
 * code ("0" none, "2" auto-detect, "1" manual) along with the manual address and port. The radio
 * buttons decide which inputs are live: the address and port boxes start disabled and are enabled
 * only while manual is checked, and the port box accepts only digits.
 */
namespace GarmeNia.Activation
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Net;
    using System.Windows.Forms;
    using Microsoft.Win32;

    /// <summary>
    /// Proxy settings dialog. Apply writes the choice to HKCU\SOFTWARE\GarmeNia\Settings and
    /// mirrors it into the UserActivation statics; Load reads it back from those statics, not from
    /// the registry.
    /// </summary>
    public class httpProxy : Form
    {
        private IContainer components = null;

        private RadioButton radautoproxy;

        private Button btnProxyHelp;

        private GroupBox groupBox7;

        private Label label10;

        private TextBox txtproxyport;

        private Label label11;

        private TextBox txtproxyip;

        private Button btnProxyCancel;

        private Button btnApplyProxy;

        private GroupBox groupBox6;

        private RadioButton radManualProxy;

        private RadioButton radNoProxy;

        public httpProxy()
        {
            this.InitializeComponent();
        }

        private void btnApplyProxy_Click(object sender, EventArgs e)
        {
            // Non-manual modes need no input; they clear address and port in the statics but leave
            // any earlier HtmlProxyIP and HtmlProxyPort registry values in place.
            if (!this.radManualProxy.Checked)
            {
                if (this.radNoProxy.Checked)
                {
                    this.setKey("HtmlProxySetting", "0");
                    UserActivation.selectedProxy = "0";
                    UserActivation.isHttpProxy = false;
                    UserActivation.httpProxyip = string.Empty;
                    UserActivation.httpProxyPort = string.Empty;
                }
                else
                {
                    this.setKey("HtmlProxySetting", "2");
                    UserActivation.selectedProxy = "2";
                    UserActivation.isHttpProxy = false;
                    UserActivation.httpProxyip = string.Empty;
                    UserActivation.httpProxyPort = string.Empty;
                }

                MessageBox.Show("Setting Saved", "GarmeNia");
                this.Close();
                return;
            }

            // Manual mode requires both fields, and validation runs before any write, so a
            // rejected entry changes neither the registry nor the statics.
            if (string.IsNullOrEmpty(this.txtproxyip.Text) || string.IsNullOrEmpty(this.txtproxyport.Text))
            {
                MessageBox.Show("Kindly enter proxy IP address and port", "GarmeNia");
                this.txtproxyip.Focus();
                return;
            }

            if (!this.IsValidIP(this.txtproxyip.Text))
            {
                MessageBox.Show("IP Address in invalid", "GarmeNia");
                return;
            }

            // Address and port are written before the mode code, and the port is stored as the
            // digit text typed, e.g. "8080".
            this.setKey("HtmlProxyIP", this.txtproxyip.Text);
            this.setKey("HtmlProxyPort", this.txtproxyport.Text);
            this.setKey("HtmlProxySetting", "1");
            UserActivation.selectedProxy = "1";
            UserActivation.isHttpProxy = true;
            UserActivation.httpProxyip = this.txtproxyip.Text;
            UserActivation.httpProxyPort = this.txtproxyport.Text;
            MessageBox.Show("Setting Saved", "GarmeNia");
            this.Close();
        }

        private bool IsValidIP(string addr)
        {
            IPAddress ip;
            // Accepts any text IPAddress.TryParse accepts, IPv6 forms included, though the box's
            // MaxLength of 15 limits how long an entry can be.
            return IPAddress.TryParse(addr, out ip);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox6 = new GroupBox();
            this.btnProxyHelp = new Button();
            this.groupBox7 = new GroupBox();
            this.label10 = new Label();
            this.txtproxyport = new TextBox();
            this.label11 = new Label();
            this.txtproxyip = new TextBox();
            this.btnProxyCancel = new Button();
            this.btnApplyProxy = new Button();
            this.radManualProxy = new RadioButton();
            this.radNoProxy = new RadioButton();
            this.radautoproxy = new RadioButton();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.SuspendLayout();

            // groupBox6
            this.groupBox6.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBox6.Controls.Add(this.radautoproxy);
            this.groupBox6.Controls.Add(this.btnProxyHelp);
            this.groupBox6.Controls.Add(this.groupBox7);
            this.groupBox6.Controls.Add(this.btnProxyCancel);
            this.groupBox6.Controls.Add(this.btnApplyProxy);
            this.groupBox6.Controls.Add(this.radManualProxy);
            this.groupBox6.Controls.Add(this.radNoProxy);
            this.groupBox6.Font = new Font("Arial", 8.25f, FontStyle.Bold);
            this.groupBox6.Location = new Point(11, 11);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new Size(460, 212);
            this.groupBox6.TabIndex = 4;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Proxy Setting";

            // btnProxyHelp
            this.btnProxyHelp.Location = new Point(282, 165);
            this.btnProxyHelp.Name = "btnProxyHelp";
            this.btnProxyHelp.Size = new Size(93, 26);
            this.btnProxyHelp.TabIndex = 13;
            this.btnProxyHelp.Text = "Help";
            this.btnProxyHelp.UseVisualStyleBackColor = true;
            
            // groupBox7
            this.groupBox7.Controls.Add(this.label10);
            this.groupBox7.Controls.Add(this.txtproxyport);
            this.groupBox7.Controls.Add(this.label11);
            this.groupBox7.Controls.Add(this.txtproxyip);
            this.groupBox7.Location = new Point(55, 91);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new Size(330, 44);
            this.groupBox7.TabIndex = 12;
            this.groupBox7.TabStop = false;
            
            // label10
            this.label10.AutoSize = true;
            this.label10.Location = new Point(230, 19);
            this.label10.Name = "label10";
            this.label10.Size = new Size(30, 14);
            this.label10.TabIndex = 9;
            this.label10.Text = "Port";
            
            // txtproxyport
            this.txtproxyport.Enabled = false;
            this.txtproxyport.Location = new Point(269, 16);
            this.txtproxyport.MaxLength = 5;
            this.txtproxyport.Name = "txtproxyport";
            this.txtproxyport.Size = new Size(49, 20);
            this.txtproxyport.TabIndex = 8;
            this.txtproxyport.KeyPress += txtproxyport_KeyPress;
            
            // label11
            this.label11.AutoSize = true;
            this.label11.Location = new Point(13, 18);
            this.label11.Name = "label11";
            this.label11.Size = new Size(69, 14);
            this.label11.TabIndex = 7;
            this.label11.Text = "HTTP Proxy";
            
            // txtproxyip
            this.txtproxyip.Enabled = false;
            this.txtproxyip.Location = new Point(83, 15);
            this.txtproxyip.MaxLength = 15;
            this.txtproxyip.Name = "txtproxyip";
            this.txtproxyip.Size = new Size(136, 20);
            this.txtproxyip.TabIndex = 6;
            
            // btnProxyCancel
            this.btnProxyCancel.DialogResult = DialogResult.Cancel;
            this.btnProxyCancel.Location = new Point(167, 165);
            this.btnProxyCancel.Name = "btnProxyCancel";
            this.btnProxyCancel.Size = new Size(93, 26);
            this.btnProxyCancel.TabIndex = 7;
            this.btnProxyCancel.Text = "Cancel";
            this.btnProxyCancel.UseVisualStyleBackColor = true;
            
            // btnApplyProxy
            this.btnApplyProxy.Location = new Point(60, 165);
            this.btnApplyProxy.Name = "btnApplyProxy";
            this.btnApplyProxy.Size = new Size(93, 26);
            this.btnApplyProxy.TabIndex = 6;
            this.btnApplyProxy.Text = "Apply";
            this.btnApplyProxy.UseVisualStyleBackColor = true;
            this.btnApplyProxy.Click += btnApplyProxy_Click;
            
            // radManualProxy
            this.radManualProxy.AutoSize = true;
            this.radManualProxy.Location = new Point(55, 69);
            this.radManualProxy.Name = "radManualProxy";
            this.radManualProxy.Size = new Size(176, 18);
            this.radManualProxy.TabIndex = 1;
            this.radManualProxy.Tag = "1";
            this.radManualProxy.Text = "Manual Proxy Configuration";
            this.radManualProxy.UseVisualStyleBackColor = true;
            this.radManualProxy.CheckedChanged += radManualProxy_CheckedChanged;
            
            // radNoProxy
            this.radNoProxy.AutoSize = true;
            this.radNoProxy.Checked = true;
            this.radNoProxy.Location = new Point(55, 28);
            this.radNoProxy.Name = "radNoProxy";
            this.radNoProxy.Size = new Size(73, 18);
            this.radNoProxy.TabIndex = 0;
            this.radNoProxy.TabStop = true;
            this.radNoProxy.Tag = "0";
            this.radNoProxy.Text = "No Proxy";
            this.radNoProxy.UseVisualStyleBackColor = true;
            
            // radautoproxy
            this.radautoproxy.AutoSize = true;
            this.radautoproxy.Location = new Point(55, 48);
            this.radautoproxy.Name = "radautoproxy";
            this.radautoproxy.Size = new Size(173, 18);
            this.radautoproxy.TabIndex = 15;
            this.radautoproxy.Tag = "0";
            this.radautoproxy.Text = "Auto-detect proxy settings";
            this.radautoproxy.UseVisualStyleBackColor = true;
            
            // httpProxy
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.btnProxyCancel;
            this.ClientSize = new Size(478, 228);
            this.Controls.Add(this.groupBox6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "httpProxy";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Proxy Settings";
            this.Load += httpProxy_Load;
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.ResumeLayout(false);
        }

        private void setKey(string key, string value)
        {
            // Opens the subkey writable and creates it on first use, so the first save on a
            // machine still succeeds; each call opens and closes the key for a single value.
            RegistryKey hive_key = Registry.CurrentUser.OpenSubKey(UserActivation.SUBKEY, true);
            if (hive_key == null)
            {
                hive_key = Registry.CurrentUser.CreateSubKey(UserActivation.SUBKEY);
            }

            hive_key.SetValue(key, value);
            hive_key.Close();
        }

        private void txtproxyport_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsNumber(e.KeyChar))
            {
                // Marking the key handled drops it; control keys such as Backspace still pass so
                // the user can edit.
                e.Handled = true;
            }
        }

        private void radManualProxy_CheckedChanged(object sender, EventArgs e)
        {
            // Switching away from manual disables the boxes but keeps their text, which Apply then
            // ignores.
            this.txtproxyip.Enabled = this.radManualProxy.Checked;
            this.txtproxyport.Enabled = this.radManualProxy.Checked;
        }

        private void httpProxy_Load(object sender, System.EventArgs e)
        {
            // Any unknown or null code falls to the default and shows No Proxy checked.
            switch (UserActivation.selectedProxy)
            {
                case "1":
                    this.radManualProxy.Checked = true;
                    break;
                case "2":
                    this.radautoproxy.Checked = true;
                    break;
                default:
                    this.radNoProxy.Checked = true;
                    break;
            }

            // Fills the boxes even when manual is not selected; after a non-manual Apply these
            // statics are empty.
            this.txtproxyip.Text = UserActivation.httpProxyip;
            this.txtproxyport.Text = UserActivation.httpProxyPort;
        }
    }
}
