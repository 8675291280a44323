/*
 * Logon dialog that collects a site URL, a user name and a password, checks them against the site,
 * and saves the settings to PMLinkSP2007.ini in m_sUserPath. On load it prefills from the public
 * fields, puts a prompt entry at index 0 of the URL list and appends the stored sites. Connect and
 * OK both run GetUserInfo, which splits the user name and fills the credential cache, then
 * TestConnectURL, which asks the site for the user's permission level. OK also writes the ini file
 * and closes only on success, clearing m_bIsExit. Leave handlers normalize the URL and user name
 * through native calls.
 */
namespace PMLink2007
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Resources;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.IO;

    public class UserInfo : Form
    {
        private IContainer components;

        private Label label4;

        private Label label3;

        private TextBox textPassword;

        private TextBox textUserName;

        private CheckBox ckSaveLogon;

        private Label label2;

        private Button btnConnect;

        private Label label5;

        private Button IDCANCEL;

        private Label label1;

        private Button IDOK;

        private ComboBox cmbURLList;

        /// <summary>
        /// Credential cache for the site.
        /// </summary>
        public CredentialCache m_myCredentialCache;

        /// <summary>
        /// User's name. 
        /// </summary>
        public string m_sUserName;

        /// <summary>
        /// User's password. 
        /// </summary>
        public string m_sPassword;

        /// <summary>
        /// Domain. 
        /// </summary>
        public string m_sDomain;

        /// <summary>
        /// SharePoint 2007 siteurl
        /// </summary>
        public string m_sSite;          

        /// <summary>
        /// Initial state of the save-logon box; it is read only on load and is not updated from the
        /// box.
        /// </summary>
        public bool m_bSaveLogIn;

        /// <summary>
        /// Folder that holds PMLinkSP2007.ini; the file name is appended after a backslash.
        /// </summary>
        public string m_sUserPath = "";

        /// <summary>
        /// Permission level stored by TestConnectURL; a value of -1 from the site counts as a
        /// failed test.
        /// </summary>
        public int m_nUserLevel = -1;

        /// <summary>
        /// Set to false only by OK after a passing connection test.
        /// </summary>
        public bool m_bIsExit = true;

        private int m_nSiteIndex;

        /// <summary>
        /// Win32 ini-file calls; when the key is missing, the reads return the supplied default.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, 
            StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Native helpers; the code treats true as success, and the two normalizers write their
        /// result into the caller's StringBuilder.
        /// </summary>
        [DllImport("Encrypt")]
        private static extern bool PMLinkSP_Encrypt(string section, string sPass);

        [DllImport("Encrypt")]
        private static extern bool PMLinkSP2003_NormalizeURL(string sUrl, StringBuilder retVal);

        [DllImport("Encrypt")]
        private static extern bool PMLinkSP_NormalizeUserName(string sName, StringBuilder retVal);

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UserInfo));
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textPassword = new System.Windows.Forms.TextBox();
            this.textUserName = new System.Windows.Forms.TextBox();
            this.ckSaveLogon = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnConnect = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.IDCANCEL = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.IDOK = new System.Windows.Forms.Button();
            this.cmbURLList = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // textPassword
            // 
            this.textPassword.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.textPassword, "textPassword");
            this.textPassword.Name = "textPassword";
            // 
            // textUserName
            // 
            this.textUserName.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.textUserName, "textUserName");
            this.textUserName.Name = "textUserName";
            this.textUserName.Leave += new System.EventHandler(this.textUserName_Leave_1);
            // 
            // ckSaveLogon
            // 
            resources.ApplyResources(this.ckSaveLogon, "ckSaveLogon");
            this.ckSaveLogon.Name = "ckSaveLogon";
            this.ckSaveLogon.CheckedChanged += new System.EventHandler(this.ckSaveLogon_CheckedChanged);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Control;
            this.label2.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnConnect
            // 
            this.btnConnect.BackColor = System.Drawing.SystemColors.Control;
            this.btnConnect.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.btnConnect, "btnConnect");
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.UseVisualStyleBackColor = false;
            this.btnConnect.Click += btnConnect_Click_1;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.SystemColors.Control;
            this.label5.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // IDCANCEL
            // 
            this.IDCANCEL.BackColor = System.Drawing.SystemColors.Control;
            this.IDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.IDCANCEL, "IDCANCEL");
            this.IDCANCEL.Name = "IDCANCEL";
            this.IDCANCEL.UseVisualStyleBackColor = false;
            this.IDCANCEL.Click += IDCANCEL_Click;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // IDOK
            // 
            this.IDOK.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.IDOK, "IDOK");
            this.IDOK.Name = "IDOK";
            this.IDOK.UseVisualStyleBackColor = false;
            this.IDOK.Click += IDOK_Click_1;
            // 
            // cmbURLList
            // 
            this.cmbURLList.DropDownWidth = 251;
            resources.ApplyResources(this.cmbURLList, "cmbURLList");
            this.cmbURLList.Name = "cmbURLList";
            this.cmbURLList.Leave += cmbURLList_Leave_1;
            // 
            // UserInfo
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textPassword);
            this.Controls.Add(this.textUserName);
            this.Controls.Add(this.ckSaveLogon);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.IDCANCEL);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.IDOK);
            this.Controls.Add(this.cmbURLList);
            this.Name = "UserInfo";
            this.Load += new System.EventHandler(this.UserInfo_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public UserInfo()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns true only when the site answers with a permission level other than -1. The
        /// empty/prompt check reads the combo text, but the service uses m_sSite. GetUserInfo must
        /// therefore run first to copy the text there and load the credentials. Any failure
        /// creating or calling the service gives false rather than an exception.
        /// </summary>
        private bool TestConnectURL()
        {
            // Get information. 
            ResourceManager rm = new ResourceManager("PMLink2007.MsgStrings", typeof(UserInfo).Assembly);
            string sURL = this.cmbURLList.Text;
            string sKeyIn = rm.GetString("IDS_KEYIN");
            if (sURL == string.Empty || sURL.CompareTo(sKeyIn) == 0)
            {
                return false;
            }

            UploadDoc.Service svc = null;
            // Create service object.
            try
            {
                svc = new UploadDoc.Service(this.m_sSite);
                svc.Credentials = this.m_myCredentialCache;
            }
            catch 
            {
                return false;
            }
            
            // Test connection and get user permission. 
            try
            {
                this.m_nUserLevel = svc.GetUserPermission();
                if (this.m_nUserLevel == -1)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the URL and password into the fields, splits the user name at the first
        /// backslash, and replaces the cache's NTLM and Basic credentials for the site. For
        /// example, corp\jdoe has its backslash at index 4. That gives domain corp, and the user
        /// name is the 4 characters from index 5, jdoe. A name without a backslash gets an empty
        /// domain. If the URL cannot form a Uri, the cache is left as it was.
        /// </summary>
        private void GetUserInfo(string sURL)
        {
            this.m_sSite = sURL;
            this.m_sPassword = this.textPassword.Text;

            // Parse User name to domain and loginname.
            string sTemp = this.textUserName.Text;
            int nDelimiter = sTemp.IndexOf('\\', 0);
            if (nDelimiter == -1)
            {
                this.m_sDomain = "";
                this.m_sUserName = sTemp;
            }
            else
            {
                int nLen = sTemp.Length;
                this.m_sDomain = sTemp.Substring(0, nDelimiter);
                this.m_sUserName = sTemp.Substring(nDelimiter+1 , nLen - nDelimiter - 1);
            }

            // Set credential cache data.
            try
            {
                // Existing entries are removed first because CredentialCache.Add rejects a second
                // entry with the same URI and scheme.
                this.m_myCredentialCache.Remove(new Uri(this.m_sSite), "NTLM");
                this.m_myCredentialCache.Remove(new Uri(this.m_sSite), "Basic");
            }
            catch
            {
                return;
            }
            try
            {
                NetworkCredential myNetworkCredential = new NetworkCredential(
                        this.m_sUserName, this.m_sPassword, this.m_sDomain);
                this.m_myCredentialCache.Add(new Uri(this.m_sSite), "NTLM", myNetworkCredential);
                this.m_myCredentialCache.Add(new Uri(this.m_sSite), "Basic", myNetworkCredential);
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Tests the typed URL and reports the result. On success a new URL is appended to the list
        /// and a known one is selected. Nothing is written to the ini file here.
        /// </summary>
        private void btnConnect_Click_1(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            ResourceManager rm = new ResourceManager("PMLink2007.MsgStrings", typeof(UserInfo).Assembly);

            // Verify siteURL is exist or not.
            string sURL = this.cmbURLList.Text;
            GetUserInfo(sURL);
            if (!TestConnectURL())
            {
                MessageBox.Show(rm.GetString("msg_connecterror"), "SharePoint 2007");
                this.Cursor = Cursors.Default;
                return;
            }
            MessageBox.Show(rm.GetString("msg_ConnectOk"), "SharePoint 2007");

            int i = this.cmbURLList.FindStringExact(sURL);
            if (i == -1)
            {
                this.cmbURLList.Items.Add(sURL);
            }
            else
            {
                this.cmbURLList.SelectedIndex = i;
            }
            this.Cursor = Cursors.Default;
        }

        private void IDOK_Click_1(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            // Verify siteURL is exist or not.
            string sURL = this.cmbURLList.Text;
            GetUserInfo(sURL);
            // The site and user settings are saved before the test, so they are written even when
            // the connection then fails. The new URL is not yet in the list, so the stored list
            // holds only the earlier entries.
            WriteSiteToIni(this.m_sUserPath, this.cmbURLList.Items.Count, sURL);
            WriteUserInfoToIni(this.m_sUserPath);
            if (!TestConnectURL())
            {
                ResourceManager rm = new ResourceManager("PMLink2007.MsgStrings", typeof(UserInfo).Assembly);
                MessageBox.Show(rm.GetString("msg_connecterror"), "SharePoint 2007");
                this.Cursor = Cursors.Default;
                return;
            }

            this.m_bIsExit = false;
            

            int i = this.cmbURLList.FindStringExact(sURL);
            if (i == -1)
            {
                this.cmbURLList.Items.Add(sURL);
                // Written again now that the list includes the new URL, so it is stored as the
                // last SiteN entry.
                WriteSiteToIni(this.m_sUserPath, this.cmbURLList.Items.Count, sURL);
            }
            this.Cursor = Cursors.Default;
            this.Close();
        }

        /// <summary>
        /// Saves sSite as the current site unless it is the prompt text. It then rewrites the
        /// stored list from combo entries 1 to nCount-1; entry 0 is the prompt added on load and is
        /// never stored. An nCount of 0 or 1 means there are no list entries, so only the current
        /// site is written. Keys are numbered by nItem, which grows only for non-empty written
        /// entries, so the keys stay contiguous from Site0 and Count matches them.
        /// </summary>
        private void WriteSiteToIni(string sUserPath, int nCount, string sSite)
        {
            ResourceManager rm = new ResourceManager("PMLink2007.MsgStrings", typeof(UserInfo).Assembly);
            string sIniFile = sUserPath + "\\PMLinkSP2007.ini";
            try
            {
                if (sSite.CompareTo(rm.GetString("IDS_KEYIN")) != 0)
                {
		            WritePrivateProfileString("SharePoint", "Site", sSite, sIniFile);
                }
            }
            catch
            {
                return;
            }
            if (nCount <= 1)
            {
                return;
            }
		
		    // Write site list.
            int nItem=0;
            int nStart = 1;
            // With more than 31 entries the first stored site, entry 1, is also skipped. For
            // nCount 32, entries 2 to 31 are written as Site0 to Site29 and Count becomes 30.
            if (nCount > 31)
            {
                nStart = 2;
            }
            for (int i = nStart; i < nCount; i++)
		    {
                string sURL = this.cmbURLList.Items[i].ToString();
                if (sURL != string.Empty)
                {
                    string strSite = "Site" + nItem.ToString();
				    try
				    {
					    WritePrivateProfileString("sites", strSite, sURL, sIniFile);
					    nItem ++;
				    }
				    catch 
				    {
				    }
			    }
            }
		    //Write site count.
            try
		    {
			    WritePrivateProfileString("sites", "Count", nItem.ToString(), sIniFile);
		    }
		    catch
		    {
			    return;
		    }
            return;
	    }

        /// <summary>
        /// Writes domain, user name and the save-logon flag as 1 or 0, each in its own try so that
        /// one failing write does not stop the rest.
        /// </summary>
        private void WriteUserInfoToIni(string sUserPath)
        {
            string sIniFile = sUserPath + "\\PMLinkSP2007.ini";
 
            // Write domain and user name.
            try
            {
                WritePrivateProfileString("SharePoint", "Domain", this.m_sDomain, sIniFile);
            }
            catch
            {
            }
            try
            {
                WritePrivateProfileString("SharePoint", "Username", this.m_sUserName, sIniFile);
            }
            catch
            {
            }
            try
            {

                if (this.ckSaveLogon.Checked)
                {
                    WritePrivateProfileString("SharePoint", "bSaveLogin", "1", sIniFile);
                }
                else
                {
                    WritePrivateProfileString("SharePoint", "bSaveLogin", "0", sIniFile);
                }
            }
            catch
            {
            }
            // The password is stored only when the logon is to be saved. The result is ignored. An
            // empty password or a missing Pm.ini skips PMLinkSP_Encrypt.
            if (this.ckSaveLogon.Checked)
            {
                GetCryptoPass(this.m_sPassword);
            }
        }

        /// <summary>
        /// Returns false for an empty password, when Pm.ini is missing from the startup folder, or
        /// when reading it or the native call throws; otherwise it returns what PMLinkSP_Encrypt
        /// reports.
        /// </summary>
        private bool GetCryptoPass(string sPassword)
        {
            // If the password is empty, exit this function.
            if (sPassword == string.Empty)
            {
                return false;
            }

            string filename = Application.StartupPath + "\\Pm.ini";
            if (!File.Exists(filename))
            {
                return false;
            }

            // Get name and version from pm.ini
            int strSize=256;
            // The key passed to the native call is this prefix, then ProductName and
            // ProductOriVersion from the ProductInfo section of Pm.ini, each followed by a
            // backslash, then a PMLinkSP2007 segment. A missing value reads as empty and leaves an
            // empty segment.
            string sFullName = "SOFTWARE\\Renvoria\\";
            try
            {
                StringBuilder sbName = new StringBuilder(strSize);
                GetPrivateProfileString(
                    "ProductInfo",
                    "ProductName",
                    "",
                    sbName,
                    strSize,
                    filename);
                sFullName = sFullName + sbName.ToString() +"\\";

                StringBuilder sbVersion = new StringBuilder(strSize);
                GetPrivateProfileString(
                    "ProductInfo",
                    "ProductOriVersion",
                    "",
                    sbVersion,
                    strSize,
                    filename);
                sFullName = sFullName + sbVersion +"\\PMLinkSP2007\\";
            }
            catch
            {
                return false;
            }

            bool bResult = false;
            try
            {
                bResult = PMLinkSP_Encrypt(sFullName, sPassword);
            }
            catch
            {
                return false;
            }
            return bResult;
        }

        /// <summary>
        /// Closes without saving, and m_bIsExit stays true.
        /// </summary>
        private void IDCANCEL_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Fills the dialog from the public fields set before it is shown. The prompt entry is
        /// added first so it sits at index 0, ahead of the sites ReadUrlList appends;
        /// WriteSiteToIni relies on that position.
        /// </summary>
        private void UserInfo_Load(object sender, EventArgs e)
        {
            // Refresh web site url combobox.
            ResourceManager rm = new ResourceManager("PMLink2007.MsgStrings", typeof(UserInfo).Assembly);
            this.Text = rm.GetString("IDS_INFOTITLE");
            this.m_nSiteIndex = this.cmbURLList.Items.Add(rm.GetString("IDS_KEYIN"));
            this.cmbURLList.SelectedIndex = this.m_nSiteIndex;
            ReadUrlList(this.m_sUserPath);
            // A site not in the list is shown as typed text rather than added, so it reaches the
            // list only after a successful Connect or OK.
            if (this.m_sSite != string.Empty)
            {
                // Select current url.
                this.m_nSiteIndex = this.cmbURLList.FindStringExact(this.m_sSite);
                if (this.m_nSiteIndex == -1)
                {
                    this.cmbURLList.Text = this.m_sSite;
                }
                else
                {
                    this.cmbURLList.SelectedIndex = this.m_nSiteIndex;
                }
            }

            // Reset username.
            if (this.m_sUserName == string.Empty)
            {
                this.textUserName.Text = "";
            }
            else
            {
                if (this.m_sDomain != string.Empty)
                {
                    this.textUserName.Text = this.m_sDomain + '\\' + this.m_sUserName;
                }
                else
                {
                    this.textUserName.Text = this.m_sUserName;
                }
            }

            // reset password
            if (this.m_sPassword == string.Empty)
            {
                this.textPassword.Text = null;
            }
            else
            {
                this.textPassword.Text = this.m_sPassword;
            }
            this.ckSaveLogon.Checked = this.m_bSaveLogIn;

            // new credential cache.
            this.m_myCredentialCache = new CredentialCache();
        }

        /// <summary>
        /// Appends Site0 to Site(Count-1) in the order WriteSiteToIni wrote them. A missing Count
        /// reads as 0 and adds nothing, and empty or unreadable entries are skipped. Values longer
        /// than the 260-character buffer come back cut short.
        /// </summary>
        private void ReadUrlList(string sUserPath)
        {
            // Read url count.
            string sIniFile =sUserPath + "\\PMLinkSP2007.ini";
            int nCount = 0;
            try
            {
                nCount = GetPrivateProfileInt("sites", "Count", 0, sIniFile);
            }
            catch
            {
                nCount = 0;
            }

            // Read url list
            if (nCount == 0)
            {
                // no site url in the ini file.
                return;
            }
            int nStrSize = 260;
            for (int i = 0; i < nCount; i++)
            {
                string defVal ="";
                string strSite = "Site" + i.ToString();
                try
                {
                    StringBuilder sbName = new StringBuilder(nStrSize);
                    GetPrivateProfileString(
                        "sites",
                        strSite,
                        defVal,
                        sbName,
                        nStrSize,
                        sIniFile);
                    string sTemp = sbName.ToString();
                    if (sTemp != string.Empty)
                    {
                        // Add URL to list 
                        this.cmbURLList.Items.Add(sTemp);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// When focus leaves the URL box, any text other than empty or the prompt goes to the
        /// native normalizer. The box takes the result only when the normalizer reports success; a
        /// thrown exception leaves the text as typed.
        /// </summary>
        private void cmbURLList_Leave_1(object sender, EventArgs e)
        {
            // Normalize the URL.
            ResourceManager rm = new ResourceManager("PMLink2007.MsgStrings", typeof(UserInfo).Assembly);
            string sURL = this.cmbURLList.Text;
            string sKeyIn = rm.GetString("IDS_KEYIN");
            if (sURL == string.Empty || sURL.CompareTo(sKeyIn) == 0)
            {
                // If the sitedrop save is empty, return. 
                return;
            }
            int nStrSize = 260;
            try
            {
                StringBuilder sb = new StringBuilder(nStrSize);
                bool bResult = PMLinkSP2003_NormalizeURL(sURL, sb);
                if (bResult)
                {
                    this.cmbURLList.Text = sb.ToString();
                }
            }
            catch
            {
                return ;
            }

        }

        /// <summary>
        /// Same pattern for the user name with a 256-character buffer, so GetUserInfo later splits
        /// the normalized form.
        /// </summary>
        private void textUserName_Leave_1(object sender, EventArgs e)
        {
            int nStrSize = 256;
            try
            {
                StringBuilder sb = new StringBuilder(nStrSize);
                bool bResult = PMLinkSP_NormalizeUserName(this.textUserName.Text, sb);
                if (bResult)
                {
                    this.textUserName.Text = sb.ToString();
                }
            }
            catch
            {
                return ;
            }
        }

        private void ckSaveLogon_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
