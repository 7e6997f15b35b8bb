using System;
using System.IO;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// JSON files under Application.persistentDataPath, one per saved context.
/// </summary>
public static class SaveFile
{
    public static string PathOf(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }

    /// <summary>
    /// Null when the file is missing or unreadable, so the caller starts from its defaults.
    /// </summary>
    public static T Load<T>(string file) where T : class
    {
        string path = PathOf(file);
        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            return JsonReader.Deserialize<T>(File.ReadAllText(path));
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0} unreadable, defaults used: {1}", path, e.Message));
            return null;
        }
    }

    public static void Save(string file, object value)
    {
        string path = PathOf(file);
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllText(path, JsonWriter.Serialize(value));
    }
}
