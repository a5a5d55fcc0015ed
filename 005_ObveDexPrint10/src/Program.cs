/*
 * Starts the Windows Forms application by running its message loop on a sample form.
 * PrinteritemModel holds one printer name and serializes it by hand under the key "printername"
 * through ISerializable.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
namespace ObveDex.Print_1_0
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Run blocks until the form closes, and the STAThread attribute gives the UI thread
            // the single-threaded apartment that Windows Forms expects.
            Application.Run(new sample());
        }
    }

    [Serializable()]
    class PrinteritemModel : ISerializable
    {
        private string _printername;

        public string printername
        {
            get { return _printername; }
            set { _printername = value; }
        }

        //Default constructor
        public PrinteritemModel()
        { }

        /// <summary>
        /// Deserialization constructor: it reads the "printername" entry written by GetObjectData,
        /// so the two key strings must stay the same.
        /// </summary>
        public PrinteritemModel(SerializationInfo info, StreamingContext ctxt)
        {
            this._printername = (string)info.GetValue("printername",typeof(string));
        }
            public void GetObjectData(SerializationInfo info, StreamingContext ctxt) 
        {
            info.AddValue("printername",this._printername); 

        }
    }


}
