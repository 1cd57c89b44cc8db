// Stand-in for the CryptoPlayerPrefs add-on: saved ints and strings by key, kept in a plain file
// (one key=value a line) so that progress outlives a run.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

public static class CryptoPlayerPrefs
{
    /// <summary>The file that holds the saved values; by default in the working folder.</summary>
    public static string path = "player.prefs";

    private static Dictionary<string, string> values;
    private static string loadedFrom;

    private static Dictionary<string, string> Values
    {
        get
        {
            if (values == null || loadedFrom != path)
            {
                loadedFrom = path;
                values = File.Exists(path)
                    ? File.ReadAllLines(path).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
                    : new Dictionary<string, string>();
            }
            return values;
        }
    }

    public static int GetInt(string key, int defaultValue)
    {
        return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static string GetString(string key, string defaultValue)
    {
        return Values.TryGetValue(key, out string v) ? v : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        Values[key] = value;
        Save();
    }

    public static void DeleteAll()
    {
        Values.Clear();
        Save();
    }

    private static void Save()
    {
        File.WriteAllLines(path, values.Select(v => v.Key + "=" + v.Value));
    }
}
