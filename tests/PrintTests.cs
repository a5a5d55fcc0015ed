/*
 * Exercises printing end to end against CUPS PDF queues. The print window and
 * PrinterClass.printFile send files to a printer, and the tests find the resulting PDFs in the
 * user's PDF folder and check their page size. Each test instance gets its own temporary folder,
 * which the constructor fills with a small PNG and four text files whose extensions pick the print
 * route. Office routes are switched off and on by running the interop assembly's entry point, and
 * console output is captured to check what each route was told. Printer listing and the shared
 * check go through Child.Host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ObveDex.Print_1_0;
using Xunit;

namespace Tests
{
    public class PrintTests
    {
        // cups-pdf writes each job into the PDF folder of the user's own home (from the password file).
        static readonly string pdfs = Environment.UserName == "root" ? "/root/PDF" : "/home/" + Environment.UserName + "/PDF";
        /// <summary>
        /// A fresh folder per instance; xUnit builds a new instance for each test, so one test's
        /// files never meet another's.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "print-" + Guid.NewGuid().ToString("N"));

        public PrintTests()
        {
            Directory.CreateDirectory(dir);
            // The PNG is a real 40 by 20 bitmap so the window has an image to print; the other
            // files hold only placeholder text, since the tests tell them apart by extension.
            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(40, 20)) image.Save(Path.Combine(dir, "photo.png"));
            foreach (string name in new[] { "letter.txt", "sheet.xlsx", "slides.ppt", "notes.odt" })
                File.WriteAllText(Path.Combine(dir, name), "text");
        }

        /// <summary>
        /// Builds the table printFile reads; every value is a string, so copies goes in as text
        /// such as "3", and the printer is always the PDF queue.
        /// </summary>
        static SortedList Request(string file, string layout = "Portrait", string copies = "1")
        {
            return new SortedList { { "FileName", file }, { "PrinterName", "PDF" }, { "Layout", layout }, { "Copies", copies } };
        }

        static List<string> NewPdfs(string[] before, int count)
        {
            // Polls up to 100 times at 200 ms, about 20 seconds, until count files appear that
            // were not in before; the extra 300 ms lets a file still being written settle, and the
            // caller checks the count itself.
            for (int i = 0; i < 100 && Directory.GetFiles(pdfs).Except(before).Count() < count; i++) System.Threading.Thread.Sleep(200);
            System.Threading.Thread.Sleep(300);
            return Directory.GetFiles(pdfs).Except(before).ToList();
        }

        /// <summary>
        /// Takes the first MediaBox in the raw PDF text as "width height"; with no match it returns
        /// an empty string, which fails any size assert.
        /// </summary>
        static string MediaBox(string pdf) { return Regex.Match(File.ReadAllText(pdf), @"MediaBox \[0 0 (\d+ \d+)\]").Groups[1].Value; }

        [Fact]
        public void TheWindowPrintsAnImageInTheChosenLayoutAndCopies()
        {
            // Created up front because Directory.GetFiles throws on a missing folder, and the
            // before snapshot must work on a first run.
            Directory.CreateDirectory(pdfs);
            sample window = new sample();
            window.Show();
            // All walks nested containers, so this is one flat snapshot reused below; combo boxes
            // are told apart by an item they offer.
            Control[] controls = Ui.All(window).ToArray();
            Assert.Equal("PDF", controls.OfType<ComboBox>().First(c => c.Items.Contains("PDF")).Text);
            Assert.Equal("Portrait", controls.OfType<ComboBox>().First(c => c.Items.Contains("Portrait")).Text);
            controls.OfType<TextBox>().First().Text = Path.Combine(dir, "photo.png");
            controls.OfType<NumericUpDown>().First().Value = 2;
            string[] before = Directory.GetFiles(pdfs);
            // Ui.Run closes the message box the print raises, and that box must be the only one
            // and say "success".
            Assert.Equal(new[] { "success" }, Ui.Run(() => Ui.Click(window, "Print")));
            // Two copies must give two separate PDFs, each portrait, with width 595 before height
            // 841.
            List<string> printed = NewPdfs(before, 2);
            Assert.Equal(2, printed.Count);
            Assert.All(printed, pdf => Assert.Equal("595 841", MediaBox(pdf)));

            // Landscape swaps the box to 841 by 595 for a single copy.
            controls.OfType<ComboBox>().First(c => c.Items.Contains("Portrait")).Text = "Landscape";
            controls.OfType<NumericUpDown>().First().Value = 1;
            before = Directory.GetFiles(pdfs);
            Assert.Equal(new[] { "success" }, Ui.Run(() => Ui.Click(window, "Print")));
            Assert.Equal("841 595", MediaBox(NewPdfs(before, 1).Single()));
            // A printer other than the default one: the job goes to that printer's queue.
            controls.OfType<ComboBox>().First(c => c.Items.Contains("PDF")).Text = "PDF2";
            before = Directory.GetFiles(pdfs);
            Assert.Equal(new[] { "success" }, Ui.Run(() => Ui.Click(window, "Print")));
            // The PDF is waited for only so the job has finished before the completed-job list is
            // read.
            NewPdfs(before, 1);
            // lpstat lists finished jobs of the PDF2 queue, and their ids begin with the queue
            // name and a dash.
            Process jobs = Process.Start(new ProcessStartInfo("lpstat", "-W completed -o PDF2") { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Contains("PDF2-", jobs.StandardOutput.ReadToEnd());
            window.Close();
        }

        static string Printed(SortedList request, out string console)
        {
            // Console.Out is swapped for a buffer so the line an office route prints can be
            // checked; the finally restores the old writer even if printFile throws, then trims
            // the trailing newline.
            TextWriter was = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { return PrinterClass.printFile(request); }
            finally { Console.SetOut(was); console = output.ToString().Trim(); }
        }

        static void Office(string command)
        {
            // Calls the Main of the assembly holding the interop Document type with one argument:
            // remove makes the office programs absent and register makes them present.
            typeof(Microsoft.Office.Interop.Word.Document).Assembly.EntryPoint.Invoke(null, new object[] { new[] { command } });
        }

        [Fact]
        public void OfficeDocumentsGoToTheirProgramsOnceInstalled()
        {
            string console;
            Office("remove");
            // Without the programs, each office extension fails with its own message, placed right
            // after "failure" with no separator.
            Assert.Equal("failureMicrosoft Word is required to print this document.", Printed(Request(Path.Combine(dir, "letter.txt")), out console));
            Assert.Equal("failureExcel not installed or configured properly", Printed(Request(Path.Combine(dir, "sheet.xlsx")), out console));
            Assert.Equal("failurePowerpoint not installed or configured properly", Printed(Request(Path.Combine(dir, "slides.ppt")), out console));
            Office("register");
            // Once registered, layout and copies reach the program: Landscape becomes
            // wdOrientLandscape and "3" becomes 3 copies in the console line.
            Assert.Equal("success", Printed(Request(Path.Combine(dir, "letter.txt"), "Landscape", "3"), out console));
            Assert.Equal("Word: print " + Path.Combine(dir, "letter.txt") + " on PDF, 3 copies, wdOrientLandscape", console);
            Assert.Equal("success", Printed(Request(Path.Combine(dir, "sheet.xlsx"), "Portrait", "2"), out console));
            Assert.Equal("Excel: print " + Path.Combine(dir, "sheet.xlsx") + " on PDF, 2 copies, xlPortrait", console);
            Assert.Equal("success", Printed(Request(Path.Combine(dir, "slides.ppt"), "Landscape", "4"), out console));
            Assert.EndsWith(", 4 copies, msoOrientationHorizontal", console);
            // A missing file still fails while the programs are registered.
            Assert.StartsWith("failure", Printed(Request(Path.Combine(dir, "missing.doc")), out console));
        }

        [Fact]
        public void OtherFilesGoToTheShellAndAnEmptyNameFails()
        {
            // An empty name gives a bare "failure". An .odt file goes to the shell, which fails
            // here with a Win32Exception reported after a capitalised "Failure".
            Assert.Equal("failure", PrinterClass.printFile(Request("")));
            Assert.StartsWith("FailureSystem.ComponentModel.Win32Exception", PrinterClass.printFile(Request(Path.Combine(dir, "notes.odt"))));
        }

        [Fact]
        public void PrintersAndOptionsAreListedAsJson()
        {
            // Output is trimmed line by line, and whole lines are matched: the two PDF queues,
            // then the form model for layout and copies with defaults Portrait and 1.
            string[] lines = Child.Host(null, "printers").Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Contains("[[\"PDF\",\"printer.png\",\"Printer\",{\"PrinterID\":\"PDF\"}],[\"PDF2\",\"printer.png\",\"Printer\",{\"PrinterID\":\"PDF2\"}]]", lines);
            Assert.Contains("{\"model\":[[\"Form View\",[\"Printer Options\",[\"layout\",{\"OPTION\":{\"1\":\"Landscape\",\"2\":\"Portrait\"}},\"Page Layout\",\"10\",\"Portrait\"],[\"copies\",\"NUMBER\",\"No. of Copies\",\"5\",\"1\"]]]]}", lines);
            // With CUPS_SERVER aimed at an address the test expects no server on, the second
            // output line ends in the not-available failure.
            Assert.EndsWith("failurePrinter(s) not available.", Child.Host("CUPS_SERVER=127.0.0.1:9", "printers").Split('\n')[1].Trim());
        }

        [Fact]
        public void SharedAsksTheFilesPlugin()
        {
            // Earlier shares are cleared, the FilesPlugin key is set to Files_1_0, and the temp
            // folder is shared, so a file inside it counts as shared and one outside does not.
            FilesTests.ForgetShared();
            Child.Host(null, "setkey", "FilesPlugin", "Files_1_0");
            FilesTests.ShareFolder(new Files_1_0.Form2(), dir);
            Assert.Equal("True", Child.Host(null, "shared", Path.Combine(dir, "letter.txt")));
            Assert.Equal("False", Child.Host(null, "shared", "/etc/passwd"));
        }

        [Fact]
        public void RefreshPrintSettingAcceptsOnlyAPrinterThatIsHere()
        {
            PrinterClass printer = new PrinterClass();
            // PDF must be the default printer for the rest of this test to hold.
            Assert.Equal("PDF", PrinterClass.DefaultPrinterName());
            printer.PrinterName = "PDF";
            Assert.True(printer.refreshPrintSetting());
            // Mono's PrinterSettings takes an unknown name, then throws from loading its settings.
            try { printer.PrinterName = "NoSuchPrinter"; } catch (NullReferenceException) { }
            // valid starts true, so asserting false proves refreshPrintSetting ran and returned
            // false.
            bool valid = true;
            // The unknown name must make refreshPrintSetting show exactly one message box, which
            // Ui.Run reads and closes.
            Assert.Equal(new[] { "Invalid Settings!" }, Ui.Run(() => valid = printer.refreshPrintSetting()));
            Assert.False(valid);
        }
    }
}
