// Stand-in for the VSTO runtime (Microsoft.Office.Tools): only what the add-in and the host loop call.
using System;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase
    {
        public event EventHandler Startup, Shutdown;

        // The add-in's generated part sets itself up here, before Startup.
        protected virtual void Initialize() { }

        protected internal virtual RibbonBase[] CreateRibbonObjects() { return new RibbonBase[0]; }

        internal void Load()
        {
            Initialize();
            Startup?.Invoke(this, EventArgs.Empty);
        }

        internal void Unload() { Shutdown?.Invoke(this, EventArgs.Empty); }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public abstract class RibbonBase { }

    public class RibbonControlEventArgs : EventArgs { }

    public class RibbonButton
    {
        public string Label;
        public bool Enabled = true;
        public event EventHandler<RibbonControlEventArgs> Click;

        internal void PerformClick() { Click?.Invoke(this, new RibbonControlEventArgs()); }
    }
}
