// Stand-in for Microsoft Word, Excel and PowerPoint and their interop types, which are not on this machine
// (no Office, no COM): only the members PrinterClass.printFile calls. Each program writes on the console what
// it was asked to print. Run this program (mono build/Office.StandIn.exe) to register the three programs where
// printFile looks for them; with "remove" it takes them away again.
using System;
using Microsoft.Win32;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoFalse = 0, msoTrue = -1, msoCTrue = 1 }
    public enum MsoOrientation { msoOrientationHorizontal = 1, msoOrientationVertical = 2 }

    static class Registration
    {
        static readonly string[] machineKeys = { @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\excel.exe", @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\powerpnt.exe" };

        static void Main(string[] args)
        {
            bool remove = args.Length > 0 && args[0] == "remove";
            if (remove)
                Registry.ClassesRoot.DeleteSubKeyTree("Word.Application", false);
            else
                Registry.ClassesRoot.CreateSubKey("Word.Application").Close();
            foreach (string key in machineKeys)
            {
                if (remove)
                    Registry.LocalMachine.DeleteSubKeyTree(key, false);
                else
                    Registry.LocalMachine.CreateSubKey(key).Close();
            }
            Console.WriteLine(remove ? "Word, Excel and PowerPoint stand-ins removed" : "Word, Excel and PowerPoint stand-ins registered");
        }

        public static void Print(string program, string file, object printer, object copies, object orientation)
        {
            Console.WriteLine("{0}: print {1} on {2}, {3} copies, {4}", program, file, printer, copies, orientation);
        }
    }
}

namespace Microsoft.Office.Interop.Word
{
    public enum WdOrientation { wdOrientPortrait = 0, wdOrientLandscape = 1 }

    public class PageSetup { public WdOrientation Orientation; }

    public interface _Document { void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument); }

    public interface _Application { void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument); }

    public class Document : _Document
    {
        internal string file;
        internal Application app;
        public PageSetup PageSetup = new PageSetup();

        public void PrintOutOld(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From, ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile, ref object Collate, ref object ActivePrinterMacGX, ref object ManualDuplexPrint)
        {
            Office.Core.Registration.Print("Word", file, app.ActivePrinter, Copies, PageSetup.Orientation);
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { app.ActiveDocument = null; }
    }

    public class Documents
    {
        internal Application app;

        public Document OpenOld(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format)
        {
            // In this stub, a missing file throws FileNotFoundException, as do the Excel and
            // PowerPoint Open calls below; the Office interop reports such failures as
            // COMException.
            if (!System.IO.File.Exists((string)FileName))
                throw new System.IO.FileNotFoundException("Word cannot open " + FileName);
            return app.ActiveDocument = new Document { file = (string)FileName, app = app };
        }
    }

    public class Application : _Application
    {
        public bool Visible;
        public string ActivePrinter;
        public Document ActiveDocument;
        public Documents Documents;

        public Application() { Documents = new Documents { app = this }; }

        /// <summary>
        /// Quit does nothing in this stub, whereas Word's Quit ends the Word process.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class ApplicationClass : Application
    {
        public Application Application { get { return this; } }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPageOrientation { xlPortrait = 1, xlLandscape = 2 }
    public enum XlPlatform { xlWindows = 2 }

    public class PageSetup { public XlPageOrientation Orientation; }

    public class Worksheet { public PageSetup PageSetup = new PageSetup(); }

    public class Workbook
    {
        internal string file;
        /// <summary>
        /// Sheets here is a zero-based array that always holds one sheet. Excel's Sheets collection
        /// is indexed from 1 and holds every sheet of the workbook.
        /// </summary>
        public Worksheet[] Sheets = { new Worksheet() };

        public void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter, object PrintToFile, object Collate, object PrToFileName)
        {
            Office.Core.Registration.Print("Excel", file, ActivePrinter, Copies, Sheets[0].PageSetup.Orientation);
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            if (!System.IO.File.Exists(Filename))
                throw new System.IO.FileNotFoundException("Excel cannot open " + Filename);
            return new Workbook { file = Filename };
        }
    }

    public class Application
    {
        public bool Visible;
        public Workbooks Workbooks = new Workbooks();
        public void Quit() { }
    }

    public class ApplicationClass : Application { }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public enum PpPrintOutputType { ppPrintOutputOneSlideHandouts = 8 }
    public enum PpPrintColorType { ppPrintPureBlackAndWhite = 3 }

    public class PrintOptions
    {
        public MsoTriState PrintInBackground, FrameSlides;
        public PpPrintOutputType OutputType;
        public PpPrintColorType PrintColorType;
    }

    public class PageSetup { public MsoOrientation SlideOrientation; }

    /// <summary>
    /// Count is fixed at 1 whatever the file holds, whereas PowerPoint counts the slides of the
    /// open presentation.
    /// </summary>
    public class Slides { public int Count = 1; }

    public class Presentation
    {
        internal string file;
        public PrintOptions PrintOptions = new PrintOptions();
        public PageSetup PageSetup = new PageSetup();
        public Slides Slides = new Slides();

        public void PrintOut(int From, int To, string PrintToFile, int Copies, MsoTriState Collate)
        {
            // PowerPoint prints on the system's default printer.
            Registration.Print("PowerPoint", file, new System.Drawing.Printing.PrinterSettings().PrinterName, Copies, PageSetup.SlideOrientation);
        }

        public void Close() { }
    }

    public class Presentations
    {
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            if (!System.IO.File.Exists(FileName))
                throw new System.IO.FileNotFoundException("PowerPoint cannot open " + FileName);
            return new Presentation { file = FileName };
        }
    }

    public class Application
    {
        public Presentations Presentations = new Presentations();
        public void Quit() { }
    }

    public class ApplicationClass : Application { }
}
