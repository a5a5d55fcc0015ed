/*
 * Shows a small window with a picture, a version label and a Close button, and disposes of the
 * form when it closes.
 */
using System;
using System.ComponentModel;
using System.Security.Principal;
using System.Windows.Forms;
using System.Data.OleDb;

namespace desktopsearch
{
    public partial class StartupForm : Form
    {
        /// <summary>
        /// This form displays the start-up image and the version of the Application
        /// </summary>
        /// 
        public StartupForm()
        {
            InitializeComponent();
            // Hooking Closing after InitializeComponent disposes the form however it is closed,
            // including from the title bar.
            Closing += new CancelEventHandler(Search_Closing);
        }

        private void StartupForm_Load(object sender, EventArgs e)
        {
        }

        public void Search_Closing(object sender, System.ComponentModel.CancelEventArgs cArgs)
        {
            this.Dispose();
        }

        private void btn_close_Click(object sender, EventArgs e)
        {
            // Close raises Closing, whose handler disposes the form.
            this.Close();
            this.Dispose();
        }
    }
}
