using UnityEngine;

/// <summary>
/// The buttons of the level designer's inspector on EditLevelConditions (a Unity editor panel,
/// absent here), on the same object: each presses a raise method with the values the inspector
/// shows, levelIndex being the 1-based level that Z and X pick. The inspector works on the
/// project's level folder, so it sets that file system when it opens: EditSceneHandler sets it
/// only at its first read, after counting the level files, which a new folder would not yet hold.
/// </summary>
public class EditLevelConditionsInspector : MonoBehaviour
{
    EditLevelConditions conditions;

    void Awake()
    {
        conditions = GetComponent<EditLevelConditions>();
        JsonFileSystem.SetFileSystem(new ResourceFileSystem());
    }

    void Load()
    {
        conditions.LoadLevel(conditions.levelIndex);
    }

    void Save()
    {
        conditions.SaveLevel(conditions.levelIndex - 1);
    }

    /// <summary>
    /// A new level after the last one.
    /// </summary>
    void NewLevel()
    {
        conditions.New(conditions.levelLength);
    }

    /// <summary>
    /// A new level in place of the shown one, which moves up one with every later level.
    /// </summary>
    void Insert()
    {
        conditions.Add(conditions.levelIndex - 1);
    }
}
