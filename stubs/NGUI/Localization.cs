// Stand-in for NGUI's Localization: key -> text in the current language, read on first use from
// the TextAsset "Localization" in Resources, a CSV whose first row is KEY,English,Russian,...
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static string[] _languages;
    private static Dictionary<string, string[]> _values;
    private static int _index;

    // The host's Reset forgets what was loaded, as a new run of the player would.
    internal static void Reset()
    {
        _languages = null;
        _values = null;
        _index = 0;
    }

    public static string[] knownLanguages
    {
        get
        {
            Load();
            return _languages;
        }
    }

    /// <summary>The current language, the first column at start. Setting a language the file lacks changes nothing.</summary>
    public static string language
    {
        get
        {
            Load();
            return _index < _languages.Length ? _languages[_index] : null;
        }
        set
        {
            Load();
            int i = System.Array.IndexOf(_languages, value);
            if (i >= 0)
            {
                _index = i;
            }
        }
    }

    /// <summary>The key's text in the current language; the key itself when it has none.</summary>
    public static string Get(string key)
    {
        Load();
        string[] row;
        if (key != null && _values.TryGetValue(key, out row) && _index < row.Length && !string.IsNullOrEmpty(row[_index]))
        {
            return row[_index];
        }
        return key;
    }

    private static void Load()
    {
        if (_values != null)
        {
            return;
        }
        _languages = new string[0];
        _values = new Dictionary<string, string[]>();
        var asset = Resources.Load("Localization") as TextAsset;
        if (asset == null)
        {
            Debug.LogError("Localization: no Localization text asset in Resources");
            return;
        }
        var rows = ReadCsv(asset.text);
        if (rows.Count == 0)
        {
            return;
        }
        _languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        for (int r = 1; r < rows.Count; r++)
        {
            var row = rows[r];
            if (row.Count > 0 && row[0].Length > 0)
            {
                _values[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
            }
        }
    }

    // Rows of fields; a quoted field may hold commas, line breaks and "" for a quote.
    private static List<List<string>> ReadCsv(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    field.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Clear();
            }
            else if (c == '\n')
            {
                row.Add(field.ToString());
                field.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else if (c != '\r')
            {
                field.Append(c);
            }
        }
        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
