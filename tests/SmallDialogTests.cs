/*
 * Drives SetFdName, SetName and UploadSet through the Dialogs helpers and checks what a caller
 * reads back: the name field, the library type, the upload method and the apply-to-all flag. Each
 * test does its clicks inside the Shown callback while the dialog is modal and records control
 * state there. It asserts once ShowDialog has returned. A refused name shows up twice: in the
 * message box text that Click returns, and in the dialog still being visible after the click.
 */
using System.Windows.Forms;
using PMLink2007;
using Xunit;
using static Dialogs;

public class SmallDialogTests
{
    [Fact]
    public void SetFdNameTakesAGoodName()
    {
        SetFdName dialog = new SetFdName("New folder");
        // Starting from "" rather than null lets Assert.Null prove that Click ran and found no
        // message box.
        string message = "";
        Show(dialog, () =>
        {
            Type(dialog, "textName", "Reports 2024");
            message = Click(dialog, "FDOK");
        });
        Assert.Null(message);
        Assert.Equal("Reports 2024", dialog.m_sFolder);
    }

    [Theory]
    [InlineData("")]
    [InlineData("a.b")]
    public void SetFdNameRefusesAnEmptyOrBadName(string name)
    {
        SetFdName dialog = new SetFdName("New folder");
        string message = null;
        bool open = false;
        Show(dialog, () =>
        {
            Type(dialog, "textName", name);
            message = Click(dialog, "FDOK");
            // Read inside the steps, because Show closes the dialog afterwards; a refused OK must
            // leave it shown.
            open = dialog.Visible;
        });
        Assert.Equal(Msg("msg_FDnameerr"), message);
        Assert.True(open);
        Assert.Null(dialog.m_sFolder);
    }

    [Fact]
    public void SetFdNameCancelLeavesNoFolder()
    {
        SetFdName dialog = new SetFdName("New folder");
        DialogResult result = Show(dialog, () =>
        {
            Type(dialog, "textName", "Reports");
            Click(dialog, "FDCANCEL");
        });
        // The cancel button of SetFdName is expected to end the dialog with Abort, not Cancel.
        Assert.Equal(DialogResult.Abort, result);
        Assert.Null(dialog.m_sFolder);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void SetNameTakesANameAndItsType(bool pictures, bool type)
    {
        SetName dialog = new SetName("New library");
        bool documentsFirst = false;
        Show(dialog, () =>
        {
            documentsFirst = Get<RadioButton>(dialog, "LstDoc").Checked;
            Type(dialog, "textName", "Plans");
            // Setting ListPic to false leaves LstDoc, which starts checked, as the choice. Per the
            // two data rows, m_bType is true for documents and false for pictures.
            Get<RadioButton>(dialog, "ListPic").Checked = pictures;
            Click(dialog, "FDOK");
        });
        Assert.True(documentsFirst);
        Assert.Equal("Plans", dialog.m_sFolder);
        Assert.Equal(type, dialog.m_bType);
    }

    [Fact]
    public void SetNameRefusesAnEmptyNameAndCancelLeavesNone()
    {
        SetName dialog = new SetName("New library");
        string message = null;
        bool open = false;
        Show(dialog, () =>
        {
            message = Click(dialog, "FDOK");
            open = dialog.Visible;
            Type(dialog, "textName", "Plans");
            Click(dialog, "FDCANCEL");
        });
        Assert.Equal(Msg("msg_FDnameerr"), message);
        Assert.True(open);
        Assert.Null(dialog.m_sFolder);
    }

    /// <summary>
    /// Each row maps a radio button to the m_nMethod the dialog must return: new version 0, replace
    /// 1, leave 2.
    /// </summary>
    [Theory]
    [InlineData("rdNewVer", 0)]
    [InlineData("rdReplace", 1)]
    [InlineData("rdLeave", 2)]
    public void UploadSetGivesTheChosenMethod(string choice, int method)
    {
        UploadSet dialog = new UploadSet();
        dialog.m_sFileName = "plan.docx";
        dialog.m_bShowApplyAll = true;
        string text = null;
        bool newVersionFirst = false, applyAllShown = false;
        DialogResult result = Show(dialog, () =>
        {
            text = Get<Label>(dialog, "stFileExist").Text;
            newVersionFirst = Get<RadioButton>(dialog, "rdNewVer").Checked;
            applyAllShown = Get<CheckBox>(dialog, "ApplyToAll").Visible;
            Get<RadioButton>(dialog, choice).Checked = true;
            Get<CheckBox>(dialog, "ApplyToAll").Checked = true;
            Click(dialog, "IDOK");
        });
        // IDS_FileExist is a format string whose {0} takes m_sFileName.
        Assert.Equal(string.Format(Msg("IDS_FileExist"), "plan.docx"), text);
        Assert.True(newVersionFirst);
        Assert.True(applyAllShown);
        Assert.Equal(DialogResult.OK, result);
        Assert.Equal(method, dialog.m_nMethod);
        Assert.True(dialog.m_bApplyAll);
    }

    [Fact]
    public void UploadSetHidesApplyToAllUnlessAskedAndCancels()
    {
        UploadSet dialog = new UploadSet();
        dialog.m_sFileName = "plan.docx";
        bool applyAllShown = true;
        Show(dialog, () =>
        {
            applyAllShown = Get<CheckBox>(dialog, "ApplyToAll").Visible;
            Get<CheckBox>(dialog, "ApplyToAll").Checked = true;
            Click(dialog, "IDOK");
        });
        Assert.False(applyAllShown);
        // The hidden box was checked, yet m_bApplyAll must stay false, so the flag counts only
        // when m_bShowApplyAll shows the box.
        Assert.False(dialog.m_bApplyAll);

        UploadSet again = new UploadSet();
        again.m_sFileName = "plan.docx";
        Assert.Equal(DialogResult.Cancel, Show(again, () => Click(again, "IDCANCEL")));
    }
}
