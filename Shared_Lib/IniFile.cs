using System.IO;

namespace Shared_Lib
{
    // Reads `key=value` lines under `[section]` headers; the file is read on every call, so a
    // changed file is seen at once.
    public class IniFile
    {
        readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        public string getString(string section, string key)
        {
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2);
                else if (current == section && line.StartsWith(key + "="))
                    return line.Substring(key.Length + 1).Trim();
            }
            return "";
        }
    }
}
