/*
 * Runs one level of a bubble shooter. Start reads the rows for level NIVO from Nivoi and builds a
 * hexagonal grid of slot objects named P0000, P0001 and so on under bubblesHolder. It places
 * bubble prefabs in those slots and registers every grid bubble in the static raspored dictionary,
 * keyed by its slot number without the P. The cannon bubble, always named BULLET, is loaded by
 * CreteNextBubble, SetBubbleCannon and CreateShootBubble, and DodajKuglicu attaches a bubble that
 * has landed. The island checks flood outward from anchor bubbles through Susedi and drop every
 * bubble they cannot reach, and the end-game checks decide a win for each level type. Much of the
 * state is static and keeps its value between scene loads, so Start resets it; TestColors keeps
 * the random colour table limited to colours still on the board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// Pets, Boss, Score and GameTimer are taken from the same GameObject, and many results go out as
/// SendMessage calls to this object (UpdateObjectives, ShowWinMenu, ShowOneColorLessMenu, HAMMER
/// and others), so those receivers must sit beside it.
/// </summary>
public class Game : MonoBehaviour
{
    #region public var
    /// <summary>
    /// Colour prefabs in the order CreateShootBubble and CreateBonusBubble read them: 0 green, 1
    /// blue, 2 violet, 3 red, 4 yellow. The index is also stored as a bubble's PrefNo, and the grid
    /// builders index this array with a value taken from variranjeB.
    /// </summary>
    public GameObject[] Bubbles;
    public GameObject prefEmptyBubble;
    public GameObject prefPoz;
    public GameObject prefPozRot;
    public GameObject prefRotCenter;
    public GameObject prefPet1;
    public GameObject prefPet3A;
    public GameObject prefPet3B;
    public GameObject prefPet3C;
    public GameObject prefPet3D;
    public GameObject prefPet3E;
    public GameObject prefPet3F;
    public GameObject prefBoss7;
    public GameObject prefFireball;
    public GameObject prefJokerColor;
    public GameObject prefSelected;
    public GameObject prefTNT;
    public GameObject prefMunje;
    public GameObject prefDoubleHitBubble;
    public GameObject prefStone;

    /// <summary>
    /// On ROTATION levels Start moves this to the RC cell and makes bubblesHolder its child, so the
    /// torque RotateBubbles adds to its Rigidbody2D turns the whole grid.
    /// </summary>
    public Transform RotationCenter;
    public Transform Ghost;

    public GameObject BubbleStart;
    #endregion

    #region variables
    /// <summary>
    /// Shots remaining. Start overwrites it from the level data, or with 5 on ADDB levels. At 0 the
    /// last loaded bubble can still be fired; SetBubbleCannon ends the game only once the count
    /// drops below 0.
    /// </summary>
    public static int BubblesLeft = 25;
    public static int NEven = 10;
    public static int NOdd = 11;
    /// <summary>
    /// On ROTATION grids this is 10, and slot rows hold 2*NRadius+1 or 2*NRadius slots. On the
    /// other grids it is 7, and SacekajDodajRed and DodajRed step from one row's column 0 to the
    /// row above by NRadius*2 plus 0 or 1.
    /// </summary>
    public static int NRadius = 10;
    /// <summary>
    /// Level index into the tables of Nivoi that Start reads.
    /// </summary>
    public static int NIVO = 1;
    /// <summary>
    /// Resting y of bubblesHolder after the last finished slide; MoveToBottom compares it with
    /// YLimitTopStart to tell whether the grid has already moved.
    /// </summary>
    public static float YLimitTop = 0;
    /// <summary>
    /// Holder y taken in Start; every MoveToBottom target is measured from here.
    /// </summary>
    public static float YLimitTopStart = 0;
    public static float YLimitBottom = -2.84f;
    /// <summary>
    /// Bubble radius in world units: neighbouring slots in a row are 2*R = 0.92 apart, and odd slot
    /// rows are shifted right by R.
    /// </summary>
    public static float R = 0.46f;
    /// <summary>
    /// Row pitch factor. Rows are RY*R = 1.7*0.46 = 0.782 apart vertically, and MoveToBottom and
    /// MoveDownOnePlace use the same amount as one row of travel.
    /// </summary>
    public static float RY = 1.7f;
    /// <summary>
    /// Level type read from Nivoi. The string selects the grid builder, the music, the end-game
    /// test and the island test. KreirajMatricuR also sets it to ROTATION when it finds an RC cell.
    /// </summary>
    public static string TipNivoa = "NORMAL";
    /// <summary>
    /// Every bubble on the grid, keyed by its four-digit slot name. The builders, DodajKuglicu and
    /// DodajRed add entries. The island and win checks collect keys first and remove them after
    /// their loops, because a Dictionary cannot be changed while it is being enumerated.
    /// </summary>
    public static Dictionary<string, Bubble2> raspored = new Dictionary<string, Bubble2>();
    /// <summary>
    /// Bubbles collected by Bubble2.PovezaniSusedi after a landing. TestEndGameR counts a centre
    /// neighbour as done when it is in this list, and the island checks take falling bubbles out of
    /// it.
    /// </summary>
    public static List<Bubble2> Spojeno = new List<Bubble2>();
    public static List<Bubble2> Brisi = new List<Bubble2>();
    /// <summary>
    /// Colliders of all slot objects. CreteNextBubble turns them all off, and the hammer code in
    /// Update turns them on only around its point query.
    /// </summary>
    public static List<Collider2D> Pozicije = new List<Collider2D>();
    /// <summary>
    /// True while Update slides bubblesHolder toward BHEndPos. Shooting, swapping, new slides and
    /// the first reload in Start all wait until it is false again.
    /// </summary>
    public static bool bMoveBubbles = false;
    /// <summary>
    /// Hammer mode, set by ShowHammerMenu and cleared by HAMMER; while it is set, a mouse press in
    /// Update removes the bubble under the pointer.
    /// </summary>
    public static bool bHammer = false;
    /// <summary>
    /// Set by TestColors, which is static and cannot call the instance method TestNextBubble
    /// itself. The next Update sees the flag and re-picks any preview or bullet colour that has
    /// left the board.
    /// </summary>
    static bool bTestBullet = false;
    /// <summary>
    /// Distinct colour numbers 0-4 that TestColors found on the board, plus the boss colours on
    /// BOSS levels.
    /// </summary>
    static List<int> bojeNaEkranu = new List<int>();
    public static bool bEndGame = false;
    public static bool bWinGame = false;
    /// <summary>
    /// Slot number of the ROTATION grid's centre cell, stored by PopuniTestRot.
    /// </summary>
    static int rotRB = 0;
    /// <summary>
    /// Names of the top-row slots joined with ';', for example "0017;0018;". Membership is tested
    /// with Contains. Keys are four digits and tokens are split by ';', so a key can only match a
    /// whole token.
    /// </summary>
    public static string rNorm = string.Empty;
    /// <summary>
    /// Top-row names of the row SacekajDodajRed is preparing; Update copies them into rNorm once
    /// DodajRed has placed that row.
    /// </summary>
    string rNormPom = string.Empty;
    /// <summary>
    /// One more than the deepest Red in raspored. WaitTestMove and DodajRed set it, MoveToBottom
    /// places the grid by it, and ADDB shows a warning from 11 on.
    /// </summary>
    public static int LastRow = -1;
    /// <summary>
    /// Gate for CreteNextBubble. CreteNextBubble sets it so repeated calls load only one bullet;
    /// TestNoShootBubble and BC_ChangeBubble clear it again.
    /// </summary>
    public static bool bZabraniNextBubble = false;
    /// <summary>
    /// Slot number of column 0 in the current top row; SacekajDodajRed works out the slots of the
    /// new row from it.
    /// </summary>
    public static int FirstRowRB = -1;
    /// <summary>
    /// True while the loaded bullet is a fireball or a joker. It blocks swapping, and a helper
    /// keeps its prefab's own collider radius when fired.
    /// </summary>
    public static bool bShootHelp = false;
    public static bool bLaserAimHelper = false;
    /// <summary>
    /// Static, so it keeps its value between scene loads; while it is true, Awake sends the player
    /// to LoadingScene.
    /// </summary>
    public static bool bLoadSplash = true;
    public static bool bChangeEnabled = true;

    /// <summary>
    /// Level rows from Nivoi. Each row holds ';'-separated cells: digit lists split by '-', E for
    /// empty, or TNT, DB, ST, RC, or codes beginning with P3 or B7.
    /// </summary>
    private string[] Matrica;
    /// <summary>
    /// Five-entry colour table. Random colour picks index it with Random.Range(0, 5), and numeric
    /// level cells name indexes into it. VariranjeBoja shuffles it and TestColors narrows it to
    /// colours that are still present.
    /// </summary>
    private static int[] variranjeB;

    private Transform bubblesHolder = null;
    /// <summary>
    /// Extra wait in seconds at the end of SacekajDodajRed.
    /// </summary>
    float NoviRedCekanje = 0;
    private int MaxBubbleNumber = 25;
    #endregion
    /// <summary>
    /// Rows added so far on an ADDB level. SacekajDodajRed stops preparing rows at 100, and
    /// KreirajMatricuAdd builds 101 empty slot rows above the level.
    /// </summary>
    int NoviRedNo = 0;

    /// <summary>
    /// Signed speed of the current holder slide; positive moves the grid up. BHEndPos holds the
    /// target y.
    /// </summary>
    private static float BubblesMoveSpeed = 0;
    private static float BHEndPos;
    /// <summary>
    /// The first five members share their numbers with the Bubbles indexes and PrefNo values (green
    /// 0 to yellow 4), so casts between this enum and ints work both ways. The later members fall
    /// outside 0-4 and never count as board colours.
    /// </summary>
    enum BubbleType { green, blue, violet, red, yellow, pink, black, doubleHit, stone, empty, fireball, jokercolor }

    /// <summary>
    /// Type of the bubble in the cannon; nextBubbleType is the type shown by the NextBubble
    /// preview.
    /// </summary>
    private Game.BubbleType shootBubbleType;
    private Game.BubbleType nextBubbleType = Game.BubbleType.red;
    public SpriteRenderer NextBubble;
    public GameObject _ShootBubble;

    public Sprite sGreen;
    public Sprite sBlue;
    public Sprite sViolet;
    public Sprite sRed;
    public Sprite sYellow;
    public Sprite sPink;
    /// <summary>
    /// Stone sprites; the builder picks one of the first four with Random.Range(0, 4).
    /// </summary>
    public Sprite[] sRock;

    private Score sc;
    private Pets pets;
    private Boss boss;
    private GameTimer gtimer;

    public static bool bUpdateObj = false;
    int ShotCount = 0;
    bool bFirstB = true;
    /// <summary>
    /// Parity of the top row on ADDB levels; true means the new row holds NEven + 1 slots.
    /// SacekajDodajRed flips it before preparing each row.
    /// </summary>
    private bool FirstRowOdd = true;
    /// <summary>
    /// Number of shots between added rows on ADDB levels; see BC_ShootBubble for the exact timing.
    /// </summary>
    int ShotsToAddRow = 5;
    /// <summary>
    /// Bubbles recoloured by OneColorLess, kept so that OneColorLess_Revert can restore them.
    /// spOldColor and prefNoOldColor hold the sprite and colour they had before.
    /// </summary>
    List<Bubble2> OneColorLessList = new List<Bubble2>();
    private Sprite spOldColor;
    private int prefNoOldColor = -1;

    public Audio AUDIO;
    /// <summary>
    /// One goal marker per top-row column 0-10, created by the builders on NORMAL, TIME and ADDB
    /// levels.
    /// </summary>
    GoalStar[] GoalStarArr = new GoalStar[11];
    public Transform GoalTopParticle;
    
    public GameObject[] petsFree;
    public BubbleDoesntPopop bubbleDoesntPop;
    public ParticleSystem psChangeBubble;

    float rotationTime = 3.0f;

    List<GameObject> noviRedBubbles = new List<GameObject>();
    /// <summary>
    /// Counts made while the grid is built, used for the first objective text. TopPlacesLeft counts
    /// the top-row cells that reach the plain-colour branch.
    /// </summary>
    private int PetsLeft = 0;
    private int BossLeft = 0;
    private int TopPlacesLeft = 0;
    /// <summary>
    /// Remembers whether the bottom warning image is shown, so Update only looks it up when the
    /// state changes.
    /// </summary>
    private bool bAnimWarningADDB = false;

    public Animator animChangeBubbleArrows;
    private int BackgroundNo;
    /// <summary>
    /// bDodajRed is raised by BC_ShootBubble when a row is due. bWaitCreateBubble is raised by
    /// TestNoShootBubble once no bullet exists. Update adds the row only when both are set.
    /// </summary>
    private bool bWaitCreateBubble = false;
    private bool bDodajRed = false;

    /// <summary>
    /// While the static bLoadSplash is true, waking this component loads LoadingScene instead of
    /// running the level.
    /// </summary>
    void Awake()
    {
        if (bLoadSplash)
        {
            Application.LoadLevel("LoadingScene");
        }
    }


    // Use this for initialization
    IEnumerator Start()
    {
        // Input stays blocked until this coroutine has loaded the first bullet and waited 0.1 s.
        BlockClicks.Instance.SetBlockAll(true);

        // Static flags keep their values between scene loads, so each level start resets them
        // here.
        bWinGame = false;
        bShootHelp = false;
        bLaserAimHelper = false;
        bChangeEnabled = true;
        GameObject.Find("oblaci").SendMessage("AnimCloudsOut");
        AUDIO = GameObject.Find("AUDIO").GetComponent<Audio>();

        YLimitTop = 0;
        
        bEndGame = false;
        // Identity colour table, which VariranjeBoja shuffles before the grid is built.
        variranjeB = new int[] { 0, 1, 2, 3, 4 };

        bMoveBubbles = false;

        pets = transform.GetComponent<Pets>();
        boss = transform.GetComponent<Boss>();

        // These static collections would otherwise keep slots and bubbles from the previous level.
        Pozicije.Clear();
        raspored.Clear();
        Boss.bossColors.Clear(); // a boss left alive on an earlier level is no colour on this one

        bubblesHolder = GameObject.Find("bubblesHolder").transform;
        YLimitTopStart = bubblesHolder.position.y;
        YLimitBottom = GameObject.Find("WallBottom").transform.position.y;
        LastRow = -1;

        // Level data for NIVO: rows, type, bubble count and background number.
        Nivoi n = new Nivoi();
        Matrica = n.SviNivoi[NIVO];
        TipNivoa = n.SviNivoiTip[NIVO];
        MaxBubbleNumber = n.Kuglice[NIVO];
        BubblesLeft = MaxBubbleNumber;

        // The background number names the sprite under Resources/LevelBG; it also chooses the pet
        // prefab in KreirajMatricuN.
        Sprite Backgrounds = Resources.Load("LevelBG/" + n.Backgrounds[NIVO].ToString(), typeof(Sprite)) as Sprite;
        GameObject.Find("Background").GetComponent<SpriteRenderer>().sprite = Backgrounds;
        BackgroundNo = n.Backgrounds[NIVO];

        // Shuffle first, so the numeric cells of this level map to new colours on every play.
        VariranjeBoja();

        // KreirajMatricuR places RotationCenter at the RC cell. The centre is then detached and
        // becomes the holder's parent, so rotating it turns every slot. Ghost is shown at the
        // pivot.
        if (TipNivoa == "ROTATION")
        {
            GameObject.Find("BTS").transform.parent = null;

            YLimitTop = YLimitTopStart;
            KreirajMatricuR();
            RotationCenter.parent = null;
            bubblesHolder.transform.parent = RotationCenter;

            Ghost.gameObject.SetActive(true);
            Ghost.position = RotationCenter.position;
        }
        else if (TipNivoa == "NORMAL" || TipNivoa == "PET" || TipNivoa == "TIME" || TipNivoa == "BOSS")
        {
            KreirajMatricuN();
        }
        else if (TipNivoa == "ADDB")
        {
            MaxBubbleNumber = 5;
            BubblesLeft = 5;
            
            YLimitTop = YLimitTopStart;
            BHEndPos = YLimitTop;
            KreirajMatricuAdd();
            GameObject.Find("BTS").transform.parent = null;
            StartCoroutine("SacekajDodajRed");
        }

        sc = transform.GetComponent<Score>();
        // Narrow the colour table to colours on the board before the first preview colour is
        // drawn.
        TestColors();

        // CreteNextBubble reads the type back from the NextBubble sprite, so this value is
        // replaced there.
        nextBubbleType = (Game.BubbleType)variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];

        Time.timeScale = 1;

        if (TipNivoa == "NORMAL" || TipNivoa == "PET" || TipNivoa == "TIME" || TipNivoa == "BOSS")
        {
            // Slides the holder so the deepest row rests at the usual height; the wait loop below
            // holds the first reload until this slide ends.
            MoveToBottom();
        }

        if (TipNivoa == "TIME")
        {
            // TIME levels get 60 seconds. The timer stays paused while the level menu is up, and
            // Update calls StartTimer each time a slide ends.
            gtimer = transform.GetComponent<GameTimer>();
            gtimer.enabled = true;
            gtimer.Init(60);

            if (Interfejs.bShowLevelMenu)
            {
                gtimer.bPause = true;
            }
        }


        AUDIO.StopAllMusic();
        if (TipNivoa == "BOSS")
        {
            AUDIO.PlaySound("boss_begin");
            AUDIO.PlayMusic("Boss_level_music");
        }
        else
        {
            AUDIO.PlaySound("level_start");

            if (TipNivoa == "TIME")
            {
                AUDIO.PlayMusic("Beat_the_time_music");
            }
            else if (TipNivoa == "PET")
            {
                AUDIO.PlayMusic("Rescue_the_pet_music");
            }
            else
            {
                AUDIO.PlayMusic("Rescue_the_pet_music");
            }
        }

        // Once a second, reload the cannon if no BULLET exists. DodajKuglicu also reloads after a
        // landing, and both paths go through the bZabraniNextBubble gate.
        InvokeRepeating("TestNoShootBubble", 1f, 1f);

        // Colliders of ordinary grid bubbles are switched on; pet and boss placeholders are left
        // as they are.
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (kosulja.Value != null)
            {
                if (!kosulja.Value.bPet && !kosulja.Value.bBOSS)
                {
                    kosulja.Value.transform.GetComponent<Collider2D>().enabled = true;
                }
            }
        }

        // Every half second, tell PromenaVidljivosti whether any falling bubble tagged freeB is in
        // the scene.
        InvokeRepeating("TestFreeBubbles", 2f, 0.5f);

        // Waits for the opening slide started by MoveToBottom to finish before the first bullet
        // appears.
        while (bMoveBubbles)
        {
            yield return new WaitForSeconds(0.1f);
        }

        CreteNextBubble();

        yield return new WaitForSeconds(0.1f);
        BlockClicks.Instance.SetBlockAll(false);
    }


    /// <summary>
    /// Runs every second through InvokeRepeating. It acts when the scene has no BULLET, the game is
    /// not over and BubblesLeft is at least 0. It reopens the CreteNextBubble gate and reloads; if
    /// an ADDB row is pending it sets bWaitCreateBubble instead, so Update places the row first and
    /// a later tick reloads.
    /// </summary>
    void TestNoShootBubble()
    {
        GameObject b = GameObject.Find("BULLET");
        if (!bEndGame && b == null && BubblesLeft >= 0)
        {
            if (!bDodajRed)
            {
                bZabraniNextBubble = false;
                CreteNextBubble();
            }
            else
            {
                bWaitCreateBubble = true;
            }
        }
    }

    /// <summary>
    /// Moves the preview into the cannon. The preview type is read back from the NextBubble sprite
    /// (a sprite not among the five colours gives a random colour), a fresh preview colour is drawn
    /// from variranjeB, and SetBubbleCannon builds the bullet. The first call of a level and every
    /// call on ADDB levels leave BubblesLeft alone; otherwise a shot is counted here, when the
    /// bubble is loaded rather than when it is fired.
    /// </summary>
    public void CreteNextBubble()
    {
        if (!bZabraniNextBubble)
        {
            bZabraniNextBubble = true;
            Cannon.bEnabled = true;

            Sprite nextBubbleSprite = GameObject.Find("NextBubble").GetComponent<SpriteRenderer>().sprite;
            nextBubbleType = ReturnBubbleType(nextBubbleSprite);
            shootBubbleType = nextBubbleType;

            nextBubbleType = (Game.BubbleType)variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];

            // Slot colliders stay off between hammer uses; Update switches them on only around its
            // OverlapPoint query.
            foreach (var item in Pozicije)
            {
                item.enabled = false;
            }

            if (bFirstB)
            {
                bFirstB = false;
            }
            else
            {
                if (TipNivoa != "ADDB")
                {
                    BubblesLeft--;
                    sc.SetBubblesLeft();
                }
            }
            SetBubbleCannon();
        }
    }

    /// <summary>
    /// Replaces any existing cannon bubble with a new one of shootBubbleType at BubbleStart and
    /// sets Cannon._color to that colour's name. The object is renamed BULLET, which is how
    /// TestNoShootBubble, BC_ChangeBubble, TestNextBubble, BuyMoreTime and CreateBonusBubble find
    /// it. It is placed on layer 2, Unity's built-in Ignore Raycast layer.
    /// </summary>
    private void CreateShootBubble()
    {
        // Helper bullets leave the colour name empty.
        Cannon._color = string.Empty;

        if (_ShootBubble != null)
        {
            Destroy(_ShootBubble.gameObject);
        }

        switch (shootBubbleType)
        {
            case Game.BubbleType.green:
                _ShootBubble = (GameObject)Object.Instantiate(this.Bubbles[0]);
                _ShootBubble.transform.position = this.BubbleStart.transform.position;
                _ShootBubble.GetComponent<Bubble2>().PrefNo = 0;
                Cannon._color = "green";
                break;
            case Game.BubbleType.blue:
                _ShootBubble = (GameObject)Object.Instantiate(this.Bubbles[1]);
                _ShootBubble.transform.position = this.BubbleStart.transform.position;
                _ShootBubble.GetComponent<Bubble2>().PrefNo = 1;
                Cannon._color = "blue";
                break;
            case Game.BubbleType.violet:
                _ShootBubble = (GameObject)Object.Instantiate(this.Bubbles[2]);
                _ShootBubble.transform.position = this.BubbleStart.transform.position;
                _ShootBubble.GetComponent<Bubble2>().PrefNo = 2;
                Cannon._color = "purple";
                break;
            case Game.BubbleType.red:
                _ShootBubble = (GameObject)Object.Instantiate(this.Bubbles[3]);
                _ShootBubble.transform.position = this.BubbleStart.transform.position;
                _ShootBubble.GetComponent<Bubble2>().PrefNo = 3;
                Cannon._color = "red";
                break;
            case Game.BubbleType.yellow:
                _ShootBubble = (GameObject)Object.Instantiate(this.Bubbles[4]);
                _ShootBubble.transform.position = this.BubbleStart.transform.position;
                _ShootBubble.GetComponent<Bubble2>().PrefNo = 4;
                Cannon._color = "yellow";
                break;
            case Game.BubbleType.fireball:
                _ShootBubble = (GameObject)Object.Instantiate(this.prefFireball);
                _ShootBubble.transform.position = this.BubbleStart.transform.position;
                // Helper bullets set bShootHelp, which blocks swapping and keeps the prefab's
                // collider radius when BC_ShootBubble fires them.
                bShootHelp = true;
                Monkey.NewState = Monkey.CharacterState.Fire;
                break;
            case Game.BubbleType.jokercolor:
                Monkey.LastState = Monkey.CharacterState.Fire;
                Monkey.NewState = Monkey.CharacterState.Idle;
                _ShootBubble = (GameObject)Object.Instantiate(this.prefJokerColor);
                _ShootBubble.transform.position = this.BubbleStart.transform.position;
                bShootHelp = true;
                break;
        }


        // Detached from any parent and upright; Update keeps resetting the rotation while the
        // bullet waits in the cannon.
        _ShootBubble.transform.parent = null;
        _ShootBubble.transform.rotation = Quaternion.identity;


        _ShootBubble.tag = "shootB";
        _ShootBubble.name = "BULLET";

        _ShootBubble.layer = 2;
        _ShootBubble.GetComponent<Rigidbody2D>().fixedAngle = true;

        // Notifies components on this object through ZameniBojuNisana that the bullet has changed.
        transform.SendMessage("ZameniBojuNisana");
    }

    /// <summary>
    /// Maps colour numbers 0-4 to their sprites; any other number returns null.
    /// </summary>
    public Sprite ReturnColorSprite(int col)
    {
        if (col == 0)
        {
            return sGreen;
        }
        else if (col == 1)
        {
            return sBlue;
        }
        else if (col == 2)
        {
            return sViolet;
        }
        else if (col == 3)
        {
            return sRed;
        }
        else if (col == 4)
        {
            return sYellow;

        }

        return null;
    }

    /// <summary>
    /// Shows the preview sprite for nextBubbleType and loads the cannon. With no shots left the
    /// preview is cleared and nextBubbleType becomes empty, which also blocks BC_ChangeBubble.
    /// Example: at BubblesLeft 1, CreteNextBubble counts down to 0, the preview clears and the last
    /// bullet is still built; the next call counts down to -1 and sets bEndGame instead.
    /// </summary>
    private void SetBubbleCannon()
    {
        if (BubblesLeft > 0)
        {
            switch (nextBubbleType)
            {
                case Game.BubbleType.green:
                    this.NextBubble.sprite = this.sGreen;
                    break;
                case Game.BubbleType.blue:
                    this.NextBubble.sprite = this.sBlue;
                    break;
                case Game.BubbleType.violet:
                    this.NextBubble.sprite = this.sViolet;
                    break;
                case Game.BubbleType.red:
                    this.NextBubble.sprite = this.sRed;
                    break;
                case Game.BubbleType.yellow:
                    this.NextBubble.sprite = this.sYellow;
                    break;
                default:
                    this.NextBubble.sprite = null;
                    break;
            }
        }
        else
        {
            NextBubble.sprite = null;
            nextBubbleType = Game.BubbleType.empty;
        }

        if (BubblesLeft >= 0)
        {
            this.CreateShootBubble();
        }
        else
        {
            bEndGame = true;
        }
    }

    /// <summary>
    /// Reverse of the sprite mapping, matched by sprite reference. Any other sprite, including null
    /// or a helper's sprite, returns a random colour from variranjeB.
    /// </summary>
    Game.BubbleType ReturnBubbleType(Sprite bblSprite)
    {
        if (bblSprite == this.sGreen)
        {
            return Game.BubbleType.green;
        }
        else if (bblSprite == this.sBlue)
        {
            return Game.BubbleType.blue;
        }
        else if (bblSprite == this.sRed)
        {
            return Game.BubbleType.red;
        }
        else if (bblSprite == this.sViolet)
        {
            return Game.BubbleType.violet;
        }
        else if (bblSprite == this.sYellow)
        {
            return Game.BubbleType.yellow;
        }
        else
        {
            int no = Mathf.FloorToInt(UnityEngine.Random.Range(0, 5));
            return (Game.BubbleType)variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];
        }
    }

    /// <summary>
    /// Swaps the loaded bullet with the preview. It acts only when the grid is still, a bullet
    /// exists, a preview exists and no helper is loaded. Both types are read back from the visible
    /// sprites, exchanged and rebuilt through SetBubbleCannon, which destroys the old BULLET.
    /// ChangeBDelay keeps bChangeEnabled false for 0.1 s, so one press makes one swap.
    /// </summary>
    public void BC_ChangeBubble()
    {
        if (!bMoveBubbles && _ShootBubble != null && nextBubbleType != Game.BubbleType.empty && !bShootHelp)
        {
            if (bShootHelp)
            {
                shootBubbleType = shootBubbleTypeOld;
                SetBubbleCannon();
                bShootHelp = false;
                Monkey.LastState = Monkey.CharacterState.Fire;
                Monkey.NewState = Monkey.CharacterState.Idle;
                AUDIO.PlaySound("bubble_switch");
                psChangeBubble.Stop();
                psChangeBubble.Play();
                animChangeBubbleArrows.SetTrigger("tRot");
            }
            else if (bChangeEnabled)
            {
                bZabraniNextBubble = false;
                bChangeEnabled = false;

                Sprite shootBubbleSprite = GameObject.Find("BULLET").GetComponent<SpriteRenderer>().sprite;
                Sprite nextBubbleSprite = GameObject.Find("NextBubble").GetComponent<SpriteRenderer>().sprite;
                shootBubbleType = ReturnBubbleType(shootBubbleSprite);
                nextBubbleType = ReturnBubbleType(nextBubbleSprite);

                Game.BubbleType temp = shootBubbleType;
                shootBubbleType = nextBubbleType;
                nextBubbleType = temp;

                SetBubbleCannon();

                StartCoroutine(ChangeBDelay());

                Monkey.LastState = Monkey.CharacterState.Fire;
                Monkey.NewState = Monkey.CharacterState.Idle;
                AUDIO.PlaySound("bubble_switch");
                psChangeBubble.Stop();
                psChangeBubble.Play();
                animChangeBubbleArrows.SetTrigger("tRot");
            }
        }
    }

    /// <summary>
    /// Re-enables swapping 0.1 s after a swap.
    /// </summary>
    IEnumerator ChangeBDelay()
    {
        yield return new WaitForSeconds(0.1f);
        bChangeEnabled = true;
    }

    /// <summary>
    /// Fires the loaded bullet. Grid bubbles other than pets and bosses become kinematic triggers,
    /// so contacts with the non-trigger bullet are reported as triggers and do not push them. The
    /// bullet's radius shrinks to 0.3 unless it is a helper. _ShootBubble is cleared, so further
    /// presses do nothing until a new bullet is loaded.
    /// </summary>
    public void BC_ShootBubble()
    {
        Bubble2.bTestDoubleHitBubble = true;

        if (bLaserAimHelper)
        {
            bLaserAimHelper = false;
        }

        if (!bMoveBubbles && _ShootBubble != null)
        {
            rotationTime = 0;
            foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
            {
                if (kosulja.Value != null)
                {
                    if (!kosulja.Value.bPet && !kosulja.Value.bBOSS)
                    {
                        kosulja.Value.transform.GetComponent<Rigidbody2D>().isKinematic = true;
                        kosulja.Value.transform.GetComponent<Collider2D>().isTrigger = true;
                    }
                }
            }

            _ShootBubble.transform.parent = null;
            _ShootBubble.GetComponent<Collider2D>().isTrigger = false;

            if (!bShootHelp)
            {
                _ShootBubble.GetComponent<CircleCollider2D>().radius = 0.3f;
            }

            _ShootBubble.SendMessage("ShootBall");
            bShootHelp = false;

            _ShootBubble = null;

            GameTimer.bWaitShoot = true;

            // The cannon's z angle picks the monkey's animation. Between 180 and 350 gives
            // ShootRight, between 10 and 180 gives ShootLeft, and within 10 degrees of upright, or
            // exactly 180, gives ShootTop. For example, z = 30 gives ShootLeft.
            if (BubbleStart.transform.parent.rotation.eulerAngles.z > 180 && BubbleStart.transform.parent.rotation.eulerAngles.z < 350)
            {
                Monkey.NewState = Monkey.CharacterState.ShootRight;
            }
            else if ((BubbleStart.transform.parent.rotation.eulerAngles.z) < 180 && (BubbleStart.transform.parent.rotation.eulerAngles.z > 10))
            {
                Monkey.NewState = Monkey.CharacterState.ShootLeft;
            }
            else
            {
                Monkey.NewState = Monkey.CharacterState.ShootTop;
            }
            MainChar.NewState = MainChar.CharacterState.Shoot;
            // The counter is checked before it is incremented. A row is therefore due on the 6th
            // shot, then on every 5th shot after that (11th, 16th and so on).
            if (TipNivoa == "ADDB")
            {
                if (ShotCount >= ShotsToAddRow)
                {
                    bDodajRed = true;
                    ShotCount = 0;
                }
                ShotCount++;
            }

            Cannon.bEnabled = false;
            AUDIO.PlaySound("bubble_shot");
        }
    }

    /// <summary>
    /// Spins the ROTATION grid when a bubble lands. angle1 is the direction from the centre to the
    /// bubble and angle2 the direction of its pomX/pomY vector. From angle1f, ratio falls linearly
    /// from 1 at 0 degrees to 0 at ±90 and to -1 at 180, and the torque is ratio*70. Example:
    /// angle1 30 and angle2 90 give angle1f 30, ratio 0.667 and torque about 46.7. angle1f 200
    /// gives -0.778. Outside the four bands ratio stays 0.
    /// </summary>
    public void RotateBubbles(Bubble2 b)
    {
        if (TipNivoa != "ROTATION")
            return;

        float angle1 = Mathf.Atan2(b.transform.position.y - RotationCenter.position.y, b.transform.position.x - RotationCenter.position.x) * Mathf.Rad2Deg;
        float angle2 = Mathf.Atan2(b.pomY, b.pomX) * Mathf.Rad2Deg;

        float angle1f = 90 + angle1 - angle2;

        float ratio = 0;
        if (angle1f <= 90 && angle1f > -90)
        {
            ratio = 1 - Mathf.Abs(angle1f) / 90;
        }
        else if (angle1f <= 360 && angle1f > 270)
        {
            ratio = 1 - Mathf.Abs(angle1f - 360) / 90;
        }
        else if (angle1f <= 270 && angle1f > 90)
        {
            ratio = -(1 - Mathf.Abs(angle1f - 180) / 90);
        }
        else if (angle1f <= -90 && angle1f > -270)
        {
            ratio = -(1 - Mathf.Abs(angle1f + 180) / 90);
        }

        RotationCenter.GetComponent<Rigidbody2D>().AddTorque(ratio * 70);
    }


    public void MoveUpOnePlace()
    {
    }

    /// <summary>
    /// Starts a slide of exactly one row (0.782) downward at speed -2.5, and does nothing while
    /// another slide is running. DodajRed calls it after adding a row on top.
    /// </summary>
    public void MoveDownOnePlace()
    {
        if (!bMoveBubbles)
        {
            BHEndPos = BHEndPos - RY * R;
            bMoveBubbles = true;
            BubblesMoveSpeed = -2.5f;
        }
    }

    /// <summary>
    /// Slides the grid so the deepest row rests 12 row pitches below the start height. The target
    /// is YLimitTopStart + (LastRow - 13)*0.782, never below the start. Example: LastRow 16 gives a
    /// target 2.346 above the start. The speed is 0.7 times the distance, with its size kept
    /// between 3 and 12, so 2.346 gives 1.64, raised to 3. A grid of 13 rows or fewer that has
    /// never moved stays where it is.
    /// </summary>
    public void MoveToBottom()
    {
        if (!bMoveBubbles && TipNivoa != "ROTATION")
        {
            if (YLimitTop != YLimitTopStart || ((LastRow - 13) > 0 && YLimitTop == YLimitTopStart))
            {
                BHEndPos = YLimitTopStart + ((LastRow - 13) * RY * R);
                if (BHEndPos < YLimitTopStart)
                {
                    BHEndPos = YLimitTopStart;
                }
                bMoveBubbles = true;
                BubblesMoveSpeed = (BHEndPos - YLimitTop) * 0.7f;
                float sign = Mathf.Sign(BubblesMoveSpeed);
                if (sign * BubblesMoveSpeed < 3f) { BubblesMoveSpeed = sign * 3f; }
                if (sign * BubblesMoveSpeed > 12f) { BubblesMoveSpeed = sign * 12f; }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Update holds the waiting bullet upright, runs the holder slide, handles the hammer and
        // ADDB rows, and refreshes objectives whenever bUpdateObj is set.
        if (_ShootBubble != null)
        {
            _ShootBubble.transform.rotation = Quaternion.identity;
        }

        if (bMoveBubbles)
        {
            // Each frame moves the holder by Time.fixedDeltaTime times the speed until it is
            // within 0.1 of BHEndPos, then snaps it exactly onto the target. At speed 3 and a 0.02
            // fixed step, that is 0.06 per frame.
            if (Mathf.Abs(bubblesHolder.position.y - BHEndPos) > 0.1f)
            {
                bubblesHolder.position = bubblesHolder.position + new Vector3(0, Time.fixedDeltaTime * BubblesMoveSpeed, 0);
            }
            else
            {
                bMoveBubbles = false;
                bubblesHolder.position = new Vector3(bubblesHolder.position.x, BHEndPos, bubblesHolder.position.z);
                if (TipNivoa != "ADDB")
                {
                    YLimitTop = BHEndPos;
                }

                if (TipNivoa == "TIME" && gtimer != null)
                {
                    gtimer.StartTimer();
                }
            }
        }

        // TestColors is static and cannot reach the preview, so the re-pick it asked for runs
        // here.
        if (bTestBullet)
        {
            TestNextBubble();
            bTestBullet = false;
        }

        // The same count TestEndGameN makes. Start from NOdd top slots (one fewer on ADDB when the
        // top row is odd) and subtract each top-row name still in raspored. Example: 11 slots with
        // 7 bubbles left gives 4, shown as 4/6. The shown value is clamped to 0-6.
        if (bUpdateObj)
        {
            if (TipNivoa == "NORMAL" || TipNivoa == "TIME" || TipNivoa == "ADDB")
            {
                int addB = 0;
                if (TipNivoa == "ADDB")
                {
                    addB = FirstRowOdd ? 1 : 0;
                }
                int TotalFalseCount = NOdd - addB;
                foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
                {
                    if (rNorm.Contains(kosulja.Key))
                    {
                        TotalFalseCount--;
                    }
                }
                int tfc = TotalFalseCount;
                if (tfc < 0) { tfc = 0; }
                if (tfc > 6) { tfc = 6; }
                TopPlacesLeft = tfc;
                {
                    SendMessage("UpdateObjectives", tfc.ToString() + "/6");
                }

                bUpdateObj = false;
            }
        }

        // Hammer click. Slot colliders are switched on only for this OverlapPoint test. A slot
        // named P0123 looks for its child named 0123, and pets and TNT cannot be hammered.
        if (bHammer && Input.GetMouseButtonDown(0))
        {
            foreach (var item in Pozicije)
            {
                item.enabled = true;
            }

            Vector2 position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);

            Collider2D c = Physics2D.OverlapPoint(position);
            if (c != null && c.tag == "pozicija")
            {
                if (c.transform.childCount > 0)
                {
                    UnityEngine.Transform b = c.transform.Find(c.transform.name.Replace("P", string.Empty));
                    if (b != null)
                    {
                        Bubble2 bbl = b.GetComponent<Bubble2>();
                        if (!bbl.bPet && !bbl.bTNT)
                        {
                            if (TipNivoa == "ROTATION")
                            {
                                if (Spojeno.Contains(bbl))
                                {
                                    Spojeno.Remove(bbl);
                                }
                            }
                            bbl.Unisti();
                            // After the rename, GameObject.Find with the bubble's slot name, as
                            // TestEndGameR uses, no longer returns this object.
                            b.name = b.name + "HMR";
                            // Only when the hammer did not end the level: cut-off bubbles fall,
                            // the grid slides again and GameTimer.bWaitShoot is cleared. HAMMER is
                            // sent in both cases and leaves hammer mode.
                            if (!TestEndGame())
                            {
                                TestIslands();
                                MoveToBottom();
                                GameTimer.bWaitShoot = false;
                            }
                            gameObject.SendMessage("HAMMER");

                        }
                    }
                }
            }

            foreach (var item in Pozicije)
            {
                item.enabled = false;
            }
        }

        // On ADDB levels the bottom warning image is shown once the grid reaches row 11 and hidden
        // again when it is shallower.
        if (TipNivoa == "ADDB")
        {
            if (LastRow >= 11)
            {
                if (!bAnimWarningADDB)
                {
                    GameObject.Find("WallBottomImg").GetComponent<SpriteRenderer>().enabled = true;
                    bAnimWarningADDB = true;
                }
            }
            else
            {
                if (bAnimWarningADDB)
                {
                    GameObject.Find("WallBottomImg").GetComponent<SpriteRenderer>().enabled = false;
                    bAnimWarningADDB = false;
                }
            }
        }

        // A pending row is placed only after TestNoShootBubble found no BULLET. rNorm then
        // switches to the new top row, and preparation of the following row starts at once.
        if (bDodajRed && bWaitCreateBubble && !bEndGame)
        {
            bWaitCreateBubble = false;
            bDodajRed = false;
            DodajRed();
            rNorm = rNormPom;
            NoviRedNo++;
            StartCoroutine("SacekajDodajRed");
        }
    }

    /// <summary>
    /// Runs from Update after TestColors has narrowed the table. A preview or loaded bullet whose
    /// colour has left the board gets a colour from the narrowed variranjeB. The enum-to-int cast
    /// works because the five colours share their numbers with PrefNo.
    /// </summary>
    public void TestNextBubble()
    {
        if (!bojeNaEkranu.Contains((int)nextBubbleType))
        {
            nextBubbleType = (Game.BubbleType)variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];

            switch (nextBubbleType)
            {
                case Game.BubbleType.green:
                    this.NextBubble.sprite = this.sGreen;
                    break;
                case Game.BubbleType.blue:
                    this.NextBubble.sprite = this.sBlue;
                    break;
                case Game.BubbleType.violet:
                    this.NextBubble.sprite = this.sViolet;
                    break;
                case Game.BubbleType.red:
                    this.NextBubble.sprite = this.sRed;
                    break;
                case Game.BubbleType.yellow:
                    this.NextBubble.sprite = this.sYellow;
                    break;
                default:
                    this.NextBubble.sprite = null;
                    break;
            }
        }

        if (GameObject.Find("BULLET") != null && !bojeNaEkranu.Contains((int)shootBubbleType))
        {
            shootBubbleType = (Game.BubbleType)variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];
            CreateShootBubble();
        }
    }

    /// <summary>
    /// Last plain colour that was loaded before a helper replaced it.
    /// </summary>
    Game.BubbleType shootBubbleTypeOld;

    /// <summary>
    /// Loads a fireball or a joker in place of the current bullet. The current type is saved only
    /// when it is a plain colour, so two helpers in a row still remember the last real colour. Any
    /// other HelpType string changes nothing except that saved type.
    /// </summary>
    public void CreateHelper(string HelpType)
    {
        if (shootBubbleType != Game.BubbleType.jokercolor && shootBubbleType != Game.BubbleType.fireball)
        {
            shootBubbleTypeOld = shootBubbleType;
        }
        if (HelpType == "fireball")
        {
            shootBubbleType = Game.BubbleType.fireball;
            CreateShootBubble();
        }
        else if (HelpType == "jokercolor")
        {
            shootBubbleType = Game.BubbleType.jokercolor;
            CreateShootBubble();
        }
    }

    /// <summary>
    /// Shuffles variranjeB in place. Ten swaps pass over the five entries twice (i % 5), each with
    /// a random partner from 0-4, so the table stays a permutation of 0-4.
    /// </summary>
    private void VariranjeBoja()
    {
        int temp = 0;
        int randomInd = 0;

        for (int i = 0; i < 10; i++)
        {
            temp = variranjeB[i % variranjeB.Length];
            randomInd = Mathf.FloorToInt(UnityEngine.Random.Range(0, variranjeB.Length));
            variranjeB[i % variranjeB.Length] = variranjeB[randomInd];
            variranjeB[randomInd] = temp;
        }
    }

    /// <summary>
    /// Turns one level cell into a colour. The cell is split on '-', one token is chosen at random
    /// and parsed as an index into variranjeB. Example: for cell "0-3", half the time token 3 is
    /// chosen and variranjeB[3] is returned. A token that is not a number, such as TNT or RC,
    /// returns -1, and the caller then places no colour bubble.
    /// </summary>
    int OdaberiBoju(string s)
    {
        string[] bbls = s.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);
        int rnd = Mathf.FloorToInt(UnityEngine.Random.Range(0, bbls.Length));
        int bblNo;
        if (int.TryParse(bbls[rnd], out bblNo))
        {
            return variranjeB[bblNo]; ;
        }
        return -1;
    }

    /// <summary>
    /// Builds the grid for NORMAL, PET, TIME and BOSS levels. Slot rows hold 15 slots when even and
    /// 14 when odd, numbered in creation order. Level row r sits in slot row r + 1, so slot row 0
    /// stays empty above the level. Each bubble is named after its slot, goes into raspored, and
    /// builds its neighbour list in a second pass after all bubbles exist. The objective text for
    /// the level type is sent last.
    /// </summary>
    private void KreirajMatricuN()
    {
        int startB = 1;
        int EvenStart = 3;

        // Spare slot rows below the level data give every shot room to land. Example: 10 level
        // rows and 25 bubbles give 10 + 25 + 1 + 20 = 56 slot rows.
        int TotalLoops = Matrica.Length + MaxBubbleNumber + startB + 20;
        int maxVelRed = NEven + 4;

        int CountP = 0;
        NRadius = 7;
        rNorm = string.Empty;
        LastRow = Matrica.Length;
        GameObject g = null;
        for (int i = 0; i < TotalLoops; i++)
        {
            string[] bbls = null;
            int redProvera = i - startB;
            if (redProvera >= 0 && redProvera < Matrica.Length)
            {
                bbls = Matrica[redProvera].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
            }

            for (int j = 0; j <= maxVelRed - (i % 2); j++)
            {
                GameObject poz = (GameObject)Instantiate(prefPoz);
                poz.transform.parent = bubblesHolder.transform;
                // x starts at -R*15 = -6.9 for j = 0 and steps by 0.92, with odd rows shifted
                // right by 0.46. y is (1 - i)*0.782, so slot row 1, the first level row, sits at
                // the holder's origin.
                poz.transform.localPosition = new Vector3(j * 2 * R - R * (NEven + EvenStart + 2) + R * (i % 2), (startB - i) * RY * R, 0);
                poz.name = "P" + CountP.ToString().PadLeft(4, '0');
                Pozicije.Add(poz.GetComponent<Collider2D>());
                if (redProvera >= 0 && redProvera < Matrica.Length)
                {
                    // Level column 0 lies at j = 3 in even slot rows and at j = 2 in odd ones;
                    // slots outside the row's cells stay empty.
                    int kolonaProvera = j - EvenStart + Mathf.Abs(i % 2);
                    if (kolonaProvera >= 0 && kolonaProvera < bbls.Length && bbls[kolonaProvera] != "E")
                    {
                        // A P3 cell reserves its slot for a pet. Cells beginning with P3C also
                        // create the pet: background numbers 0-4 choose prefabs A to E and any
                        // other number chooses F. The pet is handed to pets.InitPet, given that
                        // background's release animation parked at (3000, 3000) under the name
                        // ANIMFREE, and counted in PetsLeft.
                        if (bbls[kolonaProvera].StartsWith("P3"))
                        {
                            if (bbls[kolonaProvera].StartsWith("P3C"))
                            {
                                GameObject petenkica;
                                if (BackgroundNo == 0)
                                {
                                    petenkica = (GameObject)Instantiate(prefPet3A);
                                }
                                else if (BackgroundNo == 1)
                                {
                                    petenkica = (GameObject)Instantiate(prefPet3B);
                                }
                                else if (BackgroundNo == 2)
                                {
                                    petenkica = (GameObject)Instantiate(prefPet3C);
                                }
                                else if (BackgroundNo == 3)
                                {
                                    petenkica = (GameObject)Instantiate(prefPet3D);
                                }
                                else if (BackgroundNo == 4)
                                {
                                    petenkica = (GameObject)Instantiate(prefPet3E);
                                }
                                else
                                {
                                    petenkica = (GameObject)Instantiate(prefPet3F);
                                }
                                    
                                petenkica.name = "PET_" + poz.transform.name.Remove(0, 1);
                                petenkica.transform.parent = poz.transform;
                                petenkica.transform.localPosition = Vector3.zero;
                                pets.InitPet(petenkica.transform, redProvera, kolonaProvera, CountP, "3");

                                g = (GameObject)Instantiate(petsFree[BackgroundNo]);
                                g.transform.parent = petenkica.transform;
                                g.name = "ANIMFREE";
                                g.transform.localPosition = new Vector3(3000,3000,0);
                                g = null;
                                PetsLeft++;
                            }

                            // Every P3 cell also gets a hidden placeholder with PrefNo 1000 and
                            // bPet set. The slot then counts as filled for the island search,
                            // while TestColors ignores it.
                            GameObject empty = (GameObject)Instantiate(this.prefEmptyBubble);
                            empty.name = poz.transform.name.Remove(0, 1);
                            empty.transform.parent = poz.transform;
                            empty.transform.localPosition = Vector3.zero;
                            Bubble2 bjuti = empty.GetComponent<Bubble2>();
                            bjuti.RB = CountP;
                            bjuti.PrefNo = 1000;
                            bjuti.Red = redProvera;
                            bjuti.Kolona = kolonaProvera;
                            bjuti.bPet = true;
                            empty.transform.GetComponent<SpriteRenderer>().enabled = false;

                            raspored.Add(empty.name, bjuti);
                            // Top-row placeholders join rNorm, so a pet or boss in row 0 acts as
                            // an anchor for the island search.
                            if (redProvera == 0 && kolonaProvera >= 0 && kolonaProvera < bbls.Length)
                            {
                                rNorm = rNorm + poz.transform.name.Remove(0, 1) + ";";
                                bUpdateObj = true;
                            }
                        }

                        // Boss cells. Cells beginning with B7C create the boss, choose its colour
                        // from variranjeB, light that colour's indicator and blink animation,
                        // register it through boss.InitBoss and count it. Every B7 cell then gets
                        // a hidden placeholder with bBOSS set, whose PrefNo is the boss colour for
                        // B7C and 1000 for other B7 cells.
                        int colorNo = 1000;
                        if (bbls[kolonaProvera].StartsWith("B7"))
                        {
                            if (bbls[kolonaProvera].StartsWith("B7C"))
                            {
                                GameObject boss7 = (GameObject)Instantiate(prefBoss7);

                                boss7.name = "BOSS_" + poz.transform.name.Remove(0, 1);
                                boss7.transform.parent = poz.transform;
                                boss7.transform.localPosition = Vector3.zero;
                                colorNo = variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];
                                boss.InitBoss(boss7.transform, redProvera, kolonaProvera, CountP, "7", colorNo);
                                BubbleType bt = (BubbleType)colorNo;
                                switch (bt)
                                {
                                    case BubbleType.green:
                                        boss7.transform.Find("imgColorG").GetComponent<SpriteRenderer>().enabled = true;
                                        boss7.transform.Find("bblGreen").GetComponent<Animator>().SetTrigger("Blink");
                                        break;
                                    case BubbleType.blue:
                                        boss7.transform.Find("imgColorB").GetComponent<SpriteRenderer>().enabled = true;
                                        boss7.transform.Find("bblBlue").GetComponent<Animator>().SetTrigger("Blink");
                                        break;
                                    case BubbleType.violet:
                                        boss7.transform.Find("imgColorV").GetComponent<SpriteRenderer>().enabled = true;
                                        boss7.transform.Find("bblViolet").GetComponent<Animator>().SetTrigger("Blink");
                                        break;
                                    case BubbleType.red:
                                        boss7.transform.Find("imgColorR").GetComponent<SpriteRenderer>().enabled = true;
                                        boss7.transform.Find("bblRed").GetComponent<Animator>().SetTrigger("Blink");
                                        break;
                                    case BubbleType.yellow:
                                        boss7.transform.Find("imgColorY").GetComponent<SpriteRenderer>().enabled = true;
                                        boss7.transform.Find("bblYellow").GetComponent<Animator>().SetTrigger("Blink");
                                        break;
                                    default:
                                        break;
                                }
                                BossLeft++;
                            }


                            GameObject empty2 = (GameObject)Instantiate(prefEmptyBubble);
                            empty2.name = poz.transform.name.Remove(0, 1);
                            empty2.transform.parent = poz.transform;
                            empty2.transform.localPosition = Vector3.zero;
                            Bubble2 bbl2 = empty2.GetComponent<Bubble2>();
                            bbl2.RB = CountP;
                            bbl2.PrefNo = colorNo; 
                            bbl2.Red = redProvera;
                            bbl2.Kolona = kolonaProvera;
                            bbl2.bBOSS = true;
                            empty2.transform.GetComponent<SpriteRenderer>().enabled = false;
                            raspored.Add(empty2.name, bbl2);
                            if (redProvera == 0 && kolonaProvera >= 0 && kolonaProvera < bbls.Length)
                            {
                                rNorm = rNorm + poz.transform.name.Remove(0, 1) + ";";
                                bUpdateObj = true;
                            }
                        }
                        else if (bbls[kolonaProvera] == "TNT")
                        {
                            GameObject tntGO = (GameObject)Instantiate(prefTNT);
                            tntGO.name = poz.transform.name.Remove(0, 1);
                            tntGO.transform.parent = poz.transform;
                            tntGO.transform.localPosition = Vector3.zero;
                            Bubble2 tntB = tntGO.GetComponent<Bubble2>();
                            tntB.RB = CountP;
                            tntB.PrefNo = 1000;
                            tntB.Red = redProvera;
                            tntB.Kolona = kolonaProvera;
                            tntB.bTNT = true;
                            raspored.Add(tntGO.name, tntB);
                        }
                        else if (bbls[kolonaProvera] == "DB")
                        {
                            GameObject bbl = (GameObject)Instantiate(prefDoubleHitBubble);
                            bbl.name = poz.transform.name.Remove(0, 1);
                            bbl.transform.parent = poz.transform;
                            bbl.transform.localPosition = Vector3.zero;
                            Bubble2 bblB = bbl.GetComponent<Bubble2>();
                            bblB.RB = CountP;
                            bblB.PrefNo = 7;
                            bblB.doubleHitColorNo = variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];
                            bblB.Red = redProvera;
                            bblB.Kolona = kolonaProvera;
                            bblB.bDoubleHitBubble = true;
                            raspored.Add(bbl.name, bblB);
                        }
                        else if (bbls[kolonaProvera] == "ST")
                        {
                            GameObject bbl = (GameObject)Instantiate(prefStone);
                            bbl.name = poz.transform.name.Remove(0, 1);
                            bbl.transform.parent = poz.transform;
                            bbl.transform.localPosition = Vector3.zero;
                            Bubble2 bblS = bbl.GetComponent<Bubble2>();
                            bblS.RB = CountP;
                            bblS.PrefNo = 8;
                            bblS.Red = redProvera;
                            bblS.Kolona = kolonaProvera;
                            bblS.bStone = true;
                            raspored.Add(bbl.name, bblS);
                            bblS.GetComponent<SpriteRenderer>().sprite = sRock[UnityEngine.Mathf.FloorToInt(UnityEngine.Random.Range(0,4))];
                        }
                        else
                        {
                            // Every cell that is not B7, TNT, DB or ST reaches this branch, P3
                            // cells included; for those, OdaberiBoju returns -1 and no colour
                            // bubble is made. In row 0 the branch also adds the slot to rNorm and
                            // counts TopPlacesLeft.
                            int bn = OdaberiBoju(bbls[kolonaProvera]);
                            if (bn != -1)
                            {
                                GameObject bbl = (GameObject)Instantiate(Bubbles[bn]);
                                bbl.name = poz.transform.name.Remove(0, 1);
                                bbl.transform.parent = poz.transform;
                                bbl.transform.localPosition = Vector3.zero;
                                Bubble2 bblB = bbl.GetComponent<Bubble2>();
                                bblB.RB = CountP;
                                bblB.PrefNo = bn;
                                bblB.Red = redProvera;
                                bblB.Kolona = kolonaProvera;
                                raspored.Add(bbl.name, bblB);
                            }

                            if (redProvera == 0 && kolonaProvera >= 0 && kolonaProvera < bbls.Length)
                            {
                                rNorm = rNorm + poz.transform.name.Remove(0, 1) + ";";
                                TopPlacesLeft++;
                                bUpdateObj = true;
                            }
                        }
                    }

                    // One goal marker per top-row column on NORMAL, TIME and ADDB levels,
                    // following its slot's transform.
                    if (redProvera == 0 && kolonaProvera >= 0 && kolonaProvera < bbls.Length)
                    {
                        if (TipNivoa == "ADDB" || TipNivoa == "NORMAL" || TipNivoa == "TIME")
                        {
                            GameObject ggP = (GameObject)Instantiate(GoalTopParticle.gameObject);
                            GoalStarArr[kolonaProvera] = ggP.transform.GetComponent<GoalStar>();
                            GoalStarArr[kolonaProvera].CopyPosTransform = poz.transform;
                        }
                    }

                    // In this layout, column 0 of level row 0 is slot 17: slot row 0 holds 15
                    // slots, then j = 2.
                    if (redProvera == 0 && kolonaProvera == 0)
                    {
                        FirstRowRB = CountP;
                        FirstRowOdd = true;
                    }
                }

                CountP++;
            }
        }

        // Neighbour lists are built in a second pass, once every grid bubble is registered; pets
        // and bosses fill theirs after that.
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            kosulja.Value.PopuniSusede();
        }

        pets.PopuniSusede();
        boss.PopuniSusede();

        if (TipNivoa == "PET")
        {
            SendMessage("UpdateObjectives", PetsLeft.ToString());
        }
        else if (TipNivoa == "BOSS")
        {
            SendMessage("UpdateObjectives", BossLeft.ToString());
        }
        else if (TipNivoa == "NORMAL" || TipNivoa == "TIME" || TipNivoa == "ADDB")
        {
            // TopPlacesLeft counts the row-0 cells that reached the plain-colour branch, and 6 -
            // (n - 5) is clamped to 0-6. Example: 11 cells show 0/6 and 8 cells show 3/6.
            int tfc = 6 - (TopPlacesLeft - 5);
            if (tfc < 0) { tfc = 0; }
            if (tfc > 6) { tfc = 6; }
            SendMessage("UpdateObjectives", tfc.ToString() + "/6");
        }
    }

    /// <summary>
    /// Builds the ROTATION grid as a square of 21 slot rows centred on the RC cell. Slot row i
    /// holds level row redP + i - 10, and slot j holds level column kolonaP + j - 10, so only cells
    /// near the centre are placed. Start calls it only for ROTATION levels, so the build runs even
    /// without an RC cell, and row 0, column 0 is then used as the centre.
    /// </summary>
    private void KreirajMatricuR()
    {
        NRadius = 10;
        int redP = 0;
        int kolonaP = 0;
        for (int i = 0; i < Matrica.Length; i++)
        {
            // Only the first row containing RC is used, together with the column of the RC cell in
            // that row.
            if (Matrica[i].Contains("RC"))
            {
                redP = i;
                string[] bblzz = Matrica[i].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < bblzz.Length; j++)
                {
                    if (bblzz[j] == "RC")
                    {
                        kolonaP = j;
                        TipNivoa = "ROTATION";
                    }
                }
                break;
            }
        }

        int CountP = 0;
        if (TipNivoa == "ROTATION")
        {
            string[] bblRC = Matrica[redP].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

            // Position of the centre cell relative to the holder. Example: RC in column 5 of an
            // 11-cell row gives 5*0.92 - 4.6 + 0 = 0; column 5 of a 10-cell row gives 0.46.
            float deltaX = kolonaP * 2 * R - R * NEven + R * (1 - bblRC.Length % 2);
            float deltaY = -redP * RY * R;

            RotationCenter.transform.position = bubblesHolder.transform.position + new Vector3(deltaX, deltaY, 0);

            // 21 slot rows with 21 or 20 slots each, laid out around deltaX and deltaY with the
            // same 0.92 and 0.782 spacing as the other grids.
            for (int i = 0; i <= NRadius * 2; i++)
            {
                string[] bbls = null;
                int redProvera = i - NRadius + redP;
                if (redProvera >= 0 && redProvera < Matrica.Length)
                {
                    bbls = Matrica[redProvera].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                }

                for (int j = 0; j <= NRadius * 2 - (i % 2); j++)
                {
                    GameObject poz = (GameObject)Instantiate(prefPozRot);
                    poz.transform.parent = bubblesHolder.transform;
                    poz.transform.localPosition = new Vector3(deltaX + (j - NRadius) * 2 * R + R * (i % 2), deltaY - (i - NRadius) * RY * R, 0);
                    poz.name = "P" + CountP.ToString().PadLeft(4, '0');
                    Pozicije.Add(poz.GetComponent<Collider2D>());

                    // The centre slot (i = 10, j = 10) fixes the six neighbour names used by the
                    // ROTATION win and island tests.
                    if (i == NRadius && j == NRadius)
                    {
                        PopuniTestRot(CountP);
                    }

                    // CountP advances before the bubble is made, so RB on these bubbles is one
                    // past the number in the slot's name.
                    CountP++;

                    if (redProvera >= 0 && redProvera < Matrica.Length)
                    {
                        int kolonaProvera = j - NRadius + kolonaP;
                        if (kolonaProvera >= 0 && kolonaProvera < bbls.Length && bbls[kolonaProvera] != "E")
                        {
                            // OdaberiBoju runs first for every cell; RC, TNT, DB and ST return -1
                            // there and are handled by name below.
                            int bn = OdaberiBoju(bbls[kolonaProvera]);
                            if (bn != -1)
                            {
                                GameObject bbl = (GameObject)Instantiate(Bubbles[bn]);
                                bbl.name = poz.transform.name.Remove(0, 1);
                                bbl.transform.parent = poz.transform;
                                bbl.transform.localPosition = Vector3.zero;
                                Bubble2 bblB = bbl.GetComponent<Bubble2>();
                                bblB.RB = CountP;
                                bblB.PrefNo = bn;
                                bblB.Red = redProvera;
                                bblB.Kolona = kolonaProvera;
                                raspored.Add(bbl.name, bblB);
                            }

                            // The RC cell holds a hidden green-prefab placeholder with PrefNo 1000
                            // and bPet set. It keeps the centre slot filled and anchors nothing by
                            // colour.
                            if (bbls[kolonaProvera] == "RC")
                            {
                                GameObject bbl = (GameObject)Instantiate(Bubbles[0]);
                                bbl.name = poz.transform.name.Remove(0, 1);
                                bbl.transform.parent = poz.transform;
                                bbl.transform.localPosition = Vector3.zero;
                                Bubble2 bblB = bbl.GetComponent<Bubble2>();
                                bblB.RB = CountP;
                                bblB.PrefNo = 1000;
                                bblB.Red = redProvera;
                                bblB.Kolona = kolonaProvera;
                                bblB.bPet = true;
                                bbl.GetComponent<SpriteRenderer>().enabled = false;
                                bbl.transform.GetComponent<SpriteRenderer>().enabled = false;
                                raspored.Add(bbl.name, bblB);
                            }
                            else if (bbls[kolonaProvera] == "TNT")
                            {
                                GameObject tntGO = (GameObject)Instantiate(prefTNT);
                                tntGO.name = poz.transform.name.Remove(0, 1);
                                tntGO.transform.parent = poz.transform;
                                tntGO.transform.localPosition = Vector3.zero;
                                Bubble2 tntB = tntGO.GetComponent<Bubble2>();
                                tntB.RB = CountP;
                                tntB.PrefNo = 1000;
                                tntB.Red = redProvera;
                                tntB.Kolona = kolonaProvera;
                                tntB.bTNT = true;
                                raspored.Add(tntGO.name, tntB);
                            }
                            else if (bbls[kolonaProvera] == "DB")
                            {
                                GameObject bbl = (GameObject)Instantiate(prefDoubleHitBubble);
                                bbl.name = poz.transform.name.Remove(0, 1);
                                bbl.transform.parent = poz.transform;
                                bbl.transform.localPosition = Vector3.zero;
                                Bubble2 bblB = bbl.GetComponent<Bubble2>();
                                bblB.RB = CountP;
                                bblB.PrefNo = 7;
                                bblB.doubleHitColorNo = variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];
                                bblB.Red = redProvera;
                                bblB.Kolona = kolonaProvera;
                                bblB.bDoubleHitBubble = true;
                                raspored.Add(bbl.name, bblB);
                            }
                            else if (bbls[kolonaProvera] == "ST")
                            {
                                GameObject bbl = (GameObject)Instantiate(prefStone);
                                bbl.name = poz.transform.name.Remove(0, 1);
                                bbl.transform.parent = poz.transform;
                                bbl.transform.localPosition = Vector3.zero;
                                Bubble2 bblS = bbl.GetComponent<Bubble2>();
                                bblS.RB = CountP;
                                bblS.PrefNo = 8;
                                bblS.Red = redProvera;
                                bblS.Kolona = kolonaProvera;
                                bblS.bStone = true;
                                raspored.Add(bbl.name, bblS);
                            }
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
            {
                kosulja.Value.PopuniSusede();
            }
        }
    }

    /// <summary>
    /// Builds the ADDB grid like KreirajMatricuN, but with 101 empty slot rows above the level for
    /// rows that DodajRed adds later, and 20 spare rows below. The first level row is slot row 101,
    /// an odd row, at the holder's origin. Its column 0 is slot 1467 (51 even rows of 15 and 50 odd
    /// rows of 14, then j = 2), which becomes FirstRowRB. There are no bosses, and the objective
    /// text is always the top-row count.
    /// </summary>
    private void KreirajMatricuAdd()
    {
        int startB = 101;
        int EvenStart = 3;


        int TotalLoops = Matrica.Length + 20 + startB;
        int maxVelRed = NEven + 4;

        int CountP = 0;
        NRadius = 7;
        rNorm = string.Empty;
        LastRow = Matrica.Length;
        for (int i = 0; i < TotalLoops; i++)
        {
            string[] bbls = null;
            int redProvera = i - startB;
            if (redProvera >= 0 && redProvera < Matrica.Length)
            {
                bbls = Matrica[redProvera].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
            }

            for (int j = 0; j <= maxVelRed - (i % 2); j++)
            {
                GameObject poz = (GameObject)Instantiate(prefPoz);
                poz.transform.parent = bubblesHolder.transform;
                poz.transform.localPosition = new Vector3(j * 2 * R - R * (NEven + EvenStart + 2) + R * (i % 2), (startB - i) * RY * R, 0);
                poz.name = "P" + CountP.ToString().PadLeft(4, '0');
                Pozicije.Add(poz.GetComponent<Collider2D>());
                if (redProvera >= 0 && redProvera < Matrica.Length)
                {
                    int kolonaProvera = j - EvenStart + Mathf.Abs(i % 2);
                    if (kolonaProvera >= 0 && kolonaProvera < bbls.Length && bbls[kolonaProvera] != "E")
                    {
                        if (bbls[kolonaProvera].StartsWith("P3"))
                        {
                            if (bbls[kolonaProvera].StartsWith("P3C"))
                            {
                                GameObject petenkica = (GameObject)Instantiate(prefPet3A);
                                petenkica.name = "PET_" + poz.transform.name.Remove(0, 1);
                                petenkica.transform.parent = poz.transform;
                                petenkica.transform.localPosition = Vector3.zero;
                                pets.InitPet(petenkica.transform, redProvera, kolonaProvera, CountP, "3");
                            }

                            if (bbls[kolonaProvera].StartsWith("P3C"))
                            {
                                GameObject petenkica = (GameObject)Instantiate(prefPet3B);
                                petenkica.name = "PET_" + poz.transform.name.Remove(0, 1);
                                petenkica.transform.parent = poz.transform;
                                petenkica.transform.localPosition = Vector3.zero;
                                pets.InitPet(petenkica.transform, redProvera, kolonaProvera, CountP, "3");
                            }

                            GameObject empty = (GameObject)Instantiate(this.prefEmptyBubble);
                            empty.name = poz.transform.name.Remove(0, 1);
                            empty.transform.parent = poz.transform;
                            empty.transform.localPosition = Vector3.zero;
                            Bubble2 bjuti = empty.GetComponent<Bubble2>();
                            bjuti.RB = CountP;
                            bjuti.PrefNo = 1000;
                            bjuti.Red = redProvera;
                            bjuti.Kolona = kolonaProvera;
                            bjuti.bPet = true;
                            empty.transform.GetComponent<SpriteRenderer>().enabled = false;
                            raspored.Add(empty.name, bjuti);
                            if (redProvera == 0 && kolonaProvera >= 0 && kolonaProvera < bbls.Length)
                            {
                                rNorm = rNorm + poz.transform.name.Remove(0, 1) + ";";
                                bUpdateObj = true;
                            }
                        }
                        else if (bbls[kolonaProvera] == "TNT")
                        {
                            GameObject tntGO = (GameObject)Instantiate(prefTNT);
                            tntGO.name = poz.transform.name.Remove(0, 1);
                            tntGO.transform.parent = poz.transform;
                            tntGO.transform.localPosition = Vector3.zero;
                            Bubble2 tntB = tntGO.GetComponent<Bubble2>();
                            tntB.RB = CountP;
                            tntB.PrefNo = 1000;
                            tntB.Red = redProvera;
                            tntB.Kolona = kolonaProvera;
                            tntB.bTNT = true;
                            raspored.Add(tntGO.name, tntB);
                        }
                        else if (bbls[kolonaProvera] == "DB")
                        {
                            GameObject bbl = (GameObject)Instantiate(prefDoubleHitBubble);
                            bbl.name = poz.transform.name.Remove(0, 1);
                            bbl.transform.parent = poz.transform;
                            bbl.transform.localPosition = Vector3.zero;
                            Bubble2 bblB = bbl.GetComponent<Bubble2>();
                            bblB.RB = CountP;
                            bblB.PrefNo = 7;
                            bblB.doubleHitColorNo = variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];
                            bblB.Red = redProvera;
                            bblB.Kolona = kolonaProvera;
                            bblB.bDoubleHitBubble = true;
                            raspored.Add(bbl.name, bblB);
                        }
                        else if (bbls[kolonaProvera] == "ST")
                        {
                            GameObject bbl = (GameObject)Instantiate(prefStone);
                            bbl.name = poz.transform.name.Remove(0, 1);
                            bbl.transform.parent = poz.transform;
                            bbl.transform.localPosition = Vector3.zero;
                            Bubble2 bblS = bbl.GetComponent<Bubble2>();
                            bblS.RB = CountP;
                            bblS.PrefNo = 8;
                            bblS.Red = redProvera;
                            bblS.Kolona = kolonaProvera;
                            bblS.bStone = true;
                            raspored.Add(bbl.name, bblS);
                        }
                        else
                        {
                            int bn = OdaberiBoju(bbls[kolonaProvera]);
                            if (bn != -1)
                            {
                                GameObject bbl = (GameObject)Instantiate(Bubbles[bn]);
                                bbl.name = poz.transform.name.Remove(0, 1);
                                bbl.transform.parent = poz.transform;
                                bbl.transform.localPosition = Vector3.zero;
                                Bubble2 bblB = bbl.GetComponent<Bubble2>();
                                bblB.RB = CountP;
                                bblB.PrefNo = bn;
                                bblB.Red = redProvera;
                                bblB.Kolona = kolonaProvera;
                                raspored.Add(bbl.name, bblB);
                            }

                            if (redProvera == 0 && kolonaProvera >= 0 && kolonaProvera < bbls.Length)
                            {
                                rNorm = rNorm + poz.transform.name.Remove(0, 1) + ";";
                                TopPlacesLeft++;
                                bUpdateObj = true;
                            }
                        }
                    }

                    if (redProvera == 0 && kolonaProvera >= 0 && kolonaProvera < bbls.Length)
                    {
                        if (TipNivoa == "ADDB" || TipNivoa == "NORMAL" || TipNivoa == "TIME")
                        {
                            GameObject ggP = (GameObject)Instantiate(GoalTopParticle.gameObject);
                            GoalStarArr[kolonaProvera] = ggP.transform.GetComponent<GoalStar>();
                            GoalStarArr[kolonaProvera].CopyPosTransform = poz.transform;
                        }
                    }

                    if (redProvera == 0 && kolonaProvera == 0)
                    {
                        FirstRowRB = CountP;
                        FirstRowOdd = true;
                    }
                }
                CountP++;
            }
        }

        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            kosulja.Value.PopuniSusede();
        }

        pets.PopuniSusede();

        {
            int tfc = 6 - (TopPlacesLeft - 5);
            if (tfc < 0) { tfc = 0; }
            if (tfc > 6) { tfc = 6; }
            SendMessage("UpdateObjectives", tfc.ToString() + "/6");
        }
    }

    /// <summary>
    /// Stores the names of the six slots around the rotation centre. Slot rows hold 21 and 20
    /// slots, so with centre c the row above has c - 21 and c - 20, the same row has c - 1 and c +
    /// 1, and the row below has c + 20 and c + 21. Here c is 215 (ten rows of 21 and 20 slots, then
    /// j = 10), giving 0194, 0195, 0214, 0216, 0235 and 0236.
    /// </summary>
    void PopuniTestRot(int CountP)
    {
        rotRB = CountP;
        r0 = (rotRB - NRadius * 2 - 1).ToString().PadLeft(4, '0');
        r1 = (rotRB - NRadius * 2).ToString().PadLeft(4, '0');
        r2 = (rotRB - 1).ToString().PadLeft(4, '0');
        r3 = (rotRB + 1).ToString().PadLeft(4, '0');
        r4 = (rotRB + NRadius * 2).ToString().PadLeft(4, '0');
        r5 = (rotRB + NRadius * 2 + 1).ToString().PadLeft(4, '0');
    }


    /// <summary>
    /// Chooses the win test by level type; an unknown type never wins.
    /// </summary>
    public bool TestEndGame()
    {

        if (TipNivoa == "NORMAL")
        {
            return TestEndGameN();
        }
        else if (TipNivoa == "ROTATION")
        {
            return TestEndGameR();
        }
        else if (TipNivoa == "PET")
        {
            return TestEndGameP();
        }
        else if (TipNivoa == "TIME")
        {
            return TestEndGameN();
        }
        else if (TipNivoa == "ADDB")
        {
            return TestEndGameN();
        }
        else if (TipNivoa == "BOSS")
        {
            return TestEndGameB();
        }
        return false;
    }

    /// <summary>
    /// Drops cut-off bubbles first, then shows how many bosses remain. The level is won when
    /// boss.bossList is empty: the bonus run starts, and every remaining grid bubble falls as a
    /// bonus and leaves raspored.
    /// </summary>
    public bool TestEndGameB()
    {
        TestIslandsB();

        SendMessage("UpdateObjectives", boss.bossList.Count.ToString());

        if (boss.bossList.Count > 0)
        {
            return false;
        }
        else
        {
            MainChar.NewState = MainChar.CharacterState.HappyWin;
            Monkey.NewState = Monkey.CharacterState.HappyWin;
            bEndGame = true;
            ShootLeftBubbles();
            List<string> keysToRemove = new List<string>();
            foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
            {
                Bubble2 bbl2 = kosulja.Value;
                bbl2.GetComponent<Rigidbody2D>().gravityScale = 4f;
                bbl2.transform.parent = null;
                bbl2.gameObject.layer = LayerMask.NameToLayer("Bonus");
                bbl2.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                if (!bbl2.bPet && !bbl2.bBOSS)
                {
                    bbl2.gameObject.GetComponent<Collider2D>().isTrigger = false;
                    bbl2.gameObject.GetComponent<Collider2D>().enabled = true;
                }
                // Random.Range(-1, 1) with ints returns -1 or 0, and Mathf.Sign(0) is 1, so the
                // push goes left or right. The sideways force is 80-149 and the upward force
                // 50-99.
                bbl2.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(80, 150), UnityEngine.Random.Range(50, 100)));
                bbl2.transform.localRotation = Quaternion.identity;
                bbl2.GetComponent<Rigidbody2D>().fixedAngle = true;
                bbl2.IzbaciIzListeSuseda(bbl2);
                bbl2.bIzolovan = true;
                keysToRemove.Add(kosulja.Key);
                bbl2.transform.GetComponent<SpriteRenderer>().sortingOrder = 60;
                bbl2.gameObject.tag = "freeB";
            }
            foreach (var item in keysToRemove)
            {
                raspored.Remove(item);
            }
            return true;
        }
    }

    /// <summary>
    /// Same as the boss test, but counting pets.petList after TestIslandsP has dropped cut-off
    /// bubbles and checked the pets.
    /// </summary>
    public bool TestEndGameP()
    {
        TestIslandsP();

        SendMessage("UpdateObjectives", pets.petList.Count.ToString());
        if (pets.petList.Count > 0)
        {
            return false;
        }
        else
        {
            MainChar.NewState = MainChar.CharacterState.HappyWin;
            Monkey.NewState = Monkey.CharacterState.HappyWin;
            bEndGame = true;
            ShootLeftBubbles();
            List<string> keysToRemove = new List<string>();
            foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
            {
                Bubble2 bbl2 = kosulja.Value;
                bbl2.GetComponent<Rigidbody2D>().gravityScale = 4f;
                bbl2.transform.parent = null;
                bbl2.gameObject.layer = LayerMask.NameToLayer("Bonus");
                bbl2.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                if (!bbl2.bPet && !bbl2.bBOSS)
                {
                    bbl2.gameObject.GetComponent<Collider2D>().isTrigger = false;
                    bbl2.gameObject.GetComponent<Collider2D>().enabled = true;
                }
                bbl2.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(80, 150), UnityEngine.Random.Range(50, 100)));
                bbl2.transform.localRotation = Quaternion.identity;
                bbl2.GetComponent<Rigidbody2D>().fixedAngle = true;
                bbl2.IzbaciIzListeSuseda(bbl2);
                bbl2.bIzolovan = true;
                keysToRemove.Add(kosulja.Key);
                bbl2.transform.GetComponent<SpriteRenderer>().sortingOrder = 60;
                bbl2.gameObject.tag = "freeB";
            }
            foreach (var item in keysToRemove)
            {
                raspored.Remove(item);
            }
            return true;
        }
    }
    /// <summary>
    /// The six neighbour names around the rotation centre from PopuniTestRot; they are static so
    /// the static TestIslandsR can start its search from them.
    /// </summary>
    static string r0;
    static string r1;
    static string r2;
    static string r3;
    static string r4;
    static string r5;
    /// <summary>
    /// ROTATION win test. The level is won once each of the six slots around the centre has no
    /// object by that name or holds a bubble in Spojeno. The bonus run then starts, TestIslandsR
    /// drops bubbles no longer joined to the centre, LION_FREE gets AnimRotEnd, and bEndGame is
    /// set.
    /// </summary>
    public bool TestEndGameR()
    {
        GameObject ps = null;

        ps = GameObject.Find(r0);
        if (ps != null && !Spojeno.Contains(ps.GetComponent<Bubble2>()))
        {
            return false;
        }
        ps = GameObject.Find(r1);
        if (ps != null && !Spojeno.Contains(ps.GetComponent<Bubble2>()))
        {
            return false;
        }
        ps = GameObject.Find(r2);
        if (ps != null && !Spojeno.Contains(ps.GetComponent<Bubble2>()))
        {
            return false;
        }
        ps = GameObject.Find(r3);
        if (ps != null && !Spojeno.Contains(ps.GetComponent<Bubble2>()))
        {
            return false;
        }
        ps = GameObject.Find(r4);
        if (ps != null && !Spojeno.Contains(ps.GetComponent<Bubble2>()))
        {
            return false;
        }
        ps = GameObject.Find(r5);
        if (ps != null && !Spojeno.Contains(ps.GetComponent<Bubble2>()))
        {
            return false;
        }

        ShootLeftBubbles();
        TestIslandsR();
        GameObject.Find("LION_FREE").SendMessage("AnimRotEnd");
        MainChar.NewState = MainChar.CharacterState.HappyWin;
        Monkey.NewState = Monkey.CharacterState.HappyWin;
        bEndGame = true;
        return true;
    }
    /// <summary>
    /// Top-row win test for NORMAL, TIME and ADDB. Start from NOdd (one fewer on ADDB when the top
    /// row is odd) and subtract each top-row name still in raspored. More than 5 wins. Example:
    /// with 11 slots, 6 bubbles left give 5, no win yet; 5 left give 6, a win. The remaining grid
    /// then falls as bonus bubbles.
    /// </summary>
    public bool TestEndGameN()
    {
        int addB = 0;
        if (TipNivoa == "ADDB")
        {
            addB = FirstRowOdd ? 1 : 0;
        }
        int TotalFalseCount = NOdd - addB;
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (rNorm.Contains(kosulja.Key))
            {
                TotalFalseCount--;
            }
        }
        int tfc = TotalFalseCount;
        if (tfc < 0) { tfc = 0; }
        if (tfc > 6) { tfc = 6; }
        SendMessage("UpdateObjectives", tfc.ToString() + "/6");
        if (TotalFalseCount > 5)
        {
            ShootLeftBubbles();
            MainChar.NewState = MainChar.CharacterState.HappyWin;
            Monkey.NewState = Monkey.CharacterState.HappyWin;
            bEndGame = true;

            List<string> keysToRemove = new List<string>();
            foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
            {
                Bubble2 bbl2 = kosulja.Value;
                bbl2.GetComponent<Rigidbody2D>().gravityScale = 4f;
                bbl2.transform.parent = null;
                bbl2.gameObject.layer = LayerMask.NameToLayer("Bonus");
                bbl2.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                if (!bbl2.bPet && !bbl2.bBOSS) { 
                    bbl2.gameObject.GetComponent<Collider2D>().isTrigger = false;
                    bbl2.gameObject.GetComponent<Collider2D>().enabled = true;
                }
                bbl2.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(80, 150), UnityEngine.Random.Range(50, 100)));
                bbl2.transform.localRotation = Quaternion.identity;
                bbl2.GetComponent<Rigidbody2D>().fixedAngle = true;
                bbl2.IzbaciIzListeSuseda(bbl2);
                bbl2.bIzolovan = true;
                keysToRemove.Add(kosulja.Key);
                bbl2.transform.GetComponent<SpriteRenderer>().sortingOrder = 60;
                bbl2.gameObject.tag = "freeB";
            }
            foreach (var item in keysToRemove)
            {
                raspored.Remove(item);
            }

            return true;
        }

        return false;
    }

    bool bTestIsl = false;
    /// <summary>
    /// Chooses the island test by level type. Each test drops bubbles cut off from the anchors and
    /// always returns false, so the result carries no information.
    /// </summary>
    public bool TestIslands()
    {
        bTestIsl = false;
        if (TipNivoa == "NORMAL" || TipNivoa == "TIME" || TipNivoa == "ADDB")
        {
            bTestIsl = TestIslandsN();
        }
        else if (TipNivoa == "ROTATION")
        {
            bTestIsl = TestIslandsR();
        }
        else if (TipNivoa == "PET")
        {
            bTestIsl = TestIslandsP();
        }
        else if (TipNivoa == "BOSS")
        {
            bTestIsl = TestIslandsB();
        }
        return bTestIsl;
    }

    /// <summary>
    /// Runs every half second from Start.
    /// </summary>
    public void TestFreeBubbles()
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("freeB");
        if (gos.Length > 0)
        {
            SendMessage("PromenaVidljivosti", true);
        }
        else
        {
            SendMessage("PromenaVidljivosti", false);
        }
    }

    /// <summary>
    /// Island test for BOSS levels. Top-row bubbles in rNorm and every boss placeholder are
    /// anchors, and all other bubbles start marked as isolated. Bubbles that the flood fill below
    /// cannot reach keep that mark and fall. Example: a cluster that hung only from a bubble that
    /// was just popped has no path to an anchor, so it falls.
    /// </summary>
    public bool TestIslandsB()
    {
        List<string> polaznaTemena = new List<string>();
        List<string> Temena = new List<string>();


        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (rNorm.Contains(kosulja.Key))
            {
                kosulja.Value.bIzolovan = false;
                kosulja.Value.bIspitan = false;
                polaznaTemena.Add(kosulja.Key);
            }
            else
            {
                if (kosulja.Value.bBOSS)
                {
                    kosulja.Value.bIzolovan = false;
                    kosulja.Value.bIspitan = false;
                    polaznaTemena.Add(kosulja.Key);
                }
                else
                {
                    kosulja.Value.bIzolovan = true;
                    kosulja.Value.bIspitan = false;
                }
            }
        }

        // Breadth-first flood fill. Each pass marks the current frontier as reached and queues the
        // names of its unvisited neighbours; a name queued twice is skipped by the bIspitan check,
        // and names no longer in raspored are skipped too.
        while (polaznaTemena.Count > 0)
        {
            foreach (string polazno in polaznaTemena)
            {
                if (raspored.ContainsKey(polazno) && !raspored[polazno].bIspitan)
                {
                    raspored[polazno].bIzolovan = false;
                    raspored[polazno].bIspitan = true;
                    foreach (Bubble2 s in raspored[polazno].Susedi)
                    {
                        if (!s.bIspitan)
                        {
                            Temena.Add(s.transform.name);
                        }
                    }
                }
            }


            polaznaTemena.Clear();
            polaznaTemena = new List<string>(Temena);
            Temena.Clear();
        }

        // Isolated TNT does not fall. Only the last isolated TNT found is set off, through
        // AktivirajTNT after the loop.
        Bubble2 tntBbl = null;
        List<string> keysToRemove = new List<string>();
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (kosulja.Value.bIzolovan)
            {
                Bubble2 bbl2 = kosulja.Value;
                if (!bbl2.bTNT)
                {
                    bbl2.GetComponent<Rigidbody2D>().gravityScale = 4f;
                    bbl2.transform.parent = null;
                    bbl2.gameObject.layer = LayerMask.NameToLayer("Bonus");
                    bbl2.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                    if (!bbl2.bPet && !bbl2.bBOSS)
                    {
                        bbl2.gameObject.GetComponent<Collider2D>().isTrigger = false;
                        bbl2.gameObject.GetComponent<Collider2D>().enabled = true;
                    }
                    bbl2.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(80, 150), UnityEngine.Random.Range(50, 100)));
                    bbl2.transform.localRotation = Quaternion.identity;
                    bbl2.GetComponent<Rigidbody2D>().fixedAngle = true;
                    Spojeno.Remove(bbl2);
                    bbl2.IzbaciIzListeSuseda(bbl2);

                    bbl2.transform.GetComponent<SpriteRenderer>().sortingOrder = 60;
                    keysToRemove.Add(kosulja.Key);
                }
                else
                {
                    tntBbl = bbl2;
                }
                bbl2.gameObject.tag = "freeB";

            }
        }

        if (tntBbl != null)
        {
            tntBbl.AktivirajTNT(tntBbl);
        }

        // Keys are removed only after the loop, since raspored cannot change while it is
        // enumerated.
        foreach (var item in keysToRemove)
        {
            raspored.Remove(item);
        }

        TestColors();
        return false;
    }

    /// <summary>
    /// Island test for PET levels: the same flood fill as TestIslandsB, with only the rNorm top row
    /// as anchors. pets.TestPets then runs on the reduced board.
    /// </summary>
    public bool TestIslandsP()
    {
        List<string> polaznaTemena = new List<string>();
        List<string> Temena = new List<string>();

        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (rNorm.Contains(kosulja.Key))
            {
                kosulja.Value.bIzolovan = false;
                kosulja.Value.bIspitan = false;
                polaznaTemena.Add(kosulja.Key);
            }
            else
            {
                kosulja.Value.bIzolovan = true;
                kosulja.Value.bIspitan = false;
            }
        }

        while (polaznaTemena.Count > 0)
        {
            foreach (string polazno in polaznaTemena)
            {
                if (raspored.ContainsKey(polazno) && !raspored[polazno].bIspitan)
                {
                    raspored[polazno].bIzolovan = false;
                    raspored[polazno].bIspitan = true;
                    foreach (Bubble2 s in raspored[polazno].Susedi)
                    {
                        if (!s.bIspitan)
                        {
                            Temena.Add(s.transform.name);
                        }
                    }
                }
            }


            polaznaTemena.Clear();
            polaznaTemena = new List<string>(Temena);
            Temena.Clear();
        }

        Bubble2 tntBbl = null;
        List<string> keysToRemove = new List<string>();
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (kosulja.Value.bIzolovan)
            {
                Bubble2 bbl2 = kosulja.Value;
                if (!bbl2.bTNT)
                {
                    bbl2.GetComponent<Rigidbody2D>().gravityScale = 4f;
                    bbl2.transform.parent = null;
                    bbl2.gameObject.layer = LayerMask.NameToLayer("Bonus");
                    bbl2.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                    if (!bbl2.bPet && !bbl2.bBOSS)
                    {
                        bbl2.gameObject.GetComponent<Collider2D>().isTrigger = false;
                        bbl2.gameObject.GetComponent<Collider2D>().enabled = true;
                    }
                    bbl2.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(80, 150), UnityEngine.Random.Range(50, 100)));
                    bbl2.transform.localRotation = Quaternion.identity;
                    bbl2.GetComponent<Rigidbody2D>().fixedAngle = true;
                    Spojeno.Remove(bbl2);
                    bbl2.IzbaciIzListeSuseda(bbl2);

                    bbl2.transform.GetComponent<SpriteRenderer>().sortingOrder = 60;
                    keysToRemove.Add(kosulja.Key);
                }
                else
                {
                    tntBbl = bbl2;
                }
                bbl2.gameObject.tag = "freeB";

            }
        }

        if (tntBbl != null)
        {
            tntBbl.AktivirajTNT(tntBbl);
        }

        foreach (var item in keysToRemove)
        {
            raspored.Remove(item);
        }
        pets.TestPets();

        TestColors();

        return false;
    }

    /// <summary>
    /// Island test for ROTATION levels. The anchors are the six slots around the centre named by
    /// r0-r5, so bubbles linked only to the centre cell itself still count as isolated.
    /// </summary>
    public static bool TestIslandsR()
    {
        List<string> polaznaTemena = new List<string>();
        List<string> Temena = new List<string>();


        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (kosulja.Key == r0 || kosulja.Key == r1 || kosulja.Key == r2 || kosulja.Key == r3 || kosulja.Key == r4 || kosulja.Key == r5)
            {
                kosulja.Value.bIzolovan = false;
                kosulja.Value.bIspitan = false;
                polaznaTemena.Add(kosulja.Key);
            }
            else
            {
                kosulja.Value.bIzolovan = true;
                kosulja.Value.bIspitan = false;
            }
        }

        while (polaznaTemena.Count > 0)
        {
            foreach (string polazno in polaznaTemena)
            {
                if (raspored.ContainsKey(polazno) && !raspored[polazno].bIspitan)
                {
                    raspored[polazno].bIzolovan = false;
                    raspored[polazno].bIspitan = true;
                    foreach (Bubble2 s in raspored[polazno].Susedi)
                    {
                        if (!s.bIspitan && s != null && s.transform != null)
                        {
                            Temena.Add(s.transform.name);
                        }
                    }
                }
            }


            polaznaTemena.Clear();
            polaznaTemena = new List<string>(Temena);
            Temena.Clear();
        }

        Bubble2 tntBbl = null;
        List<string> keysToRemove = new List<string>();
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (kosulja.Value.bIzolovan)
            {
                Bubble2 bbl2 = kosulja.Value;
                if (!bbl2.bTNT)
                {
                    bbl2.GetComponent<Rigidbody2D>().gravityScale = 4f;
                    bbl2.transform.parent = null;
                    bbl2.gameObject.layer = LayerMask.NameToLayer("Bonus");
                    bbl2.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                    if (!bbl2.bPet && !bbl2.bBOSS)
                    {
                        bbl2.gameObject.GetComponent<Collider2D>().isTrigger = false;
                        bbl2.gameObject.GetComponent<Collider2D>().enabled = true;
                    }
                    bbl2.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(80, 150), UnityEngine.Random.Range(50, 100)));
                    bbl2.transform.localRotation = Quaternion.identity;
                    bbl2.GetComponent<Rigidbody2D>().fixedAngle = true;
                    Spojeno.Remove(bbl2);
                    bbl2.IzbaciIzListeSuseda(bbl2);
                    bbl2.transform.GetComponent<SpriteRenderer>().sortingOrder = 60;
                    keysToRemove.Add(kosulja.Key);
                }
                else
                {
                    tntBbl = bbl2;
                }
                bbl2.gameObject.tag = "freeB";

            }
        }

        if (tntBbl != null)
        {
            tntBbl.AktivirajTNT(tntBbl);
        }

        foreach (var item in keysToRemove)
        {
            raspored.Remove(item);
        }
        TestColors();
        return false;
    }

    /// <summary>
    /// Island test for NORMAL, TIME and ADDB levels, anchored on the rNorm top row. It is static,
    /// so TestColors runs without an instance.
    /// </summary>
    public static bool TestIslandsN()
    {
        List<string> polaznaTemena = new List<string>();
        List<string> Temena = new List<string>();
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (rNorm.Contains(kosulja.Key))
            {
                kosulja.Value.bIzolovan = false;
                kosulja.Value.bIspitan = false;
                polaznaTemena.Add(kosulja.Key);
            }
            else
            {
                kosulja.Value.bIzolovan = true;
                kosulja.Value.bIspitan = false;
            }
        }

        while (polaznaTemena.Count > 0)
        {
            foreach (string polazno in polaznaTemena)
            {
                if (raspored.ContainsKey(polazno) && !raspored[polazno].bIspitan)
                {
                    raspored[polazno].bIzolovan = false;
                    raspored[polazno].bIspitan = true;
                    foreach (Bubble2 s in raspored[polazno].Susedi)
                    {
                        if (!s.bIspitan && s != null && s.transform != null)
                        {
                            Temena.Add(s.transform.name);
                        }
                    }
                }
            }


            polaznaTemena.Clear();
            polaznaTemena = new List<string>(Temena);
            Temena.Clear();
        }

        Bubble2 tntBbl = null;
        List<string> keysToRemove = new List<string>();
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (kosulja.Value.bIzolovan)
            {
                Bubble2 bbl2 = kosulja.Value;
                if (!bbl2.bTNT)
                {
                    bbl2.GetComponent<Rigidbody2D>().gravityScale = 4f;
                    bbl2.transform.parent = null;
                    bbl2.gameObject.layer = LayerMask.NameToLayer("Bonus");
                    bbl2.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                    if (!bbl2.bPet && !bbl2.bBOSS)
                    {
                        bbl2.gameObject.GetComponent<Collider2D>().isTrigger = false;
                        bbl2.gameObject.GetComponent<Collider2D>().enabled = true;
                    }
                    bbl2.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(80, 150), UnityEngine.Random.Range(50, 100)));
                    bbl2.transform.localRotation = Quaternion.identity;
                    bbl2.GetComponent<Rigidbody2D>().fixedAngle = true;
                    Spojeno.Remove(bbl2);
                    bbl2.IzbaciIzListeSuseda(bbl2);
                    bbl2.transform.GetComponent<SpriteRenderer>().sortingOrder = 60;
                    keysToRemove.Add(kosulja.Key);
                }
                else
                {
                    tntBbl = bbl2;
                }
                bbl2.gameObject.tag = "freeB";
            }
        }

        if (tntBbl != null)
        {
            tntBbl.AktivirajTNT(tntBbl);
        }

        foreach (var item in keysToRemove)
        {
            raspored.Remove(item);
        }

        TestColors();

        return false;
    }

    /// <summary>
    /// Recomputes LastRow 0.1 s after a landing and slides the grid if the value changed. Example:
    /// a deepest Red of 14 gives LastRow 15, so MoveToBottom sets the holder two rows above its
    /// start. ADDB levels skip the slide.
    /// </summary>
    public void TestMove()
    {
        StartCoroutine(WaitTestMove());
    }

    IEnumerator WaitTestMove()
    {
        yield return new WaitForSeconds(0.1f);
        int LastRowTmp = -1;
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (LastRowTmp < kosulja.Value.Red)
            {
                LastRowTmp = kosulja.Value.Red;
            }
        }
        LastRowTmp++;
        if (LastRowTmp != LastRow)
        {
            LastRow = LastRowTmp;
            if (TipNivoa != "ADDB")
            {
                MoveToBottom();
            }
        }
    }

    /// <summary>
    /// Narrows the colour table to colours still on the board. Entries whose colour is gone take
    /// the first colour found, and the distinct values are then repeated in turn. Example: table
    /// {3,0,4,1,2} with colours [2,0] on the board becomes {2,0,2,2,2}, then {2,0,2,0,2}, so random
    /// picks give 2 three times in five. An empty board leaves the table alone. ADDB resets it to
    /// all five colours first.
    /// </summary>
    public static void TestColors()
    {
        if (TipNivoa == "ADDB")
        {
            variranjeB = new int[] { 0, 1, 2, 3, 4 };
        }

        bojeNaEkranu.Clear();

        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (kosulja.Value.PrefNo < 5 && kosulja.Value.PrefNo > -1)
            {
                if (!bojeNaEkranu.Contains(kosulja.Value.PrefNo))
                {
                    bojeNaEkranu.Add(kosulja.Value.PrefNo);
                }
            }
        }

        if (TipNivoa == "BOSS")
        {
            for (int i = 0; i < Boss.bossColors.Count; i++)
            {
                if (!bojeNaEkranu.Contains(Boss.bossColors[i]))
                {
                    bojeNaEkranu.Add(Boss.bossColors[i]);
                }
            }
        }

        if (bojeNaEkranu.Count > 0)
        {
            for (int i = 0; i < variranjeB.Length; i++)
            {
                if (!bojeNaEkranu.Contains(variranjeB[i]))
                {
                    variranjeB[i] = bojeNaEkranu[0];
                    bTestBullet = true;
                }
            }
        }

        List<int> lr = new List<int>();
        for (int i = 0; i < variranjeB.Length; i++)
        {
            if (!lr.Contains(variranjeB[i]))
            {
                lr.Add(variranjeB[i]);
            }
        }

        int ivari = 0;
        for (int i = 0; i < variranjeB.Length; i++)
        {
            if (ivari >= lr.Count)
            {
                ivari = 0;
            }
            variranjeB[i] = lr[ivari];
            ivari++;
        }
    }

    /// <summary>
    /// Checks every 0.5 s until no freeB object remains, then stops the confetti and shows the win
    /// menu if a receiver exists.
    /// </summary>
    IEnumerator TestBonusCollected()
    {
        yield return new WaitForSeconds(0.5f);
        GameObject[] gob = GameObject.FindGameObjectsWithTag("freeB");
        while (gob.Length > 0)
        {
            yield return new WaitForSeconds(0.5f);
            gob = GameObject.FindGameObjectsWithTag("freeB");
        }
        GameObject.Find("Particles").SendMessage("ConfettiStop");
        SendMessage("ShowWinMenu", SendMessageOptions.DontRequireReceiver);

        yield return null;
    }

    /// <summary>
    /// Starts the win sequence: the last-bubble achievement if no shots are left, the win music,
    /// the bonus bubbles and the wait for them to be collected, and the btnLevelObjectiveClick
    /// message.
    /// </summary>
    private void ShootLeftBubbles()
    {
        if (BubblesLeft == 0)
        {
            AchievementsScript.SolvedWithLastBubble();
        }


        AUDIO.StopAllMusic();
        AUDIO.PlayMusic("Win_level");
        bWinGame = true;
        StartCoroutine(CreateBonusBubble());
        StartCoroutine("TestBonusCollected");
        SendMessage("btnLevelObjectiveClick");
    }

    /// <summary>
    /// Fires every remaining shot as a falling bonus bubble, one every 0.2 s, and counts
    /// BubblesLeft down as it goes. When it finishes, the preview background and the bubble counter
    /// are hidden.
    /// </summary>
    private IEnumerator CreateBonusBubble()
    {
        GameObject.Find("Particles").SendMessage("Confetti");
        if (TipNivoa == "ADDB")
        {
            // ADDB levels have no real count, so they get 5-9 bonus bubbles (an int Random.Range
            // excludes 10).
            BubblesLeft = Mathf.FloorToInt(UnityEngine.Random.Range(5, 10));
        }

        int tmpBL = BubblesLeft;
        for (int i = 0; i < tmpBL; i++)
        {
            // Reset to all five colours each time, so bonus colours stay uniform whatever
            // TestColors left in the table.
            variranjeB = new int[] { 0, 1, 2, 3, 4 };
            shootBubbleType = (Game.BubbleType)variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];

            nextBubbleType = shootBubbleType;

            if (BubblesLeft > 0)
            {
                switch (nextBubbleType)
                {
                    case Game.BubbleType.green:
                        this.NextBubble.sprite = this.sGreen;
                        break;
                    case Game.BubbleType.blue:
                        this.NextBubble.sprite = this.sBlue;
                        break;
                    case Game.BubbleType.violet:
                        this.NextBubble.sprite = this.sViolet;
                        break;
                    case Game.BubbleType.red:
                        this.NextBubble.sprite = this.sRed;
                        break;
                    case Game.BubbleType.yellow:
                        this.NextBubble.sprite = this.sYellow;
                        break;
                    default:
                        this.NextBubble.sprite = null;
                        break;
                }
            }
            else
            {
                NextBubble.sprite = null;
                nextBubbleType = Game.BubbleType.empty;
            }

            yield return new WaitForSeconds(0.2f);

            BubblesLeft--;
            SendMessage("SetBubblesLeftBonus");

            switch (shootBubbleType)
            {
                case Game.BubbleType.green:
                    _ShootBubble = (GameObject)Object.Instantiate(this.Bubbles[0]);
                    _ShootBubble.transform.position = this.BubbleStart.transform.position;
                    _ShootBubble.GetComponent<Bubble2>().PrefNo = 0;
                    break;
                case Game.BubbleType.blue:
                    _ShootBubble = (GameObject)Object.Instantiate(this.Bubbles[1]);
                    _ShootBubble.transform.position = this.BubbleStart.transform.position;
                    _ShootBubble.GetComponent<Bubble2>().PrefNo = 1;
                    break;
                case Game.BubbleType.violet:
                    _ShootBubble = (GameObject)Object.Instantiate(this.Bubbles[2]);
                    _ShootBubble.transform.position = this.BubbleStart.transform.position;
                    _ShootBubble.GetComponent<Bubble2>().PrefNo = 2;
                    break;
                case Game.BubbleType.red:
                    _ShootBubble = (GameObject)Object.Instantiate(this.Bubbles[3]);
                    _ShootBubble.transform.position = this.BubbleStart.transform.position;
                    _ShootBubble.GetComponent<Bubble2>().PrefNo = 3;
                    break;
                case Game.BubbleType.yellow:
                    _ShootBubble = (GameObject)Object.Instantiate(this.Bubbles[4]);
                    _ShootBubble.transform.position = this.BubbleStart.transform.position;
                    _ShootBubble.GetComponent<Bubble2>().PrefNo = 4;
                    break;
            }
            _ShootBubble.transform.parent = null;

            _ShootBubble.transform.localRotation = Quaternion.identity;



            _ShootBubble.tag = "bubble";
            _ShootBubble.tag = "freeB";


            _ShootBubble.layer = LayerMask.NameToLayer("Bonus");
            _ShootBubble.GetComponent<Rigidbody2D>().fixedAngle = true;


            _ShootBubble.GetComponent<Rigidbody2D>().isKinematic = false;
            Bubble2 bbl = _ShootBubble.GetComponent<Bubble2>();
            bbl.GetComponent<Rigidbody2D>().gravityScale = 4f;
            bbl.gameObject.GetComponent<Collider2D>().isTrigger = false;
            bbl.gameObject.GetComponent<Collider2D>().enabled = true;
            bbl.bIzolovan = true;
            bbl.Susedi.Clear();
            bbl.transform.GetComponent<SpriteRenderer>().sortingOrder = 60;
            if (i > BubblesLeft - 1)
            {
                NextBubble.sprite = null;
            }

            // Launched mostly upward: 100-149 to the left or right and 900-1199 upward.
            _ShootBubble.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(100, 150), UnityEngine.Random.Range(900, 1200)));
            GameObject shootBubble = GameObject.Find("BULLET");
            if (shootBubble != null)
            {
                Destroy(shootBubble);
            }
        }

        GameObject.Find("NextBubbleBG").GetComponent<SpriteRenderer>().enabled = false;
        GameObject.Find("txtBubblesLeft").GetComponent<Text>().enabled = false;
    }

    /// <summary>
    /// Attaches a bubble that has landed in slot _parent at world position pozicija. The slot
    /// number is parsed from the name after its P, and nothing happens if it does not parse. The
    /// new bubble copies the nearest bubble's colour unless that PrefNo is -2, 1000, 7 or 8; then a
    /// random prefab index is used. Afterwards it runs the joker swap, recomputes LastRow, applies
    /// rotation torque and reloads the cannon.
    /// </summary>
    public void DodajKuglicu(Transform _parent, int _najbliziPrefNo, UnityEngine.Vector3 pozicija)
    {
        int rb = 0;
        int prefNo = Mathf.FloorToInt(UnityEngine.Random.Range(0, variranjeB.Length));
        if (int.TryParse(_parent.name.Remove(0, 1), out rb))
        {
            if ((_najbliziPrefNo != -2) && _najbliziPrefNo !=1000 && _najbliziPrefNo != 7 && _najbliziPrefNo != 8)
            {
                prefNo = _najbliziPrefNo;
            }

            GameObject bbl = (GameObject)Instantiate(Bubbles[prefNo]);
            bbl.name = _parent.name.Remove(0, 1);
            bbl.transform.parent = _parent;
            bbl.transform.position = pozicija;
            Bubble2 bblB = bbl.GetComponent<Bubble2>();
            bblB.RB = rb;
            bblB.PrefNo = prefNo;
            // Red -1 means the row is unknown; it does not raise the maximum that WaitTestMove
            // finds.
            bblB.Red = -1;
            bblB.enabled = true;

            bblB.ZamenaJoker();
            TestMove();
            RotateBubbles(bblB);

            CreteNextBubble();
            // When the boss code asked for a test, the boss is checked against this bubble's
            // colour and slot, the placed bubble is destroyed, and the win test runs.
            if (Boss.bTestBoss)
            {
                Boss.bTestBoss = false;
                Boss b = Camera.main.GetComponent<Boss>();
                Boss.ShootBColor = _najbliziPrefNo;
                Boss.ShootBName = _parent.name.Remove(0, 1);
                b.TestBoss();
                
                bblB.Unisti();
                TestEndGame();
            }

            // Spojeno is rebuilt from the new bubble for the checks that follow.
            Spojeno.Clear();
            bblB.PovezaniSusedi();
        }
    }

    /// <summary>
    /// Spends 50 coins for 5 more shots and reopens the game. If the gate lets CreteNextBubble run,
    /// it counts the loaded bubble, so the counter then shows 4.
    /// </summary>
    public void BuyMoreBubbles() {
        GameData.Coins -= 50;
        BubblesLeft = 5;
        bEndGame = false;

        MainChar.NewState = MainChar.CharacterState.Happy;

        nextBubbleType = (Game.BubbleType)variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];
        CreteNextBubble();
    }

    /// <summary>
    /// Spends 50 coins for 20.99 s on the timer plus one shot, unpauses the timer and reopens the
    /// game. It reloads only if no BULLET exists.
    /// </summary>
    public void BuyMoreTime() {
        GameData.Coins -= 50;
        gtimer.TimeLeft = 20.99f;
        gtimer.bPlayWarning = false;
        BubblesLeft++;
        sc.SetBubblesLeft(); // the counter shows the added bubble at once, not only after the next shot
        gtimer.bPause = false;
        bEndGame = false;
        MainChar.NewState = MainChar.CharacterState.Happy;
        if (GameObject.Find("BULLET") == null)
        {
            nextBubbleType = (Game.BubbleType)variranjeB[Mathf.FloorToInt(UnityEngine.Random.Range(0, 5))];
            CreteNextBubble();
        }
}

    /// <summary>
    /// Shows one colour replaced by another so the player can confirm or revert it. Every bubble of
    /// oldColor in raspored gets a prefSelected marker and the sprite and PrefNo of newColor. A
    /// double-hit bubble is recoloured only while its hitCount is 1. It needs at least two board
    /// colours; on BOSS levels it needs two that are not boss colours and picks only among those.
    /// </summary>
    public void OneColorLess()
    {
        if (bojeNaEkranu.Count < 2)
        {
            Debug.Log("NIJE MOGUCE ZAMENITI BOJU");
            return;
        }

        // Outside BOSS levels, oldColor is a random table entry and newColor the first entry that
        // differs from it.
        int pomInd = Mathf.FloorToInt(UnityEngine.Random.Range(0, variranjeB.Length));
        int oldColor = variranjeB[pomInd];
        int newColor = variranjeB[pomInd];
        OneColorLessList.Clear();

        if (TipNivoa == "BOSS")
        {
            if (bojeNaEkranu.Count - Boss.bossColors.Count < 2)
            {
                Debug.Log("NIJE MOGUCE ZAMENITI BOJU BOSS-A");
                return;
            }

            int[] newColors = new int[bojeNaEkranu.Count - Boss.bossColors.Count];
            int i2 = 0;
            for (int i = 0; i < bojeNaEkranu.Count; i++)
            {
                if (!Boss.bossColors.Contains(bojeNaEkranu[i]))
                {
                    newColors[i2] = bojeNaEkranu[i];
                    i2++;
                }
            }
            int rnd = Mathf.FloorToInt(UnityEngine.Random.Range(0, newColors.Length));
            oldColor = newColors[rnd];
            for (int i = 0; i < newColors.Length; i++)
            {
                newColor = newColors[i];
                if (oldColor != newColor)
                {
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < variranjeB.Length; i++)
            {
                newColor = variranjeB[i];
                if (oldColor != newColor)
                {
                    break;
                }
            }
        }

        Sprite spColor = null;

        gameObject.SendMessage("ShowOneColorLessMenu");
        // The new sprite is taken from a bubble that already has newColor.
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (kosulja.Value.PrefNo == newColor)
            {
                spColor = kosulja.Value.transform.GetComponent<SpriteRenderer>().sprite;
                break;
            }
        }

        prefNoOldColor = oldColor;
        foreach (KeyValuePair<string, Bubble2> kosulja in raspored)
        {
            if (kosulja.Value.PrefNo == oldColor)
            {
                OneColorLessList.Add(kosulja.Value);
                GameObject pref = (GameObject)Instantiate(prefSelected);
                pref.transform.parent = kosulja.Value.transform;
                pref.transform.localPosition = Vector3.zero;
                if (kosulja.Value.bDoubleHitBubble)
                {
                    if (kosulja.Value.hitCount == 1)
                    {
                        kosulja.Value.PrefNo = newColor;
                        kosulja.Value.doubleHitColorNo = newColor;
                        kosulja.Value.SetDoubleHitBubble();
                    }
                }
                else
                {
                    // Only the first plain bubble's sprite is kept as the one to restore.
                    if (spOldColor == null)
                    {
                        spOldColor = kosulja.Value.transform.GetComponent<SpriteRenderer>().sprite;
                    }
                    kosulja.Value.transform.GetComponent<SpriteRenderer>().sprite = spColor;
                    kosulja.Value.PrefNo = newColor;
                }
            }
        }

    }

    /// <summary>
    /// Keeps the recolouring, removes the markers and narrows the colour table to the new board.
    /// </summary>
    public void OneColorLess_Apply()
    {
        spOldColor = null;
        prefNoOldColor = -1;
        GameObject[] gos = GameObject.FindGameObjectsWithTag("selected");
        for (int i = 0; i < gos.Length; i++)
        {
            Destroy(gos[i]);
        }
        OneColorLessList.Clear();
        TestColors();
    }

    /// <summary>
    /// Undoes OneColorLess: double-hit bubbles get prefNoOldColor back through SetDoubleHitBubble,
    /// and plain bubbles get the saved PrefNo and sprite, each only when it was stored.
    /// </summary>
    public void OneColorLess_Revert()
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("selected");
        for (int i = 0; i < gos.Length; i++)
        {
            Destroy(gos[i]);
        }
        foreach (var item in OneColorLessList)
        {
            if (item.bDoubleHitBubble)
            {
                item.PrefNo = prefNoOldColor;
                item.doubleHitColorNo = prefNoOldColor;
                item.SetDoubleHitBubble();
            }
            else
            {
                if (prefNoOldColor != -1)
                {
                    item.PrefNo = prefNoOldColor;
                }
                if (spOldColor != null)
                {
                    item.transform.GetComponent<SpriteRenderer>().sprite = spOldColor;
                }
            }
        }
        spOldColor = null;
        prefNoOldColor = -1;
        OneColorLessList.Clear();
        TestColors();
    }

    /// <summary>
    /// Plays the TNT lightning for 0.5 s across the whole row: it is parented to the slot's parent
    /// (the holder) at x 0 and the slot's local y.
    /// </summary>
    public void KreirajMunje(Transform tntB)
    {
        AUDIO.PlaySound("tnt_hit");
        GameObject munje = (GameObject)Instantiate(prefMunje);
        Animator anim = munje.GetComponent<Animator>();
        anim.SetBool("bStart", true);
        munje.transform.parent = tntB.parent.parent;
        munje.transform.localRotation = Quaternion.identity;
        munje.transform.localPosition = new Vector3(0, tntB.parent.localPosition.y, 0);
        StartCoroutine(UnistiMunje(munje));
    }

    IEnumerator UnistiMunje(GameObject munje)
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(munje);
    }

    /// <summary>
    /// Enters hammer mode and disables the cannon until HAMMER is received after a hit.
    /// </summary>
    public void ShowHammerMenu()
    {
        Cannon.bEnabled = false;
        bHammer = true;
    }

    public void HAMMER()
    {
        Cannon.bEnabled = true;
        bHammer = false;
    }

    /// <summary>
    /// Saves the popped-bubble achievement count when this component is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        AchievementsScript.SavePoppedBubbles();
    }

    /// <summary>
    /// Prepares the next ADDB row off-screen. After flipping the parity, it fills a colour list in
    /// runs of 1-3 equal prefab indexes (Random.Range(1, 4)) and waits 0.3 s. For each column it
    /// then finds the slot above the current top row; if the slot is empty, it creates a disabled
    /// bubble at (1000, 1000) and keeps it in noviRedBubbles. Slots are handled 0.2 s apart, and
    /// their names form rNormPom.
    /// </summary>
    IEnumerator SacekajDodajRed()
    {
        noviRedBubbles.Clear();
        FirstRowOdd = !FirstRowOdd;

        int startI = FirstRowOdd ? 1 : 0;

        int[] KreirajBoje = new int[NEven + startI];
        int c1 = 0;
        // Example: r = 2 and p = 3 write prefab 3 into two consecutive columns; a run past the end
        // of the array is cut off.
        while (c1 < KreirajBoje.Length)
        {
            int r = Mathf.FloorToInt(UnityEngine.Random.Range(1, 4));
            int p = Mathf.FloorToInt(UnityEngine.Random.Range(0, Bubbles.Length));
            for (int i = 0; i < r; i++)
            {
                if (c1 < KreirajBoje.Length)
                {
                    KreirajBoje[c1] = p;
                }
                c1++;
            }
        }

        yield return new WaitForSeconds(0.3f);
        rNormPom = string.Empty;
        if (NoviRedNo < 100 && !bEndGame)
        {
            GoalStarArr[10].CopyPosTransformPom = null;
            for (int i = 0; i < NEven + startI; i++)
            {
                // Column 0 of the new row is FirstRowRB - 14 - startI. From the first level row at
                // 1467, an even row above (startI 0) starts at 1453; the odd row above that
                // (startI 1) starts at 1453 - 15 = 1438.
                int pomRB = FirstRowRB - NRadius * 2 - startI + i;

                UnityEngine.GameObject popuni = GameObject.Find("P" + pomRB.ToString().PadLeft(4, '0'));

                if (popuni != null && popuni.transform.childCount == 0)
                {
                    int nextPref = KreirajBoje[i];

                    if (nextPref != -1)
                    {
                        UnityEngine.GameObject bbnew = (UnityEngine.GameObject)Object.Instantiate(this.Bubbles[nextPref]);
                        bbnew.name = popuni.transform.name.Remove(0, 1);
                        bbnew.transform.parent = null;
                        // The bubble stays disabled and off the grid until DodajRed moves it into
                        // its slot.
                        bbnew.transform.position = new Vector3(1000, 1000, 0);
                        Bubble2 bbnewB = bbnew.GetComponent<Bubble2>();
                        bbnewB.RB = pomRB;
                        bbnewB.PrefNo = nextPref;
                        bbnewB.Red = 0;
                        bbnewB.Kolona = i;
                        bbnewB.enabled = false;
                        noviRedBubbles.Add(bbnew);
                        bbnew.tag = "Untagged";
                        GoalStarArr[i].CopyPosTransformPom = bbnew.transform;
                    }
                }
                rNormPom = rNormPom + popuni.transform.name.Remove(0, 1) + ";";

                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(NoviRedCekanje);
        }
    }

    /// <summary>
    /// Pushes the board down one row and places the prepared row on top. Every Red is increased by
    /// one, and each waiting bubble moves into its slot (P plus its name), is enabled, added to
    /// raspored and given neighbours. FirstRowRB moves to the new row's column 0, LastRow grows by
    /// one and the holder slides down one row. The goal markers follow their new targets, and index
    /// 10 is parked off-screen first.
    /// </summary>
    public void DodajRed()
    {
        foreach (var item in Game.raspored)
        {
            item.Value.Red = item.Value.Red + 1;
        }

        int addInd = FirstRowOdd ? 1 : 0;
        foreach (var item in noviRedBubbles)
        {
            UnityEngine.GameObject popuniNew = GameObject.Find("P" + item.name);
            item.transform.parent = popuniNew.transform;
            item.transform.localPosition = Vector3.zero;
            item.tag = "bubble";
            Bubble2 bbnewB = item.GetComponent<Bubble2>();
            bbnewB.enabled = true;
            Game.raspored.Add(item.name, bbnewB);
            bbnewB.PopuniSusede();
        }
        // Example: from 1467 with addInd 0, the new FirstRowRB is 1467 - 14 = 1453, the slot
        // SacekajDodajRed filled first.
        FirstRowRB = FirstRowRB - Game.NRadius * 2 - addInd;
        LastRow++;
        this.MoveDownOnePlace();
        GoalStarArr[10].transform.position = new Vector3(1000, 1000, 0);
        for (int i = 0; i < 11; i++)
        {
            GoalStarArr[i].ChangeCopyPos();
        }

        bUpdateObj = true;
    }
}
