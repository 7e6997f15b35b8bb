// The start: stands in for Unity loading the boot scene and the "Play" scene, then drives the player loop from commands on standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
