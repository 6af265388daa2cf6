using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The level types and special cells. Each whole job is played from the map on a shipped level (2 PET,
// 3 TIME, 4 ROTATION, 5 ADDB, 6 TNT/DB/ST, 20 BOSS); the seed picks shot colours that fit the aim. The rule
// tests run the level scene in this process.
public class LevelTypeTests : InProcessLevel
{

    /// <summary>Plays level n from the map on a new game with levels 1..n open.</summary>
    static string FromMap(int n, string commands, int seed = 1)
    {
        using (PlayerRun run = new PlayerRun())
        {
            File.WriteAllText(run.PrefsFile, "TFS\tN\nLevelsData\t" + string.Join(";", Enumerable.Range(1, n).Select(i => i + ":0*0")) + "\n");
            string output = run.Run("wait 8; click btnPlay; wait 4; click level_" + n.ToString("000") + "; wait 2; click btnPlayLevel; wait 5; " + commands, seed: seed);
            Assert.DoesNotContain("[exception]", output);
            Assert.DoesNotContain("has no receiver", output);
            return output;
        }
    }

    [Fact]
    public void APetLevelIsWonByFreeingThePet()
    {
        string output = FromMap(2, "tap 0 2; wait 14"); // a colour-1 shot up the middle
        Assert.Contains("[text] txtImgObjective: 1", output);
        Assert.Contains("[sound] animal_free", output);
        Assert.Contains("[anim] ANIMFREE tFree", output);
        Assert.Contains("[text] txtImgObjective: 0", output);
        Assert.Contains("[ui] Menu_WIN shown", output);
    }

    [Fact]
    public void ABossLevelIsWonByABubbleOfTheBossColour()
    {
        string output = FromMap(20, "tap 0 2; wait 14", seed: 5); // the loaded shot has the boss's colour
        Assert.Contains("[sound] boss_begin", output);
        Assert.Matches(@"\[anim\] bbl\w+ Blink", output);
        Assert.Contains("[sound] Boss_destroy", output);
        Assert.Contains("[text] txtImgObjective: 0", output);
        Assert.Contains("[ui] Menu_WIN shown", output);
    }

    [Fact]
    public void ATimeLevelRunsOutOfTimeAndSellsMore()
    {
        string output = FromMap(3, "wait 3; click btnBack; wait 4; click btnQuit_No; wait 1; click btnShowLevelObjective; wait 4; "
            + "click btnLevelObjectiveClick; wait 1; click btnShopBoosters; wait 1; click btnShopCoins2; wait 4; click btnCloseShop; wait 57; "
            + "click btnBuyMoreTime_Yes; wait 23; click btnBuyMoreTime_No; wait 2");
        Assert.Contains("[text] txtTimeLeft: TIME: 0:59", output);
        foreach (string[] menu in new[] { new[] { "btnBack", "btnQuit_No" }, new[] { "btnShowLevelObjective", "btnLevelObjectiveClick" },
            new[] { "btnShopBoosters", "btnCloseShop" } })
        {
            int open = output.IndexOf("> wait", output.IndexOf("> click " + menu[0])); // the clock stands while it is open
            Assert.DoesNotContain("txtTimeLeft", output.Substring(open, output.IndexOf("> click " + menu[1]) - open));
        }
        Assert.Contains("[sound] Time_running_out", output);
        Assert.Contains("[text] txtTimeLeft: TIME: 0:00\n[ui] Menu_BuyMoreTime shown", output);
        Assert.Contains("[text] txtBMTCoins: 150", output);
        Assert.Contains("[text] txtBubblesLeft: 31", output);
        Assert.Contains("[text] txtTimeLeft: TIME: 0:20", output);
        Assert.Contains("[text] EndMessage: OUT OF TIME", output);
    }

    [Fact]
    public void ARotationLevelIsWonByFreeingTheLion()
    {
        string output = FromMap(4, "tap 0 2; wait 3; tap 0 2; wait 14", seed: 3); // the outer ring, then the inner
        Assert.Contains("[anim] LION_FREE tFree", output);
        Assert.Contains("[ui] Menu_WIN shown", output);
    }

    [Fact]
    public void AnAddbLevelIsWonByClearingTheGoalRow()
    {
        string output = FromMap(5, "tap 0 2; wait 14"); // a colour-0 shot up the middle
        Assert.Contains("[text] txtImgObjective: 6/6", output);
        Assert.Contains("[ui] Menu_WIN shown", output);
    }

    [Fact]
    public void AShotBesideTntClearsItsRowWithLightning()
    {
        string output = FromMap(6, "tap -0.4 2; wait 3"); // under the TNT of row 3
        Assert.Contains("[sound] tnt_hit", output);
        Assert.Contains("[anim] Lightning(Clone) bStart", output);
    }

    // ---- rules, in this process -------------------------------------------------------------------

    [Fact]
    public void APetIsFreedOnlyWhenAllItsCellsAreEmpty()
    {
        Play(2);
        Pets pets = Camera.main.GetComponent<Pets>();
        List<Bubble2> around = pets.Susedi.Select(s => s.Substring(1, 4)).Where(Game.raspored.ContainsKey).Select(k => Game.raspored[k]).ToList();
        Bubble2 last = around.First(b => b.Red == 0); // a top-row one: the others stay up without it
        foreach (Bubble2 b in around.Where(b => b != last)) b.UnistiOdmah();
        Assert.False(G().TestEndGame());
        Assert.Single(pets.petList);
        last.UnistiOdmah();
        Assert.True(G().TestEndGame());
        Assert.Empty(pets.petList);
        Assert.Contains("[sound] animal_free", log.ToString());
        Transform free = GameObject.Find("ANIMFREE").transform;
        float y = free.position.y;
        Engine.RunSeconds(0.7f); // its free animation's StartMove (the bonus shots are still rising)
        Assert.Equal(500, Score.levelScore);
        Assert.True(free.position.y < y);
        Done();
    }

    [Fact]
    public void ABossDiesOnlyToItsOwnColour()
    {
        Play(20);
        Boss boss = Camera.main.GetComponent<Boss>();
        int colour = Boss.bossColors.Single();
        // The three empty cells under the boss.
        Transform[] gap = boss.Susedi.Select(s => GameObject.Find(s.Substring(0, 5)).transform)
            .Where(t => t.childCount == 0 && t.position.y < 5f).OrderBy(t => t.position.x).ToArray();
        Assert.Equal(3, gap.Length);
        Shoot((colour + 1) % 5, gap[0].position);
        Assert.Single(boss.bossList);
        Assert.DoesNotContain("Boss_destroy", log.ToString());
        Engine.RunSeconds(1.5f); // the next shot is loaded
        Shoot(colour, gap[2].position);
        Assert.Empty(boss.bossList);
        Assert.Contains("[sound] Boss_destroy", log.ToString());
        Assert.True(Game.bWinGame);
        Done();
    }

    [Fact]
    public void ABossColourStaysWhileAnotherBossOfItLives()
    {
        new Nivoi(); // the level table, loaded
        LevelParser.LevelStruct level20 = LevelParser.AllLevelsList[20], twoBosses = level20;
        twoBosses.Matrix = "0;B7C;B7;1;1;0;0;B7C;B7;0;0;*B7;B7;B7;1;1;0;B7;B7;B7;0;*0;B7;B7;1;1;0;0;B7;B7;0;0;*E;E;E;1;1;0;E;E;E;0;*";
        LevelParser.AllLevelsList[20] = twoBosses;
        try { Play(20); } finally { LevelParser.AllLevelsList[20] = level20; }
        Boss boss = Camera.main.GetComponent<Boss>();
        int colour = Boss.bossColors[0];
        foreach (BossData b in boss.bossList.Values) b.color = colour; // both drew one colour
        Boss.bossColors.RemoveAll(c => c != colour);
        Transform gap = boss.Susedi.Where(s => s.EndsWith("_01")).Select(s => GameObject.Find(s.Substring(0, 5)).transform)
            .First(t => t.childCount == 0 && t.position.y < 5f); // under the first boss
        Shoot(colour, gap.position);
        Assert.Single(boss.bossList);
        Assert.Equal(new[] { colour }, Boss.bossColors);
        Done();
    }

    [Fact]
    public void TheTimeOutWaitsForAShotInFlight()
    {
        Play(3);
        GameData.Coins = 40;
        GameTimer timer = Camera.main.GetComponent<GameTimer>();
        G().BC_ShootBubble(); // straight up
        timer.TimeLeft = 0.05f;
        Engine.RunSeconds(0.3f);
        Assert.Equal(0f, timer.TimeLeft);
        Assert.NotNull(GameObject.Find("BULLET"));
        Assert.Null(GameObject.Find("Menu_LOST_GAME"));
        Engine.RunSeconds(2f); // it lands
        Assert.NotNull(GameObject.Find("Menu_LOST_GAME"));
        Assert.Contains("[text] EndMessage: LEVEL FAILED!", log.ToString());
        Done();
    }

    [Fact]
    public void AnAddbRowPushMovesEveryRowDownOne()
    {
        Play(5);
        // Shots of two colours not on the board stick under the middle; the sixth brings a new row.
        int[] other = Enumerable.Range(0, 5).Where(c => !Game.raspored.Values.Any(b => b.PrefNo == c)).ToArray();
        Dictionary<Bubble2, Vector2> before = null;
        for (int shot = 0; shot < 6; shot++)
        {
            if (shot == 5) before = Game.raspored.Values.ToDictionary(b => b, b => new Vector2(b.Red, b.transform.position.y));
            GameObject.Find("BULLET").GetComponent<Bubble2>().PrefNo = other[shot % 2];
            G().BC_ShootBubble();
            Engine.RunSeconds(2.5f);
        }
        foreach (KeyValuePair<Bubble2, Vector2> b in before)
        {
            Assert.Equal(b.Value.x + 1, b.Key.Red);
            Assert.Equal(b.Value.y - Game.RY * Game.R, b.Key.transform.position.y, 2);
        }
        Assert.Equal(10, Game.raspored.Values.Count(b => !before.ContainsKey(b) && b.Red == 0)); // the new top row
        Done();
    }

    [Fact]
    public void AnAddbBubblePoppedSoonAfterItPassesTheBottomLineLosesNothing()
    {
        Play(5);
        foreach (Bubble2 b in Game.raspored.Values) b.PrefNo = b.Red == 2 ? 1 : 0;
        Bubble2 low = Game.raspored.Values.First(b => b.Red == 2);
        while (low.transform.position.y > Game.YLimitBottom) { G().MoveDownOnePlace(); Engine.Frame(); } // row pushes
        Engine.RunSeconds(0.1f);
        GameObject.Find("BULLET").GetComponent<Bubble2>().PrefNo = 1;
        G().BC_ShootBubble(); // straight up, under row 2: the row pops
        Engine.RunSeconds(1.5f);
        Assert.DoesNotContain(Game.raspored.Values, b => b.Red == 2);
        Assert.False(Game.bEndGame);
        Done();
    }

    // ---- the level in this process ----------------------------------------------------------------

    /// <summary>Loads level n and waits until a shot is loaded (and ADDB has its next row ready).</summary>
    void Play(int n) { Play(n, 3f); }

    static Game G() { return Camera.main.GetComponent<Game>(); }
}
