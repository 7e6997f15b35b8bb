/// <summary>
/// Sound calls. There is no audio device, so it keeps what would be heard: the last effect
/// played and the music on channel 0.
/// </summary>
public static class BMSoundHelper
{
    public static bool EnableSFX = true;

    public static string LastPlayed { get; private set; }

    public static string CurrentBGM { get; private set; }

    public static void Play(string clip, bool isLoop = false, float volume = 1f)
    {
        if (EnableSFX)
        {
            LastPlayed = clip;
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

    /// <summary>
    /// With no audio device no clip takes a channel, so there is no limit to keep.
    /// </summary>
    public static void SetMaxChannelForClip(string clip, int maxChannel)
    {
    }
}
