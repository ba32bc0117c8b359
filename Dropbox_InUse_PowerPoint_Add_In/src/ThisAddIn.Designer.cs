using Microsoft.Office.Tools.Ribbon;

namespace Dropbox_InUse_PowerPoint_Add_In
{
    // The VSTO-generated part of ThisAddIn: the host creates it with its Application and loads it.
    public partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        internal Microsoft.Office.Interop.PowerPoint.Application Application;

        public ThisAddIn(Microsoft.Office.Interop.PowerPoint.Application application)
        {
            this.Application = application;
        }

        protected override void Initialize()
        {
            Globals.ThisAddIn = this;
            Globals.Ribbons = new ThisRibbonCollection();
            this.InternalStartup();
        }

        protected override RibbonBase[] CreateRibbonObjects()
        {
            return new RibbonBase[] { Globals.Ribbons.DropboxRibbon };
        }
    }

    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn;
        internal static ThisRibbonCollection Ribbons;
    }

    internal sealed class ThisRibbonCollection
    {
        internal readonly DropboxRibbon DropboxRibbon = new DropboxRibbon();
    }
}
