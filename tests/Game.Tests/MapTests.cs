/*
 * Drives the built player from a fresh start to the level map through PlayerRun, optionally
 * seeding its PlayerPrefs file first, then checks the log it printed and the prefs it saved. Each
 * test opens its own PlayerRun, so every run has its own prefs file, which is deleted on dispose.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// The level map.
public class MapTests
{
    /// <summary>
    /// Every script starts with this: wait out the start scene, press btnPlay, then wait for the
    /// map.
    /// </summary>
    const string ToMap = "wait 8; click btnPlay; wait 4; ";

    /// <summary>Runs from a new start, with these PlayerPrefs saved before it (key TAB value per line).</summary>
    static string Run(PlayerRun run, string commands, params string[] prefs)
    {
        // With no prefs given nothing is written, so the player starts without a prefs file.
        if (prefs.Length > 0) File.WriteAllText(run.PrefsFile, "TFS\tN\n" + string.Join("\n", prefs) + "\n");
        string output = run.Run(ToMap + commands);
        Assert.DoesNotContain("[exception]", output);
        Assert.DoesNotContain("has no receiver", output);
        return output;
    }

    /// <summary>
    /// A local time some minutes back, in sortable "s" form; at 12:00:00, Ago(10) gives 11:50:00.
    /// </summary>
    static string Ago(double minutes) { return DateTime.Now.AddMinutes(-minutes).ToString("s"); }

    [Fact]
    public void AnUnlockedLevelOpensItsGoalDialog()
    {
        using (PlayerRun run = new PlayerRun())
        {
            string output = Run(run, "click level_002; wait 1; click btnCloseLevel; wait 1", "LevelsData\t1:2500*3;2:0*0");
            Assert.Contains("[text] txtCoins: 200", output);
            Assert.Contains("[text] txtLives: 5", output);
            Assert.Contains("[text] txtLevel: LEVEL 2\nGoal:\nRescue the pets!", output);
            Assert.Contains("[anim] MenuLevel tDown", output);
            Assert.Contains("[anim] MenuLevel tUp", output);
        }
    }

    [Fact]
    public void ScrollingTheMapDownBringsItsFirstLevelsIntoReach()
    {
        using (PlayerRun run = new PlayerRun())
        {
            string open = string.Join(";", Enumerable.Range(1, 40).Select(n => n + ":100*1"));
            string output = Run(run, "click level_002; wait 1; scroll 0; wait 1; click level_002; wait 2", "LevelsData\t" + open);
            // The output echoes each command as "> command", so parts[0] is what came before the
            // scroll and parts[1] what came after.
            string[] parts = output.Split("> scroll 0");
            Assert.Contains("[player] level_002 not reachable: off the screen", parts[0]);
            Assert.Contains("[ui] Map4 hidden", parts[1]);
            Assert.Contains("[volume] amb_desert 0\n", parts[1]);
            Assert.Contains("[text] txtLevel: LEVEL 2", parts[1]);
        }
    }

    [Fact]
    public void ALockedLevelOrNoLivesIsRefused()
    {
        using (PlayerRun run = new PlayerRun())
        {
            string locked = Run(run, "click level_009; wait 1");
            Assert.Contains("[anim] Glow tGlow", locked);
            Assert.DoesNotContain("MenuLevel shown", locked);
        }
        // A second run with its own prefs file, so nothing from the locked-level run carries over.
        using (PlayerRun run = new PlayerRun())
        {
            string noLives = Run(run, "click level_001; wait 1", "LevelsData\t1:0*0", "Lives\t0", "LLT\t" + Ago(10));
            Assert.Contains("[text] txtLives: 0", noLives);
            Assert.Contains("[anim] Lives tNoMoreLives", noLives);
            Assert.Contains("[sound] Time_running_out", noLives);
            Assert.DoesNotContain("MenuLevel shown", noLives);
        }
    }

    [Theory]
    [InlineData(2, 65, "4", @"2[45]:\d\d")]  // two lives came back, the third is 5 minutes on its way
    [InlineData(1, 300, "5", "FULL")]        // never more than 5
    public void LivesComeBackOnePerHalfHour(int lives, int minutesAgo, string livesNow, string timeLeft)
    {
        using (PlayerRun run = new PlayerRun())
        {
            string output = Run(run, "wait 1", "LevelsData\t1:0*0", "Lives\t" + lives, "LLT\t" + Ago(minutesAgo));
            Assert.Contains("[text] txtLives: " + livesNow, output);
            Assert.Matches(@"\[text\] txtLivesTimeLeft: " + timeLeft, output);
            // Passes only if the countdown never printed a fresh 30:00.
            Assert.DoesNotContain("txtLivesTimeLeft: 30:00", output);
        }
    }

    [Theory]
    [InlineData(500, "100", "5")]
    [InlineData(399, "399", "4")]
    public void ALifeCosts400Coins(int coins, string coinsAfter, string livesAfter)
    {
        using (PlayerRun run = new PlayerRun())
        {
            string output = Run(run, "click btnShopLives; wait 0.5; click btnBuyExtraLife_Yes; wait 1",
                "LevelsData\t1:0*0", "Coins\t" + coins, "Lives\t4", "LLT\t" + Ago(1));
            Assert.Contains("[ui] MENU_EXTRA_LIFE shown", output);
            // run.Prefs reads the file after the player has exited, so these are the values it
            // saved.
            Assert.Contains("Coins\t" + coinsAfter + "\n", run.Prefs);
            Assert.Contains("Lives\t" + livesAfter + "\n", run.Prefs);
            if (coins < 400) Assert.Contains("[player] btnBuyExtraLife_Yes not reachable: not shown", output);
        }
    }
}
