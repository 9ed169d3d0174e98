/*
 * Values are held as invariant-culture strings in one in-memory dictionary per index, which Load
 * fills from that index's JSON file the first time any Get, Set or Save touches the index. Set
 * only changes memory: nothing reaches disk until Save or SaveAll runs, so changes made since the
 * last save are lost without one. Get turns the stored string back into T, and DateTime is written
 * in round-trip "o" form so that its kind survives a save and reload.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Key/value store grouped by index; each index is kept as one JSON file under persistentDataPath
/// and written by Save or SaveAll.
/// </summary>
public static class xDataPrefs
{
    const string DefaultIndex = "Default";
    static Dictionary<string, Dictionary<string, string>> indexes = new Dictionary<string, Dictionary<string, string>>();

    static string PathOf(string index)
    {
        return Path.Combine(Application.persistentDataPath, index + ".json");
    }

    static Dictionary<string, string> Load(string index)
    {
        Dictionary<string, string> values;
        // An index is read from disk at most once per run. The empty dictionary is cached before
        // the file is parsed, so if parsing throws, the index stays registered, empty, for later
        // calls.
        if (!indexes.TryGetValue(index, out values))
        {
            string file = PathOf(index);
            indexes[index] = values = new Dictionary<string, string>();
            if (File.Exists(file))
            {
                JsonData json = JsonMapper.ToObject(File.ReadAllText(file));
                foreach (string key in json.Keys)
                {
                    // Every value is read back as a string, the form in which Set stores and Save
                    // writes it.
                    values[key] = (string)json[key];
                }
            }
        }
        return values;
    }

    public static T Get<T>(string index, string key)
    {
        return Get<T>(index, key, default(T));
    }

    public static T Get<T>(string key, T defaultValue)
    {
        return Get<T>(DefaultIndex, key, defaultValue);
    }

    public static T Get<T>(string index, string key, T defaultValue)
    {
        string text;
        // Only a missing key gives defaultValue; for example, Get<int>("Missions", "m1Current", 0)
        // with no such entry returns 0.
        if (!Load(index).TryGetValue(key, out text))
        {
            return defaultValue;
        }
        if (typeof(T) == typeof(DateTime))
        {
            return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
        // Text that cannot be converted to T throws here instead of falling back to defaultValue.
        return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    }

    public static void Set<T>(string key, T value)
    {
        Set(DefaultIndex, key, value);
    }

    public static void Set<T>(string index, string key, T value)
    {
        Load(index)[key] = value is DateTime ? ((DateTime)(object)value).ToString("o", CultureInfo.InvariantCulture)
            : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static void Save(string index)
    {
        // Makes sure the folder exists before writing; if it already exists, nothing changes.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(PathOf(index), JsonMapper.ToJson(Load(index)));
    }

    public static void SaveAll()
    {
        // Only indexes loaded during this run are written. The loop walks a copy of their names,
        // not the dictionary that Load writes into.
        foreach (var index in new List<string>(indexes.Keys))
        {
            Save(index);
        }
    }
}
