using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A NORMAL level played from the map. The rule tests run the level scene in this process on
// level 1's grid (rows 0-2, 11/10/11 bubbles), recoloured by hand, and snap a shot into the slot
// below row 2's columns 5 and 6 the way a shot that reaches the grid is snapped (Bubble2.Sudar).
public class LevelTests : InProcessLevel
{

    [Fact]
    public void ALevelFromTheMapIsPlayedAndWon()
    {
        using (PlayerRun run = new PlayerRun())
        {
            string output = run.Run("wait 8; click btnPlay; wait 4; click level_001; wait 2; click btnPlayLevel; wait 5; "
                + "tap -3 2; wait 2.5; tap -2 2; wait 2.5; tap -1 2; wait 2.5; tap 0 2; wait 2.5; tap 1 2; wait 2.5; tap 2 2; wait 14; "
                + "click btnContinue; wait 6; click btnMenuLevel_Play; wait 1");
            Assert.DoesNotContain("[exception]", output);
            Assert.DoesNotContain("has no receiver", output);
            Assert.Contains("[scene] loaded igraR", output);
            Assert.Contains("[text] txtBubblesLeft: 30", output);
            Assert.Contains("[sound] bubble_shot", output);
            Assert.Contains("[spine] MainChar shoot", output);
            Assert.Contains("[sound] bubble_match", output);
            Assert.Matches(@"\[text\] GameScore: [1-9]\d", output);
            Assert.Contains("[ui] Menu_WIN shown", output);
            Assert.Contains("[text] txtLevel: LEVEL 2\nGoal:\nRescue the pets!", output);
            Assert.Contains("[anim] Menu_LEVEL tUp", output);
            Assert.Matches(@"LevelsData\t1:[1-9]\d*\*[1-3];2:0\*0\n", run.Prefs);
        }
    }

    [Theory]
    [InlineData(false)] // one of its colour beside it: the two stay
    [InlineData(true)]  // two of its colour beside it: the three pop
    public void ThreeOfAColourPopAndTwoStay(bool three)
    {
        Play();
        Recolour(0);
        At(2, 5).PrefNo = 1;
        if (three) At(2, 6).PrefNo = 1;
        int before = Game.raspored.Count;
        Shoot(1);
        Assert.Equal(three ? before - 2 : before + 1, Game.raspored.Count);
        Assert.Contains(three ? "[sound] bubble_match" : "[sound] bubble_wrong_match", log.ToString());
        Assert.Equal(three ? 30 : 0, Score.levelScore); // 10 a bubble
        Engine.Frame();
        Assert.Equal(!three, Camera.main.GetComponent<Game>().bubbleDoesntPop.GetComponent<ParticleSystem>().isPlaying); // the miss shows
        Done();
    }

    [Fact]
    public void BubblesCutOffFromTheTopFallIntoTheCauldrons()
    {
        Play();
        Recolour(0);
        for (int c = 0; c < 10; c++) At(1, c).PrefNo = 1; // row 1 holds row 2 up
        At(2, 5).PrefNo = 1;
        Shoot(1);
        Assert.Equal(10, GameObject.FindGameObjectsWithTag("freeB").Length); // the rest of row 2
        Assert.Equal(11, Game.raspored.Count);                               // row 0 stays
        int popped = Score.levelScore;
        Engine.RunSeconds(4f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("freeB"));
        Assert.True(Score.levelScore > popped);
        Assert.Contains("[sound] bounce_boiler", log.ToString());
        Done();
    }

    [Fact]
    public void AShotIntoAGapOfTheTopRowFillsIt()
    {
        Play();
        Recolour(0);
        Transform slot = At(0, 5).transform.parent;
        At(0, 5).UnistiOdmah();
        Engine.Frame();
        Shoot(1, slot.position);
        Assert.Equal(slot, Game.raspored[slot.name.Substring(1)].transform.parent);
        Done();
    }

    [Fact]
    public void ClearingTheTopRowWins()
    {
        Play();
        Recolour(0);
        for (int c = 0; c < 11; c++) At(0, c).PrefNo = 1;
        At(1, 4).PrefNo = 1;
        At(2, 5).PrefNo = 1;
        Shoot(1);
        Assert.True(Game.bWinGame);
        Assert.Contains("[sound] Win_level", log.ToString());
        Engine.RunSeconds(12f); // the 30 bubbles left fly out as a bonus
        Assert.True(GameObject.Find("Menu_WIN") != null);
        Assert.Contains("[text] txtBubblesLeft: 0", log.ToString());
        Done();
    }

