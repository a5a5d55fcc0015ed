/*
 * Lists local printers and prints a file by choosing a route from its extension. Printer lists
 * come from System.Drawing.Printing. The static pd and oPS fields carry the selected printer
 * between the constructor, ListAllPaperSize, ListAllResolution, the PrinterName property,
 * refreshPrintSetting and DefaultPrinterName, so the constructor or ListAllPaperSize must run
 * before the readers. printFile reads FileName, Copies, Layout and PrinterName from a SortedList
 * and prints through Word, Excel or PowerPoint COM interop, a PrintDocument for images, or the
 * shell Print verb. checkForSharedFile asks a plugin assembly, named in the registry and loaded by
 * UseDLL through reflection, about a file.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;

namespace ObveDex.Print_1_0
{
    public class PrinterClass
    {

        #region Constants

        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        /// <summary>
        /// Equals 0x0003: with SetWindowPos these flags keep a window's current position and size,
        /// so only its z-order changes.
        /// </summary>
        private const uint TOPMOST_FLAGS = SWP_NOMOVE | SWP_NOSIZE;

       /// <summary>
       /// Per-user registry key that getKey opens or creates. FILESDLLNAME is the value name under
       /// it that holds the assembly name of the files plugin.
       /// </summary>
       public const string SUBKEY = @"SOFTWARE\GarmeNia\Settings";
        public const string FILESDLLNAME = "FilesPlugin";


        #endregion Constants

       static string prnData = string.Empty;
       static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);



        #region Private Properties
        /// <summary>
        /// These are static, so every instance and every static method share one dialog and one
        /// settings object. The constructor and ListAllPaperSize replace them.
        /// </summary>
        private static PrintDialog pd;
        private static PrinterSettings oPS; //oPs Printer settings class
        private string printerName;
        #endregion

        #region Public Fields
        /// <summary>
        /// Holds the image being printed so that the printPhoto event handler can read it.
        /// printFile sets it before each Print call and disposes it afterwards.
        /// </summary>
        public static Image photo;
        public static PrintDocument printDoc;
        public static bool firstflag;
        /// <summary>
        /// Word objects from the most recent Word print job; the error path in printFile uses them
        /// to close the document and quit Word.
        /// </summary>
        public static Microsoft.Office.Interop.Word.Document document;
        public static Microsoft.Office.Interop.Word.Application app;
        #endregion

        #region Native Methods

        [DllImport("winspool.drv", EntryPoint = "AddPrinterConnection")]
        public static extern bool AddPrinterConnection(string pName);

        [DllImport("winspool.drv", EntryPoint = "SetDefaultPrinter", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetDefaultPrinter(string Name);

        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        #endregion Native Methods

        #region Constructor and Destructor

        /// <summary>
        /// Replaces the shared dialog and settings. A new PrinterSettings starts out pointing at
        /// the system default printer, which DefaultPrinterName then reports.
        /// </summary>
        public PrinterClass()
        {
            pd = new PrintDialog();
             oPS = new PrinterSettings();
        }
        #endregion Constructor and Destructor

        #region public methods

        #region Printer

        #region SharedPrinterlist()

        public static ArrayList SharedPrinterlist()
        {
            ArrayList listprinters = new ArrayList();

            foreach (String printer in PrinterSettings.InstalledPrinters)
            {

               // The test is case-sensitive. Printers whose names contain "Writer" or "session"
               // are left out. The result is empty when nothing remains, and printerlist reports
               // that as a failure.
               bool check = printer.Contains("Writer") || printer.Contains("session");
               if (!check)
                listprinters.Add(printer);
            }
            return listprinters;
        }
        #endregion SharedPrinterlist()

        #region for ListAllPrinters
        public static List<string> ListAllPrinters()
        {
            List<string> list = new List<string>();
            foreach (String printer in PrinterSettings.InstalledPrinters)
            {

                list.Add(printer);
            }
            return list;
        }

        #endregion
        #region for ListAllPaperSize()

        /// <summary>
        /// Replaces the shared pd and oPS with new objects each time. Later calls to
        /// ListAllResolution and DefaultPrinterName therefore describe the printer chosen here.
        /// </summary>
        public static ArrayList ListAllPaperSize(string pName)
        {
            ArrayList list = new ArrayList();
           pd = new PrintDialog();
            oPS = new PrinterSettings();

            try
            {
                // An exception while assigning the name is ignored, and enumeration goes on with
                // whatever printer pd then holds.
                oPS.PrinterName = pName;
                pd.PrinterSettings.PrinterName = oPS.PrinterName;
            }
            catch (Exception ex)
            {
            }
            foreach (PaperSize psize in pd.PrinterSettings.PaperSizes)
            {
                list.Add(psize.PaperName);
            }
            return list;

        }
        #endregion

        #region for ListAllResolution

        /// <summary>
        /// Reads the shared pd, so it needs the constructor or ListAllPaperSize to have run first.
        /// It reports resolutions for the printer selected there, each in PrinterResolution's text
        /// form.
        /// </summary>
        public static List<string> ListAllResolution()
        {
            List<string> list = new List<string>();
            foreach (PrinterResolution resolution in pd.PrinterSettings.PrinterResolutions)
            {
                list.Add(resolution.ToString());
            }
            return list;
        }

        #endregion


        #region Property PrinterName


        /// <summary>
        /// The setter changes only pd and the instance field. The getter reads oPS, so a newly set
        /// name shows up there only after refreshPrintSetting succeeds and copies pd's settings
        /// across.
        /// </summary>
        public string PrinterName
        {
            set
            {
                pd.PrinterSettings.PrinterName = value;
                printerName = value;

            }
            get { return oPS.DefaultPageSettings.PrinterSettings.PrinterName; }
        }


        #endregion Property PrinterName

        #region for refreshPrintSetting()
        /// <summary>
        /// Shows an error box and returns false when pd's printer settings are invalid. Otherwise
        /// it copies pd's settings into oPS's default page settings and returns true.
        /// </summary>
        public bool refreshPrintSetting()
        {
          

            if (!pd.PrinterSettings.IsValid)
            {
                MessageBox.Show("Invalid Settings!", "Error");
                return false;
            }
            else
            {
                oPS.DefaultPageSettings.PrinterSettings = pd.PrinterSettings;
                return true;
            }
        }
        #endregion

        #endregion Printer

        #endregion public methods

        #region private methods
        #region DefaultPrinterName()
        /// <summary>
        /// Returns the name held by the shared oPS: the default printer after the constructor, or
        /// the name ListAllPaperSize assigned. If reading it throws, for example because oPS was
        /// never created, it returns an empty string.
        /// </summary>
        public static string DefaultPrinterName()
        {
            string returnStr = null;

            try
            {
                returnStr = oPS.PrinterName;
            }
            catch (System.Exception ex)
            {
                returnStr = "";
            }
            return returnStr;
        }
         #endregion DefaultPrinterName()

        #region useDLL

        /// <summary>
        /// Sets firstflag, loads AssemblyName.dll from the executable's folder, and calls
        /// methodName on a fresh instance of the first class whose full name ends with "." +
        /// className. That instance is made through its parameterless constructor. The return value
        /// is whatever the invoked method returns. It is null when no class matches or when loading
        /// or invoking fails, in which case the error message is also shown in a message box.
        /// </summary>
        public static object UseDLL(string AssemblyName, string className, string methodName, object[] parameterForTheMethod)
        {
            firstflag = true;
            object obj = null;
            Assembly MyDLL = null;
            #region try catch
            try
            {
                string newpath = Path.GetDirectoryName(Application.ExecutablePath);

                MyDLL = Assembly.LoadFrom(newpath + "//" + AssemblyName + ".dll");

                foreach (Type MyType in MyDLL.GetTypes())
                {
                    if (MyType.IsClass)
                    {
                        // Matching on the name suffix lets className be the short name, such as
                        // "Plugin", whatever namespace the class is in.
                        if (MyType.FullName.EndsWith("." + className))
                        {
                            object MyInstanceObject = Activator.CreateInstance(MyType);
                            return MyType.InvokeMember(methodName, BindingFlags.InvokeMethod, null, MyInstanceObject, parameterForTheMethod);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "GarmeNia", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            #endregion
            return obj;
        }
        #endregion useDLL

        #region methods In DLL

        /// <summary>
        /// Opens the key writable and creates it if it is missing, so the key exists after the
        /// first call. Returns null when the named value is absent.
        /// </summary>
        public static string getKey(string key)
        {
            Microsoft.Win32.RegistryKey rkSettings = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SUBKEY, true);
            if (rkSettings == null)
            {
                rkSettings = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SUBKEY);
            }
            string value = rkSettings.GetValue(key) == null ? null : rkSettings.GetValue(key).ToString();
            rkSettings.Close();
            return value;
        }

        /// <summary>
        /// Builds a request with action "FILES:FILE" and the file name; the other keys are filled
        /// with their own names. It passes this as the single argument to Plugin.GetData in the
        /// assembly named by the registry. Returns false when there is no SortedList reply or the
        /// reply's action contains "failure", and true otherwise.
        /// </summary>
        public static bool checkForSharedFile(string fileName)
        {
            SortedList parameters = new SortedList();
            parameters.Add("action", "FILES:FILE");
            parameters.Add("file", fileName);
            parameters.Add("target", "target");
            parameters.Add("devicetype", "devicetype");
            parameters.Add("mac", "mac");
            object[] arguments = new object[1];
            arguments[0] = parameters;

                string pluginName = getKey(PrinterClass.FILESDLLNAME);
                SortedList response = UseDLL(pluginName, "Plugin", "GetData", arguments) as SortedList;

                    if (response == null || response["action"].ToString().Contains("failure"))
                        return false;
                    else
                        return true;         
        }

        /// <summary>
        /// Runs printFile and discards its status string.
        /// </summary>
        public static void methodex(SortedList para)
        {
            PrinterClass.printFile(para);
        }
        /// <summary>
        /// Type.Missing is passed for every optional COM argument that is left out. It is static
        /// and shared, and each Office branch assigns it again before use.
        /// </summary>
        public static object missingValue = Type.Missing;
        #endregion methodsInDLL

        #region printfile

        /// <summary>
        /// Routes the job by lower-cased extension, so ".DOCX" is handled like ".docx". Each branch
        /// opens the file in a hidden application or print object, applies Layout and Copies,
        /// prints to PrinterName and returns "success" or "failure" followed by the error message.
        /// An empty FileName has the extension "" and so always reaches the final branch.
        /// </summary>
        public static string printFile(SortedList para)
        {
            string extn = Path.GetExtension(para["FileName"].ToString()).ToLower();


            #region doc,docx,rtf,txt
            if (extn.Equals(".doc") || extn.Equals(".docx") || extn.Equals(".rtf")||extn.Equals(".txt"))
            {

            #region check word for print

                try
                {


                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.ClassesRoot;
                    // Word's presence is judged by the Word.Application class key under
                    // HKEY_CLASSES_ROOT; without it, no COM object is created.
                    Microsoft.Win32.RegistryKey rkOpt = rk.OpenSubKey("Word.Application");
                    // if the value is null, Word is not installed.
                    if (rkOpt == null)
                        return "failure" + "Microsoft Word is required to print this document.";

                    Microsoft.Office.Interop.Word.ApplicationClass wordApp = new Microsoft.Office.Interop.Word.ApplicationClass();
                    app = wordApp.Application;
                    app.Visible = false;

                    object filename = para["FileName"].ToString();
                    missingValue = System.Type.Missing;
                    object copies = para["Copies"].ToString();
                    object pBackground = true;
                    object objReadOnly = false;

                    document = app.Documents.OpenOld(
                    ref filename, ref objReadOnly, ref missingValue, ref missingValue,
                    ref missingValue, ref missingValue, ref missingValue, ref missingValue,
                    ref missingValue, ref missingValue);

                    // Only the exact value "Portrait" gives portrait. "Landscape", or any other
                    // text, gives landscape. The Excel and PowerPoint branches follow the same
                    // rule.
                    if (para["Layout"].ToString() != "Portrait")
                        document.PageSetup.Orientation = Microsoft.Office.Interop.Word.WdOrientation.wdOrientLandscape;

                    else
                        document.PageSetup.Orientation = Microsoft.Office.Interop.Word.WdOrientation.wdOrientPortrait;

                        // Setting ActivePrinter on the Word application picks the printer that
                        // PrintOutOld sends the job to.
                        app.ActivePrinter = para["PrinterName"].ToString();

                    // The first argument is true, so Word may print in the background. Copies is
                    // passed as the text taken from para.
                    app.ActiveDocument.PrintOutOld(ref pBackground, ref objReadOnly, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref copies, ref missingValue, ref missingValue, ref objReadOnly, ref missingValue, ref missingValue, ref missingValue);

                    ((Microsoft.Office.Interop.Word._Document)app.ActiveDocument).Close(ref missingValue, ref missingValue, ref missingValue);
                    ((Microsoft.Office.Interop.Word._Application)app).Quit(ref missingValue, ref missingValue, ref missingValue);
                    return "success";

                }

                catch (Exception ex)
                {

                    // The shared Word objects are released on failure only when a document was
                    // opened, so a failure before OpenOld leaves nothing to close here.
                    if (document != null)
                    {
                        ((Microsoft.Office.Interop.Word._Document)document).Close(ref missingValue, ref missingValue, ref missingValue);
                        ((Microsoft.Office.Interop.Word._Application)app).Quit(ref missingValue, ref missingValue, ref missingValue);
                    }
                    return "failure" + ex.Message;

                }
                #endregion 
            }
            #endregion
            #region Xls,Xlsx
            else if (extn.Equals(".xls")||extn.Equals(".xlsx"))
            {
            
            #region check Excel for print

                    try
                    {

                        Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
                        // Excel is looked for under the machine's App Paths key for excel.exe
                        // rather than by its COM class.
                        Microsoft.Win32.RegistryKey rkOpt = rk.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\excel.exe");

                        // if the value is null, Excell is not installed.

                        if (rkOpt == null)
                        {
                            return "failure" + "Excel not installed or configured properly";
                        }
                        missingValue = Type.Missing;
                        // Copies must be numeric text; Convert.ToInt32 throws otherwise, and the
                        // catch turns that into a failure string.
                        object copies = Convert.ToInt32(para["Copies"].ToString());
                        object prName = para["PrinterName"].ToString();
                        Microsoft.Office.Interop.Excel.Application _app = new Microsoft.Office.Interop.Excel.ApplicationClass();
                        _app.Visible = false;
                        // The third argument opens the workbook read-only. Every sheet then gets
                        // the chosen orientation, so the whole workbook prints with one layout.
                        Microsoft.Office.Interop.Excel.Workbook _workbook = _app.Workbooks.Open(para["FileName"].ToString(), 0, true, 5, string.Empty, string.Empty, true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, null, false, false, 0, true, null, null);
                        foreach (Microsoft.Office.Interop.Excel.Worksheet worksheet in _workbook.Sheets)
                        {
                            if (para["Layout"].ToString() != "Portrait")
                                worksheet.PageSetup.Orientation = Microsoft.Office.Interop.Excel.XlPageOrientation.xlLandscape;

                            else
                                worksheet.PageSetup.Orientation = Microsoft.Office.Interop.Excel.XlPageOrientation.xlPortrait;

                        }

                        // Prints from page 1 to the end, since the "To" argument is missing, with
                        // the given number of copies, no preview, not to a file, and to the named
                        // printer.
                        _workbook.PrintOut(1, missingValue, copies, false, prName, false, false, missingValue);

                        // Closes without saving, so the orientation changes are never written back
                        // to the file.
                        _workbook.Close(false, String.Empty, false);
                        _app.Quit();
                        return "success";

                    }
                    catch (Exception ex)
                    {
                        return "failure" + ex.Message;
                    }
            #endregion
            }
            #endregion
            #region ppt,pptx
            else if (extn.Equals(".ppt")||extn.Equals(".pptx"))
            {
            #region check power point

                try
                {
                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;

                    Microsoft.Win32.RegistryKey rkOpt = rk.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\powerpnt.exe");

                    // if the value is null, Powerpoint is not installed.
                    if (rkOpt == null)
                    {
                        return "failure" + "Powerpoint not installed or configured properly";

                    }
                    missingValue = Type.Missing;
                    object copies = Convert.ToInt32(para["Copies"].ToString());
                    object prName = para["PrinterName"].ToString();

                    Microsoft.Office.Interop.PowerPoint.Presentation objPrest = null;
                    Microsoft.Office.Interop.PowerPoint.ApplicationClass objApp = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
                    Microsoft.Office.Interop.PowerPoint.Presentations objPrests = objApp.Presentations;
                    string filename = para["FileName"].ToString();
                    // Opens read-only, as a titled presentation and with no window.
                    objPrest = objPrests.Open(filename, Microsoft.Office.Core.MsoTriState.msoTrue,
                    Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                    objPrest.PrintOptions.PrintInBackground = Microsoft.Office.Core.MsoTriState.msoFalse;
                    Microsoft.Office.Interop.PowerPoint.PrintOptions oPowerPointPrintOptions = objPrest.PrintOptions;

                    // Prints one slide per page, framed and in pure black and white.
                    oPowerPointPrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputOneSlideHandouts; // Print Output Type: "One Slide Handouts"
                    oPowerPointPrintOptions.FrameSlides = Microsoft.Office.Core.MsoTriState.msoCTrue; // Frame Slides : "True"
                    oPowerPointPrintOptions.PrintColorType = Microsoft.Office.Interop.PowerPoint.PpPrintColorType.ppPrintPureBlackAndWhite; // Color: "Pure Black and White"
                    // This is the same PrintOptions object as on the line above where it was set
                    // to false; the later value, printing in the background, is the one in effect
                    // at PrintOut.
                    oPowerPointPrintOptions.PrintInBackground = Microsoft.Office.Core.MsoTriState.msoTrue;


                    if (para["Layout"].ToString() != "Portrait")
                        objPrest.PageSetup.SlideOrientation = Microsoft.Office.Core.MsoOrientation.msoOrientationHorizontal;

                    else
                        objPrest.PageSetup.SlideOrientation = Microsoft.Office.Core.MsoOrientation.msoOrientationVertical;

                    // Prints slides 1 through the last slide, Copies times, not collated.
                    objPrest.PrintOut(1, objPrest.Slides.Count, string.Empty, (int)copies, Microsoft.Office.Core.MsoTriState.msoFalse);
                    objPrest.Close();
                    objApp.Quit();
                    return "success";

                }
                catch (Exception ex)
                {
                    return "failure" + ex.Message;
                }
            #endregion
            }
            #endregion
            #region bmp,jpeg,jpg,tiff,png,tif
            else if (extn.Equals(".bmp") || extn.Equals(".jpeg") || extn.Equals(".jpg") || extn.Equals(".tiff") || extn.Equals(".png") || extn.Equals(".tif"))
            {

            #region check png,bmp,jpeg,jpg,tiff
                try
                {
                 // Each copy is a separate print job. Copies of 2 sends two jobs, and 0 sends none
                 // yet still returns "success".
                 for (int i = 1; i <= Convert.ToInt32(para["Copies"].ToString());i++ )
		{

                 using PrintDocument pd = new PrintDocument();
                 // The local pd is a new PrintDocument with a using declaration, so it is disposed
                 // at the end of each pass. It hides the static pd field inside this loop.
                 pd.PrinterSettings.PrinterName = para["PrinterName"].ToString();
               

                    // Unlike the Office branches, landscape is chosen here only for the exact text
                    // "Landscape"; any other value prints portrait.
                    if (para["Layout"].ToString().Equals("Landscape"))
                        pd.DefaultPageSettings.Landscape = true;

                    else
                        pd.DefaultPageSettings.Landscape = false;

                    // printPhoto takes the picture from the static photo field, so photo must be
                    // loaded before Print raises PrintPage.
                    pd.PrintPage += new PrintPageEventHandler(printPhoto);

                    photo = Image.FromFile(para["FileName"].ToString());

                    // Print raises PrintPage once. The handler never requests more pages, so each
                    // job holds one page.
                    pd.Print();
                    photo.Dispose();
                
                }
                return "success";
                }
                catch (Exception ex)
                {
                    return "failure" + ex.Message;
                }
            #endregion

            }
            #endregion

            else
            {
            #region else portion
                // Files of any other extension are sent to the shell's Print verb for their
                // associated application. An empty name is rejected first.
                if (string.IsNullOrEmpty(para["FileName"].ToString()))
                    return "failure";
                else
                {
                    Process p = new Process();

                    try
                    {

                        String fileName = para["FileName"].ToString();
                        int copies = Convert.ToInt32(para["Copies"].ToString());
                        // Starts the shell print once per copy with a hidden window; each Start
                        // asks the associated application to print the file again.
                        for (int i = 0; i < copies; i++)
                        {
                            p.StartInfo.FileName = fileName;
                            p.StartInfo.Verb = "Print";
                            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            p.StartInfo.UseShellExecute = true;

                            // Set process properties to activate application
                            p.Start();
                        }
                        // This branch answers "Success", or "Failure" followed by the full
                        // exception text, with capital first letters.
                        return "Success";

                    }

                    catch (Exception ex)
                    {

                        return "Failure" + ex.ToString();

                    }
                    finally
                    {
                        p.Dispose();
                        p.Close();
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// PrintPage handler used for image jobs. It scales the static photo into the page bounds
        /// minus a 100-unit margin on every side and ignores the image's aspect ratio.
        /// </summary>
        static void printPhoto(object sender, PrintPageEventArgs e)
        {
            // PageBounds are in hundredths of an inch, so a Letter page of 850 by 1100 gives a
            // target of 650 by 900 starting at (100, 100).
            Rectangle dest = new Rectangle(100, 100, e.PageBounds.Width - 200, e.PageBounds.Height - 200);//destination point of image
            e.Graphics.DrawImage(photo, dest, 0, 0, photo.Width, photo.Height, GraphicsUnit.Pixel);

        }
        #endregion printfile
        #endregion private methods
    }
}
