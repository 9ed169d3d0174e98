// Stand-in for NGUI's Localization: English texts read from Resources/Localization.txt next to the program.
using System;
using System.Collections.Generic;
using System.IO;

public static class Localization
{
    static Dictionary<string, string> mDict;

    // Lines "KEY,text" (split on the first comma; "\n" in the text becomes a line break).
    static Dictionary<string, string> dictionary
    {
        get
        {
            if (mDict != null) return mDict;
            mDict = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt");
            if (!File.Exists(path)) return mDict;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.TrimEnd('\r');
                int comma = line.IndexOf(',');
                if (comma <= 0) continue;
                string key = line.Substring(0, comma).Trim();
                if (key.Length == 0 || mDict.ContainsKey(key)) continue;
                mDict[key] = line.Substring(comma + 1).Replace("\\n", "\n");
            }
            return mDict;
        }
    }

    // The text for key, or the key itself when there is none.
    public static string Get(string key)
    {
        if (key == null) return null;
        string val;
        return dictionary.TryGetValue(key, out val) ? val : key;
    }
}
