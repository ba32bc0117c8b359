// Stand-in for PowerPoint itself: loads an add-in as the host does, then runs commands, one a line
// (open, edit, save, saveas, close, list, ribbon, click, quit; see the README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;

namespace PowerPoint
{
    public class Host
    {
        public readonly Application Application = new Application();
        readonly AddInBase addIn;
        readonly Dictionary<string, RibbonButton> buttons;

        public Host(Assembly assembly)
        {
            Type type = assembly.GetTypes().First(t => t.IsSubclassOf(typeof(AddInBase)));
            addIn = (AddInBase)Activator.CreateInstance(type, Application);
            addIn.Load();
            buttons = addIn.CreateRibbonObjects()
                .SelectMany(ribbon => ribbon.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(field => field.FieldType == typeof(RibbonButton))
                    .Select(field => new KeyValuePair<string, RibbonButton>(field.Name, (RibbonButton)field.GetValue(ribbon))))
                .ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        static void Main(string[] args)
        {
            Host host = new Host(Assembly.LoadFrom(args[0]));
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
                Console.Write(host.Do(line));
            host.Quit();
        }

        public string Do(string command)
        {
            string[] words = command.Split(' ');
            StringWriter output = new StringWriter();
            try
            {
                switch (words[0])
                {
                    case "open":
                        Application.Presentations.Open(words[1], MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
                        break;
                    case "edit":
                        Presentation edited = Find(words[1]);
                        edited.Text += "edited\n";
                        edited.Saved = MsoTriState.msoFalse;
                        break;
                    case "save": Find(words[1]).Save(); break;
                    case "saveas": Find(words[1]).SaveAs(words[2]); break;
                    case "close": Find(words[1]).Close(); break;
                    case "list":
                        foreach (Presentation pres in Application.Presentations)
                            output.WriteLine("{0} read-only={1} saved={2}", pres.FullName, pres.ReadOnly == MsoTriState.msoTrue, pres.Saved == MsoTriState.msoTrue);
                        break;
                    case "ribbon":
                        foreach (KeyValuePair<string, RibbonButton> button in buttons)
                            output.WriteLine("{0} \"{1}\" enabled={2}", button.Key, button.Value.Label, button.Value.Enabled);
                        break;
                    case "click":
                        if (buttons[words[1]].Enabled)
                            buttons[words[1]].PerformClick();
                        else
                            output.WriteLine(words[1] + " is disabled");
                        break;
                    default:
                        output.WriteLine("unknown command: " + command);
                        break;
                }
            }
            catch (Exception e) { output.WriteLine(e.Message); }
            return output.ToString();
        }

        Presentation Find(string path)
        {
            return Application.Presentations.Find(pres => pres.FullName == Path.GetFullPath(path))
                ?? throw new ArgumentException(path + " is not open");
        }

        public void Quit()
        {
            foreach (Presentation pres in Application.Presentations.ToArray())
                pres.Close();
            addIn.Unload();
        }
    }
}
