/*
 * Fills the printer box from PrinterClass.SharedPrinterlist, then selects the first printer if
 * there is one. Browse puts the chosen path into the file box. Print turns the four fields into
 * strings in a SortedList with the keys FileName, PrinterName, Layout and Copies. Layout starts at
 * Portrait, and copies range from 1 to 5.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace ObveDex.Print_1_0
{
    /// <summary>
    /// The part's window: a file, a printer, the layout and the number of copies (as printerOptions describes
    /// them), handed to PrinterClass.printFile by the Print button; its answer is shown.
    /// </summary>
    public class sample : Form
    {
        private PictureBox pictureBox1;
        private Label lblFile, lblPrinter, lblLayout, lblCopies;
        private TextBox txtFile;
        private Button btnBrowse, btnPrint;
        private ComboBox cmbPrinter, cmbLayout;
        private NumericUpDown numCopies;
        private OpenFileDialog openFileDialog1;

        public sample()
        {
            InitializeComponent();
            cmbPrinter.Items.AddRange(PrinterClass.SharedPrinterlist().ToArray());
            // With no printers, nothing is selected and cmbPrinter.Text stays empty, so Print
            // sends an empty PrinterName.
            if (cmbPrinter.Items.Count > 0)
                cmbPrinter.SelectedIndex = 0;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
                txtFile.Text = openFileDialog1.FileName;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            SortedList para = new SortedList();
            para.Add("FileName", txtFile.Text);
            para.Add("PrinterName", cmbPrinter.Text);
            para.Add("Layout", cmbLayout.Text);
            // numCopies has no decimal places and stays between 1 and 5, so a value of 3 is sent
            // as "3".
            para.Add("Copies", numCopies.Value.ToString());
            MessageBox.Show(PrinterClass.printFile(para), "GarmeNia");
        }

        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.lblFile = new Label();
            this.txtFile = new TextBox();
            this.btnBrowse = new Button();
            this.lblPrinter = new Label();
            this.cmbPrinter = new ComboBox();
            this.lblLayout = new Label();
            this.cmbLayout = new ComboBox();
            this.lblCopies = new Label();
            this.numCopies = new NumericUpDown();
            this.btnPrint = new Button();
            this.openFileDialog1 = new OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCopies)).BeginInit();
            this.SuspendLayout();

            this.pictureBox1.Image = global::ObveDex.Print_1_0.Properties.Resources.PrintReflex;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Size = new System.Drawing.Size(420, 50);

            this.lblFile.Text = "File";
            this.lblFile.Location = new System.Drawing.Point(20, 70);
            this.lblFile.Size = new System.Drawing.Size(80, 20);
            this.txtFile.Location = new System.Drawing.Point(110, 68);
            this.txtFile.Size = new System.Drawing.Size(200, 20);
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Location = new System.Drawing.Point(320, 66);
            this.btnBrowse.Size = new System.Drawing.Size(80, 24);
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);

            this.lblPrinter.Text = "Printer";
            this.lblPrinter.Location = new System.Drawing.Point(20, 105);
            this.lblPrinter.Size = new System.Drawing.Size(80, 20);
            this.cmbPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPrinter.Location = new System.Drawing.Point(110, 103);
            this.cmbPrinter.Size = new System.Drawing.Size(290, 21);

            this.lblLayout.Text = "Page Layout";
            this.lblLayout.Location = new System.Drawing.Point(20, 140);
            this.lblLayout.Size = new System.Drawing.Size(80, 20);
            this.cmbLayout.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLayout.Items.AddRange(new object[] { "Landscape", "Portrait" });
            this.cmbLayout.SelectedIndex = 1;
            this.cmbLayout.Location = new System.Drawing.Point(110, 138);
            this.cmbLayout.Size = new System.Drawing.Size(120, 21);

            this.lblCopies.Text = "No. of Copies";
            this.lblCopies.Location = new System.Drawing.Point(20, 175);
            this.lblCopies.Size = new System.Drawing.Size(85, 20);
            this.numCopies.Minimum = 1;
            this.numCopies.Maximum = 5;
            this.numCopies.Value = 1;
            this.numCopies.Location = new System.Drawing.Point(110, 173);
            this.numCopies.Size = new System.Drawing.Size(60, 20);

            this.btnPrint.Image = global::ObveDex.Print_1_0.Properties.Resources.print;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Text = "Print";
            this.btnPrint.Location = new System.Drawing.Point(290, 210);
            this.btnPrint.Size = new System.Drawing.Size(110, 40);
            this.btnPrint.Click += new EventHandler(this.btnPrint_Click);

            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(420, 265);
            this.Controls.AddRange(new Control[] { this.pictureBox1, this.lblFile, this.txtFile, this.btnBrowse, this.lblPrinter, this.cmbPrinter, this.lblLayout, this.cmbLayout, this.lblCopies, this.numCopies, this.btnPrint });
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "sample";
            this.Text = "Print";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCopies)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
