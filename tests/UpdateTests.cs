/*
 * Tests the update check: the background check that runs while the add-in loads, the manual check
 * behind the ribbon button, and the colouring in dlgNewVerDetails. Where the dialog appears during
 * Session's constructor, the Answerer is created first, because that constructor loads the add-in.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Updater;
using Xunit;

public class UpdateTests
{
    [Fact]
    public void BackgroundCheckShowsNewVersionTwoDaysBeforePhaseEnds()
    {
        string offered = null, current = null;
        Answerer answerer = new Answerer(30, form =>
        {
            offered = form.Controls["lblNewVersion"].Text;
            current = form.Controls["lblCurrentVersion"].Text;
        }, "Update later");
        // Day 8 leaves two days of phase 1: 10 - 8 % 10 = 2.
        using (Session session = new Session(8))
        {
            Assert.Single(answerer.Wait());
            Assert.Equal("1.1", offered);
            Assert.Equal("1.0", current);
            Assert.Contains("btnTurnOnProtection \"Turn on protection\" enabled=False", session.Host.Do("ribbon"));
        }
    }

    [Fact]
    public void NoBackgroundCheckInPhaseTwoWhenSwitchedOff()
    {
        Answerer answerer = new Answerer(3, null, "Update later");
        // Day 18 is in phase 2 and CheckForUpdates is false, so no dialog comes within three
        // seconds.
        using (new Session(18, "false"))
            Assert.Empty(answerer.Wait());
    }

    [Fact]
    public void ManualCheckInPhaseThreeSaysWhenNothingIsNewer()
    {
        File.WriteAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "same.txt"), "1.0\n");
        // Day 28 is in phase 3, which enables btnCheckForUpdates; with CheckForUpdates=false the
        // click shows that the manual check ignores the setting.
        using (Session session = new Session(28, "false", "same.txt"))
        {
            session.Host.Do("open " + session.Presentation("a.pptx"));
            Assert.Contains("btnCheckForUpdates \"Check for updates\" enabled=True", session.Host.Do("ribbon"));
            Answerer answerer = new Answerer("OK");
            session.Host.Do("click btnCheckForUpdates");
            // same.txt offers 1.0, which is not newer than the installed major.minor, so only the
            // newest-version message appears.
            Assert.Contains("You have the newest version.", answerer.Wait()[0]);

            // config.ini is reread on each call, so after this rewrite the next click downloads
            // the missing file, and that download throws a WebException.
            session.Settings("false", Path.Combine(session.Dropbox, "missing.txt"));
            answerer = new Answerer("OK");
            session.Host.Do("click btnCheckForUpdates");
            Assert.Contains("The update check failed.", answerer.Wait()[0]);
        }
    }

    // Read before the dialog is shown: Mono drops a RichTextBox's colours when it creates its window.
    [Fact]
    public void DetailsColourTheMarkerAndParLines()
    {
        using (dlgNewVerDetails dialog = new dlgNewVerDetails(File.ReadAllText("version.txt").Split(new[] { '\n' }, 2)[1]))
        {
            RichTextBox details = (RichTextBox)dialog.Controls["rtfDetails"];
            string[] lines = details.Lines;
            int marker = lines.ToList().FindIndex(line => line.Contains(@"\parindtabs"));
            int par = lines.ToList().FindIndex(line => !line.Contains(@"\parindtabs") && line.Contains(@"\par"));
            details.Select(lines.Take(marker).Sum(line => line.Length + 1), 4);
            Assert.Equal(Color.Red.ToArgb(), details.SelectionColor.ToArgb());
            details.Select(lines.Take(par).Sum(line => line.Length + 1), lines[par].Length);
            Assert.Equal(Color.DarkBlue.ToArgb(), details.SelectionColor.ToArgb());
        }
    }
}
