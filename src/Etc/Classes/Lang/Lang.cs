using System.Collections.Generic;
using UnityEngine;

namespace Etc.Classes.Lang
{
    /// <summary>
    /// A string table read from Resources/&lt;folder&gt;/&lt;name&gt;.txt: one "key&lt;TAB&gt;text" a line,
    /// "\n" in the text standing for a line break, "#" starting a comment line. A missing table or
    /// key reads as an empty string.
    /// </summary>
    public class Lang
    {
        private readonly Dictionary<string, string> table = new Dictionary<string, string>();

        public Lang(string folder, string name)
        {
            TextAsset asset = Resources.Load<TextAsset>(folder + "/" + name);
            if (asset == null)
            {
                Debug.LogWarning("Lang: no table " + folder + "/" + name);
                return;
            }
            foreach (string line in asset.text.Split('\n'))
            {
                int tab = line.IndexOf('\t');
                if (tab <= 0 || line.StartsWith("#")) continue;
                table[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }

        public string getString(string key)
        {
            string text;
            return table.TryGetValue(key, out text) ? text : string.Empty;
        }
    }
}
