// Stand-in for PowerPoint's object model (Office interop): not the real host, only the members that
// the add-in and the host loop call; a presentation is the text of its file.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Core;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        public readonly Presentations Presentations;
        public event Action<Presentation> AfterPresentationOpen, PresentationSave, PresentationClose;

        public Application() { Presentations = new Presentations(this); }

        internal void Opened(Presentation pres) { AfterPresentationOpen?.Invoke(pres); }
        internal void Saved(Presentation pres) { PresentationSave?.Invoke(pres); }
        internal void Closed(Presentation pres) { PresentationClose?.Invoke(pres); }
    }

    public class Presentations : List<Presentation>
    {
        readonly Application app;

        internal Presentations(Application app) { this.app = app; }

        /// <summary>
        /// Untitled and WithWindow are ignored here, whereas PowerPoint would open an untitled copy
        /// or no window.
        /// </summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            Presentation pres = new Presentation(app, Path.GetFullPath(FileName), ReadOnly);
            Add(pres);
            app.Opened(pres);
            return pres;
        }
    }

    public class Presentation
    {
        readonly Application app;
        internal string Text;

        internal Presentation(Application app, string fullName, MsoTriState readOnly)
        {
            this.app = app;
            FullName = fullName;
            ReadOnly = readOnly;
            Text = File.ReadAllText(fullName);
        }

        public string FullName { get; private set; }
        public MsoTriState ReadOnly { get; private set; }
        public MsoTriState Saved { get; set; } = MsoTriState.msoTrue;

        public void Save()
        {
            File.WriteAllText(FullName, Text);
            Saved = MsoTriState.msoTrue;
            // The stub raises PresentationSave after the file is written and Saved is set, while
            // PowerPoint raises it before saving.
            app.Saved(this);
        }

        public void SaveAs(string path)
        {
            FullName = Path.GetFullPath(path);
            Save();
        }

        public void Close()
        {
            app.Closed(this);
            app.Presentations.Remove(this);
        }
    }
}
