using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dropbox_InUse_PowerPoint_Add_In;
using PowerPoint;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The add-in loaded by the host stand-in as PowerPoint loads it, with its own config.ini, Dropbox
// folder and first-start date (days ago).
class Session : IDisposable
{
    public readonly string Dropbox = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    public readonly Host Host;

    public Session(int daysUsed = 0, string checkForUpdates = "true", string updateUrl = "version.txt")
    {
        string bin = AppDomain.CurrentDomain.BaseDirectory;
        Settings(checkForUpdates, Path.Combine(bin, updateUrl));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dropbox);
        Directory.CreateDirectory(Path.Combine(Dropbox, "Dropbox InUse"));
        File.WriteAllText(Path.Combine(Dropbox, "Dropbox InUse", "firststart"), DateTime.Today.AddDays(-daysUsed).ToString("yyyy-MM-dd"));
        Host = new Host(typeof(ThisAddIn).Assembly);
    }

    public void Settings(string checkForUpdates, string updateUrl)
    {
        File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini"), "[settings]\nDropboxFolder=" + Dropbox
            + "\nVersionCheckTimeout=0\nCheckForUpdates=" + checkForUpdates + "\nUpdateUrl=" + updateUrl + "\nDownloadUrl=http://127.0.0.1:1/\n");
    }

    public string Presentation(string name, string folder = null)
    {
        string path = Path.Combine(folder ?? Dropbox, name);
        File.WriteAllText(path, "slide\n");
        return path;
    }

    public void Dispose() { Host.Quit(); }
}

// Answers the dialogs that the add-in shows, one after another, by pressing the named buttons as a
// user would, and keeps the text of each.
class Answerer
{
    public readonly List<string> Texts = new List<string>();
    readonly Thread thread;

    public Answerer(params string[] buttons) : this(30, null, buttons) { }

    public Answerer(int seconds, Action<Form> look, params string[] buttons)
    {
        thread = new Thread(() =>
        {
            Form last = null;
            foreach (string button in buttons)
            {
                Form form = null;
                Button target = null;
                for (DateTime end = DateTime.Now.AddSeconds(seconds); target == null && DateTime.Now < end; Thread.Sleep(100))
                {
                    FormCollection forms = Application.OpenForms;
                    form = forms.Count > 0 ? forms[forms.Count - 1] : null;
                    target = form == last ? null : form?.Controls.OfType<Button>().FirstOrDefault(b => b.Text == button);
                }
                // A dialog without the expected button is closed, so that the test fails, not hangs.
                if (target == null && form != null && form != last)
                    form.Invoke(new Action(form.Close));
                if (target == null)
                    continue;
                form.Invoke(new Action(() =>
                {
                    // Mono's MessageBox draws its text itself and keeps it in msgbox_text.
                    object message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form);
                    Texts.Add(String.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text)) + " " + message);
                    look?.Invoke(form);
                    target.PerformClick();
                }));
                last = form;
            }
        });
        thread.IsBackground = true;
        thread.Start();
    }

    public List<string> Wait()
    {
        thread.Join();
        return Texts;
    }
}
