/*
 * Tracks how many of five boosters the player has left, shows the counts on button labels and
 * stores them in PlayerPrefs. The counts are static, so GetBoosters and SetBoostersFromString can
 * load or overwrite them without an instance, and Start reloads them and fills the labels.
 * Fireball, joker color and laser aim use two steps: a button handler opens a confirm menu through
 * Interfejs, or the shop when the count is zero, and a _Yes handler spends one charge and sets its
 * bActivated flag. One color less and hammer are armed straight away and spent later by
 * OneColorLess_Apply or HAMMER. BC_ShootBubble clears the flags when a bubble is fired, while
 * BC_ChangeBubble1 and VratiHLA hand an armed charge back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;



public class Helpers : MonoBehaviour {

    private Game game;

    private Text txtHLFireball;
    private Text txtHLJokerColor;
    private Text txtHLChangeColor;
    private Text txtHLLaserAim;
    private Text txtHLHammer;

    /// <summary>
    /// Remaining charges, shared by all instances; the initializers match the defaults GetBoosters
    /// passes to PlayerPrefs.
    /// </summary>
    public static int HelpLeftJC = 1;
    public static int HelpLeftFBL = 1;
    public static int HelpLeftCL = 1;
    public static int HelpLeftLA = 2;
    public static int HelpLeftH = 2;

    /// <summary>
    /// Armed flags, one per booster; Start clears them because static values outlive the component.
    /// </summary>
    public static bool bActivatedFB;
    public static bool bActivatedJC;
    public static bool bActivatedCL;
    public static bool bActivatedLA;
    public static bool bActivatedH;


    private GameObject MENU_BOOSTERS;
    private Interfejs interf;
    private Cannon cannon;

    /// <summary>
    /// Blocks every first-step button handler until WaitStart has run for three seconds after
    /// Start.
    /// </summary>
    private bool bWaitStart = true;



    void Start() {

        bActivatedFB = false;
        bActivatedJC = false;
        bActivatedCL = false;
        bActivatedLA = false;
        bActivatedH = false;
        game = gameObject.GetComponent<Game>();
        cannon = gameObject.GetComponent<Cannon>();
        // Reloads the static counts from PlayerPrefs before the labels below are filled; the
        // returned string is not used here.
        GetBoosters();

        txtHLFireball = GameObject.Find("btnFireballText").GetComponent<Text>();
        txtHLJokerColor = GameObject.Find("btnJokerColorText").GetComponent<Text>();
        txtHLChangeColor = GameObject.Find("btnOneColorLessText").GetComponent<Text>();
        txtHLLaserAim = GameObject.Find("btnAimText").GetComponent<Text>();
        txtHLHammer = GameObject.Find("btnHammerText").GetComponent<Text>();

        txtHLFireball.text = HelpLeftFBL.ToString();
        txtHLJokerColor.text = HelpLeftJC.ToString();
        txtHLChangeColor.text = HelpLeftCL.ToString();
        txtHLLaserAim.text = HelpLeftLA.ToString();
        txtHLHammer.text = HelpLeftH.ToString();
        
        interf = transform.GetComponent<Interfejs>();

        bWaitStart = true;
        StartCoroutine("WaitStart");
    }

    IEnumerator WaitStart() {
        yield return new WaitForSeconds(3.0f);
        bWaitStart = false;
    }

    /// <summary>
    /// Reads each count with a default of 1 for HLJC, HLFBL and HLCL and 2 for HLLA and HLH, and
    /// returns key:value pairs joined by ';'. On a fresh install this gives
    /// "HLJC:1;HLFBL:1;HLCL:1;HLLA:2;HLH:2".
    /// </summary>
    public static string GetBoosters() {
        HelpLeftJC = PlayerPrefs.GetInt("HLJC", 1);
        HelpLeftFBL = PlayerPrefs.GetInt("HLFBL", 1);
        HelpLeftCL = PlayerPrefs.GetInt("HLCL", 1);
        HelpLeftLA = PlayerPrefs.GetInt("HLLA", 2);
        HelpLeftH = PlayerPrefs.GetInt("HLH", 2);
        return "HLJC:" + HelpLeftJC.ToString() + 
                    ";HLFBL:" + HelpLeftFBL.ToString() +
                    ";HLCL:" + HelpLeftCL.ToString() +
                    ";HLLA:" + HelpLeftLA.ToString() +
                    ";HLH:" + HelpLeftH.ToString();
    }

    /// <summary>
    /// Does the reverse of GetBoosters: it splits GameData.Boosters on ';' and then on ':', and
    /// writes each key to PlayerPrefs with negative values clamped to 0. The static counts are left
    /// alone until the next GetBoosters call. A segment without ':' or with a non-numeric value
    /// throws from the index or from int.Parse.
    /// </summary>
    public static void SetBoostersFromString() {
        string[] _tmp1 = GameData.Boosters.Split(';');
        string[] _tmp2 = null;
        for(int i = 0; i < _tmp1.Length; i++) {
            _tmp2 = _tmp1[i].Split(':');
            string _key = _tmp2[0];
            int _value = int.Parse(_tmp2[1]);
            if (_value < 0) {
                _value = 0;
            }
            PlayerPrefs.SetInt(_key, _value);
        }
        PlayerPrefs.Save();
    }

    void Update() {
    }

    /// <summary>
    /// Runs when the board is idle, a shot bubble exists and fireball is not already armed. It
    /// opens the confirm menu, or the booster shop when no charges are left.
    /// </summary>
    public void btnFireball() {
        if (!bWaitStart) {
            if (!Game.bEndGame && !Game.bMoveBubbles && (game._ShootBubble != null) && !bActivatedFB) {
                if (HelpLeftFBL > 0) {
                    interf.btnShowFireballMenu();
                } else {
                    interf.ShowShopBoosters();
                }
            }
        }
    }

    /// <summary>
    /// Checks the same conditions again, then calls BC_ChangeBubble1 before spending. Because
    /// bActivatedFB is false here, that call refunds an armed joker color, so only one of fireball
    /// and joker stays armed.
    /// </summary>
    public void btnFireball_Yes() {
        if (!Game.bEndGame && !Game.bMoveBubbles && (game._ShootBubble != null) && !bActivatedFB) {
            if (HelpLeftFBL > 0) {
                game.AUDIO.PlaySound("fire_booster_select");
                // SendMessage calls CreateHelper on every component of this GameObject that has
                // it, passing the booster name.
                gameObject.SendMessage("CreateHelper", "fireball");
                BC_ChangeBubble1();
                HelpLeftFBL--;
                PlayerPrefs.SetInt("HLFBL", HelpLeftFBL);
                txtHLFireball.text = HelpLeftFBL.ToString();
                bActivatedFB = true;
                interf.UgasiMeni2("FIREBALL");
                Game.bShootHelp = true;
                PlayerPrefs.Save();
            }
        }
    }

    public void btnJokerColor() {
        if (!bWaitStart) {
            // Joker color is also refused while BJokerColor.bBossOnlyOne is set.
            if (!Game.bEndGame && !Game.bMoveBubbles && (game._ShootBubble != null) && !bActivatedJC && !BJokerColor.bBossOnlyOne) {
                if (HelpLeftJC > 0) {
                    interf.btnShowJokerColor();
                } else {
                    interf.ShowShopBoosters();
                }
            }
        }
    }

    /// <summary>
    /// Works like btnFireball_Yes; here BC_ChangeBubble1 refunds an armed fireball before the joker
    /// charge is spent.
    /// </summary>
    public void btnJokerColor_Yes() {
        if (!Game.bEndGame && !Game.bMoveBubbles && (game._ShootBubble != null) && !bActivatedJC) {
            if (HelpLeftJC > 0) {
                game.AUDIO.PlaySound("Booster_activate");
                gameObject.SendMessage("CreateHelper", "jokercolor");
                BC_ChangeBubble1();
                HelpLeftJC--;
                PlayerPrefs.SetInt("HLJC", HelpLeftJC);
                txtHLJokerColor.text = HelpLeftJC.ToString();
                bActivatedJC = true;
                interf.UgasiMeni2("JOKER_C");
                Game.bShootHelp = true;
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Arms the booster at once without a menu and spends nothing yet; the count drops only when
    /// OneColorLess_Apply runs.
    /// </summary>
    public void btnOneColorLess() {
        if (!bWaitStart) {
            if (!Game.bEndGame && !Game.bMoveBubbles && (game._ShootBubble != null) && !bActivatedCL) {
                if (HelpLeftCL > 0) {
                    game.AUDIO.PlaySound("Booster_activate");
                    gameObject.SendMessage("OneColorLess");
                    bActivatedCL = true;
                } else {
                    interf.ShowShopBoosters();
                }
            }
        }
    }

    /// <summary>
    /// Spends one charge. It first gives back an active laser aim through VratiHLA, then refunds an
    /// armed fireball or joker through BC_ChangeBubble1.
    /// </summary>
    private void OneColorLess_Apply() {
        VratiHLA();
        HelpLeftCL--;
        PlayerPrefs.SetInt("HLCL", HelpLeftCL);
        txtHLChangeColor.text = HelpLeftCL.ToString();
        BC_ChangeBubble1();
    }

    public void btnAim() {
        if (!bWaitStart) {
            if (!Game.bEndGame && !Game.bMoveBubbles && (game._ShootBubble != null) && !bActivatedLA) {

                if (HelpLeftLA > 0) {
                    interf.btnShowLaserAIM();
                } else {
                    interf.ShowShopBoosters();
                }
            }
        }
    }

    /// <summary>
    /// Turns the laser on through static flags. No bubble refund happens here, so laser aim can
    /// stay armed together with fireball or joker.
    /// </summary>
    public void btnAim_Yes() {
        if (!Game.bEndGame && !Game.bMoveBubbles && (game._ShootBubble != null) && !bActivatedLA) {

            if (HelpLeftLA > 0) {
                game.AUDIO.PlaySound("Booster_activate");
                Game.bLaserAimHelper = true;
                Cannon.bZamenjenLaser = false;
                HelpLeftLA--;
                PlayerPrefs.SetInt("HLLA", HelpLeftLA);
                txtHLLaserAim.text = HelpLeftLA.ToString();
                bActivatedLA = true;
                interf.UgasiMeni2("LASER");
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// When Game.bLaserAimHelper is set, turns the laser off through the cannon and gives the
    /// charge back. It runs before one color less or hammer is spent.
    /// </summary>
    private void VratiHLA() {
        if (Game.bLaserAimHelper) {
            cannon.IskljuciLaser();
            HelpLeftLA++;
            PlayerPrefs.SetInt("HLLA", HelpLeftLA);
            txtHLLaserAim.text = HelpLeftLA.ToString();
            bActivatedLA = false;
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Runs when a bubble is fired. It reports each armed booster to AchievementsScript, then
    /// clears every flag except the hammer's, so a later BC_ChangeBubble1 refunds nothing for that
    /// shot.
    /// </summary>
    public void BC_ShootBubble() {
        if (bActivatedFB) {
            AchievementsScript.FireballUsed();
        }
        if (bActivatedJC) {
            AchievementsScript.JockerColorUsed();
        }
        if (bActivatedCL) {
            AchievementsScript.ReplaceColorUsed();
        }
        if (bActivatedLA) { // LASERAIM
            AchievementsScript.LaserAimUsed();
        }

        bActivatedFB = false;
        bActivatedJC = false;
        bActivatedCL = false;
        bActivatedLA = false; // LASERAIM
    }

    /// <summary>
    /// Refunds at most one booster. Fireball is checked first, so if both flags were set the joker
    /// stays armed. A refund adds the charge back, updates its label and clears Game.bShootHelp.
    /// </summary>
    public void BC_ChangeBubble1() {
        if (bActivatedFB) {
            bActivatedFB = false;
            HelpLeftFBL++;
            PlayerPrefs.SetInt("HLFBL", HelpLeftFBL);
            txtHLFireball.text = HelpLeftFBL.ToString();
            Game.bShootHelp = false;
        } else if (bActivatedJC) {
            bActivatedJC = false;
            HelpLeftJC++;
            PlayerPrefs.SetInt("HLJC", HelpLeftJC);
            txtHLJokerColor.text = HelpLeftJC.ToString();
            Game.bShootHelp = false;
        }
        PlayerPrefs.Save();
    }




    // HAMMER
    public void btnHammer() {
        // Arms the hammer and opens its menu through SendMessage. btnHammerCanceled disarms it and
        // HAMMER spends it.
        if (!bWaitStart) {
            if (!Game.bEndGame && !Game.bMoveBubbles && (game._ShootBubble != null) && !bActivatedH) {
                if (HelpLeftH > 0) {
                    game.AUDIO.PlaySound("Booster_activate");
                    gameObject.SendMessage("ShowHammerMenu");
                    bActivatedH = true;
                } else {
                    interf.ShowShopBoosters();
                }
            }
        }
    }

    /// <summary>
    /// Disarms the hammer and re-enables the cannon; no charge was taken, so none is given back.
    /// </summary>
    public void btnHammerCanceled() {
        game.AUDIO.PlayBtnClick();
        bActivatedH = false;
        Cannon.bEnabled = true;
        Game.bHammer = false;
    }

    /// <summary>
    /// Spends one hammer charge after giving back any active laser aim, then records the
    /// achievement.
    /// </summary>
    public void HAMMER() {
        VratiHLA();
        game.AUDIO.PlaySound("hammer_use");
        HelpLeftH--;
        PlayerPrefs.SetInt("HLH", HelpLeftH);
        txtHLHammer.text = HelpLeftH.ToString();
        bActivatedH = false;
        AchievementsScript.HammerUsed();
        PlayerPrefs.Save();
    }



    /// <summary>
    /// Rewrites all five labels from the static counts, for counts changed elsewhere.
    /// </summary>
    public void UpdateBoostersData() {
        txtHLFireball.text = HelpLeftFBL.ToString();
        txtHLJokerColor.text = HelpLeftJC.ToString();
        txtHLChangeColor.text = HelpLeftCL.ToString();
        txtHLLaserAim.text = HelpLeftLA.ToString();
        txtHLHammer.text = HelpLeftH.ToString();
    }

    /// <summary>
    /// Adds one charge to the booster chosen by dr (0 hammer, 1 laser aim, 2 one color less, 3
    /// joker color, 4 fireball), capped at 99, so a count of 99 stays 99. Any other dr changes
    /// nothing but still saves. All five counts are written, then GetBoosters rebuilds
    /// GameData.Boosters from the same values.
    /// </summary>
    public static void AddBoosterDailyRewards(int dr) {
        switch (dr) {
            case 0:// hammer
                if (HelpLeftH < 99) {
                    HelpLeftH++;
                }
                break;
            case 1:// laser aim
                if (HelpLeftLA < 99) {
                    HelpLeftLA++;
                }
                break;
            case 2:// one color less
                if (HelpLeftCL < 99) {
                    HelpLeftCL++;
                }
                break;
            case 3:// joker color
                if (HelpLeftJC < 99) {
                    HelpLeftJC++;
                }
                break;
            case 4:// fire ball
                if (HelpLeftFBL < 99) {
                    HelpLeftFBL++;
                }
                break;
        }
        PlayerPrefs.SetInt("HLLA", HelpLeftLA);
        PlayerPrefs.SetInt("HLCL", HelpLeftCL);
        PlayerPrefs.SetInt("HLJC", HelpLeftJC);
        PlayerPrefs.SetInt("HLH", HelpLeftH);
        PlayerPrefs.SetInt("HLFBL", HelpLeftFBL);
        GameData.Boosters = GetBoosters();
        GameData.SaveLocalDataBoosters();
    }

}