    [Theory]
    [InlineData(50, "Menu_BuyMoreBubbles")]
    [InlineData(49, "Menu_LOST_GAME")]
    public void OutOfBubblesOffersFiveMoreFor50Coins(int coins, string menu)
    {
        Play();
        Recolour(0);
        GameData.Coins = coins;
        Game.BubblesLeft = 0; // the loaded shot is the last
        Shoot(1);
        Engine.RunSeconds(2f);
        Assert.True(GameObject.Find(menu) != null);
        if (coins == 50)
        {
            Camera.main.GetComponent<Interfejs>().btnBuyMoreBubbles_Yes();
            Engine.RunSeconds(2f);
            Assert.Null(GameObject.Find(menu));
            Assert.Equal(0, GameData.Coins);
            Assert.Equal(4, Game.BubblesLeft); // and one loaded
            Assert.NotNull(GameObject.Find("BULLET"));
        }
        Done();
    }

    [Theory]
    [InlineData(500, 1, 9, 29)]
    [InlineData(1500, 2, 30, 49)]
    [InlineData(1900, 3, 50, 69)]
    public void TheWinPaysCoinsByStarsAndOpensTheNextLevel(int score, int stars, int least, int most)
    {
        Play();
        GameData.LevelsData = "1:0*0";
        GameData.PopulateLevelsData();
        GameData.Coins = 100;
        Score.levelScore = score;
        Engine.Frame(); // the progress bar counts the stars
        Assert.Equal(stars, Score.levelStars);
        Interfejs ui = Camera.main.GetComponent<Interfejs>();
        ui.ShowWinMenu();
        Assert.InRange(GameData.Coins, 100 + least, 100 + most);
        ui.btnContinue();
        Assert.Equal("1:" + score + "*" + stars + ";2:0*0", PlayerPrefs.GetString("LevelsData"));
        Assert.Equal(GameData.Coins.ToString(), PlayerPrefs.GetString("Coins"));
        Done();
    }

    [Fact]
    public void ThreeStarsAtOnceShowTheirEffectsInTurn()
    {
        Play();
        Score.levelScore = 1900;
        Engine.RunSeconds(6f); // one star's effect, then two stars', then three stars'
        Assert.NotNull(GameObject.Find("psGetStar3")); // on while it plays
        Done();
    }

    [Fact]
    public void WinningTheLastLevelOpensNoLevel141()
    {
        Play();
        GameData.LevelsData = string.Join(";", Enumerable.Range(1, 140).Select(i => i + ":0*0"));
        GameData.PopulateLevelsData();
        Game.NIVO = 140;
        Score.levelScore = 1900;
        Engine.Frame();
        Interfejs ui = Camera.main.GetComponent<Interfejs>();
        ui.ShowWinMenu();
        ui.btnContinue();
        Assert.Equal(140, GameData.LastLevel); // the map opens levels 1..LastLevel
        Assert.EndsWith(";139:0*0;140:1900*3", PlayerPrefs.GetString("LevelsData"));
        Done();
    }

    [Fact]
    public void OnlyAnExitThatSavesSavesTheLevel()
    {
        Play();
        Interfejs.loadNext = "igraR";
        GameObject clouds = GameObject.Find("oblaci");
        clouds.SendMessage("AnimCloudsInSave"); // a retry saves on its way out
        Engine.RunSeconds(3f);
        PlayerPrefs.SetString("Coins", "unsaved");
        clouds.SendMessage("AnimCloudsIn");     // the goal dialog's quit does not
        Engine.RunSeconds(3f);
        Assert.Equal("unsaved", PlayerPrefs.GetString("Coins"));
        Done();
    }

    static Bubble2 At(int row, int col) { return Game.raspored.Values.First(b => b.Red == row && b.Kolona == col); }

    static void Recolour(int colour) { foreach (Bubble2 b in Game.raspored.Values) b.PrefNo = colour; }

    /// <summary>Fires the loaded shot in a colour and snaps it into the slot below row 2's columns 5 and 6.</summary>
    static void Shoot(int colour) { Shoot(colour, At(2, 5).transform.position + new Vector3(Game.R, -Game.RY * Game.R, 0f)); }
}
