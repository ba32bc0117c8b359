/*
 * Shows an update offer. The constructor puts the given details text into a read-only rich text
 * box, tints lines holding certain markers, and fills the new and current version labels from
 * VersionInfo. The form opens at client height 222, so the details box at y=244 stays hidden until
 * the details label is clicked. Update now returns OK, and Update later, as the cancel button,
 * returns Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Singletons;

namespace Updater
{
    public class dlgNewVerDetails : Form
    {
        private RichTextBox rtfDetails;
        private Label lblExeName;
        private PictureBox picExeIcon;
        private Label lblExeCopyright;
        private Button btnUpdateNow;
        private Button btnUpdateLater;
        private Label lblDetails;
        private Label lblNotice;
        private Label lblNewVersionCaption;
        private Label lblCurrentVersionCaption;
        private Label lblNewVersion;
        private Label lblCurrentVersion;
        private IContainer components = null;

        // constructor for displaying the new version details
        public dlgNewVerDetails(string verDetails)
        {
            // Must run first, since the controls set below are created here.
            InitializeComponent();

            // display the new version details
            rtfDetails.Text = verDetails;  

            // do some simple colour formatting
            this.Formatrtf();            

            // show the new and the installed version numbers
            lblNewVersion.Text = String.Concat(VersionInfo.NewMajor, ".", VersionInfo.NewMinor);
            lblCurrentVersion.Text = String.Concat(VersionInfo.Current.Major, ".", VersionInfo.Current.Minor);
        }

        private void Formatrtf()
        {
            // simple formatting: (1) colour the first 4 characters of a line holding the header marker;
            //                    (2) colour a whole line holding a \par command;

            int lineStart = 0;
            // The header check comes before the \par check, so a line holding both gets only its
            // first 4 characters red.
            string[] lines = rtfDetails.Lines;
            foreach (string line in lines)
            {
                if (line.Contains(@"\nowidctlpar\f1\parindtabs"))
                {
                    rtfDetails.SelectionStart = lineStart;
                    rtfDetails.SelectionLength = 4;
                    rtfDetails.SelectionColor = Color.Red;
                }
                else if (line.Contains(@"\par"))
                {
                    rtfDetails.SelectionStart = lineStart;
                    rtfDetails.SelectionLength = line.Length;
                    rtfDetails.SelectionColor = Color.DarkBlue;
                }

                // Assumes one newline character between lines: for lines "ab" and "\par x", the
                // second starts at offset 2 + 1 = 3.
                lineStart = lineStart + line.Length + 1;
            }
            // Collapses the selection back to the start once tinting is done.
            rtfDetails.SelectionStart = rtfDetails.SelectionLength = 0;
        }

        private void lblDetails_MouseLeave(object sender, EventArgs e)
        {
            lblDetails.ForeColor = Color.Blue;
            lblDetails.Font = new Font(lblDetails.Font, FontStyle.Regular);
        }

        private void lblDetails_MouseEnter(object sender, EventArgs e)
        {
            lblDetails.ForeColor = Color.DarkBlue;
            lblDetails.Font = new Font(lblDetails.Font, FontStyle.Underline);
        }

        private void lblDetails_Click(object sender, EventArgs e)
        {               
            // Height 500 reaches past the details box bottom at 244 + 217 = 461, so the box
            // becomes visible.
            this.Height = 500;
        }

        private void btnUpdateNow_Click(object sender, EventArgs e)
        {           
            // Setting DialogResult closes a form shown with ShowDialog and hands OK to the caller.
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(dlgNewVerDetails));
            this.rtfDetails = new RichTextBox();
            this.lblExeName = new Label();
            this.picExeIcon = new PictureBox();
            this.lblExeCopyright = new Label();
            this.btnUpdateNow = new Button();
            this.btnUpdateLater = new Button();
            this.lblDetails = new Label();
            this.lblNotice = new Label();
            this.lblNewVersionCaption = new Label();
            this.lblCurrentVersionCaption = new Label();
            this.lblNewVersion = new Label();
            this.lblCurrentVersion = new Label();
            ((ISupportInitialize)(this.picExeIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // rtfDetails
            // 
            this.rtfDetails.BackColor = SystemColors.Window;
            this.rtfDetails.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.rtfDetails.Location = new Point(12, 244);
            this.rtfDetails.Name = "rtfDetails";
            this.rtfDetails.ReadOnly = true;
            this.rtfDetails.Size = new Size(370, 217);
            this.rtfDetails.TabIndex = 0;
            this.rtfDetails.Text = resources.GetString("rtfDetails.Text");
            // 
            // lblExeName
            // 
            this.lblExeName.AutoSize = true;
            this.lblExeName.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblExeName.ForeColor = Color.Navy;
            this.lblExeName.Location = new Point(165, 36);
            this.lblExeName.Name = "lblExeName";
            this.lblExeName.Size = new Size(207, 18);
            this.lblExeName.TabIndex = 1;
            this.lblExeName.Text = "Application name";
            // 
            // picExeIcon
            // 
            this.picExeIcon.Image = global::Updater.Properties.Resources.App256;
            this.picExeIcon.Location = new Point(46, 24);
            this.picExeIcon.Name = "picExeIcon";
            this.picExeIcon.Size = new Size(66, 66);
            this.picExeIcon.TabIndex = 2;
            this.picExeIcon.TabStop = false;
            // 
            // lblExeCopyright
            // 
            this.lblExeCopyright.AutoSize = true;
            this.lblExeCopyright.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblExeCopyright.ForeColor = Color.Navy;
            this.lblExeCopyright.Location = new Point(165, 60);
            this.lblExeCopyright.Name = "lblExeCopyright";
            this.lblExeCopyright.Size = new Size(175, 18);
            this.lblExeCopyright.TabIndex = 1;
            this.lblExeCopyright.Text = "Copyright";
            // 
            // btnUpdateNow
            // 
            this.btnUpdateNow.Location = new Point(226, 186);
            this.btnUpdateNow.Name = "btnUpdateNow";
            this.btnUpdateNow.Size = new Size(86, 26);
            this.btnUpdateNow.TabIndex = 3;
            this.btnUpdateNow.Text = "Update now";
            this.btnUpdateNow.UseVisualStyleBackColor = true;
            this.btnUpdateNow.Click += new EventHandler(this.btnUpdateNow_Click);
            // 
            // btnUpdateLater
            // 
            this.btnUpdateLater.DialogResult = DialogResult.Cancel;
            this.btnUpdateLater.Location = new Point(318, 186);
            this.btnUpdateLater.Name = "btnUpdateLater";
            this.btnUpdateLater.Size = new Size(86, 26);
            this.btnUpdateLater.TabIndex = 3;
            this.btnUpdateLater.Text = "Update later";
            this.btnUpdateLater.UseVisualStyleBackColor = true;
            // 
            // lblDetails
            // 
            this.lblDetails.AutoSize = true;
            this.lblDetails.Cursor = Cursors.Hand;
            this.lblDetails.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDetails.ForeColor = Color.Blue;
            this.lblDetails.Location = new Point(14, 192);
            this.lblDetails.Name = "lblDetails";
            this.lblDetails.Size = new Size(159, 14);
            this.lblDetails.TabIndex = 5;
            this.lblDetails.Text = "Show details";
            this.lblDetails.Click += new EventHandler(this.lblDetails_Click);
            this.lblDetails.MouseEnter += new EventHandler(this.lblDetails_MouseEnter);
            this.lblDetails.MouseLeave += new EventHandler(this.lblDetails_MouseLeave);
            // 
            // lblNotice
            // 
            this.lblNotice.AutoSize = true;
            this.lblNotice.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblNotice.ForeColor = Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblNotice.Location = new Point(46, 108);
            this.lblNotice.Name = "lblNotice";
            this.lblNotice.Size = new Size(66, 14);
            this.lblNotice.TabIndex = 6;
            this.lblNotice.Text = "Notice";
            // 
            // lblNewVersionCaption
            // 
            this.lblNewVersionCaption.AutoSize = true;
            this.lblNewVersionCaption.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblNewVersionCaption.Location = new Point(69, 133);
            this.lblNewVersionCaption.Name = "lblNewVersionCaption";
            this.lblNewVersionCaption.Size = new Size(127, 14);
            this.lblNewVersionCaption.TabIndex = 6;
            this.lblNewVersionCaption.Text = "New version:";
            // 
            // lblCurrentVersionCaption
            // 
            this.lblCurrentVersionCaption.AutoSize = true;
            this.lblCurrentVersionCaption.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentVersionCaption.Location = new Point(69, 154);
            this.lblCurrentVersionCaption.Name = "lblCurrentVersionCaption";
            this.lblCurrentVersionCaption.Size = new Size(91, 14);
            this.lblCurrentVersionCaption.TabIndex = 6;
            this.lblCurrentVersionCaption.Text = "Current version:";
            // 
            // lblNewVersion
            // 
            this.lblNewVersion.AutoSize = true;
            this.lblNewVersion.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblNewVersion.Location = new Point(195, 133);
            this.lblNewVersion.Name = "lblNewVersion";
            this.lblNewVersion.Size = new Size(23, 14);
            this.lblNewVersion.TabIndex = 6;
            this.lblNewVersion.Text = "0.0";
            // 
            // lblCurrentVersion
            // 
            this.lblCurrentVersion.AutoSize = true;
            this.lblCurrentVersion.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentVersion.Location = new Point(160, 154);
            this.lblCurrentVersion.Name = "lblCurrentVersion";
            this.lblCurrentVersion.Size = new Size(23, 14);
            this.lblCurrentVersion.TabIndex = 6;
            this.lblCurrentVersion.Text = "0.0";
            // 
            // dlgNewVerDetails
            // 
            this.AcceptButton = this.btnUpdateNow;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.btnUpdateLater;
            this.ClientSize = new Size(419, 222);
            this.Controls.Add(this.lblCurrentVersionCaption);
            this.Controls.Add(this.lblNewVersionCaption);
            this.Controls.Add(this.lblCurrentVersion);
            this.Controls.Add(this.lblNewVersion);
            this.Controls.Add(this.lblNotice);
            this.Controls.Add(this.lblDetails);
            this.Controls.Add(this.btnUpdateLater);
            this.Controls.Add(this.btnUpdateNow);
            this.Controls.Add(this.picExeIcon);
            this.Controls.Add(this.lblExeCopyright);
            this.Controls.Add(this.lblExeName);
            this.Controls.Add(this.rtfDetails);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgNewVerDetails";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "New version available";
            ((ISupportInitialize)(this.picExeIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
