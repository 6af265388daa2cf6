/*
 * Keeps the player's progress in static fields and moves it to and from PlayerPrefs as strings:
 * coins, score, last play date, boosters, per-level records and the lives timer. On Start the
 * component seeds defaults for a new player, loads everything into the statics at the end of the
 * first frame, survives scene loads and may probe the network. Level records exist twice, as the
 * LevelsData text and as listLevels; PopulateLevelsData and UpdateLevelsDataString convert between
 * them, so the text must be rebuilt before saving. Lives regenerate one per LifeAddSec seconds
 * counted from LostLifeTime, and a far-future date there means no regeneration is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

#region GameData Class
///<summary>
/// Name: GameData
/// Duty: Save Game Data
/// Use: Keep game neutral data
///</summary>

#endregion
[System.Serializable]
public class GameData : MonoBehaviour
{
    public static int UnlockAll = 0;
    public static int RemoveAds = 0;
    public static int SpecialOffer = 0;
    /// <summary>
    /// Default 200 matches the value seeded for a new player; GetLocalData replaces it only if the
    /// stored string parses.
    /// </summary>
    public static int Coins = 200;
    /// <summary>
    /// Set to the number of level records by PopulateLevelsData, so with records 1..n it is the
    /// highest unlocked level; 0 means no records were loaded and makes SaveLocalData return
    /// without writing.
    /// </summary>
    public static int LastLevel = 1;
    public static string Boosters = string.Empty;
    public static string LevelsData = string.Empty;
    public static int CoinsToAddStart = 0;
    /// <summary>
    /// Holds the default DateTime until GetLocalData parses the stored value.
    /// </summary>
    public static System.DateTime LastGameDate;
    /// <summary>
    /// A missing key reads as 1, so music and sound start enabled; any stored value other than 1
    /// reads as off.
    /// </summary>
    static public bool bMusic
    {
        get { return PlayerPrefs.GetInt("musicOn", 1) == 1 ? true : false; }
        set { PlayerPrefs.SetInt("musicOn", value ? 1 : 0); }
    }
    static public bool bSound
    {
        get { return PlayerPrefs.GetInt("soundOn", 1) == 1 ? true : false; }
        set { PlayerPrefs.SetInt("soundOn", value ? 1 : 0); }
    }
    #region Awake & Start

    /// <summary>
    /// Seeding runs in the first frame; loading waits for the end of that frame, and only after it
    /// does the object persist across scenes and the connection check start.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        TestFirstStart();

        //Waits until frame ends
        yield return new WaitForEndOfFrame();

        GetLocalData();
        ///Stop DONT DESTROY THIS OBJECT
        DontDestroyOnLoad(this.gameObject);
        // The connection check runs only while either the FBLike or the VP key is still missing.
        if (!PlayerPrefs.HasKey("FBLike") || !PlayerPrefs.HasKey("VP"))
            StartCoroutine("CCheckInternetConnection");
    }

    public static bool bInternetOn = false;
    
    public System.Collections.IEnumerator CCheckInternetConnection()
    {
        Debug.Log("CheckInternetConnection");
        float timerExpired = 0;
        WWW www = new WWW("https://www.google.com");
        while (timerExpired < 5 && !www.isDone)
        {            
            timerExpired += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (string.IsNullOrEmpty(www.error))
            bInternetOn = true;
        else
            bInternetOn = false;
    }
    /// <summary>
    /// FirstStart()
    /// if game is started for the first time
    /// this function sets PlayerPrefs to save some needed data
    /// 
    /// TFS        - is this first start, new player 
    /// 
    /// </summary>

    private void TestFirstStart()
    {
             //IF PLAYER IS HERE THE FIRST TIME
        if (!PlayerPrefs.HasKey("TFS"))
        {
            // The body runs only while TFS is absent, so after this write later starts skip all
            // seeding. Each value below is written only if its key is missing, except
            // LastGameDate, which is always set here.
            PlayerPrefs.SetString("TFS", "N");
              if (!PlayerPrefs.HasKey("Level"))
              {
                  PlayerPrefs.SetString("Level", "1");
              }
             //Add score to player
             if (!PlayerPrefs.HasKey("Score"))
             {
                 PlayerPrefs.SetString("Score", "0");
             }
             //Add coins to player
             if (!PlayerPrefs.HasKey("Coins"))
             {
                 PlayerPrefs.SetString("Coins","200");
             }
             //Add First date of game play
             PlayerPrefs.SetString("LastGameDate", DateTime.Now.ToString("s"));

             if (!PlayerPrefs.HasKey("LevelsData"))
             {
                 // Seed record for level 1 with score 0 and 0 stars, in the level:score*stars
                 // format that PopulateLevelsData parses.
                 PlayerPrefs.SetString("LevelsData", "1:0*0");
             }

             Boosters = Helpers.GetBoosters();
             //Add First Boosters
             if (!PlayerPrefs.HasKey("Boosters"))
             {
                 PlayerPrefs.SetString("Boosters", Boosters);
             }
             Helpers.SetBoostersFromString();

            // Writes the seeded keys to disk right away.
            PlayerPrefs.Save();
        }
        
    }

    #endregion
    /// <summary>
    /// Copies stored strings into the statics; a value that is missing or fails to parse leaves the
    /// current static unchanged. It ends by rebuilding listLevels and LastLevel from LevelsData.
    /// </summary>
    public static void GetLocalData()
    {
        int scoreRetrievedValue = 0;
        int coinsRetrievedValue = 0;
        System.DateTime lastGameDateRetrievedValue = System.DateTime.Now;

        //Get level
        string levelRetrievedString = PlayerPrefs.GetString("Level", string.Empty);
        //Score
        string scoreRetrievedString = PlayerPrefs.GetString("Score", string.Empty);
        if (int.TryParse(scoreRetrievedString, out scoreRetrievedValue))
            Score.gameScore = scoreRetrievedValue;
        //Coins
        string coinsRetrievedString = PlayerPrefs.GetString("Coins", string.Empty);
        if (int.TryParse(coinsRetrievedString,out coinsRetrievedValue))
            Coins = coinsRetrievedValue;
        //LastGameDate
        string lastGameDateRetrievedString = PlayerPrefs.GetString("LastGameDate", string.Empty);
        if (System.DateTime.TryParse(lastGameDateRetrievedString, out lastGameDateRetrievedValue))
            LastGameDate = lastGameDateRetrievedValue;
        //LevelsData
        LevelsData = PlayerPrefs.GetString("LevelsData", string.Empty);
        //Boosters
        Boosters = Helpers.GetBoosters();
        //Populate Levels Data
        PopulateLevelsData();
       
    }
    /// <summary>
    /// Writes every progress value and flushes. Only the LevelsData string is stored, so it must be
    /// rebuilt from listLevels first, as SaveEndLevel does.
    /// </summary>
    public static void SaveLocalData()
    {
        // LastLevel is 0 only when no level records were loaded, so nothing is written in that
        // state.
        if (LastLevel == 0)
            return;
        PlayerPrefs.SetString("Level", LastLevel.ToString());
        PlayerPrefs.SetString("Score", Score.gameScore.ToString());
        PlayerPrefs.SetString("Coins",Coins.ToString());
        PlayerPrefs.SetString("LastGameDate", LastGameDate.ToString("s"));
        PlayerPrefs.SetString("LevelsData", LevelsData);
        PlayerPrefs.SetString("Boosters", Helpers.GetBoosters());
        PlayerPrefs.Save();
    }
    public static void SaveLocalDataBoosters()
    {
        PlayerPrefs.SetString("Boosters", Helpers.GetBoosters());
        PlayerPrefs.Save();
    }
    public static void SaveLocalDataCoins()
    {
        PlayerPrefs.SetString("Coins", Coins.ToString());
        PlayerPrefs.SetString("LastGameDate", LastGameDate.ToString("s"));
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Level number mapped to its best score and stars; filled by PopulateLevelsData, changed by
    /// LevelCompleted and turned back into text by UpdateLevelsDataString.
    /// </summary>
    public static Dictionary<int, LevelData> listLevels = new Dictionary<int, LevelData>();

    /// <summary>
    /// Parses records separated by ';', each as level:score*stars. Example: "1:1500*3;2:0*0" gives
    /// two entries and LastLevel 2. Empty entries are dropped; a record lacking ':' or '*' makes
    /// the indexing or int.Parse throw, and a repeated level number makes Add throw.
    /// </summary>
    public static void PopulateLevelsData()
    {
        string[] _mLevels = LevelsData.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        string[] mLevelString = null;
        string[] mAchivementString = null;

        listLevels.Clear();
        LastLevel = _mLevels.Length;
        for (int i = 0; i < _mLevels.Length; ++i)
        {
            mLevelString = _mLevels[i].Split(new char[]{':'});
            mAchivementString = mLevelString[1].Split(new char[]{'*'});

            int level = int.Parse(mLevelString[0]);
            int score = int.Parse(mAchivementString[0]);
            int stars = int.Parse(mAchivementString[1]);

            listLevels.Add(level, new LevelData() { stars = stars, highScore = score });
        }
    }
    /// <summary>
    /// Rebuilds LevelsData from keys 1 to Count in order, so the keys must run from 1 without gaps.
    /// Example: {1:(1500,3), 2:(0,0)} gives "1:1500*3;2:0*0". With no entries the loop never runs
    /// and LevelsData keeps its old text.
    /// </summary>
    public static void UpdateLevelsDataString()
    {
        for (int i = 1; i <= listLevels.Count; ++i)
        {
            // The first record clears the old text; each later one is joined with ';'.
            if (i == 1)
                LevelsData = string.Empty;
            else
                LevelsData += ";";
            LevelsData += i.ToString()+":"+listLevels[i].highScore+"*"+listLevels[i].stars;
        }
    }
    /// <summary>
    /// Keeps the better of stored and new score, and separately of stored and new stars, on the
    /// record for Game.NIVO; _lvl only goes into the analytics event. Game.NIVO must already have a
    /// record or the indexer throws.
    /// </summary>
    public static void LevelCompleted(int _lvl, int _highScore, int _stars)
    {
        if (listLevels[Game.NIVO].highScore < _highScore)
        {
            listLevels[Game.NIVO].highScore = _highScore;
        }

        if (listLevels[Game.NIVO].stars < _stars)
        {
            listLevels[Game.NIVO].stars = _stars;
        }

        // Finishing the highest unlocked level unlocks the next one with an empty record; 140 is the
        // last level, so nothing follows it. Replaying an older level leaves LevelsData untouched
        // until SaveEndLevel rebuilds it.
        if ((Game.NIVO + 1 > LastLevel) && Game.NIVO < 140)
        {
            LastLevel = Game.NIVO + 1;
            listLevels.Add(LastLevel, new LevelData() { stars = 0, highScore = 0 });
            UpdateLevelsDataString();
        }
        ZenvirixCMS.Instance.FlurryEvent("LevelEvent", "LevelAchived", _lvl.ToString());
    }
    /// <summary>
    /// LevelsData is rebuilt before SaveLocalData so that score and star gains recorded by
    /// LevelCompleted, including those from replays, reach PlayerPrefs.
    /// </summary>
    public static void SaveEndLevel()
    {
                LastGameDate = DateTime.Now;
                UpdateLevelsDataString();
                Boosters = Helpers.GetBoosters();
                SaveLocalData();
    }
    private void OnApplicationQuit()
    {
    }
    #region Lives
    /// <summary>
    /// Stores the current time under LLTEX as a pending life loss; CorectLifeExit later applies it
    /// with that time.
    /// </summary>
    public static void LostLifeExit()
    {
        PlayerPrefs.SetString("LLTEX", DateTime.Now.ToString("s"));
    }
    /// <summary>
    /// "--" marks that no loss is pending; GetLifeExit also returns it when the key is missing.
    /// </summary>
    public static void ResetLifeExit()
    {
        PlayerPrefs.SetString("LLTEX", "--");
    }
    public static string GetLifeExit()
    {
        return PlayerPrefs.GetString("LLTEX", "--");
    }
    /// <summary>
    /// Applies a pending loss once, since the marker is cleared before LostLifeC runs. If the
    /// stored time does not parse, the far-future date is passed, which takes the life without
    /// moving the regeneration clock.
    /// </summary>
    public static void CorectLifeExit()
    {
        System.DateTime dt;
        System.DateTime LostLifeTimeEX = new System.DateTime(2100,1,1);
        string LostLifeTimeEXstring = GetLifeExit();
        if (LostLifeTimeEXstring != "--")
        {
            if (System.DateTime.TryParse(LostLifeTimeEXstring, out dt))
                LostLifeTimeEX = dt;
            ResetLifeExit();
            LostLifeC(LostLifeTimeEX);
        }
    }
    /// <summary>
    /// Takes one life if any remain, and moves the regeneration start back to the given time only
    /// when that time is not later than the current start, so a running clock is never pushed
    /// forward.
    /// </summary>
    public static void LostLifeC(System.DateTime LostLifeTimeEX)
    {
        if (LIVES > 0)
        {
            LIVES--;
            PlayerPrefs.SetString("Lives", LIVES.ToString());

            if (LostLifeTime >= LostLifeTimeEX)
            {
                LostLifeTime = LostLifeTimeEX;
                PlayerPrefs.SetString("LLT", LostLifeTime.ToString("s"));
            }
        }
    }
    /// <summary>
    /// Same as LostLifeC using the current time: a clock already running (start in the past) is
    /// kept, and only the idle far-future start is replaced by now.
    /// </summary>
    public static void LostLife()
    {
        if (LIVES > 0)
        {
            LIVES--;
            PlayerPrefs.SetString("Lives", LIVES.ToString());

            if (LostLifeTime > DateTime.Now)
            {
                LostLifeTime = DateTime.Now;
                PlayerPrefs.SetString("LLT", DateTime.Now.ToString("s"));
            }

        }
    }
    /// <summary>
    /// Adds one life up to the cap of 5; reaching or already being at 5 fills the energy values and
    /// parks LostLifeTime at the far-future date so regeneration stops.
    /// </summary>
    public static void AddLife()
    {
        if (LIVES < 5)
        {
            LIVES++;
            if (LIVES >= 5)
            {
                LifeLeftSec = LifeAddSec;
                sekundeDoPunenergije = 0;
                ProcenatEnergije = 100.0f;
                LostLifeTime = new DateTime(2100, 1, 1);
                PlayerPrefs.SetString("LLT", LostLifeTime.ToString("s"));
                LIVES = 5;
            }

            PlayerPrefs.SetString("Lives",LIVES.ToString());
        }
        else
        {
            LIVES = 5;
            LifeLeftSec = LifeAddSec;
            sekundeDoPunenergije = 0;
            ProcenatEnergije = 100.0f;
            LostLifeTime = new DateTime(2100, 1, 1);
            PlayerPrefs.SetString("LLT", LostLifeTime.ToString("s"));
            PlayerPrefs.SetString("Lives", LIVES.ToString());
        }
    }
    /// <summary>
    /// A missing or unparsable Lives value leaves LIVES as it is; a missing or unparsable LLT value
    /// resets the start to the far-future date, meaning no regeneration.
    /// </summary>
    public static void GetLivesData()
    {
        string livesRetrieveString = PlayerPrefs.GetString("Lives", string.Empty);
        int livesRetrieveValue = 5;
        if (int.TryParse(livesRetrieveString, out livesRetrieveValue))
            LIVES = livesRetrieveValue;

        //Retrieve  Lifes Lost Time
        string LostLifeTimeRetrieveString = PlayerPrefs.GetString("LLT", string.Empty);
        LostLifeTime = new DateTime(2100, 1, 1);
        if (LostLifeTimeRetrieveString != string.Empty)
        {
            DateTime LostLifeTimeRetrieveValue;
            if (DateTime.TryParse(LostLifeTimeRetrieveString, out LostLifeTimeRetrieveValue))
                LostLifeTime = LostLifeTimeRetrieveValue;
        }
    }
    /// <summary>
    /// Credits one life per full LifeAddSec since LostLifeTime, then updates the countdown and
    /// percent. Example with 2 lives and a start 4000 s ago: addLife is floor(4000/1800) = 2, LIVES
    /// becomes 4, 4000 % 1800 = 400 s carry over, the countdown is 1400 s and the percent about
    /// 22.2. With the far-future start the elapsed time is negative, so no life is added and the
    /// percent clamps to 0.
    /// </summary>
    public static void CalculateLivesData()
    {
        bool upisi = false;
        LifeLeftSec = (float)DateTime.Now.Subtract(LostLifeTime).TotalSeconds;
        int addLife = Mathf.FloorToInt(LifeLeftSec / LifeAddSec);
        if (addLife > 0)
        {
            upisi = true;
            LIVES += addLife;
            if (LIVES >= 5)
            {
                LIVES = 5;
                LifeLeftSec = LifeAddSec;
                LostLifeTime = new DateTime(2100, 1, 1);
                sekundeDoPunenergije = 0;
                ProcenatEnergije = 100.0f;
                LostLifeTime = new DateTime(2100, 1, 1);
            }
            else
            {
                LifeLeftSec = LifeLeftSec % LifeAddSec;
                // The clock restarts where the life in progress began, so its progress is kept.
                LostLifeTime = DateTime.Now.AddSeconds(-LifeLeftSec);
            }
        }
       

        //update Timer
        sekundeDoPunenergije = Mathf.CeilToInt(LifeAddSec - LifeLeftSec);
        // The countdown is clamped to 0..LifeAddSec before it is divided by KoeficientVaranja,
        // which at 1.0 leaves it unchanged.
        if (sekundeDoPunenergije > LifeAddSec)
            sekundeDoPunenergije = (int)LifeAddSec;
        if (sekundeDoPunenergije < 0)
            sekundeDoPunenergije = 0;
        sekundeDoPunenergije = Mathf.CeilToInt(sekundeDoPunenergije / KoeficientVaranja);
        ProcenatEnergije = (LifeLeftSec / LifeAddSec) * 100.0f;
        if (ProcenatEnergije > 100.0f)
            ProcenatEnergije = 100.0f;
        if (ProcenatEnergije < 0.0f)
            ProcenatEnergije = 0.0f;


        // upisi is set only when lives were credited, so Lives and LLT are written only in that
        // case.
        if (upisi)
        {
            PlayerPrefs.SetString("Lives", LIVES.ToString());
            PlayerPrefs.SetString("LLT", LostLifeTime.ToString("s"));
        }
        
    }
    #endregion
    /// <summary>
    /// Lives state shared by the static methods above: percent of the next life, seconds until it,
    /// the count capped at 5, the regeneration start and the seconds each life takes.
    /// </summary>
    public static float ProcenatEnergije = 0.0f;
    public static int sekundeDoPunenergije = 0;
    public static int LIVES = 5;
    public static DateTime LostLifeTime;
    /// <summary>
    /// 1800 seconds, that is 30 minutes per life.
    /// </summary>
    public static float LifeAddSec = 1800.0f;
    private static float KoeficientVaranja = 1.0f;
    public static float LifeLeftSec = 0;
}



/// <summary>
/// Best result kept per level in GameData.listLevels.
/// </summary>
public class LevelData
{
    public int stars;
    public int highScore;
}
