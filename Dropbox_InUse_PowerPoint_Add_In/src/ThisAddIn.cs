/*
 * Hooks PowerPoint's open, save and close events to keep a lock file beside each presentation that
 * has compliance checking enabled, so other users are warned when a file is already in use.
 * Startup starts a background thread that waits a configured delay before checking the licence
 * state, and every handler except the read-only early exit joins that thread first, so
 * presentation events block until it finishes. The trackedNames list holds the full names this
 * add-in locked, and the save and close handlers use it to decide which lock files to delete.
 * Nothing is locked or released when the remaining day count is zero.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Shared_Lib;

namespace Dropbox_InUse_PowerPoint_Add_In
{
    public partial class ThisAddIn
    {
        public bool isRunning = false;
        int RemainingDays;
        Thread UpdatingThread, VersionCheckThread, SavingThread, ComplianceCheckThread;
        /// <summary>
        /// Full paths of presentations for which this instance created a lock file; entries are
        /// added on open or save and removed on close or when a renamed file is found to be gone.
        /// </summary>
        List<string> trackedNames = new List<string>();

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            // Read once here and used by every handler after joining UpdatingThread; a value of 0
            // turns lock handling off.
            RemainingDays = config.remainingDays();
            this.Application.AfterPresentationOpen += Application_AfterPresentationOpen;
            this.Application.PresentationSave += Application_PresentationSave;
            this.Application.PresentationClose += Application_PresentationClose;

            UpdatingThread = new Thread(new ThreadStart(UpdatingThreadProc));
            UpdatingThread.IsBackground = true;
            UpdatingThread.Start();
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
        }

        void Application_AfterPresentationOpen(Presentation Pres)
        {
            if (Pres.ReadOnly == MsoTriState.msoTrue)
                return;

            if (config.IsComplianceCheckEnabled(Pres.FullName))
            {
                // Blocks until UpdatingThreadProc has finished its delay, so opening a file early
                // in the session waits up to VersionCheckTimeout seconds.
                UpdatingThread.Join();
                if (RemainingDays == 0)
                    return;

                String lockPath = config.LockFilePath(Pres.FullName);
                String FullName = Pres.FullName;
                if (File.Exists(lockPath))
                {
                    if (config.IsLockedByOtherUser(lockPath))
                    {
                        String[] lockLines = File.ReadAllLines(lockPath);
                        // The lock file's lines are joined with no separator to fill the in-use
                        // message.
                        DialogResult msgResult = DropboxMessageBox.ShowInUse(String.Concat(lockLines));
                        if (msgResult == DialogResult.No)
                            Pres.Close();
                        else if (msgResult == DialogResult.Ignore)
                        {
                            // Ignore takes over the lock; the true flag differs from the normal
                            // false passed for a fresh lock.
                            config.CreateLockFile(FullName, true);
                            trackedNames.Add(FullName);
                        }
                        else if (msgResult == DialogResult.Yes)
                        {
                            Pres.Close();
                            // Reopens the same path read-only (second argument) with a window; the
                            // nested open event returns at the ReadOnly check, so no lock is made
                            // for that copy.
                            this.Application.Presentations.Open(FullName, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoTrue);
                        }
                    }
                    else
                    {
                        config.CreateLockFile(FullName, false);
                        trackedNames.Add(FullName);
                    }
                }
                else
                {
                    config.CreateLockFile(FullName, false);
                    trackedNames.Add(FullName);
                }
            }
        }

        void Application_PresentationSave(Presentation Pres)
        {
            UpdatingThread.Join();
            if (RemainingDays == 0)
                return;

            // A save whose name is not tracked is treated as a Save As to a new path, which needs
            // the old lock released and a new one created.
            String FullName = trackedNames.Find(item => item == Pres.FullName);
            if (String.IsNullOrEmpty(FullName))
            {
                // Releases at most one stale lock per save: the first tracked name with no open
                // presentation. The break also ends the loop before the removal changes the list
                // it is enumerating.
                foreach (String openedName in trackedNames)
                {
                    bool isOpen = false;
                    foreach (Presentation openPres in this.Application.Presentations)
                    {
                        if (openedName == openPres.FullName)
                        {
                            isOpen = true;
                            break;
                        }
                    }

                    if (!isOpen)
                    {
                        String lockPath = config.LockFilePath(openedName);
                        // Only a lock written by this user is deleted, so a lock taken over from
                        // someone else stays in place.
                        if (config.IsOwnLockFile(lockPath))
                            File.Delete(lockPath);
                        trackedNames.Remove(openedName);
                        break;
                    }
                }

                if (config.IsComplianceCheckEnabled(Pres.FullName))
                {
                    config.CreateLockFile(Pres.FullName, false);
                    trackedNames.Add(Pres.FullName);
                }
            }
        }

        void Application_PresentationClose(Presentation Pres)
        {
            String lockPath, FullName;
            UpdatingThread.Join();
            if (RemainingDays == 0)
                return;

            lockPath = config.LockFilePath(Pres.FullName);
            FullName = trackedNames.Find(item => item == Pres.FullName);
            try
            {
                if (!String.IsNullOrEmpty(FullName))
                {
                    if (config.IsOwnLockFile(lockPath))
                    {
                        // An unsaved presentation prompts before its lock is released: Yes saves,
                        // No marks it saved so PowerPoint does not ask again, and Cancel returns
                        // early, keeping both the lock file and the tracked entry.
                        if (Pres.Saved == MsoTriState.msoFalse)
                        {
                            switch (MessageBox.Show(config.Localization.getString("sectionCompliance", "msgComplConfirmNoMod"), config.Localization.getString("sectionCompliance", "msgComplCaptionNoMod"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                            {
                                case DialogResult.Yes:
                                    Pres.Save();
                                    break;
                                case DialogResult.Cancel:
                                    DropboxMessageBox.Show(config.Localization.getString("sectionCompliance", "msgComplCanceled"));
                                    return;
                                case DialogResult.No:
                                    Pres.Saved = MsoTriState.msoTrue;
                                    break;
                            }
                        }
                    }

                    if (config.IsOwnLockFile(lockPath))
                        File.Delete(lockPath);
                    trackedNames.Remove(FullName);
                }
            }
            catch (Exception exp) { MessageBox.Show(exp.Message); }
        }

        private void IsVersionCheckNeeded()
        {
            // Phases below 3 schedule a delayed background update check, and phases below 2 also
            // pass true to ignore the configured check setting; from phase 3 the ribbon's manual
            // check button is enabled.
            if (config.currentLicensePhase() < 3)
            {
                Boolean ignoreConfigCheck = config.currentLicensePhase() < 2;

                Thread versionCheck = new Thread(new ParameterizedThreadStart(VersionCheckThreadDelayed));
                versionCheck.IsBackground = true;
                versionCheck.Start(ignoreConfigCheck);
            }
            else
            {
                Globals.Ribbons.DropboxRibbon.btnCheckForUpdates.Enabled = true;
            }
        }

        private void VersionCheckThreadDelayed(object ignoreConfigCheck)
        {
            // Delays the check by VersionCheckTimeout seconds, for example 30 gives a 30000 ms
            // sleep, so startup is not held up.
            Thread.Sleep(config.VersionCheckTimeout * 1000);
            config.CheckForUpdates((bool)ignoreConfigCheck, false);
        }

        private void UpdatingThreadProc()
        {
            // Every presentation handler that joins this thread waits for this sleep to end.
            Thread.Sleep(config.VersionCheckTimeout * 1000);

            if (!isRunning)
            {
                // Only the state value 2 disables the protection button and runs the version check
                // logic; other values leave the ribbon unchanged.
                if (RemainingDays == 2)
                {
                    Globals.Ribbons.DropboxRibbon.btnTurnOnProtection.Enabled = false;
                    IsVersionCheckNeeded();
                }
            }
        }

        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }
        
        #endregion
    }
}
