using System.IO;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Reads the level text files by name ("0", "1", … or "levelData") through the file system set.
/// </summary>
public static class JsonFileSystem
{
    static ResourceFileSystem fileSystem;

    public static bool HasVaileFileSystem()
    {
        return fileSystem != null;
    }

    public static void SetFileSystem(ResourceFileSystem value)
    {
        fileSystem = value;
    }

    /// <summary>
    /// Throws FileNotFoundException when there is no file of that name.
    /// </summary>
    public static string Read(string name)
    {
        return fileSystem.Read(name);
    }
}

/// <summary>
/// The level folder the editor writes: Assets/Data/text/{postfix} under the working directory,
/// so a read after a save sees the save. When that folder does not exist yet it is made and
/// filled with the shipped levels (Resources Data/text/{postfix}/levelData), one file each.
/// </summary>
public class ResourceFileSystem
{
    readonly string folder;

    public ResourceFileSystem()
    {
        string postfix = DataContainer<Data.Root>.GetPostfix() ?? string.Empty;
        folder = Path.Combine("Assets/Data/text", postfix);
        if (Directory.Exists(folder))
        {
            return;
        }
        Directory.CreateDirectory(folder);
        string shipped = "Data/text/" + postfix + "/";
        TextAsset asset = Resources.Load<TextAsset>(shipped + "levelData");
        if (asset != null)
        {
            File.WriteAllText(Path.Combine(folder, "levelData.txt"), asset.text);
            // Each shipped level also gets its own file 0, 1, …, as the editor saves them.
            Data.LevelData[] levels = JsonReader.Deserialize<Data.LevelData[]>(asset.text);
            for (int i = 0; i < levels.Length; i++)
            {
                File.WriteAllText(Path.Combine(folder, i + ".txt"), JsonWriter.Serialize(levels[i]));
            }
        }
    }

    public string Read(string name)
    {
        return File.ReadAllText(Path.Combine(folder, name + ".txt"));
    }
}
