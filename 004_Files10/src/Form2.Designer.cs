namespace Files_1_0
{
    partial class Form2
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button share;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button Remove;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader Folder_name;
        private System.Windows.Forms.ColumnHeader File_Type;
        private System.Windows.Forms.ColumnHeader LastModified;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button ShareFolders;
        private System.Windows.Forms.ColumnHeader Path;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnRefresh;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form2));
            this.share = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.Remove = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ShareFolders = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.Folder_name = new System.Windows.Forms.ColumnHeader();
            this.File_Type = new System.Windows.Forms.ColumnHeader();
            this.LastModified = new System.Windows.Forms.ColumnHeader();
            this.Path = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnRefresh = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // share
            // 
            this.share.BackColor = System.Drawing.Color.WhiteSmoke;
            this.share.Location = new System.Drawing.Point(265, 378);
            this.share.Name = "share";
            this.share.Size = new System.Drawing.Size(125, 23);
            this.share.TabIndex = 0;
            this.share.Text = "Share Files";
            this.share.UseVisualStyleBackColor = false;
            this.share.Click += new System.EventHandler(this.share_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Multiselect = true;
            // 
            // Remove
            // 
            this.Remove.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Remove.Location = new System.Drawing.Point(396, 378);
            this.Remove.Name = "Remove";
            this.Remove.Size = new System.Drawing.Size(144, 23);
            this.Remove.TabIndex = 1;
            this.Remove.Text = "UnShare";
            this.Remove.UseVisualStyleBackColor = false;
            this.Remove.Click += new System.EventHandler(this.Remove_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Files_1_0.Properties.Resources.files_folders;
            this.pictureBox1.Location = new System.Drawing.Point(0, -3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(556, 46);
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            // 
            // ShareFolders
            // 
            this.ShareFolders.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ShareFolders.Location = new System.Drawing.Point(144, 379);
            this.ShareFolders.Name = "ShareFolders";
            this.ShareFolders.Size = new System.Drawing.Size(115, 22);
            this.ShareFolders.TabIndex = 14;
            this.ShareFolders.Text = "Share Folder";
            this.ShareFolders.UseVisualStyleBackColor = false;
            this.ShareFolders.Click += new System.EventHandler(this.ShareFolders_Click);
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Folder_name,
            this.File_Type,
            this.LastModified,
            this.Path});
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(12, 63);
            this.listView1.Name = "listView1";
            this.listView1.ShowItemToolTips = true;
            this.listView1.Size = new System.Drawing.Size(528, 273);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.TabIndex = 3;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.DoubleClick += new System.EventHandler(this.open_in_explorer);
            this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
            // 
            // Folder_name
            // 
            this.Folder_name.Text = "Name";
            this.Folder_name.Width = 124;
            // 
            // File_Type
            // 
            this.File_Type.Text = "File Type";
            this.File_Type.Width = 90;
            // 
            // LastModified
            // 
            this.LastModified.Text = "Last Modified";
            this.LastModified.Width = 152;
            // 
            // Path
            // 
            this.Path.Text = "Path";
            this.Path.Width = 168;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "doc.gif");
            this.imageList1.Images.SetKeyName(1, "pptfile.gif");
            this.imageList1.Images.SetKeyName(2, "exefile.gif");
            this.imageList1.Images.SetKeyName(3, "htmfile.gif");
            this.imageList1.Images.SetKeyName(4, "image.gif");
            this.imageList1.Images.SetKeyName(5, "media.gif");
            this.imageList1.Images.SetKeyName(6, "openfolder.bmp");
            this.imageList1.Images.SetKeyName(7, "pdffile.gif");
            this.imageList1.Images.SetKeyName(8, "others.gif");
            this.imageList1.Images.SetKeyName(9, "xlsfile.gif");
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnRefresh.Location = new System.Drawing.Point(23, 378);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(115, 23);
            this.btnRefresh.TabIndex = 15;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(552, 433);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.ShareFolders);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.Remove);
            this.Controls.Add(this.share);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form2";
            this.Text = "Files";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
