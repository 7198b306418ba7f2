using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace WpfApp
{
    /// <summary>
    /// Reads values from XML files of the skin XML's form (/String/section/Var[@id]) and reads and
    /// writes ini files. The program's texts come from one language file, skin/language.xml.
    /// </summary>
    public static class xmlManager
    {
        private static string LanguagePath =>
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "", "skin", "language.xml");

        /// <summary>
        /// The text of the section's Var whose id is the key; empty where the file or entry is
        /// missing.
        /// </summary>
        public static string getValue(string xmlPath, string section, string key)
        {
            if (!File.Exists(xmlPath)) return "";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlPath);
            XmlNodeList? nodes = xmlDoc.SelectNodes("/String/" + section + "/Var");
            if (nodes == null) return "";

            foreach (XmlNode node in nodes)
            {
                if (node.Attributes?["id"]?.Value == key) return node.InnerText;
            }
            return "";
        }

        public static string getMessage(string id, string defaultMsg) => getLanguageValue("Message", id, defaultMsg);

        /// <summary>
        /// Names without an entry in the language file are shown as their ids.
        /// </summary>
        public static string getProductName(string id) => getLanguageValue("ProductName", id, id);
        public static string getEdition(string id) => getLanguageValue("Edition", id, id);
        public static string getLanguage(string id) => getLanguageValue("Language", id, id);

        private static string getLanguageValue(string section, string id, string fallback)
        {
            string value = getValue(LanguagePath, section, id);
            return value == "" ? fallback : value;
        }

        /// <summary>
        /// The default is returned where the file, the section or the key is missing; section and
        /// key names ignore case.
        /// </summary>
        public static string readIniValue(string section, string key, string path, string defaultValue)
        {
            if (!File.Exists(path)) return defaultValue;

            string[] lines = File.ReadAllLines(path);
            int index = findIniKey(lines, section, key, out _);
            if (index < 0) return defaultValue;
            return lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Replaces the key's value, or adds the key at the end of its section, or the section at
        /// the end of the file; the file is created where missing, but not its folder.
        /// </summary>
        public static void writeIniValue(string section, string key, string value, string path)
        {
            List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            int index = findIniKey(lines, section, key, out int sectionEnd);
            string entry = key + "=" + value;

            if (index >= 0)
                lines[index] = entry;
            else if (sectionEnd >= 0)
                lines.Insert(sectionEnd, entry);
            else
                lines.AddRange(new[] { "[" + section + "]", entry });

            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// The index of the key's line in the section, or -1; sectionEnd is the index after the
        /// section's last non-blank line, or -1 where there is no such section.
        /// </summary>
        private static int findIniKey(IList<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string text = lines[i].Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    inSection = string.Equals(text.Substring(1, text.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection) sectionEnd = i + 1;
                    continue;
                }
                if (!inSection || text.Length == 0) continue;

                int eq = text.IndexOf('=');
                if (eq > 0 && string.Equals(text.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase)) return i;
                sectionEnd = i + 1;
            }
            return -1;
        }
    }
}
