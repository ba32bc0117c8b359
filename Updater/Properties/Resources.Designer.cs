namespace Updater.Properties
{
    // Strongly typed access to Resources.resx.
    internal static class Resources
    {
        static readonly global::System.Resources.ResourceManager resourceMan =
            new global::System.Resources.ResourceManager("Updater.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Drawing.Bitmap App256
        {
            get { return (global::System.Drawing.Bitmap)resourceMan.GetObject("App256"); }
        }
    }
}
