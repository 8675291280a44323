/*
 * Folder-name dialog: the constructor sets the caption, and OK checks the typed text and, if it
 * passes, stores it in m_sFolder and closes. Callers read m_sFolder afterwards and treat null as
 * no name. Cancel clears m_sFolder, and its button's Abort result closes the dialog.
 */
using System;
using System.Data;
using System.Resources;
using System.Windows.Forms;

namespace PMLink2007
{
    public partial class SetFdName : Form
    {
        public SetFdName(string sTitle)
        {
            InitializeComponent();
            this.Text = sTitle;
        }

        /// <summary>
        /// Stays null unless OK accepts a name.
        /// </summary>
        public string m_sFolder = null;

        private void SetFdName_Load(object sender, EventArgs e)
        {
            textName.MaxLength = 128;
        }

        private void FDOK_Click_1(object sender, EventArgs e)
        {
            string sFdName = textName.Text;
            bool Err = false;

            if (sFdName == string.Empty)
            {
                Err = true;
            }

            if (!Err)
            {
                // Any one of these characters, including '.', rejects the name.
                char[] chkChar = { '~', '#', '%', '&', '*', '{', '}', ':', '\"', '|', '\\', '?', '/', '>', '<', '.' };
                int length = sFdName.Length;
                int index;

                foreach (char chk in chkChar)
                {
                    // With start 0 and the full length, each search covers the whole name.
                    index = sFdName.IndexOf(chk, 0, length);
                    if (-1 != index)
                    {
                        Err = true;
                        break;
                    }
                }
            }

            // A rejected name keeps the dialog open and leaves m_sFolder unchanged.
            if (Err)
            {
                ResourceManager rm = new ResourceManager("PMLink2007.MsgStrings", typeof(UserInfo).Assembly);
                MessageBox.Show(rm.GetString("msg_FDnameerr"), "SharePoint 2007");
            }
            else
            {
                m_sFolder = sFdName;
                this.Close();
            }
        }

        private void FDCANCEL_Click(object sender, EventArgs e)
        {
            m_sFolder = null;
        }



    }
}
