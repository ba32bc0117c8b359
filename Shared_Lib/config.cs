/*
 * Gathers the add-in's shared rules: settings from config.ini beside the assembly, texts from a
 * per-language ini file, and whether a presentation lies in the Dropbox folder. It also covers the
 * lock file kept beside a presentation, the trial phase and the update check. The ini files and
 * the first-start file are reread on every call, so changes on disk apply at once.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using App.Singletons;
using Updater;

namespace Shared_Lib
{
    public static class config
    {
        // The add-in's own folder, also when the host runs a shadow copy of the assembly.
        static readonly string folder = Path.GetDirectoryName(new Uri(typeof(config).Assembly.CodeBase).LocalPath);

        public static readonly IniFile Settings = new IniFile(Path.Combine(folder, "config.ini"));

        public static IniFile Localization
        {
            get
            {
                // For a UI culture such as de-AT this looks for lang/de.ini and otherwise falls
                // back to lang/en.ini, which is used without a check and so must exist.
                string lang = Path.Combine(folder, "lang", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".ini");
                return new IniFile(File.Exists(lang) ? lang : Path.Combine(folder, "lang", "en.ini"));
            }
        }

        public static int VersionCheckTimeout
        {
            get { return int.Parse(Settings.getString("settings", "VersionCheckTimeout")); }
        }

        static string DropboxFolder
        {
            get
            {
                string dropbox = Settings.getString("settings", "DropboxFolder");
                return dropbox.Length > 0 ? dropbox : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Dropbox");
            }
        }

        public static bool IsComplianceCheckEnabled(string fullName)
        {
            // The separator added at the end stops a sibling folder from matching by prefix: with
            // C:\Dropbox\ as the prefix, C:\Dropbox-other\a.pptx counts as outside.
            string dropbox = Path.GetFullPath(DropboxFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullName).StartsWith(dropbox, StringComparison.OrdinalIgnoreCase);
        }

        // The lock file lies beside the presentation, so Dropbox syncs it to every user; its name
        // depends only on the presentation's file name.
        public static string LockFilePath(string fullName)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Only the file name is hashed, so the lock's name does not depend on the folder,
                // and a SaveAs under another name gives another lock path.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFileName(fullName)));
                string hex = String.Concat(hash.Select(b => b.ToString("x2")));
                return Path.Combine(Path.GetDirectoryName(fullName), "~" + hex + ".lock");
            }
        }

        // Three lines that read as one phrase when joined: "user on machine since time".
        public static void CreateLockFile(string fullName, bool overwrite)
        {
            string lockPath = LockFilePath(fullName);
            if (File.Exists(lockPath) && !overwrite)
                return;
            File.WriteAllLines(lockPath, new[] { Environment.UserName, " on " + Environment.MachineName, " since " + DateTime.Now.ToString("g") });
        }

        public static bool IsLockedByOtherUser(string lockPath)
        {
            // An empty lock file gives null here and so counts as another user's lock; a missing
            // file throws, which IsOwnLockFile avoids by checking for it first.
            return !String.Equals(File.ReadLines(lockPath).FirstOrDefault(), Environment.UserName, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsOwnLockFile(string lockPath)
        {
            return File.Exists(lockPath) && !IsLockedByOtherUser(lockPath);
        }

        // The trial: three phases of ten days from the first start, kept in the user's
        // application data.
        static int DaysUsed()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dropbox InUse", "firststart");
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, DateTime.Today.ToString("yyyy-MM-dd"));
            }
            DateTime firstStart = DateTime.ParseExact(File.ReadAllText(path).Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
            return (DateTime.Today - firstStart).Days;
        }

        public static int currentLicensePhase()
        {
            // Integer division by 10: 9 days give phase 1, 10 give phase 2, 29 give phase 3, and
            // 30 or more give phase 4 or higher.
            return 1 + DaysUsed() / 10;
        }

        // The days left in the current phase; 0 once the third phase has ended.
        public static int remainingDays()
        {
            // Day 10 gives 10 - 0 = 10 and day 9 gives 1; after phase 3 the modulo would start
            // again at 10, so 0 is returned instead.
            return currentLicensePhase() > 3 ? 0 : 10 - DaysUsed() % 10;
        }

        // The file at UpdateUrl holds the offered version "major.minor" on its first line and the
        // details after it.
        public static void CheckForUpdates(bool ignoreConfigCheck, bool showResult)
        {
            if (!ignoreConfigCheck && !bool.Parse(Settings.getString("settings", "CheckForUpdates")))
                return;

            string text;
            try
            {
                using (WebClient client = new WebClient())
                    text = client.DownloadString(Settings.getString("settings", "UpdateUrl"));
            }
            catch (WebException)
            {
                // Only a WebException is caught, and the message appears only when showResult is
                // set; otherwise the failure is silent.
                if (showResult)
                    DropboxMessageBox.Show(Localization.getString("sectionUpdate", "msgUpdateFailed"));
                return;
            }

            // The split yields at most two parts: "1.1\r\nA\nB" gives "1.1\r" and "A\nB", and Trim
            // drops the \r before parsing.
            string[] parts = text.Split(new[] { '\n' }, 2);
            Version offered = Version.Parse(parts[0].Trim());
            if (offered > new Version(VersionInfo.Current.Major, VersionInfo.Current.Minor))
            {
                VersionInfo.NewMajor = offered.Major;
                VersionInfo.NewMinor = offered.Minor;
                using (dlgNewVerDetails dlg = new dlgNewVerDetails(parts.Length > 1 ? parts[1] : ""))
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                        Process.Start(Settings.getString("settings", "DownloadUrl"));
                }
            }
            else if (showResult)
                DropboxMessageBox.Show(Localization.getString("sectionUpdate", "msgNewestVersion"));
        }
    }
}
