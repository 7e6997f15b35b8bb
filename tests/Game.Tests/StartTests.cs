/*
 * Checks a brand new save: the first launch goes straight into level 1, and the second launch
 * shows home with level 1 next and zero coins.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLaunchPlaysLevelOneThenTheNextLaunchShowsHome()
    {
        using var game = new TestGame();

        string first = game.Launch("wait 3", "screen");
        Assert.Contains("  PlayScene (", first);
        Assert.DoesNotContain("  MainScene (", first);
        // Entering level 1 costs no heart: the wallet is still the new player's five.
        Assert.True(!File.Exists(game.SaveFile("wallet.json")) || game.Held("heart") == 5);

        // This second launch runs on the save the first one left behind.
        string second = game.Launch("wait 3", "screen");
        Assert.Contains("  MainScene (", second);
        Assert.Contains("setLevel (0, 0, 0) text=\"Level 1\"", second);
        Assert.Contains("heartCount (0, 0, 0) text=\"", second);
        Assert.Contains("coincount (0, 0, 0) text=\"0\"", second);
    }
}
