/// <summary>
/// Holds the game's data root, made on first access (Data.Root loads itself), and the level
/// folder postfix ("MASTER").
/// </summary>
public static class DataContainer<T> where T : class, new()
{
    static T data;
    static string postfix;

    public static T Data
    {
        get
        {
            if (data == null)
            {
                data = new T();
            }
            return data;
        }
    }

    public static string GetPostfix()
    {
        return postfix;
    }

    public static void SetPostfix(string value)
    {
        postfix = value;
    }

    /// <summary>
    /// Drops the loaded root, so the next access loads it again from the files.
    /// </summary>
    public static void Reset()
    {
        data = null;
    }
}
