/*
 * Runs the game through PlayerRun with a script of commands, seeds its PlayerPrefs file before a
 * start, and checks the printed trace and the prefs written back. Several tests reuse one
 * PlayerRun across starts, so a later start reads what an earlier one saved. Two tests instead
 * call the game's static classes directly in this process, setting private static fields by
 * reflection. Those two undo the fields, prefs and objects in finally blocks so later tests start
 * from the earlier state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Daily rewards, achievements, promotions, saved progress and the cold start.
public class ProgressTests
{
    /// <summary>
    /// Prefix for every script: wait 8, press btnPlay, wait 4, so the test's own commands begin
    /// after btnPlay has been pressed.
    /// </summary>
    const string ToMap = "wait 8; click btnPlay; wait 4; ";

    /// <summary>Saves these PlayerPrefs (key TAB value) before the next start.</summary>
    static void Prefs(PlayerRun run, params string[] prefs) { File.WriteAllText(run.PrefsFile, "TFS\tN\nLevelsData\t1:0*0\n" + string.Join("\n", prefs) + "\n"); }

    /// <summary>
    /// Fails the test if the trace holds an "[exception]" line or a "has no receiver" message, and
    /// otherwise returns the output unchanged so a run can be wrapped inline.
    /// </summary>
    static string Check(string output)
    {
        Assert.DoesNotContain("[exception]", output);
        Assert.DoesNotContain("has no receiver", output);
        return output;
    }

    /// <summary>The daily reward record: the day daysAgo and its step.</summary>
    static string Day(int daysAgo, int step)
    {
        // Built from DateTime.Today, so Day(0, step) gives the record for the local date of the
        // run and can be compared with what the game saved.
        DateTime d = DateTime.Today.AddDays(-daysAgo);
        // Year, month, day and step are joined unpadded with underscores and closed by "@" and a
        // newline; e.g. step 2 on the fifth of a month ends in "_5_2@\n", not "_05_2@\n".
        return "dataR\tDR:" + d.Year + "_" + d.Month + "_" + d.Day + "_" + step + "@\n";
    }

    /// <summary>
    /// Takes the text after "Boosters\t" up to the newline, splits it into name:count pairs on ';'
    /// and sums the counts, so "a:1;b:2" gives 3; with no Boosters line the split leaves one empty
    /// pair and indexing [1] throws.
    /// </summary>
    static int Boosters(string prefs) { return Regex.Match(prefs, "Boosters\t(.*)\n").Groups[1].Value.Split(';').Sum(b => int.Parse(b.Split(':')[1])); }

    [Fact]
    public void DailyRewardOpensOnANewDayOnceAndAChestGivesABooster()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // Yesterday's record at step 1, so the first start sees a new day.
            Prefs(run, Day(1, 1));
            string first = Check(run.Run(ToMap + "click btnChest2; wait 4; click btnDailyRewardClose; wait 1"));
            Assert.Contains("[anim] DailyRewards tOpen", first);
            Assert.Contains("[anim] TreasureChest2 tOpenChest", first);
            Assert.Contains("[ui] RewardDisplay shown\n[text] txtReward: YOU'VE JUST WON\nA FREE BOOSTER!", first);
            Assert.Contains("[anim] DailyRewards tClose", first);
            // The claimed reward moves the record to today and step 2.
            Assert.Contains(Day(0, 2), run.Prefs);
            Assert.Equal(8, Boosters(run.Prefs)); // one more than the first 1+1+1+2+2

            // Second start on the same day: the dialog stays shut, so its chest is off the screen.
            string second = Check(run.Run(ToMap + "click btnChest1; wait 1"));
            Assert.DoesNotContain("DailyRewards tOpen", second);
            Assert.Contains("[player] btnChest1 not reachable: off the screen", second);
            // The record is unchanged by the start that showed nothing.
            Assert.Contains(Day(0, 2), run.Prefs);
        }
    }

    [Theory]
    [InlineData(1, 4, 5, "500")] // the fifth day pays 300 coins
    [InlineData(3, 5, 1, "200")] // then it starts again at 1; days missed count as one
    [InlineData(0, 2, 2, "200")] // the same day again gives nothing
    public void DailyRewardStepsOncePerDayAndWrapsAfterFive(int daysAgo, int step, int stepAfter, string coins)
    {
        using (PlayerRun run = new PlayerRun())
        {
            // Coins start at 200, so each case's expected value is 200 plus what that day pays.
            Prefs(run, Day(daysAgo, step), "Coins\t200");
            string output = Check(run.Run(ToMap + "wait 1"));
            // The dialog opens exactly when the stored day is before today; daysAgo 0 must not
            // show it.
            Assert.Equal(daysAgo > 0, output.Contains("[anim] DailyRewards tOpen"));
            Assert.Contains(Day(0, stepAfter), run.Prefs);
            // The trailing newline stops "200" from matching a longer saved value such as "2000".
            Assert.Contains("Coins\t" + coins + "\n", run.Prefs);
            Assert.Contains("[text] txtCoins: " + coins, output);
        }
    }

    [Fact]
    public void ABoosterAchievementShowsItsToastIsClaimedOnceAndKeptAfterARestart()
    {
        using (PlayerRun run = new PlayerRun())
        {
            Prefs(run, "Data3\t2;0;0;0;0"); // two hammers used before
            // Plays level 1, picks the hammer and taps a cell: with two uses seeded this is the
            // third, which brings up the "Hammer Time" toast.
            string level = Check(run.Run(ToMap + "click level_001; wait 2; click btnPlayLevel; wait 5; click btnHammer; wait 1; tap 0 5; wait 1"));
            Assert.Contains("[text] txtName: Hammer Time", level);
            Assert.Contains("[text] txtDescription: Use the Hammer booster 3 times.", level);
            // HLH is saved as 1 after this run, before any claim.
            Assert.Contains("HLH\t1\n", run.Prefs);

            string claim = Check(run.Run(ToMap + "click btnAchievement08; wait 1; click btnCloseAchievementInfo; click btnAchievement08; " +
                "click btnCloseAchievementInfo; click btnAchievement03; click btnCloseAchievementInfo; click btnCloseAchievements; wait 1"));
            // Splitting on "> click btnAchievement" leaves the trace before the first click at
            // index 0, then one piece per click: 1 and 2 are the two visits to achievement 8, 3 is
            // achievement 3.
            string[] clicks = claim.Split("> click btnAchievement");
            Assert.Contains("[ui] MENU_ACHIEVEMENTS shown", clicks[0]); // opens by itself while a reward waits
            Assert.Contains("[ui] imgLock hidden", clicks[1]);
            Assert.Contains("[text] txtReward: x 2", clicks[1]);
            Assert.Contains("[ui] txtReward hidden", clicks[2]); // claimed: nothing more to pay
            Assert.Contains("[sprite] MENU_ACHIEVEMENT_INFO/imgSelectedAchievement: achievement3_locked", clicks[3]);
            Assert.Contains("[ui] imgLock shown", clicks[3]);
            // The claimed "x 2" takes HLH from 1 to 3.
            Assert.Contains("HLH\t3\n", run.Prefs);
            Assert.Contains("Data1\t00TTTTTCHHHHMMMMMMMS@\n", run.Prefs);

            // Third start: nothing waits to be paid, so the menu must be opened with
            // btnAchievements.
            string again = Check(run.Run(ToMap + "click btnAchievements; wait 1; click btnAchievement08; wait 1"));
            // The part before the first "> click" must not show the menu opening by itself.
            Assert.DoesNotContain("MENU_ACHIEVEMENTS shown", again.Split("> click")[0]);
            Assert.Contains("[ui] imgLock hidden", again);
            Assert.Contains("[ui] txtReward hidden", again);
            // HLH stays at 3: the reward is not paid twice.
            Assert.Contains("HLH\t3\n", run.Prefs);
        }
    }

    [Fact]
    public void AnAchievementUnlocksOnceWithItsToastAndItsCountIsKept()
    {
        GameObject holder = new GameObject("achievements");
        holder.SetActive(false);
        // ParseXML is called directly on a component of an inactive object.
        holder.AddComponent<AchievementsScript>().ParseXML();
        // The toast, its animated panel and its texts are built by hand and wired into the fields
        // the assertions read.
        AchievementNotification toast = new GameObject("AchievementsNotification", typeof(RectTransform)).AddComponent<AchievementNotification>();
        GameObject panel = new GameObject("Notification", typeof(RectTransform), typeof(Animator));
        panel.transform.SetParent(toast.transform);
        panel.SetActive(false);
        toast.anim = panel.GetComponent<Animator>();
        toast.imgSelectedAchievement = panel.AddComponent<Image>();
        toast.txtName = new GameObject("txtName", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        toast.txtDescription = new GameObject("txtDescription", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        // Twenty placeholder sprites named achievement1 to achievement20.
        toast.sprUnlockedAchievements = Enumerable.Range(1, 20).Select(i => Sprite.Placeholder("achievement" + i)).ToArray();
        // Loads achivementsData with one character per entry from this 21-character string, the
        // last entry being "*".
        for (int i = 0; i < 21; i++) AchievementsScript.achivementsData[i] = "00TTTTTHHHHHMMMMMMMS*".Substring(i, 1);
        // Sets the private static field HH to 0 by reflection before any HammerUsed call.
        typeof(AchievementsScript).GetField("HH", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        try
        {
            AchievementsScript.HammerUsed();
            AchievementsScript.HammerUsed();
            // Two uses give the same Data3 value the previous test seeds.
            Assert.Equal("2;0;0;0;0", PlayerPrefs.GetString("Data3")); // each use is kept for the next start
            Assert.False(panel.activeSelf);
            AchievementsScript.HammerUsed();
            Assert.True(panel.activeSelf);
            Assert.Equal("Hammer Time", toast.txtName.text);
            Assert.Equal("Use the Hammer booster 3 times.", toast.txtDescription.text);
            // Against the string loaded above, only index 7 changes, from H to Y.
            Assert.Equal("00TTTTTYHHHHMMMMMMMS*", PlayerPrefs.GetString("Data1"));
            toast.txtName.text = "";
            // Three more uses after clearing the name leave it empty: the toast is not shown
            // again.
            for (int i = 0; i < 3; i++) AchievementsScript.HammerUsed();
            Assert.Equal("", toast.txtName.text);
            // Runs 300 engine frames so the toast's timer can run out.
            for (int i = 0; i < 300; i++) Engine.Frame();
            Assert.False(panel.activeSelf); // the toast goes after 4.5 s
            for (int i = 1; i <= 5; i++) AchievementsScript.SolvedWithLastBubble(); // won with the last bubble 5 times
            // Five last-bubble wins turn the first two entries, both "0" at the start, into "Y".
            Assert.Equal("YY", AchievementsScript.achivementsData[0] + AchievementsScript.achivementsData[1]);
        }
        finally
        {
            // Reloads prefs and destroys every object made here; one more frame is run because
            // Unity carries out Destroy at the end of a frame.
            PlayerPrefs.Reload();
            UnityEngine.Object.Destroy(holder);
            UnityEngine.Object.Destroy(toast.gameObject);
            UnityEngine.Object.Destroy(toast.txtName.gameObject);
            UnityEngine.Object.Destroy(toast.txtDescription.gameObject);
            Engine.Frame();
        }
    }

    [Fact]
    public void PromotionsPayOnceEachOnlineAndAreRemovedOffline()
    {
        // A local HTTP server that answers every request with status 200; its loop ends when Close
        // makes GetContext throw, which the empty catch absorbs.
        HttpListener server = new HttpListener();
        string online = "http://127.0.0.1:" + FreePort();
        server.Prefixes.Add(online + "/");
        server.Start();
        Task.Run(() => { try { while (true) { HttpListenerContext c = server.GetContext(); c.Response.StatusCode = 200; c.Response.Close(); } } catch (Exception) { } });
        try
        {
            using (PlayerRun run = new PlayerRun())
            {
                var env = new Dictionary<string, string> { { "GAME_WWW_BASE", online } };
                // GAME_WWW_BASE points the run at the local server.
                string output = Check(run.Run(ToMap + "click btnFBLike; wait 2; click btnVisitPage; wait 2; click btnFBLike", env: env));
                Assert.Contains("[url] http://localhost/fb-like.html", output);
                Assert.Contains("[url] http://localhost/visit-page.html", output);
                Assert.Contains("[text] txtCoins: 400", output);
                // After its payout btnFBLike is gone, so the second click finds no button.
                Assert.Contains("[player] no button btnFBLike", output); // paid: the button is gone
                Assert.Contains("Coins\t400\n", run.Prefs);
                Assert.Contains("Data1\t00TTTTTHHHHHMMMMMMMY*\n", run.Prefs);
                // A new start with the same prefs no longer offers the paid btnVisitPage.
                Assert.Contains("[player] no button btnVisitPage", Check(run.Run(ToMap + "click btnVisitPage", env: env)));
            }
            using (PlayerRun run = new PlayerRun())
            {
                // A fresh run and a port found free with no listener: both promotion buttons are
                // removed without any payout.
                var env = new Dictionary<string, string> { { "GAME_WWW_BASE", "http://127.0.0.1:" + FreePort() } }; // nobody answers
                string output = Check(run.Run(ToMap + "click btnFBLike; click btnVisitPage", env: env));
                Assert.Contains("[player] no button btnFBLike", output);
                Assert.Contains("[player] no button btnVisitPage", output);
            }
        }
        finally { server.Close(); }
    }

    static int FreePort()
    {
        // Port 0 lets the system choose a free loopback port, which is read back and released.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    [Fact]
    public void CoinsBoostersAndSettingsChangedInPlayAreReadBackByTheNextStart()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // First start turns music off and buys a hammer; the second start below must read both
            // back.
            Check(run.Run(ToMap + "click btnSettings; wait 1; click btnMusic; wait 1; click btnBoosters; wait 1; click btnBuyHammer; wait 2"));
            string output = Check(run.Run(ToMap + "click btnBoosters; wait 1"));
            Assert.Contains("[sound] Map_music (volume 0)", output);
            Assert.Contains("[text] txtCoins: 50", output);
            Assert.Contains("[text] txtHLHammer: 3", output);
        }
    }

    [Fact]
    public void ProgressWrittenAtALevelsEndIsReadBackByANewStart()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // Kept so the finally block can restore the variable for later tests.
            string prefsPath = Environment.GetEnvironmentVariable("GAME_PLAYERPREFS");
            int coins = GameData.Coins;
            GameObject cms = new GameObject("cms");
            cms.SetActive(false);
            // Sets the private static instance to a new ZenvirixCMS on an inactive object; the
            // finally block sets it back to null.
            FieldInfo instance = typeof(ZenvirixCMS).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            instance.SetValue(null, cms.AddComponent<ZenvirixCMS>());
            // Points PlayerPrefs at this run's file and reloads, so GameData reads and writes the
            // file the next start reads.
            Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", run.PrefsFile);
            Prefs(run, "Lives\t3");
            PlayerPrefs.Reload();
            try
            {
                GameData.GetLocalData();
                GameData.GetLivesData();
                Game.NIVO = 1;
                GameData.Coins = 640;
                // Level 1 with 2500 points and 3 stars: the next start shows its stars, opens
                // level 2 and reports the high score.
                GameData.LevelCompleted(1, 2500, 3); // the win menu records the level
                // Lives go from the seeded 3 to the 2 checked below.
                GameData.LostLife();
                GameData.SaveEndLevel();             // Continue saves
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", prefsPath);
                PlayerPrefs.Reload();
                instance.SetValue(null, null);
                UnityEngine.Object.Destroy(cms);
                GameData.Coins = coins;
            }
            string output = Check(run.Run(ToMap + "click level_001; wait 1"));
            Assert.Contains("[ui] level_001/3stars shown", output);
            Assert.Contains("[sprite] Content/level_002: level_open", output);
            Assert.Contains("[text] txtCoins: 640", output);
            Assert.Contains("[text] txtLives: 2", output);
            Assert.Contains("[text] txtLevelHighScore: High score: 2500", output);
        }
    }

    [Fact]
    public void ColdStartGoesThroughTheLoadingBarToTheMainMenu()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // Runs from scene igraR, which the trace shows as the first scene loaded.
            string output = Check(run.Run("wait 5; click btnPlay; wait 3", "igraR"));
            // Scene names in load order, taken from each "[scene] loaded" line.
            string[] scenes = Regex.Matches(output, @"\[scene\] loaded (\w+)").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(new[] { "igraR", "LoadingScene", "Splash", "izbor_nivoa" }, scenes);
            // The trace between the LoadingScene and Splash loads, where the bar must reach 100%.
            string loading = output.Split("[scene] loaded LoadingScene")[1].Split("[scene] loaded Splash")[0];
            Assert.Contains("[fill] progressBar 100%", loading);
            // No logo fade: the clouds part at once, as after a level.
            Assert.Contains("[anim] oblaci tAnimOut", output.Split("[scene] loaded Splash")[1].Split("> click btnPlay")[0]);
        }
    }
}
