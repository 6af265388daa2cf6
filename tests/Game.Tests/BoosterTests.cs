/*
 * Tests the five boosters and the booster shop two ways: Player runs the game player on a command
 * script and starting PlayerPrefs and returns its printed log and saved prefs, while the
 * in-process tests load level 1 through InProcessLevel and call Helpers and ShopAndTrade directly,
 * reading the static counters, GameData.Coins and PlayerPrefs. Each in-process test starts with
 * Play, which gives one of each booster, and ends with Done. As the theory data shows, shop items
 * 1 to 5 are the boosters stored under HLH, HLLA, HLCL, HLJC and HLFBL.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The five boosters and the booster shop. One whole job per booster through the player (level 1,
// the joker on boss level 20), then the rules in this process on level 1 (as LevelTests does).
public class BoosterTests : InProcessLevel
{
    /// <summary>
    /// Waits through the intro, opens the map, picks level 1, starts it and waits 5 s, past the
    /// boosters' three locked seconds; the trailing "; " lets each test append its own commands.
    /// </summary>
    const string Level1 = "wait 8; click btnPlay; wait 4; click level_001; wait 2; click btnPlayLevel; wait 5; ";

    [Fact]
    public void AFireballBurnsStraightThroughToTheTopRow()
    {
        // The fireball's count drops to 0 on screen and in the saved prefs.
        string output = Player(Level1 + "click btnFireball; wait 0.5; click btnFireball_Yes; wait 0.5; tap 0 2; wait 3", out string prefs);
        Assert.Contains("[ui] MENU_Fireball shown", output);
        Assert.Contains("[text] btnFireballText: 0", output);
        Assert.Contains("[sound] fire_booster", output);
        Assert.Contains("[text] txtImgObjective: 1/6", output); // row 0 burnt: no bubble sticks on the way
        Assert.Contains("HLFBL\t0\n", prefs);
    }

    [Fact]
    public void AJokerBesideTheBossKillsItAndServesOncePerLevel()
    {
        // The starting prefs mark levels 1 to 19 as played and list level 20, so level 20 can be
        // picked; for example the Range gives "1:2500*3;2:2500*3;…;19:2500*3;20:0*0".
        string output = Player("wait 8; click btnPlay; wait 4; click level_020; wait 2; click btnPlayLevel; wait 6; "
            + "click btnJokerColor; wait 0.5; click btnJokerColor_Yes; wait 0.5; tap 0 2; wait 4; click btnJokerColor", out string prefs,
            "LevelsData\t" + string.Join(";", Enumerable.Range(1, 19).Select(i => i + ":2500*3")) + ";20:0*0\n");
        Assert.Contains("[text] btnJokerColorText: 0", output);
        Assert.Contains("[text] txtImgObjective: 0", output); // no boss left
        Assert.Contains("[sound] Win_level", output);
        // The last click on the used joker is refused by the button's reachability check, which
        // reports a disabled or non-interactable Selectable as "not interactable".
        Assert.Contains("[player] btnJokerColor not reachable: not interactable", output);
        Assert.Contains("HLJC\t0\n", prefs);
    }

    [Fact]
    public void TheLaserAimIsSpentOnTheNextShot()
    {
        // Tapping down and left aims the shot at the left wall, so the bubble bounces; one aim is
        // spent, leaving 1.
        string output = Player(Level1 + "click btnAim; wait 0.5; click btnAim_Yes; wait 0.5; tap -4 -4; wait 3", out string prefs);
        Assert.Contains("[ui] MENU_LaserAIM shown", output);
        Assert.Contains("[text] btnAimText: 1", output);
        Assert.Contains("[sound] bubble_bounce", output);
        Assert.Contains("HLLA\t1\n", prefs);
    }

    [Fact]
    public void OneColourLessIsUndoneByNoAndKeptByYes()
    {
        string output = Player(Level1 + "click btnOneColorLess; wait 0.5; click btnOneColorLess_No; wait 1; "
            + "click btnOneColorLess; wait 0.5; click btnOneColorLess_Yes; wait 1", out string prefs);
        // Splitting on a line gives one piece more than its number of appearances: two openings
        // give three pieces.
        Assert.Equal(2, output.Split("[ui] MENU_OneColorLess shown").Length - 1);
        // No gives the booster back, so the count reads 0 only once, after Yes.
        Assert.Single(output.Split('\n'), l => l.StartsWith("[text] btnOneColorLessText: 0"));
        Assert.Contains("HLCL\t0\n", prefs);
    }

    [Fact]
    public void TheHammerTakesTheTappedBubbleWithoutAShot()
    {
        // The hammer is used on the bubble at 0, 4.94, then opened again and cancelled.
        string output = Player(Level1 + "click btnHammer; wait 0.5; tap 0 4.94; wait 3; click btnHammer; wait 0.5; click btnHammerCancel; wait 1", out string prefs);
        Assert.Contains("[sound] hammer_use", output);
        Assert.Contains("[text] btnHammerText: 1", output);
        Assert.DoesNotContain("[sound] bubble_shot", output);
        // Neither a shot sound nor the bubble counter dropping to 29 may appear.
        Assert.DoesNotContain("[text] txtBubblesLeft: 29", output);
        Assert.Equal(2, output.Split("[ui] MENU_Hammer hidden").Length - 1);
        Assert.Contains("HLH\t1\n", prefs); // the cancel cost nothing
    }

    [Fact]
    public void AnEmptyBoosterOpensTheShopAndWhatIsBoughtIsKept()
    {
        // Starts with no fireballs and 250 coins, and the restart replays Level1 on the saved
        // prefs.
        string output = Player(Level1 + "click btnFireball; wait 0.5; click btnBuyFireball; wait 2; click btnBuyHammer; wait 1; "
            + "click btnShopCoins2; wait 1; click btnCloseShop; wait 1", out string prefs, "HLFBL\t0\nCoins\t250\n", restart: true);
        Assert.Contains("[ui] MENU_BOOSTERS shown", output);
        Assert.Contains("[text] txtPriceFireball: 200", output);
        Assert.Contains("[text] txtHLFireball: 1", output);
        Assert.Contains("[text] btnFireballText: 1", output);
        // 250 less the fireball's 200 leaves 50, shown counting down through a value in the
        // hundreds; 50 is below the hammer's 150, hence the not-enough-coins sound.
        Assert.Contains("[text] txtBoostersCoins: 250\n", output); // counts down to the new balance
        Assert.Matches(@"\[text\] txtBoostersCoins: 1\d\d\n", output);
        Assert.Contains("[text] txtBoostersCoins: 50\n", output);
        Assert.Contains("[sound] shop_not_enough_coins", output);
        Assert.Contains("[text] txtShopCoins: COINS:50", output);
        // Only the part after the close click is searched, so the shop is hidden by that click.
        Assert.Contains("[ui] MENU_SHOP hidden", output.Substring(output.IndexOf("btnCloseShop")));
        // After the restart the map and the level show what was saved.
        string again = output.Substring(output.LastIndexOf("[scene] loaded Intro"));
        Assert.Contains("[text] txtCoins: 50", again);
        Assert.Contains("[text] btnFireballText: 1", again);
        Assert.Contains("HLFBL\t1\n", prefs);
        Assert.Contains("HLH\t2\n", prefs);
    }

    // ---- the rules, in this process ----------------------------------------------------------------

    [Fact]
    public void BoostersAreRefusedInTheLevelsFirstThreeSeconds()
    {
        // After 2 s in the level the fireball is refused; 1.2 s more makes 3.2 s and it opens.
        Play(2f);
        H().btnFireball();
        Assert.Null(GameObject.Find("MENU_Fireball"));
        Engine.RunSeconds(1.2f);
        H().btnFireball();
        Assert.NotNull(GameObject.Find("MENU_Fireball"));
        Done();
    }

    [Fact]
    public void ArmingAJokerRefundsAnArmedFireball()
    {
        Play();
        H().btnFireball_Yes();
        Engine.Frame();
        Assert.Equal(0, Helpers.HelpLeftFBL);
        H().btnJokerColor_Yes();
        Engine.Frame();
        // Arming the joker puts the armed fireball back in its count and in PlayerPrefs, and turns
        // the bullet into a joker.
        Assert.Equal(1, Helpers.HelpLeftFBL);
        Assert.Equal(0, Helpers.HelpLeftJC);
        Assert.Equal(1, PlayerPrefs.GetInt("HLFBL"));
        Assert.NotNull(GameObject.Find("BULLET").GetComponent<BJokerColor>());
        Done();
    }

    [Fact]
    public void AJokerTakesTheColourWhereItLands()
    {
        Play();
        // Every bubble is given colour 3, so wherever the joker lands it matches and more than two
        // bubbles go.
        foreach (Bubble2 b in Game.raspored.Values) b.PrefNo = 3;
        int before = Game.raspored.Count;
        H().btnJokerColor_Yes();
        Engine.Frame();
        Camera.main.GetComponent<Game>().BC_ShootBubble(); // straight up
        Engine.RunSeconds(2f);
        Assert.Contains("[sound] bubble_match", log.ToString());
        Assert.True(Game.raspored.Count < before - 2);
        Done();
    }

    [Fact]
    public void AJokerPastTheTopOfAFullFirstRowIsDiscarded()
    {
        Play();
        H().btnJokerColor_Yes();
        Engine.Frame();
        Camera.main.GetComponent<Game>().BC_ShootBubble(); // straight up
        // The bullet is moved one unit above YLimitTop before it can land.
        GameObject.Find("BULLET").transform.position = new Vector3(0f, Game.YLimitTop + 1f, 0f); // above level 1's full top row
        int before = Game.raspored.Count;
        Engine.RunSeconds(2f);
        Assert.NotNull(GameObject.Find("BULLET")); // the next shot
        Assert.Equal(before, Game.raspored.Count); // it lands nowhere
        Done();
    }

    [Fact]
    public void TheLaserGuideIsRedAndFollowsTheBounce()
    {
        Play();
        H().btnAim_Yes();
        // The touch is held at the screen point of the world position -4, -4.
        Vector3 wall = Camera.main.WorldToScreenPoint(new Vector3(-4f, -4f, 0f)); // left, towards the wall
        Input.SetTouch(true, wall);
        Engine.RunSeconds(0.5f);
        // The guide dots are the enabled sprite renderers among the AIM object's children.
        SpriteRenderer[] dots = GameObject.Find("AIM").transform.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>()).Where(s => s.enabled).ToArray();
        Assert.All(dots, d => Assert.Equal(Color.red, d.color));
        // Every dot stays between x -4.61 and 4.61, so the line turns back at the wall instead of
        // passing it.
        Assert.All(dots, d => Assert.InRange(d.transform.position.x, -4.61f, 4.61f));
        Assert.Contains(dots, d => d.transform.position.y > 2f); // past the bounce, up to the grid
        Camera.main.GetComponent<Game>().BC_ShootBubble(); // the shot (it turns the cannon off: the release is not read)
        Input.SetTouch(false, wall);
        Engine.RunSeconds(0.1f);
        Assert.False(Game.bLaserAimHelper); // spent on this shot
        Done();
    }

    [Theory]
    [InlineData(1, 150, "HLH")]
    [InlineData(2, 100, "HLLA")]
    [InlineData(3, 300, "HLCL")]
    [InlineData(4, 250, "HLJC")]
    [InlineData(5, 200, "HLFBL")]
    public void ABoosterCostsItsPriceAndTooFewCoinsChargeNothing(int item, int price, string key)
    {
        // Play gives one of each booster, so the count starts at 1; for item 1, 149 coins are
        // refused and 150 buy it, leaving 0 coins and a count of 2.
        Play();
        Camera.main.GetComponent<Interfejs>().ShowShopBoosters();
        GameData.Coins = price - 1;
        ShopAndTrade.Instance.ButtonBuyBoosterClicked(item);
        Engine.RunSeconds(1f);
        Assert.Equal(price - 1, GameData.Coins);
        Assert.Equal(1, PlayerPrefs.GetInt(key));
        Assert.Contains("[sound] shop_not_enough_coins", log.ToString());
        GameData.Coins = price;
        ShopAndTrade.Instance.ButtonBuyBoosterClicked(item);
        Engine.RunSeconds(1f);
        Assert.Equal(0, GameData.Coins);
        Assert.Equal(2, PlayerPrefs.GetInt(key));
        // The balance is also saved, as the string "0".
        Assert.Equal("0", PlayerPrefs.GetString("Coins"));
        Assert.Contains("[text] txtBoostersCoins: 0\n", log.ToString());
        Done();
    }

    [Fact]
    public void BoosterCountsStopAt99()
    {
        Play();
        // The saved count and the static count are both set to 99 in one statement.
        PlayerPrefs.SetInt("HLFBL", Helpers.HelpLeftFBL = 99);
        GameData.Coins = 1000;
        ShopAndTrade.Instance.ButtonBuyBoosterClicked(5);
        Helpers.AddBoosterDailyRewards(4);
        Engine.RunSeconds(1f);
        // Neither the purchase nor the daily reward raises the count past 99, and the refused
        // purchase charges nothing.
        Assert.Equal(99, Helpers.HelpLeftFBL);
        Assert.Equal(1000, GameData.Coins);
        Done();
    }

    // ---- the player, and the level in this process ----------------------------------------------

    /// <summary>Runs the player from scene 0 with the given starting PlayerPrefs; restart: runs it once more on
    /// what the first run saved, from the start to level 1.</summary>
    static string Player(string commands, out string prefs, string startPrefs = "", bool restart = false)
    {
        using (PlayerRun run = new PlayerRun())
        {
            File.WriteAllText(run.PrefsFile, startPrefs);
            string output = run.Run(commands);
            // The second run goes on the same run and prefs, from the start to level 1, and its
            // log is appended.
            if (restart) output += run.Run(Level1);
            Assert.DoesNotContain("[exception]", output);
            // A missing handler for a clicked button would show as "has no receiver".
            Assert.DoesNotContain("has no receiver", output);
            prefs = run.Prefs;
            return output;
        }
    }

    /// <summary>Loads level 1 with one of each booster and runs it for the given time (3.5 s: the boosters
    /// take clicks).</summary>
    void Play(float seconds = 3.5f)
    {
        Boot();
        // Boot runs first, then each booster is set to 1 before level 1 is loaded.
        foreach (string k in new[] { "HLJC", "HLFBL", "HLCL", "HLLA", "HLH" }) PlayerPrefs.SetInt(k, 1);
        Play(1, seconds);
    }

    /// <summary>
    /// The Helpers component sits on the main camera.
    /// </summary>
    static Helpers H() { return Camera.main.GetComponent<Helpers>(); }
}
