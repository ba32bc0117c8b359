/*
 * Defines the add-in's ribbon: a protection button and an update-check button. A click on the
 * update-check button runs the update check whatever the CheckForUpdates setting says, and it
 * reports the result even when nothing is newer.
 */
using Microsoft.Office.Tools.Ribbon;
using Shared_Lib;

namespace Dropbox_InUse_PowerPoint_Add_In
{
    public class DropboxRibbon : RibbonBase
    {
        internal RibbonButton btnTurnOnProtection = new RibbonButton { Label = "Turn on protection" };
        // Enabled by IsVersionCheckNeeded once the licence reaches its third phase.
        internal RibbonButton btnCheckForUpdates = new RibbonButton { Label = "Check for updates", Enabled = false };

        public DropboxRibbon()
        {
            btnCheckForUpdates.Click += btnCheckForUpdates_Click;
        }

        private void btnCheckForUpdates_Click(object sender, RibbonControlEventArgs e)
        {
            config.CheckForUpdates(true, true);
        }
    }
}
