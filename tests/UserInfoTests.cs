/*
 * Exercises the UserInfo logon dialog: what it shows on opening, how leaving its boxes rewrites
 * the URL and user name, and what Connect and OK do. Connect and OK run against a local HTTP
 * listener that answers GetUserPermission behind Basic authentication. xUnit builds a new instance
 * per test, so the constructor and Dispose bracket each test. The assembly-wide setting in Dialogs
 * keeps tests from running in parallel, which matters because HOME and Pm.ini are process-wide.
 * Assertions read PMLinkSP2007.ini in the test's folder and registry.ini under HOME to see what
 * the dialog saved.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using PMLink2007;
using Xunit;
using static Dialogs;

/// <summary>
/// Each test has a user folder of its own, a HOME for the Encrypt stand-in's registry file, and
/// the UploadDoc stand-in on a free port, which knows TEAM\alice (level 3) and TEAM\bob (no
/// permission). GetCryptoPass reads Pm.ini beside the program, here the test host, so the tests
/// put the example's there while they run, as the host's install would.
/// </summary>
public class UserInfoTests : IDisposable
{
    /// <summary>
    /// A random name under the temp directory, so each instance starts with an empty user folder
    /// that Dispose deletes.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    readonly string iniFile;
    readonly string home = Environment.GetEnvironmentVariable("HOME");
    /// <summary>
    /// Only scheme, host and port become the listener prefix; the dialog must itself append
    /// /_vti_bin/UploadDoc.asmx to the /sites/team path.
    /// </summary>
    readonly string site = "http://127.0.0.1:" + FreePort() + "/sites/team";
    readonly string productInfo = Path.Combine(Application.StartupPath, "Pm.ini");
    /// <summary>
    /// True only when this test copied Pm.ini, so Dispose removes the file only in that case.
    /// </summary>
    readonly bool placedProductInfo;
    readonly HttpListener service;

    public UserInfoTests()
    {
        Directory.CreateDirectory(folder);
        iniFile = Path.Combine(folder, "PMLinkSP2007.ini");
        Environment.SetEnvironmentVariable("HOME", folder);
        placedProductInfo = !File.Exists(productInfo);
        if (placedProductInfo)
        {
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(UserInfoTests).Assembly.Location), "Pm.ini"), productInfo);
        }
        service = UploadDocService.Start(new Uri(site).GetLeftPart(UriPartial.Authority) + "/", new[] { @"TEAM\alice:secret:3", @"TEAM\bob:pw:-1" });
    }

    public void Dispose()
    {
        service.Close();
        Environment.SetEnvironmentVariable("HOME", home);
        if (placedProductInfo)
        {
            File.Delete(productInfo);
        }
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Port 0 makes the OS choose an unused loopback port, which is read and released. In the
    /// "dead" case nothing listens there, so the connect fails.
    /// </summary>
    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// Fills the fields a caller sets before ShowDialog; the defaults give an empty logon without
    /// the saved-login flag, and m_sUserPath points at this test's folder.
    /// </summary>
    UserInfo Open(string site = "", string user = "", string domain = "", string password = "", bool save = false)
    {
        UserInfo dialog = new UserInfo();
        dialog.m_sUserPath = folder;
        dialog.m_sSite = site;
        dialog.m_sUserName = user;
        dialog.m_sDomain = domain;
        dialog.m_sPassword = password;
        dialog.m_bSaveLogIn = save;
        return dialog;
    }

    /// <summary>
    /// Types the site, the user and the password, clicks the button and returns its message.
    /// </summary>
    static string LogOn(UserInfo dialog, string url, string user, string password, string button)
    {
        // A null url leaves the site box as the dialog filled it, which the empty-URL case uses to
        // keep the placeholder.
        if (url != null)
        {
            Type(dialog, "cmbURLList", url);
        }
        Type(dialog, "textUserName", user);
        Type(dialog, "textPassword", password);
        return Click(dialog, button);
    }

    static string[] Sites(UserInfo dialog)
    {
        return Get<ComboBox>(dialog, "cmbURLList").Items.Cast<object>().Select(o => o.ToString()).ToArray();
    }

    [Fact]
    public void OpensTitledWithThePlaceholderAndEveryControlLaidOut()
    {
        UserInfo dialog = Open();
        string[] sites = null;
        Show(dialog, () => sites = Sites(dialog));
        Assert.Equal(Msg("IDS_INFOTITLE"), dialog.Text);
        Assert.Equal(new[] { Msg("IDS_KEYIN") }, sites);
        Control[] controls = dialog.Controls.Cast<Control>().ToArray();
        Assert.Equal(controls.Length, controls.Select(c => c.Location).Distinct().Count());
        Assert.DoesNotContain(Point.Empty, controls.Select(c => c.Location));
        Assert.All(controls.Where(c => c is Label || c is ButtonBase), c => Assert.NotEqual("", c.Text));
        Assert.NotEqual('\0', Get<TextBox>(dialog, "textPassword").PasswordChar);
    }

    [Fact]
    public void OpensWithTheSavedSitesAndTheCallersLogon()
    {
        // Count says how many SiteN keys are read; the placeholder IDS_KEYIN is expected first,
        // ahead of the saved sites.
        File.WriteAllText(iniFile, "[sites]\nCount=2\nSite0=http://one\nSite1=http://two\n");
        UserInfo dialog = Open("http://two", "alice", "TEAM", "secret", true);
        string[] sites = null;
        string text = null, user = null, password = null;
        bool save = false;
        Show(dialog, () =>
        {
            sites = Sites(dialog);
            text = Get<ComboBox>(dialog, "cmbURLList").Text;
            user = Get<TextBox>(dialog, "textUserName").Text;
            password = Get<TextBox>(dialog, "textPassword").Text;
            save = Get<CheckBox>(dialog, "ckSaveLogon").Checked;
        });
        Assert.Equal(new[] { Msg("IDS_KEYIN"), "http://one", "http://two" }, sites);
        Assert.Equal("http://two", text);
        Assert.Equal(@"TEAM\alice", user);
        Assert.Equal("secret", password);
        Assert.True(save);

        UserInfo unlisted = Open("http://three", "alice");
        Show(unlisted, () =>
        {
            sites = Sites(unlisted);
            text = Get<ComboBox>(unlisted, "cmbURLList").Text;
            user = Get<TextBox>(unlisted, "textUserName").Text;
        });
        // A site not in the saved list appears as text but is not added, and a user given without
        // a domain stays as typed.
        Assert.Equal(3, sites.Length);
        Assert.Equal("http://three", text);
        Assert.Equal("alice", user);
    }

    [Fact]
    public void LeavingTheBoxesNormalizesTheURLAndTheName()
    {
        UserInfo dialog = Open();
        string placeholder = null, url = null, user = null;
        Show(dialog, () =>
        {
            ComboBox urls = Get<ComboBox>(dialog, "cmbURLList");
            TextBox name = Get<TextBox>(dialog, "textUserName");
            // Focus moves onto the combo box and off again so its leave handling runs, first with
            // the box untouched, then after typing.
            dialog.ActiveControl = urls;
            dialog.ActiveControl = name;
            placeholder = urls.Text;
            urls.Text = "  server/sites/team/ ";
            name.Text = " alice@TEAM ";
            dialog.ActiveControl = urls;
            dialog.ActiveControl = name;
            url = urls.Text;
            user = name.Text;
        });
        Assert.Equal(Msg("IDS_KEYIN"), placeholder);
        Assert.Equal("http://server/sites/team", url);
        Assert.Equal(@"TEAM\alice", user);
    }

    [Fact]
    public void OkSavesTheLogonEvenWhenTheTestFailsAndCancelLeaves()
    {
        File.WriteAllText(iniFile, "[sites]\nCount=1\nSite0=" + site + "\n");
        // The password "wrong" fails the permission call, yet with save set the test expects the
        // ini file to get site, domain, user and flag. It also expects registry.ini to get a
        // Password entry that does not hold the typed text.
        UserInfo dialog = Open(site, "alice", "TEAM", "wrong", true);
        string message = null;
        bool open = false;
        Show(dialog, () =>
        {
            message = Click(dialog, "IDOK");
            open = dialog.Visible;
            Click(dialog, "IDCANCEL");
        });
        Assert.Equal(Msg("msg_connecterror"), message);
        Assert.True(open);
        Assert.True(dialog.m_bIsExit);
        string ini = File.ReadAllText(iniFile);
        foreach (string line in new[] { "Site=" + site, "Domain=TEAM", "Username=alice", "bSaveLogin=1", "Count=1", "Site0=" + site })
        {
            Assert.Contains(line, ini);
        }
        string registry = File.ReadAllText(Path.Combine(folder, ".PMLinkSP2007", "registry.ini"));
        Assert.Contains(@"\Example\1.0\PMLinkSP2007\]", registry);
        Assert.Contains("Password=", registry);
        Assert.DoesNotContain("wrong", registry);

        UserInfo again = Open();
        string[] sites = null;
        Show(again, () => sites = Sites(again));
        Assert.Equal(new[] { Msg("IDS_KEYIN"), site }, sites);
    }

    [Fact]
    public void ConnectWithTheRightLogonGivesTheLevelAndListsTheSite()
    {
        UserInfo dialog = Open();
        string message = null;
        string[] sites = null;
        Show(dialog, () =>
        {
            message = LogOn(dialog, site, @"TEAM\alice", "secret", "btnConnect");
            sites = Sites(dialog);
        });
        Assert.Equal(Msg("msg_ConnectOk"), message);
        Assert.Equal(3, dialog.m_nUserLevel);
        Assert.Equal(new[] { Msg("IDS_KEYIN"), site }, sites);
        // Connect alone writes nothing: the ini file stays absent although the site joined the
        // list.
        Assert.False(File.Exists(iniFile));
    }

    [Theory]
    [InlineData("live", @"TEAM\alice", "wrong")]
    [InlineData("live", @"TEAM\bob", "pw")]
    [InlineData("dead", @"TEAM\alice", "secret")]
    [InlineData("", @"TEAM\alice", "secret")]
    public void ConnectFailsForABadLogonNoPermissionNoServerOrNoURL(string url, string user, string password)
    {
        UserInfo dialog = Open();
        string message = null;
        string[] sites = null;
        Show(dialog, () =>
        {
            // "live" uses the running listener, "dead" a released port with nothing listening, and
            // "" types no URL at all.
            string typed = url == "live" ? site : url == "dead" ? "http://127.0.0.1:" + FreePort() : null;
            message = LogOn(dialog, typed, user, password, "btnConnect");
            sites = Sites(dialog);
        });
        Assert.Equal(Msg("msg_connecterror"), message);
        Assert.Equal(new[] { Msg("IDS_KEYIN") }, sites);
    }

    [Fact]
    public void OkWithTheRightLogonListsAndSavesTheSiteAndCloses()
    {
        UserInfo dialog = Open();
        string message = "";
        Show(dialog, () =>
        {
            message = LogOn(dialog, site, @"TEAM\alice", "secret", "IDOK");
        });
        Assert.Null(message);
        // After a good OK the dialog is hidden with m_bIsExit false and the server's level. The
        // site is saved as Site0 with bSaveLogin=0, and no registry.ini appears since saving the
        // login was not asked.
        Assert.False(dialog.Visible);
        Assert.False(dialog.m_bIsExit);
        Assert.Equal(3, dialog.m_nUserLevel);
        Assert.Equal(new[] { Msg("IDS_KEYIN"), site }, Sites(dialog));
        string ini = File.ReadAllText(iniFile);
        Assert.Contains("Count=1", ini);
        Assert.Contains("Site0=" + site, ini);
        Assert.Contains("bSaveLogin=0", ini);
        Assert.False(File.Exists(Path.Combine(folder, ".PMLinkSP2007", "registry.ini")));
    }
}
