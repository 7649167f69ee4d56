// Stand-in for NGUI's Localization: looks keys up in the CSV sheet Resources/Localization for the chosen language.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string mLanguage = "English";
    static Dictionary<string, string> mDict;

    public static string language
    {
        get { return mLanguage; }
        set
        {
            if (mLanguage == value) return;
            // The chosen language lives only in memory and starts as English, while NGUI's
            // Localization stores it in PlayerPrefs and restores it at start-up.
            mLanguage = value;
            mDict = null;
        }
    }

    public static string Get(string key, bool warnIfMissing = true)
    {
        if (mDict == null) Load();
        string val;
        if (key != null && mDict.TryGetValue(key, out val)) return val;
        if (warnIfMissing) Debug.LogWarning("Localization key not found: '" + key + "' for language " + mLanguage);
        return key;
    }

    static void Load()
    {
        mDict = new Dictionary<string, string>();
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null || string.IsNullOrEmpty(asset.text)) return;
        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0) return;
        int col = rows[0].IndexOf(mLanguage);
        if (col < 1) col = rows[0].IndexOf("English");
        if (col < 1) col = 1;
        for (int i = 1; i < rows.Count; i++)
        {
            List<string> row = rows[i];
            if (row.Count < 2 || row[0].Length == 0) continue;
            string val = col < row.Count ? row[col] : row[1];
            mDict[row[0]] = val.Replace("\\n", "\n");
        }
    }

    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') cell.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') cell.Append(text[++i]);
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(cell.ToString());
                cell.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else cell.Append(c);
        }
        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
