// Stand-in for the Easy Save package (ES2): tagged values kept as `tag=value` lines in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ES2
{
    public static void Save<T>(T value, string id)
    {
        string path, tag;
        Parse(id, out path, out tag);
        var values = Read(path);
        values[tag] = Convert.ToString(value, CultureInfo.InvariantCulture);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllLines(path, values.Select(kv => kv.Key + "=" + kv.Value));
    }

    public static T Load<T>(string id)
    {
        string path, tag;
        Parse(id, out path, out tag);
        return (T)Convert.ChangeType(Read(path)[tag], typeof(T), CultureInfo.InvariantCulture);
    }

    public static bool Exists(string id)
    {
        string path, tag;
        Parse(id, out path, out tag);
        return Read(path).ContainsKey(tag);
    }

    // "file?tag=name" -> full file path and tag.
    private static void Parse(string id, out string path, out string tag)
    {
        int q = id.IndexOf('?');
        path = Path.Combine(Application.persistentDataPath, q < 0 ? id : id.Substring(0, q));
        tag = q < 0 ? "" : id.Substring(q + 1).Replace("tag=", "");
    }

    private static Dictionary<string, string> Read(string path)
    {
        var values = new Dictionary<string, string>();
        if (File.Exists(path))
        {
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
        }
        return values;
    }
}
