using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AutoUpdate
{
    static class Program
    {
        /// <summary>
        /// The server's address, from the client's "path" setting.
        /// </summary>
        public static string rootPath { get { return getKey("path"); } }

        /// <summary>
        /// A manual proxy is set when HtmlProxySetting is "1"; its address is HtmlProxyIP and HtmlProxyPort.
        /// </summary>
        public static bool isHttpProxy { get { return getKey("HtmlProxySetting") == "1"; } }
        public static string httpProxyip { get { return getKey("HtmlProxyIP"); } }
        public static string httpProxyPort { get { return getKey("HtmlProxyPort"); } }

        /// <summary>
        /// Shows the update window for the installed version; with the argument "converter" it downloads the
        /// converter instead.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length > 0 && args[0] == "converter")
                Application.Run(new frmUpdate(true));
            else
                Application.Run(new frmUpdate(getKey("versionnumber")));
        }

        static string getKey(string key)
        {
            RegistryKey softKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarmeNia\\Settings");
            if (softKey == null)
                return "";
            string value = Convert.ToString(softKey.GetValue(key, ""));
            softKey.Close();
            return value;
        }
    }
}
