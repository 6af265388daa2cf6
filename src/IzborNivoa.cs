/*
 * Runs a scrollable level-selection map. On start it sizes the scroll area to the screen's aspect,
 * marks unlocked levels with their star counts, places the player and boss figures and scrolls to
 * the last unlocked level. Tapping a level with saved data opens a goal dialog if lives remain;
 * playing or leaving sets the static loadNext and starts the cloud animation on "oblaci". A
 * repeating AzurirajEnergiju call refreshes the lives count, refill timer and progress bar until
 * lives reach 5, while UpdateMapsVisibility toggles map sections by height every 0.2 s. Flags
 * bMenuLevel and bUI_Visible, along with BlockClicks, gate input while dialogs animate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IzborNivoa : MonoBehaviour {
    public GraphicRaycaster CanvasBG;
    private RectTransform scroll;
    private ScrollRect sr;
    public Sprite spLevelButton;
    public Sprite spLevelOffButton;
    private GameObject ParseInit;
    private Text txtPlayer;
    public Transform mainChar;
    public Transform bossChar;
    private Transform lastLevelPos;
    private Transform bossLevelPos;
    public Animator animLives;
    private bool bSettings = false;
    public Animator animMenuLevel;

    public GameObject MENU_EXTRA_LIFE;

    public Image imgClock;
    public Image imgTop;
    public Image imgTopG1;
    public Image imgTopG2;
    public Image imgTopG3;
    public Image imgTopG4;
    public Image imgTopG5;
    public Image imgTop1;
    public Image imgTop2;
    public Image imgTop3;
    public Image imgBoss;
    public Image imgPet;
    public Image imgAdd;
    public Image imgAdd2;
    public Image imgRotate;
    public Text txtLevel;
    public Text txtLevelHighScore;
    public Image Glow;
    public Animator animGlow;

    private RectTransform imgProgMask;
    private Text txtLivesTimeLeft;
    private Text txtLives;
    private Text txtCoins;

    private int PrethodnoOtvorniNivoi;
    private GameObject btnChoseLang;
    private bool bUI_Visible = false;
    /// <summary>
    /// Static, so it keeps its value when this scene loads again; the extra first-start steps in
    /// Start run only on the first load in the process.
    /// </summary>
    private static bool bFirstStart = true;
    /// <summary>
    /// Static target for the next scene load: "MainMenu" on Escape and "igraR" on Play, set just
    /// before the clouds animate in.
    /// </summary>
    public static string loadNext = string.Empty;
    private Nivoi n;
    public ScrollRect scrRectMap;
    public Animator animLevelClock;
    public Animator animLevelPet;
    public Animator animLevelBoss;
    public Animator animLevelRot;
    public Animator animLevelTop;
    public Animator animLevelAdd;
    public Animator animSettings;
    private bool bMenuLevel = false;
    public RectTransform Menu_UI;
    public ParticleSystem psLastLevel;
    public Image btnMusicOffImg;
    public Image btnSoundOffImg;
    public Button btnShopLives;
    private bool bMenuShopLife = false;

    //MAPA
    private float with = 800;
    private float ratio = 1f;
    /// <summary>
    /// When true, the next AzurirajEnergiju call schedules itself to repeat every 0.2 s and clears
    /// this flag.
    /// </summary>
    private bool bAzurirajEnergiju = true;

    [Header("SAKRIVANJE MAPE")]
    public GameObject[] Maps;

    /// <summary>
    /// Order matters here: ratio and sr must be set before PodesiOtvoreneNivoe, because it divides
    /// offsets by ratio and ends by scrolling through sr.
    /// </summary>
    private IEnumerator Start() {
        Input.multiTouchEnabled = false;
        // All clicks are blocked at once and lifted after 0.5 s, so taps during setup do nothing.
        BlockClicks.Instance.SetBlockAll( true );
        BlockClicks.Instance.SetBlockAllDelay( 0.5f, false );

        yield return new WaitForSeconds( 0.1f );
        ratio = ( float ) Screen.height / ( float ) Screen.width;
        scroll = GameObject.Find( "ScrollAll" ).GetComponent<RectTransform>();
        scroll.sizeDelta = new Vector2( with, with * ratio );
        sr = scroll.gameObject.GetComponent<ScrollRect>();
        sr.verticalNormalizedPosition = 0f;

        n = new Nivoi();

        yield return new WaitForSeconds( 0.2f );

        // Needs scroll, sr and ratio already assigned above.
        PodesiOtvoreneNivoe();
        if ( Audio.Instance != null )
            Audio.Instance.PlayMusic( "Map_music" );

        btnMusicOffImg.enabled = !GameData.bMusic;
        btnSoundOffImg.enabled = !GameData.bSound;

        // These UI references must be found before AzurirajEnergiju, which writes to all of them.
        imgProgMask = GameObject.Find( "imgProgMask" ).GetComponent<RectTransform>();
        txtLivesTimeLeft = GameObject.Find( "txtLivesTimeLeft" ).GetComponent<Text>();
        txtLives = GameObject.Find( "txtLives" ).GetComponent<Text>();
        txtCoins = GameObject.Find( "txtCoins" ).GetComponent<Text>();

        // Loads the lives data that CalculateLivesData inside AzurirajEnergiju then works from.
        GameData.GetLivesData();
        AzurirajEnergiju();
        animMenuLevel.gameObject.SetActive( false );
        
        txtCoins.text = GameData.Coins.ToString();

        // Runs only on the first load: scrolls again after a short wait, calls CorectLifeExit,
        // then re-arms the repeating lives refresh.
        if ( bFirstStart ) {
            bFirstStart = false;
            yield return new WaitForSeconds( 0.2f );
            SetScrollPositionToLastLevel();

            GameData.CorectLifeExit();
            yield return new WaitForSeconds( 0.1f );

            // If the first refresh found 5 lives, it cancelled the repeat. Setting the flag lets
            // this call schedule the repeat again.
            bAzurirajEnergiju = true;
            AzurirajEnergiju();

            yield return new WaitForSeconds( 0.8f );
            GameObject.Find( "oblaci" ).SendMessage( "AnimCloudsOut" );
        }
        else {
            GameObject.Find( "oblaci" ).SendMessage( "AnimCloudsOut" );
        }

        // Starts the 0.2 s visibility check only after setup, since it reads the Maps positions.
        InvokeRepeating( "UpdateMapsVisibility", 0f, 0.2f );
    }

    /// <summary>
    /// Maps the last level's height to a 0–1 fraction between the "Dole2" and "Gore2" markers, then
    /// clamps it. For example, Dole2 y -40, Gore2 y 60 and level y 10 give 50/100 = 0.5. Needs
    /// lastLevelPos, which PodesiOtvoreneNivoe sets only when LastLevel is at least 1.
    /// </summary>
    public void SetScrollPositionToLastLevel() {
        float vertical = ( lastLevelPos.position.y - GameObject.Find( "Dole2" ).transform.position.y ) / ( GameObject.Find( "Gore2" ).transform.position.y - GameObject.Find( "Dole2" ).transform.position.y );

        if ( vertical < 0f ) {
            sr.verticalNormalizedPosition = 0f;
        }
        else if ( vertical > 1f ) {
            sr.verticalNormalizedPosition = 1f;
        }
        else {
            sr.verticalNormalizedPosition = vertical;
        }
    }

    // Update is called once per frame
    void Update() {
        // Escape acts only while Clouds.bEnableBack is set. It closes the level dialog first, then
        // any open pop-up, and only otherwise leaves for the main menu.
        if ( Input.GetKeyDown( KeyCode.Escape ) && Clouds.bEnableBack ) {
            if ( bMenuLevel ) {
                btnCloseLevel();
            }
            else if ( MenuManager.activeMenu != string.Empty ) {
                MenuManager.Instance.ClosePopUpMenuEsc( MenuManager.activeMenu );
            }
            else {
                // Clearing the flag makes further Escape presses do nothing here until something
                // sets it again.
                Clouds.bEnableBack = false;
                loadNext = "MainMenu";
                GameObject.Find( "oblaci" ).SendMessage( "AnimCloudsIn" );
                return;
            }
        }
    }

    /// <summary>
    /// For each level from 1 to LastLevel, finds "level_" plus the number padded to three digits (7
    /// gives "level_007"). It gives that level the unlocked sprite and enables the star image
    /// matching 1, 2 or 3 stars. Any other star count shows no stars. The last unlocked level also
    /// anchors the player figure and the particle effect.
    /// </summary>
    public void PodesiOtvoreneNivoe() {
        Debug.Log( "GameData.LastLevel: " + GameData.LastLevel );
        for ( int i = 1; i <= GameData.LastLevel; ++i ) {
            Transform tr = GameObject.Find( "level_" + i.ToString().PadLeft( 3, '0' ) ).transform;
            tr.GetComponent<Image>().sprite = spLevelButton;
            if ( GameData.listLevels.ContainsKey( i ) ) {
                switch ( GameData.listLevels[ i ].stars ) {
                case 1:
                    tr.FindChild( "1star" ).GetComponent<Image>().enabled = true;
                    break;
                case 2:
                    tr.FindChild( "2stars" ).GetComponent<Image>().enabled = true;
                    break;
                case 3:
                    tr.FindChild( "3stars" ).GetComponent<Image>().enabled = true;
                    break;
                }
            }
            if ( GameData.LastLevel == i ) {
                lastLevelPos = tr;
                // The player sits down and to the left of the button, scaled by 1/ratio. With
                // ratio 1.778, the offsets are 0.93 and 0.59.
                mainChar.position = new Vector3( tr.position.x - 1.65f / ratio, tr.position.y - 1.05f / ratio, 4.9f );
                // Moves the particles 5 units toward the camera from the level button.
                psLastLevel.transform.position = lastLevelPos.position + new Vector3( 0f, 0f, -5f );
            }
        }
        // Runs only when LastLevel dropped below the previous call's count, and the field starts
        // at 0, so never on the first call. Levels above LastLevel go back to the locked sprite,
        // and their stars are cleared up to the old count.
        if ( PrethodnoOtvorniNivoi > GameData.LastLevel ) {
            for ( int i = GameData.LastLevel + 1; i <= PrethodnoOtvorniNivoi; ++i ) {
                Transform tr = GameObject.Find( "level_" + i.ToString().PadLeft( 3, '0' ) ).transform;
                if ( i > GameData.LastLevel ) {
                    tr.GetComponent<Image>().sprite = spLevelOffButton;
                }
                tr.FindChild( "1star" ).GetComponent<Image>().enabled = false;
                tr.FindChild( "2stars" ).GetComponent<Image>().enabled = false;
                tr.FindChild( "3stars" ).GetComponent<Image>().enabled = false;
            }
        }
        // Remembers the count so a later call can relock levels if LastLevel drops.
        PrethodnoOtvorniNivoi = GameData.LastLevel;
        // Picks the smallest multiple of 20 that is at least LastLevel, from level_020 up to a cap
        // of level_140. For example, 45 gives level_060, 40 gives level_040 and 150 gives
        // level_140.
        if ( GameData.LastLevel > 120 ) {
            bossLevelPos = GameObject.Find( "level_140" ).transform;
        }
        else if ( GameData.LastLevel > 100 ) {
            bossLevelPos = GameObject.Find( "level_120" ).transform;
        }
        else if ( GameData.LastLevel > 80 ) {
            bossLevelPos = GameObject.Find( "level_100" ).transform;
        }
        else if ( GameData.LastLevel > 60 ) {
            bossLevelPos = GameObject.Find( "level_080" ).transform;
        }
        else if ( GameData.LastLevel > 40 ) {
            bossLevelPos = GameObject.Find( "level_060" ).transform;
        }
        else if ( GameData.LastLevel > 20 ) {
            bossLevelPos = GameObject.Find( "level_040" ).transform;
        }
        else {
            bossLevelPos = GameObject.Find( "level_020" ).transform;
        }
        // Mirrors the player's offset to the right of the boss level, at z 5 instead of 4.9.
        bossChar.position = new Vector3( bossLevelPos.position.x + 1.65f / ratio, bossLevelPos.position.y - 1.05f / ratio, 5f );

        SetScrollPositionToLastLevel();
    }

    /// <summary>
    /// Disables map raycasts and scrolling and sets the dialog flags before the 0.2 s wait, so the
    /// map cannot be used while the dialog opens. The content is filled only when the level has
    /// saved data.
    /// </summary>
    private IEnumerator ShowLevelDialog( int lvl ) {
        bUI_Visible = true;
        CanvasBG.enabled = false;
        scrRectMap.enabled = false;
        bMenuLevel = true;

        yield return new WaitForSeconds( 0.2f );
        if ( GameData.listLevels.ContainsKey( lvl ) ) {
            // Every goal icon is hidden first, so only the one chosen below shows.
            imgTop.gameObject.SetActive( false );
            LevelData ld = GameData.listLevels[ lvl ];
            imgClock.enabled = false;
            imgTop.enabled = false;
            imgBoss.enabled = false; ImgBossAnim.bEnable = false;
            imgPet.enabled = false;
            imgAdd.enabled = false;
            imgAdd2.enabled = false;
            imgRotate.enabled = false;
            imgTopG1.enabled = false;
            imgTopG2.enabled = false;
            imgTopG3.enabled = false;
            imgTopG4.enabled = false;
            imgTopG5.enabled = false;
            imgTop1.enabled = false;
            imgTop2.enabled = false;
            imgTop3.enabled = false;

            txtLevel.text = "LEVEL " + lvl.ToString() + "\nGoal:\n";
            txtLevelHighScore.text = "High score: " + ld.highScore.ToString();

            Menu_UI.gameObject.SetActive( false );

            // The level's type string selects the goal text and icons. Any string not matched
            // below falls through to the "Clear the Top" layout.
            string tip = n.SviNivoiTip[ lvl ];
            animMenuLevel.gameObject.SetActive( true );
            if ( tip == "PET" ) {
                imgPet.enabled = true;
                txtLevel.text += "Rescue the pets!";
            }
            else if ( tip == "BOSS" ) {
                // The BOSS case leaves imgBoss off and sets ImgBossAnim.bEnable instead.
                imgBoss.enabled = false;
                txtLevel.text += "Defeat the Boss!";

                ImgBossAnim.bEnable = true;
            }
            else if ( tip == "TIME" ) {
                imgClock.enabled = true;
                txtLevel.text += "Beat the Time!";
            }
            else if ( tip == "ROTATION" ) {
                imgRotate.enabled = true;
                txtLevel.text += "Rescue the pet!";
            }
            else if ( tip == "ADDB" ) {
                imgAdd.enabled = true;
                imgAdd2.enabled = true;
                txtLevel.text += "Stop the bubbles!";
            }
            else {
                imgTop.gameObject.SetActive( true );
                imgTop.enabled = true;
                txtLevel.text += "Clear the Top!";
                imgTopG1.enabled = true;
                imgTopG2.enabled = true;
                imgTopG3.enabled = true;
                imgTopG4.enabled = true;
                imgTopG5.enabled = true;
                imgTop1.enabled = true;
                imgTop2.enabled = true;
                imgTop3.enabled = true;
            }

            // The slide-down trigger fires only after the text and icons are set.
            animMenuLevel.SetTrigger( "tDown" );
        }
    }

    /// <summary>
    /// Starts the slide-up and restores the menu bar at once. Map input comes back only when
    /// UgasiMeniLevel finishes. Moving Glow far off-screen keeps it out of view.
    /// </summary>
    public void btnCloseLevel() {
        BlockClicks.Instance.SetBlockAll( true );
        BlockClicks.Instance.SetBlockAllDelay( 0.3f, false );
        if ( Audio.Instance != null ) {
            Audio.Instance.PlayBtnClick();
        }

        animMenuLevel.SetTrigger( "tUp" );
        StartCoroutine( "UgasiMeniLevel" );

        Menu_UI.gameObject.SetActive( true );
        Glow.rectTransform.anchoredPosition = new Vector2( -10000f, 10000f );
    }

    /// <summary>
    /// The 0.5 s wait lets the tUp animation play before the dialog object is turned off.
    /// bMenuLevel stays true until then, so Escape in that window still goes to btnCloseLevel.
    /// </summary>
    private IEnumerator UgasiMeniLevel() {
        yield return new WaitForSeconds( 0.5f );
        animMenuLevel.gameObject.SetActive( false );
        bMenuLevel = false;
        bUI_Visible = false;
        CanvasBG.enabled = true;
        scrRectMap.enabled = true;
    }

    /// <summary>
    /// Clicks are blocked with no delayed unblock here, so input stays off while the clouds animate
    /// in. Game.NIVO was already set by SelectLevel.
    /// </summary>
    public void btnPlayLevel() {
        BlockClicks.Instance.SetBlockAll( true );
        if ( Audio.Instance != null ) {
            Audio.Instance.PlayBtnClick();
        }

        loadNext = "igraR";
        Interfejs.bShowLevelMenu = false;
        GameObject.Find( "oblaci" ).SendMessage( "AnimCloudsIn" );
    }

    /// <summary>
    /// The glow always flashes on the tapped level and HideiGlow hides it after 0.2 s. The dialog
    /// opens only when the level has saved data and LIVES is above 0. With no lives, the no-lives
    /// animation and sound play instead, and levels without data get only the glow.
    /// </summary>
    public void SelectLevel( int lvl ) {
        BlockClicks.Instance.SetBlockAll( true );
        BlockClicks.Instance.SetBlockAllDelay( 0.5f, false );
        if ( Audio.Instance != null ) {
            Audio.Instance.PlayBtnClick();
        }

        Glow.gameObject.SetActive( true );
        animGlow.SetTrigger( "tGlow" );
        Glow.transform.position = GameObject.Find( "level_" + lvl.ToString().PadLeft( 3, '0' ) ).transform.position;
        StartCoroutine( "HideiGlow" );

        if ( GameData.listLevels.ContainsKey( lvl ) ) {
            if ( GameData.LIVES > 0 ) {
                Game.NIVO = lvl;
                StartCoroutine( ShowLevelDialog( lvl ) );
            }
            else {
                animLives.SetTrigger( "tNoMoreLives" );
                if ( Audio.Instance != null ) {
                    Audio.Instance.PlaySound( "Time_running_out" );
                }
                Debug.Log( "NEMA DOVOLJNO ZIVOTA" );
            }
        }
    }

    private IEnumerator HideiGlow() {
        yield return new WaitForSeconds( 0.2f );
        Glow.gameObject.SetActive( false );
    }

    //SETTINGS button events
    public void btnMusic() {
        BlockClicks.Instance.SetBlockAll( true );
        BlockClicks.Instance.SetBlockAllDelay( 0.3f, false );
        Debug.Log( "MUSIC" );
        GameData.bMusic = !GameData.bMusic;
        btnMusicOffImg.enabled = !GameData.bMusic;

        if ( Audio.Instance != null ) {
            if ( GameData.bMusic )
                Audio.Instance.MusicOn();
            else
                Audio.Instance.MusicOff();

            Audio.Instance.PlayBtnClick();
        }
    }

    public void btnSound() {
        BlockClicks.Instance.SetBlockAll( true );
        BlockClicks.Instance.SetBlockAllDelay( 0.3f, false );
        GameData.bSound = !GameData.bSound;
        btnSoundOffImg.enabled = !GameData.bSound;

        if ( Audio.Instance != null ) {
            if ( GameData.bSound )
                Audio.Instance.FXOn();
            else
                Audio.Instance.FXOff();

            Audio.Instance.PlayBtnClick();
        }
    }

    /// <summary>
    /// Each branch resets the opposite trigger, so a pending trigger from a quick double tap does
    /// not fire afterward.
    /// </summary>
    public void btnSettings() {
        BlockClicks.Instance.SetBlockAll( true );
        BlockClicks.Instance.SetBlockAllDelay( 0.3f, false );
        if ( Audio.Instance != null ) {
            Audio.Instance.PlayBtnClick();
        }

        if ( !bSettings ) {
            animSettings.gameObject.SetActive( true );
            animSettings.SetTrigger( "tOn" );
            animSettings.ResetTrigger( "tOff" );
            bSettings = true;
        }
        else {
            animSettings.ResetTrigger( "tOn" );
            animSettings.SetTrigger( "tOff" );
            bSettings = false;
        }
    }

    #region MENI SA ZIVOTIMA
    /// <summary>
    /// The button is non-interactable when lives are full, so this returns early then. The pop-up
    /// shows child 1 when Coins cover priceExtraLife and child 2 when they do not.
    /// </summary>
    public void btnShopLivesClick() {
        if ( !btnShopLives.interactable )
            return;

        BlockClicks.Instance.SetBlockAll( true );
        BlockClicks.Instance.SetBlockAllDelay( 0.3f, false );

        bool bI = GameData.Coins >= ShopAndTrade.Instance.priceExtraLife;
        MENU_EXTRA_LIFE.transform.GetChild( 1 ).gameObject.SetActive( bI );
        MENU_EXTRA_LIFE.transform.GetChild( 2 ).gameObject.SetActive( !bI );

        if ( Audio.Instance != null ) {
            Audio.Instance.PlayBtnClick();
        }
        MenuManager.Instance.ShowPopUpMenu( MENU_EXTRA_LIFE );
        bUI_Visible = true;
    }

    /// <summary>
    /// Coins are checked again, since they may have changed since the pop-up opened.
    /// CoinsToAddStart keeps the total before the purchase so the counting animation can run down
    /// from it.
    /// </summary>
    public void btnBuyExtraLife_Yes() {
        BlockClicks.Instance.SetBlockAll( true );

        if ( GameData.Coins >= ShopAndTrade.Instance.priceExtraLife ) {
            GameData.CoinsToAddStart = GameData.Coins;
            GameData.Coins -= ShopAndTrade.Instance.priceExtraLife;
            if ( Audio.Instance != null ) {
                Audio.Instance.PlaySoundDelay( "shop_coin", 0.01f );
            }
            ShopAndTrade.Instance.AnimateCountingCoins( -ShopAndTrade.Instance.priceExtraLife );

            GameData.AddLife();
            // This only arms the flag, so the next AzurirajEnergiju call schedules the repeating
            // refresh again.
            bAzurirajEnergiju = true;

            GameData.SaveLocalDataCoins();
            MenuManager.Instance.ClosePopUpMenu( MENU_EXTRA_LIFE );
        }
    }

    public void btnBuyExtraLife_No() {
        if ( Audio.Instance != null ) {
            Audio.Instance.PlayBtnClick();
        }
        MenuManager.Instance.ClosePopUpMenu( MENU_EXTRA_LIFE );
    }

    public void btnBuyExtraLife_WatchVideo() {
        ShopAndTrade.Instance.ButtonWatchVideoLifeClicked();
    }

    /// <summary>
    /// Grants a life like a purchase but without spending coins, and closes the same pop-up.
    /// </summary>
    public void Reward_ExtraLife() {
        GameData.AddLife();
        bAzurirajEnergiju = true;

        GameData.SaveLocalDataCoins();
        bMenuShopLife = false;
        MenuManager.Instance.ClosePopUpMenu( MENU_EXTRA_LIFE );
    }
    #endregion

    /// <summary>
    /// Recomputes lives, then shows either FULL with a full 200-wide bar, or the time until a full
    /// refill. At 5 lives it also cancels its own repeat. For example, 3725 seconds gives H 1, M 2,
    /// S 5 and shows " 1:02"; 125 seconds gives "02:05".
    /// </summary>
    private void AzurirajEnergiju() {
        if ( bAzurirajEnergiju ) {
            InvokeRepeating( "AzurirajEnergiju", 0.1f, 0.2f );
            bAzurirajEnergiju = false;
        }
        GameData.CalculateLivesData();

        if ( GameData.LIVES == 5 ) {
            CancelInvoke( "AzurirajEnergiju" );
            bAzurirajEnergiju = false;
            txtLivesTimeLeft.text = "FULL";
            imgProgMask.sizeDelta = new Vector2( 200f, 110f );
            txtLives.text = "5";
            btnShopLives.interactable = false;
        }
        else {
            int H = GameData.sekundeDoPunenergije / 3600;
            int M = ( GameData.sekundeDoPunenergije - ( H * 3600 ) ) / 60;
            int S = GameData.sekundeDoPunenergije - ( H * 3600 ) - ( M * 60 );

            string str = "FULL";
            if ( H > 0 ) {
                str = " " + H.ToString().PadLeft( 1, '0' ) + ":" + M.ToString().PadLeft( 2, '0' );
            }
            else {
                str = M.ToString().PadLeft( 2, '0' ) + ":" + S.ToString().PadLeft( 2, '0' );
            }

            // If ProcenatEnergije is exactly 100 while lives are still below 5, the display says
            // FULL and buying is disabled.
            if ( GameData.ProcenatEnergije == 100f ) {
                btnShopLives.interactable = false;
                str = "FULL";
            }
            else {
                btnShopLives.interactable = true;
            }

            txtLivesTimeLeft.text = str;
            // The bar width is twice the percentage, so 40% gives 80 of 200.
            imgProgMask.sizeDelta = new Vector2( 2f * GameData.ProcenatEnergije, 110f );

            txtLives.text = GameData.LIVES.ToString();
        }
    }

    /// <summary>
    /// A map section stays active only while its world y is between -45 and 25, inclusive.
    /// </summary>
    private void UpdateMapsVisibility() {
        for ( int i = 0; i < Maps.Length; ++i ) {
            if ( Maps[ i ].transform.position.y > 25f ) {
                Maps[ i ].gameObject.SetActive( false );
            }
            else if ( Maps[ i ].transform.position.y < -45f ) {
                Maps[ i ].gameObject.SetActive( false );
            }
            else {
                Maps[ i ].gameObject.SetActive( true );
            }
        }
    }
}
