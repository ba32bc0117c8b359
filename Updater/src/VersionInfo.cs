using System;

namespace App.Singletons
{
    // The installed version and the one that the update check offers.
    public static class VersionInfo
    {
        public static int NewMajor, NewMinor;

        public static Version Current
        {
            get { return typeof(VersionInfo).Assembly.GetName().Version; }
        }
    }
}
