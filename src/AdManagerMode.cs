/// <summary>
/// Ad kinds as separate bit flags (1, 16, 256), combinable with bitwise OR.
/// </summary>
public static class AdManagerMode {
	public const int Banner = 1;
	public const int Interstitial = 1 << 4;
	public const int Video = 1 << 8;
}
