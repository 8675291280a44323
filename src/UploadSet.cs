/*
 * Modal dialog asking what to do with an upload whose file already exists: add a new version,
 * replace it, or leave the current one. The caller sets m_sFileName and m_bShowApplyAll before
 * showing it, because the load handler uses both to build the message and to reveal the
 * apply-to-all box. OK writes the choice to m_nMethod and, when the box is shown, to m_bApplyAll.
 * Cancel leaves both fields as they were.
 */
namespace PMLink2007
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Text;
    using System.Resources;
    using System.Reflection;
    using System.Windows.Forms;

    public class UploadSet : Form
    {
        private IContainer components;

        private Button IDCANCEL;

        private Button IDOK;

        private CheckBox ApplyToAll;

        private Label stFileExist;

        private GroupBox Chools;

        private RadioButton rdLeave;

        private RadioButton rdReplace;

        private RadioButton rdNewVer;

        /// <summary>
        /// 0: new version. 1: replace. 2: leave current.
        /// </summary>
        public int m_nMethod;

        /// <summary>
        /// Changed only by OK when m_bShowApplyAll is true; otherwise it keeps whatever value the
        /// caller left.
        /// </summary>
        public bool m_bApplyAll;

        public bool m_bShowApplyAll;

        public string m_sFileName;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UploadSet));
            this.IDCANCEL = new System.Windows.Forms.Button();
            this.IDOK = new System.Windows.Forms.Button();
            this.ApplyToAll = new System.Windows.Forms.CheckBox();
            this.stFileExist = new System.Windows.Forms.Label();
            this.Chools = new System.Windows.Forms.GroupBox();
            this.rdLeave = new System.Windows.Forms.RadioButton();
            this.rdReplace = new System.Windows.Forms.RadioButton();
            this.rdNewVer = new System.Windows.Forms.RadioButton();
            this.Chools.SuspendLayout();
            this.SuspendLayout();
            // 
            // IDCANCEL
            // 
            this.IDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.IDCANCEL, "IDCANCEL");
            this.IDCANCEL.Name = "IDCANCEL";
            this.IDCANCEL.Click += new System.EventHandler(this.IDCANCEL_Click);
            // 
            // IDOK
            // 
            this.IDOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.IDOK, "IDOK");
            this.IDOK.Name = "IDOK";
            this.IDOK.Click += new System.EventHandler(this.IDOK_Click);
            // 
            // ApplyToAll
            // 
            resources.ApplyResources(this.ApplyToAll, "ApplyToAll");
            this.ApplyToAll.Name = "ApplyToAll";
            // 
            // stFileExist
            // 
            resources.ApplyResources(this.stFileExist, "stFileExist");
            this.stFileExist.Name = "stFileExist";
            // 
            // Chools
            // 
            this.Chools.Controls.Add(this.rdLeave);
            this.Chools.Controls.Add(this.rdReplace);
            this.Chools.Controls.Add(this.rdNewVer);
            resources.ApplyResources(this.Chools, "Chools");
            this.Chools.Name = "Chools";
            this.Chools.TabStop = false;
            // 
            // rdLeave
            // 
            resources.ApplyResources(this.rdLeave, "rdLeave");
            this.rdLeave.Name = "rdLeave";
            // 
            // rdReplace
            // 
            resources.ApplyResources(this.rdReplace, "rdReplace");
            this.rdReplace.Name = "rdReplace";
            // 
            // rdNewVer
            // 
            this.rdNewVer.Checked = true;
            resources.ApplyResources(this.rdNewVer, "rdNewVer");
            this.rdNewVer.Name = "rdNewVer";
            this.rdNewVer.TabStop = true;
            // 
            // UploadSet
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.IDCANCEL);
            this.Controls.Add(this.IDOK);
            this.Controls.Add(this.ApplyToAll);
            this.Controls.Add(this.stFileExist);
            this.Controls.Add(this.Chools);
            this.Name = "UploadSet";
            this.Load += new System.EventHandler(this.UploadSet_Load_1);
            this.Chools.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public UploadSet()
        {
            this.InitializeComponent();
        }

        private void IDOK_Click(object sender, EventArgs e)
        {
            // Maps the checked option to the code documented on m_nMethod. For example, Replace
            // checked gives 1, and anything other than the first two options gives 2.
            if (this.rdNewVer.Checked)
            {
                this.m_nMethod = 0;
            }
            else if (this.rdReplace.Checked)
            {
                this.m_nMethod = 1;
            }
            else
            {
                this.m_nMethod = 2;
            }

            if (this.m_bShowApplyAll)
            {
                this.m_bApplyAll = this.ApplyToAll.Checked;
            }
        }

        private void UploadSet_Load_1(object sender, EventArgs e)
        {
            // Reset to 0 to match the new-version option, which starts checked.
            this.m_nMethod = 0;
            if (this.m_bShowApplyAll)
            {
                this.ApplyToAll.Show();
            }
            ResourceManager rm = new ResourceManager("PMLink2007.MsgStrings", typeof(UserInfo).Assembly);
            string sText = rm.GetString("IDS_FileExist");
            this.stFileExist.Text = String.Format(sText, this.m_sFileName);

        }

        private void IDCANCEL_Click(object sender, EventArgs e)
        {
        }
    }
}
