/*
 * Shows one PMLink2007 dialog chosen by the first argument and seeds its public fields from the
 * later arguments. After the modal dialog closes, it prints the DialogResult and the fields the
 * dialog set. Missing arguments fall back to defaults through Arg. An unknown or absent dialog
 * name prints usage and exits with 2.
 */
using System;
using System.Windows.Forms;
using PMLink2007;

/// <summary>
/// Does the host program's part: shows the dialog named by the first argument with the caller's
/// fields taken from the further arguments, then prints what a caller reads.
/// </summary>
static class Program
{
    /// <summary>
    /// Yields def when args has no element at index i: with args {"UserInfo"}, Arg(args, 3, "")
    /// gives "".
    /// </summary>
    static string Arg(string[] args, int i, string def)
    {
        return args.Length > i ? args[i] : def;
    }

    [STAThread]
    static int Main(string[] args)
    {
        switch (Arg(args, 0, ""))
        {
            case "SetFdName":
                SetFdName fd = new SetFdName("New folder");
                // C# evaluates arguments left to right, so ShowDialog has returned before
                // m_sFolder is read; "(null)" shows the field was never set.
                Console.WriteLine("DialogResult={0} m_sFolder={1}", fd.ShowDialog(), fd.m_sFolder ?? "(null)");
                return 0;
            case "SetName":
                SetName sn = new SetName("New library");
                Console.WriteLine("DialogResult={0} m_sFolder={1} m_bType={2}", sn.ShowDialog(), sn.m_sFolder ?? "(null)", sn.m_bType);
                return 0;
            case "UploadSet":
                UploadSet up = new UploadSet();
                up.m_sFileName = Arg(args, 1, "");
                // bool.Parse accepts only true or false, in any letter case; other text throws.
                up.m_bShowApplyAll = bool.Parse(Arg(args, 2, "false"));
                Console.WriteLine("DialogResult={0} m_nMethod={1} m_bApplyAll={2}", up.ShowDialog(), up.m_nMethod, up.m_bApplyAll);
                return 0;
            case "UserInfo":
                UserInfo ui = new UserInfo();
                ui.m_sUserPath = Arg(args, 1, "");
                ui.m_sSite = Arg(args, 2, "");
                ui.m_sUserName = Arg(args, 3, "");
                ui.m_sDomain = Arg(args, 4, "");
                ui.m_sPassword = Arg(args, 5, "");
                ui.m_bSaveLogIn = bool.Parse(Arg(args, 6, "false"));
                Console.WriteLine("DialogResult={0} m_sSite={1} m_sDomain={2} m_sUserName={3} m_nUserLevel={4} m_bIsExit={5}",
                    ui.ShowDialog(), ui.m_sSite, ui.m_sDomain, ui.m_sUserName, ui.m_nUserLevel, ui.m_bIsExit);
                return 0;
        }
        Console.Error.WriteLine("usage: Example SetFdName | SetName | UploadSet FILE [SHOWAPPLYALL] | UserInfo USERPATH [SITE USER DOMAIN PASSWORD SAVELOGIN]");
        return 2;
    }
}
