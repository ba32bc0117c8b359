using System;
using System.IO;
using Microsoft.Office.Core;
using Shared_Lib;
using Xunit;

public class LockTests
{
    /// <summary>
    /// Writes the same three-line format as CreateLockFile, but with another user's name first, so
    /// that the presentation counts as locked elsewhere.
    /// </summary>
    static void LockAsBob(string presentation)
    {
        File.WriteAllLines(config.LockFilePath(presentation), new[] { "bob", " on PC2", " since 9:00" });
    }

    static string Owner(string presentation)
    {
        return File.ReadAllLines(config.LockFilePath(presentation))[0];
    }

    [Fact]
    public void OpenLocksAndCloseUnlocks()
    {
        using (Session session = new Session())
        {
            string pres = session.Presentation("a.pptx");
            Assert.Equal("", session.Host.Do("open " + pres));
            Assert.Equal(Environment.UserName, Owner(pres));
            Assert.Equal("", session.Host.Do("close " + pres));
            Assert.False(File.Exists(config.LockFilePath(pres)));
        }
    }

    [Theory]
    [InlineData("Open read-only", "read-only=True", "bob")]
    [InlineData("Close", "", "bob")]
    [InlineData("Edit anyway", "read-only=False", null)]
    public void OtherUsersLockAsksWhatToDo(string answer, string listed, string owner)
    {
        using (Session session = new Session())
        {
            string pres = session.Presentation("a.pptx");
            LockAsBob(pres);
            Answerer answerer = new Answerer(answer);
            session.Host.Do("open " + pres);
            // The dialog must show the lock's three lines joined as one phrase.
            Assert.Contains("bob on PC2 since 9:00", answerer.Wait()[0]);
            string list = session.Host.Do("list");
            Assert.Contains(listed, list);
            // After Close nothing stays open, so list is empty and its first word is ""; otherwise
            // the first word is the presentation's full path.
            Assert.Equal(listed == "" ? "" : pres, list.Split(' ')[0].Trim());
            // Edit anyway replaces bob's lock with the current user's, while the other two answers
            // leave bob's lock in place.
            Assert.Equal(owner ?? Environment.UserName, Owner(pres));
        }
    }

    [Fact]
    public void CloseKeepsALockTakenOverByOtherUser()
    {
        using (Session session = new Session())
        {
            string pres = session.Presentation("a.pptx");
            session.Host.Do("open " + pres);
            // Bob takes over the lock while the presentation is open, so the close that follows
            // must keep it.
            LockAsBob(pres);
            session.Host.Do("close " + pres);
            Assert.Equal("bob", Owner(pres));
        }
    }

    [Fact]
    public void SaveAsMovesTheLock()
    {
        using (Session session = new Session())
        {
            string pres = session.Presentation("a.pptx"), copy = Path.Combine(session.Dropbox, "b.pptx");
            session.Host.Do("open " + pres);
            Assert.Equal("", session.Host.Do("saveas " + pres + " " + copy));
            Assert.False(File.Exists(config.LockFilePath(pres)));
            // a.pptx and b.pptx hash to different lock names, so this shows that the lock really
            // moved.
            Assert.Equal(Environment.UserName, Owner(copy));
        }
    }

    [Theory]
    [InlineData("Yes", "slide\nedited\n", false)]
    [InlineData("No", "slide\n", false)]
    [InlineData("Cancel,OK", "slide\n", true)]
    public void CloseOfUnsavedChangesAsks(string answers, string text, bool locked)
    {
        using (Session session = new Session())
        {
            string pres = session.Presentation("a.pptx");
            session.Host.Do("open " + pres);
            session.Host.Do("edit " + pres);
            Answerer answerer = new Answerer(answers.Split(','));
            session.Host.Do("close " + pres);
            // Answerer records a text only for a dialog on which it found the named button, so the
            // count proves that each expected dialog appeared.
            Assert.Equal(answers.Split(',').Length, answerer.Wait().Count);
            Assert.Equal(text, File.ReadAllText(pres));
            Assert.Equal(locked, File.Exists(config.LockFilePath(pres)));
        }
    }

    [Fact]
    public void OutsideTheFolderOrReadOnlyIsLeftAlone()
    {
        using (Session session = new Session())
        {
            string outside = session.Presentation("a.pptx", Directory.CreateDirectory(session.Dropbox + "-other").FullName);
            string readOnly = session.Presentation("b.pptx");
            session.Host.Do("open " + outside);
            // Called directly because the host's open command always opens presentations writable.
            session.Host.Application.Presentations.Open(readOnly, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoTrue);
            Assert.False(File.Exists(config.LockFilePath(outside)));
            Assert.False(File.Exists(config.LockFilePath(readOnly)));
        }
    }

    [Fact]
    public void EndedTrialLeavesEveryHandlerIdle()
    {
        using (Session session = new Session(30))
        {
            string pres = session.Presentation("a.pptx"), copy = Path.Combine(session.Dropbox, "b.pptx");
            LockAsBob(pres);
            Answerer answerer = new Answerer(3, null, "Close");
            session.Host.Do("open " + pres);
            // Three seconds pass without any dialog, although bob holds the lock.
            Assert.Empty(answerer.Wait());
            session.Host.Do("saveas " + pres + " " + copy);
            session.Host.Do("close " + copy);
            Assert.False(File.Exists(config.LockFilePath(copy)));
            Assert.Equal("bob", Owner(pres));
        }
    }

    [Theory]
    [InlineData(9, 1, 1)]
    [InlineData(10, 2, 10)]
    [InlineData(30, 4, 0)]
    public void TrialHasThreePhasesOfTenDays(int daysUsed, int phase, int remaining)
    {
        using (new Session(daysUsed))
        {
            Assert.Equal(phase, config.currentLicensePhase());
            // Day 10 starts phase 2 with all ten days left; day 30 is past phase 3, so 0 days
            // remain.
            Assert.Equal(remaining, config.remainingDays());
        }
    }
}
