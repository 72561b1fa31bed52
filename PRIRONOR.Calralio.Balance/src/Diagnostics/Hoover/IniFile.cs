using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
    /// <summary>
    /// Keeps the Hoover settings as "key=value" lines in one section of an ini file; the section is
    /// the name of this assembly. A key that is not there reads as an empty string.
    /// </summary>
    internal class IniFile
    {
        private readonly string _path;
        private readonly string _section = "[" + Assembly.GetExecutingAssembly().GetName().Name + "]";

        public IniFile(string iniPath)
        {
            _path = iniPath;
            var folder = Path.GetDirectoryName(_path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        public string Read(string key)
        {
            var lines = ReadLines();
            int index = FindKey(lines, key);
            return index < 0 ? string.Empty : lines[index].Substring(key.Length + 1);
        }

        /// <summary>
        /// Replaces the key's line, or adds it at the end of the section; other sections stay.
        /// </summary>
        public void Write(string key, string value)
        {
            var lines = ReadLines();
            int index = FindKey(lines, key);
            if (index >= 0)
            {
                lines[index] = key + "=" + value;
            }
            else
            {
                int section = lines.IndexOf(_section);
                if (section < 0)
                {
                    lines.Add(_section);
                    section = lines.Count - 1;
                }
                int end = lines.FindIndex(section + 1, line => line.StartsWith("["));
                lines.Insert(end < 0 ? lines.Count : end, key + "=" + value);
            }
            File.WriteAllLines(_path, lines);
        }

        private List<string> ReadLines() => File.Exists(_path) ? File.ReadAllLines(_path).ToList() : new List<string>();

        private int FindKey(List<string> lines, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].StartsWith("["))
                {
                    inSection = lines[i].Trim() == _section;
                }
                else if (inSection && lines[i].StartsWith(key + "="))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
