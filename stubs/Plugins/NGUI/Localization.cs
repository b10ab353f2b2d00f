// Stand-in for NGUI's localization (Localization, UILocalize): a CSV whose first row is
// "KEY,<language>,..." gives each key its text per language; Get answers in the current language,
// or the key itself when the key or its text is missing. Changing the language tells every enabled
// UILocalize, as NGUI's "OnLocalize" broadcast does. The language is kept in PlayerPrefs "Language".
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    // language -> key -> text
    static readonly Dictionary<string, Dictionary<string, string>> texts = new Dictionary<string, Dictionary<string, string>>();
    static readonly List<string> languages = new List<string>();
    static string mLanguage;
    internal static readonly List<UILocalize> listeners = new List<UILocalize>();

    public static string language
    {
        get
        {
            if (mLanguage == null)
                mLanguage = PlayerPrefs.GetString("Language", languages.Count > 0 ? languages[0] : "English");
            return mLanguage;
        }
        set
        {
            if (mLanguage == value) return;
            mLanguage = value;
            PlayerPrefs.SetString("Language", value);
            foreach (UILocalize localize in listeners.ToArray()) localize.OnLocalize();
        }
    }

    public static string Get(string key)
    {
        if (string.IsNullOrEmpty(key)) return key;
        if (texts.TryGetValue(language, out var table) && table.TryGetValue(key, out string text) && !string.IsNullOrEmpty(text))
            return text;
        return key;
    }

    // merge false replaces what was loaded; merge true adds to it, its keys winning.
    public static bool LoadCSV(TextAsset asset, bool merge = false)
    {
        if (asset == null) return false;
        List<List<string>> rows = ReadCSV(asset.text);
        if (rows.Count == 0 || rows[0].Count < 2 || rows[0][0] != "KEY") return false;

        if (!merge)
        {
            texts.Clear();
            languages.Clear();
        }
        List<string> header = rows[0];
        for (int c = 1; c < header.Count; ++c)
        {
            if (!texts.ContainsKey(header[c]))
            {
                texts[header[c]] = new Dictionary<string, string>();
                languages.Add(header[c]);
            }
        }
        for (int r = 1; r < rows.Count; ++r)
        {
            List<string> row = rows[r];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
            for (int c = 1; c < header.Count && c < row.Count; ++c)
                texts[header[c]][row[0]] = row[c];
        }
        return true;
    }

    // CSV with quoted fields ("" for a quote; commas and line breaks inside quotes); a written \n
    // in a text becomes a line break, as NGUI reads it.
    static List<List<string>> ReadCSV(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false, any = false;
        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];
            if (quoted)
            {
                if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
                else if (ch == '"') quoted = false;
                else field.Append(ch);
                continue;
            }
            if (ch == '"') { quoted = true; any = true; }
            else if (ch == ',') { row.Add(Field(field)); any = true; }
            else if (ch == '\n' || ch == '\r')
            {
                if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
                if (any || field.Length > 0) { row.Add(Field(field)); rows.Add(row); }
                row = new List<string>();
                any = false;
            }
            else if (ch != '\uFEFF') { field.Append(ch); any = true; }
        }
        if (any || field.Length > 0) { row.Add(Field(field)); rows.Add(row); }
        return rows;
    }

    static string Field(StringBuilder field)
    {
        string s = field.ToString().Replace("\\n", "\n");
        field.Clear();
        return s;
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;
    bool mStarted;

    void Start() { mStarted = true; OnLocalize(); }

    void OnEnable()
    {
        Localization.listeners.Add(this);
        if (mStarted) OnLocalize();
    }

    void OnDisable() { Localization.listeners.Remove(this); }

    // With no key, the label's own text is the key, as in NGUI.
    internal void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null) return;
        if (string.IsNullOrEmpty(key)) key = label.text;
        if (!string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
    }
}
