using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using PMLink2007;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives a dialog as a user would: the steps run once it is shown, and whatever they leave open
/// is closed afterwards.
/// </summary>
static class Dialogs
{
    public static string Msg(string key)
    {
        return new ResourceManager("PMLink2007.MsgStrings", typeof(UserInfo).Assembly).GetString(key);
    }

    public static DialogResult Show(Form form, Action steps)
    {
        bool closed = false;
        form.FormClosed += (s, e) => closed = true;
        form.Shown += (s, e) =>
        {
            steps();
            if (!closed)
            {
                form.Close();
            }
        };
        return form.ShowDialog();
    }

    public static T Get<T>(Form form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true)[0];
    }

    public static void Type(Form form, string name, string text)
    {
        Get<Control>(form, name).Text = text;
    }

    /// <summary>
    /// Clicks the button and returns the text of the message box it shows, closed by a timer;
    /// null when it shows none.
    /// </summary>
    public static string Click(Form form, string button)
    {
        string message = null;
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form open in Application.OpenForms)
            {
                FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    message = (string)text.GetValue(open);
                    open.Close();
                    return;
                }
            }
        };
        timer.Start();
        Get<Button>(form, button).PerformClick();
        timer.Dispose();
        return message;
    }
}
