/*
 * Modal prompt that asks for a name and a choice between two kinds, a doc or an image per the
 * field note. The caller builds it with a caption, shows it, then reads m_bType and m_sFolder. OK
 * with non-empty text stores the text and closes, an empty box shows an error and keeps the dialog
 * open, and Cancel clears m_sFolder.
 */
namespace PMLink2007
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Data;
    using System.Text;
    using System.Resources;
    using System.Reflection;
    using System.Windows.Forms;

    public class SetName : Form
    {
        private IContainer components;

        private RadioButton LstDoc;

        private RadioButton ListPic;

        private Button FDCANCEL;

        private Button FDOK;

        private Label stTitle;

        private TextBox textName;

        public bool m_bType;            // True: doc. False: image.

        /// <summary>
        /// Entered name; it stays null unless OK succeeds, and Cancel sets it back to null.
        /// </summary>
        public string m_sFolder;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetName));
            this.LstDoc = new System.Windows.Forms.RadioButton();
            this.ListPic = new System.Windows.Forms.RadioButton();
            this.FDCANCEL = new System.Windows.Forms.Button();
            this.FDOK = new System.Windows.Forms.Button();
            this.stTitle = new System.Windows.Forms.Label();
            this.textName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // LstDoc
            // 
            this.LstDoc.AccessibleDescription = null;
            this.LstDoc.AccessibleName = null;
            resources.ApplyResources(this.LstDoc, "LstDoc");
            this.LstDoc.BackgroundImage = null;
            this.LstDoc.Font = null;
            this.LstDoc.Name = "LstDoc";
            // 
            // ListPic
            // 
            this.ListPic.AccessibleDescription = null;
            this.ListPic.AccessibleName = null;
            resources.ApplyResources(this.ListPic, "ListPic");
            this.ListPic.BackgroundImage = null;
            this.ListPic.Font = null;
            this.ListPic.Name = "ListPic";
            // 
            // FDCANCEL
            // 
            this.FDCANCEL.AccessibleDescription = null;
            this.FDCANCEL.AccessibleName = null;
            resources.ApplyResources(this.FDCANCEL, "FDCANCEL");
            this.FDCANCEL.BackColor = System.Drawing.SystemColors.Control;
            this.FDCANCEL.BackgroundImage = null;
            this.FDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.FDCANCEL.Font = null;
            this.FDCANCEL.Name = "FDCANCEL";
            this.FDCANCEL.UseVisualStyleBackColor = false;
            this.FDCANCEL.Click += new System.EventHandler(this.FDCANCEL_Click);
            // 
            // FDOK
            // 
            this.FDOK.AccessibleDescription = null;
            this.FDOK.AccessibleName = null;
            resources.ApplyResources(this.FDOK, "FDOK");
            this.FDOK.BackColor = System.Drawing.SystemColors.Control;
            this.FDOK.BackgroundImage = null;
            this.FDOK.Font = null;
            this.FDOK.Name = "FDOK";
            this.FDOK.UseVisualStyleBackColor = false;
            this.FDOK.Click += new System.EventHandler(this.FDOK_Click);
            // 
            // stTitle
            // 
            this.stTitle.AccessibleDescription = null;
            this.stTitle.AccessibleName = null;
            resources.ApplyResources(this.stTitle, "stTitle");
            this.stTitle.BackColor = System.Drawing.SystemColors.Control;
            this.stTitle.Font = null;
            this.stTitle.Name = "stTitle";
            // 
            // textName
            // 
            this.textName.AccessibleDescription = null;
            resources.ApplyResources(this.textName, "textName");
            this.textName.BackgroundImage = null;
            this.textName.Font = null;
            this.textName.Name = "textName";
            // 
            // SetName
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.LstDoc);
            this.Controls.Add(this.ListPic);
            this.Controls.Add(this.FDCANCEL);
            this.Controls.Add(this.FDOK);
            this.Controls.Add(this.stTitle);
            this.Controls.Add(this.textName);
            this.Font = null;
            this.Name = "SetName";
            this.Load += new System.EventHandler(this.SetName_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public SetName(string sTitle)
        {
            this.InitializeComponent();
            // Set after InitializeComponent so the caller's caption replaces any caption applied
            // from resources.
            this.Text = sTitle;
        }

        private void SetName_Load(object sender, EventArgs e)
        {
            // Caps the name at 256 characters, and the first option is preselected on every load.
            this.textName.MaxLength = 256;
            this.LstDoc.Checked = true;
        }

        private void FDOK_Click(object sender, EventArgs e)
        {
            // Recorded before the empty check, so it is updated even when the dialog stays open.
            this.m_bType = this.LstDoc.Checked;

            if (this.textName.Text == string.Empty)
            {
                ResourceManager rm = new ResourceManager("PMLink2007.MsgStrings", typeof(UserInfo).Assembly);
                string sText = rm.GetString("msg_FDnameerr");
                MessageBox.Show(sText, "SharePoint 2007");
                return;
            }
            else
            {
                this.m_sFolder = this.textName.Text;
            }
            this.Close();
        }

        private void FDCANCEL_Click(object sender, EventArgs e)
        {
            this.m_sFolder = null;
        }
    }
}
