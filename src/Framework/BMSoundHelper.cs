using System.Collections.Generic;

/// <summary>
/// Sound calls. There is no audio device, so it keeps what would be heard: the last effects
/// played, the music on channel 0 and the per-clip channel limits.
/// </summary>
public static class BMSoundHelper
{
    const int RecentLength = 50;

    public static bool EnableSFX = true;

    static List<string> recent = new List<string>();
    static Dictionary<string, int> maxChannels = new Dictionary<string, int>();

    public static string LastPlayed { get; private set; }

    public static string CurrentBGM { get; private set; }

    /// <summary>
    /// The effects played, oldest first, at most the last 50.
    /// </summary>
    public static IReadOnlyList<string> Recent
    {
        get { return recent; }
    }

    public static IReadOnlyDictionary<string, int> MaxChannels
    {
        get { return maxChannels; }
    }

    public static void Play(string clip, bool isLoop = false, float volume = 1f)
    {
        if (!EnableSFX)
        {
            return;
        }

        LastPlayed = clip;
        recent.Add(clip);
        if (recent.Count > RecentLength)
        {
            recent.RemoveAt(0);
        }
    }

    public static void PlayBGM(string clip, int channel, bool loop, bool fade)
    {
        CurrentBGM = clip;
    }

    public static void StopBGM(int channel, bool fade, float time)
    {
        CurrentBGM = null;
    }

    public static void SetMaxChannelForClip(string clip, int maxChannel)
    {
        maxChannels[clip] = maxChannel;
    }
}
