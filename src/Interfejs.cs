/*
 * Runs the in-level menus of a bubble-shooting level: the level-goal dialog, win, lost,
 * quit/retry, settings, shops, buy-more-bubbles and buy-more-time offers, and the booster pop-ups.
 * Start caches the menu Animators and hides them, then shows the goal dialog when the static
 * bShowLevelMenu was set by the previous scene. Each menu sets a b* flag while open; Update reads
 * those flags to route the Escape key to the right close handler. Menus open with a "tDown"
 * trigger and close with "tUp", then the UgasiMeni coroutine deactivates them half a second later.
 * Pausing menus store Time.timeScale in tsc and restore it on close. Leaving a level sets the
 * static loadNext and tells the "oblaci" object to animate in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;


public class Interfejs: MonoBehaviour
{

	/// <summary>
	/// Score texts, the end-of-level goal line and the coin counter of the buy-more menus;
	/// coinsLeft is pointed at the bubbles or the time counter by whichever purchase is running.
	/// </summary>
	Text txtEndScore;
	Text txtHighScore;
	public Text txtEndMessage2;
	Text coinsLeft;

	/// <summary>
	/// Holds the quit dialog's text as set in the scene, so ShowQuitMenu can restore it after
	/// showing the retry prompt.
	/// </summary>
	string quitMessage = string.Empty;
	public Text txtQuitMessage;
	public Canvas canv;

	GameObject btnPause;
	Animator animMeniWin;
	Animator animLostGame;
	Animator animBuyMoreBubbles;
	Animator animMenuQUIT;
	Animator animSettings;
	Animator animBuyMoreTime;
	Animator animShop;

	[Header ("POPUP MENUS")]
	public GameObject MENU_JokerColor;
	public GameObject MENU_Fireball;
	public GameObject MENU_LaserAIM;
	public GameObject MENU_OneColorLess;
	public GameObject MENU_Hammer;

	/// <summary>
	/// Open-state flags, one per menu. Update checks them in a fixed order to decide which menu
	/// Escape closes, so each must be cleared when its menu closes.
	/// </summary>
	bool bSettings;
	bool bBtnBack;
	bool bMenuWin;
	bool bMenuLost;
	bool bMunuBuyMoreBubbles;
	bool bMenuLevel;
	bool bMunuBuyMoreTime;
	Image btnMusicOffImg;
	Image btnSoundOffImg;

	bool bWinGame;

	Audio AUDIO;


	/// <summary>
	/// Static, so it survives the scene reload. WaitContinue sets it before the next level loads,
	/// and Start then opens the goal dialog.
	/// </summary>
	public static bool bShowLevelMenu;
	[Header ("Start Level Menu")]
	Animator animMenuLevel;
	public Image imgClock;
	public Image imgTop;
	public Image imgBoss;
	public Image imgPet, imgAdd, imgAdd2, imgRotate;


	public Image imgTopG1, imgTopG2, imgTopG3, imgTopG4, imgTopG5, imgTop1, imgTop2, imgTop3;


	public Text txtLevel;
	public Text txtLevelHighScore;
	Text txtImgObjective;

	bool bShowOneColorLess;
	bool bShowFireball, bShowJokerColor, bShowLaserAim, bShowMenuShop, bShowMenuBoostersShop;

	public Image imgBG1, imgBG2;
	/// <summary>
	/// Scene name chosen when the level is left: "igraR" replays or starts the next level,
	/// "izbor_nivoa" is the map. Static, so it is still set after this object is destroyed.
	/// </summary>
	public static string loadNext = string.Empty;
	Nivoi n;
	public Animator animLevelClock;
	public Animator animLevelPet;
	public Animator animLevelBoss, animLevelRot, animLevelTop, animLevelAdd;
	string TipNivoa;

	GameTimer gtimer;

	bool bContinueClicked;
	public Image imgObjClock;
	public Image imgObjTop, imgObjBoss, imgObjPet1, imgObjPet2, imgObjPet3, imgObjPet4, imgObjPet5, imgObjPet6, imgObjAdd, imgObjRotate, imgObjRotatePet2;
	public Animator animTxtObjective;


	public static bool bShowBuyMoreTime;

	/// <summary>
	/// Set by ShowLostGameMenuEnd so that menu opens at most once per scene.
	/// </summary>
	bool bPrikazano;

	/// <summary>
	/// True while the quit dialog is in retry mode (opened by btnRetry2). ShowQuitMenu changes its
	/// text and btnQuit_Yes retries instead of quitting.
	/// </summary>
	bool bRetry;
	public GameObject btnCloseObjective, btnContinueObjective, btnObjectiveTapToPlay;

	/// <summary>
	/// Static flag telling ShowShopCoins to close the boosters shop first. Only ShowShopCoins2 sets
	/// it.
	/// </summary>
	public static bool bShop2;


	/// <summary>
	/// Time scale saved when a menu pauses the game by setting Time.timeScale to 0; closing
	/// handlers write it back. Starts at 1 so a restore before any pause gives normal speed.
	/// </summary>
	float tsc= 1f;

	/// <summary>
	/// CoinsToAddProg is shared by AnimateStars and animShopCoins, which both reset it to 0 at
	/// their start.
	/// </summary>
	int CoinsToAdd, CoinsToAddProg;

	void Start ()
	{
		Input.multiTouchEnabled = false;

		Cannon.bEnabled = false;
		bContinueClicked = false;
		// Every GameObject.Find lookup runs before the menus are deactivated below, because Find
		// returns only active objects. Moving the SetActive(false) calls earlier would make these
		// lookups fail.
		AUDIO = GameObject.Find ("AUDIO").GetComponent<Audio> ();

		bWinGame = false;
		coinsLeft = GameObject.Find ("txtBMBCoins").GetComponent<Text> ();

		animLostGame = GameObject.Find ("Menu_LOST_GAME").GetComponent<Animator> ();
		animMeniWin = GameObject.Find ("Menu_WIN").GetComponent<Animator> ();
		animBuyMoreBubbles = GameObject.Find ("Menu_BuyMoreBubbles").GetComponent<Animator> ();
		animBuyMoreTime = GameObject.Find ("Menu_BuyMoreTime").GetComponent<Animator> ();
		animMenuQUIT = GameObject.Find ("Menu_QUIT").GetComponent<Animator> ();
		animMenuLevel = GameObject.Find ("Menu_LEVEL").GetComponent<Animator> ();
		animSettings = GameObject.Find ("Menu_SETTINGS").GetComponent<Animator> ();
		animShop = GameObject.Find ("MENU_SHOP").GetComponent<Animator> ();

		btnMusicOffImg = GameObject.Find ("btnMusic").transform.FindChild ("imgOff").GetComponent<Image> ();
		btnSoundOffImg = GameObject.Find ("btnSound").transform.FindChild ("imgOff").GetComponent<Image> ();
		// The "off" overlay shows when the setting is off, so the buttons match the stored state
		// when the level opens.
		btnMusicOffImg.enabled = !GameData.bMusic;
		btnSoundOffImg.enabled = !GameData.bSound;
		animLostGame.gameObject.SetActive (false);
		animMeniWin.gameObject.SetActive (false);
		animBuyMoreBubbles.gameObject.SetActive (false);
		animMenuQUIT.gameObject.SetActive (false);
		animBuyMoreTime.gameObject.SetActive (false);
		animSettings.gameObject.SetActive (false);
		animShop.gameObject.SetActive (false);

		// When the goal dialog will open, the cannon stays disabled until the player taps Play.
		// Otherwise play begins at once.
		if (bShowLevelMenu) {
			animMenuLevel.gameObject.SetActive (true);
			Cannon.bEnabled = false;
			StartCoroutine (ShowLevelDialog (Game.NIVO));

		} else {
			animMenuLevel.gameObject.SetActive (false);
			Cannon.bEnabled = true;
			bMenuLevel = false;
			GameData.LostLifeExit ();
		}

		// On a TIME level the clock stays paused while the goal dialog is up; btnMenuLevel_Play or
		// UgasiMeni("LEVEL") unpauses it.
		if (Game.TipNivoa == "TIME") {
			gtimer = transform.GetComponent<GameTimer> ();
			if (bShowLevelMenu) {
				gtimer.bPause = true;
			}
		}
			
		n = new Nivoi ();
		// The level type is read from the Nivoi table by level number, while other places test
		// Game.TipNivoa. SetEndMessage2 and the objective icon use this copy.
		TipNivoa = n.SviNivoiTip [Game.NIVO];

		txtImgObjective = GameObject.Find ("txtImgObjective").GetComponent<Text> ();

		// Pet image by level range: level 10 gives imgObjPet1, 45 gives imgObjPet3, 130 gives
		// imgObjPet6. Levels from 141 up enable no pet image.
		if (TipNivoa == "PET") {
			if (Game.NIVO < 21) {
				imgObjPet1.enabled = true;
			} else if (Game.NIVO < 41) {
				imgObjPet2.enabled = true;	
			} else if (Game.NIVO < 61) {
				imgObjPet3.enabled = true;
			} else if (Game.NIVO < 81) {
				imgObjPet4.enabled = true;
			} else if (Game.NIVO < 101) {
				imgObjPet4.enabled = true;
			} else if (Game.NIVO < 121) {
				imgObjPet5.enabled = true;
			} else if (Game.NIVO < 141) {
				imgObjPet6.enabled = true;
			}
		} else if (TipNivoa == "BOSS") {
			imgObjBoss.enabled = true;
		} else if (TipNivoa == "TIME") {
			imgObjClock.enabled = true;
		} else if (TipNivoa == "ROTATION") {
			imgObjRotate.enabled = true;
			imgObjRotatePet2.enabled = true;
			txtImgObjective.text = string.Empty;
		} else if (TipNivoa == "ADDB") {
			imgObjAdd.enabled = true;
		} else {
			imgObjTop.enabled = true;
		}

		bShowBuyMoreTime = false;
		BJokerColor.bBossOnlyOne = false;
		quitMessage = txtQuitMessage.text;

	}

	IEnumerator WaitStart ()
	{
		yield return new WaitForSeconds (1.0f);


	}



	/// <summary>
	/// Writes the objective counter text and pulses it, but only when the text really changes, so
	/// repeated calls with the same value do not restart the animation. The Text is looked up again
	/// if Start has not cached it yet.
	/// </summary>
	public void UpdateObjectives (string _text)
	{
		if (txtImgObjective == null) {
			txtImgObjective = GameObject.Find ("txtImgObjective").GetComponent<Text> ();
		
		}

		if (txtImgObjective.text != _text) {

			txtImgObjective.text = _text;
			animTxtObjective.SetTrigger ("tPulse");
		}
	}


	/// <summary>
	/// Clicks are blocked, then the TIME clock is paused after 0.1 s and the dialog is filled after
	/// a further second. When lvl has no entry in GameData.listLevels, nothing is filled and the
	/// "tDown" trigger is never set, so the dialog stays unshown while bMenuLevel stays false.
	/// </summary>
	IEnumerator ShowLevelDialog (int lvl)
	{
		BlockClicks.Instance.SetBlockAll (true);
		BlockClicks.Instance.SetBlockAllDelay (0.5f);


		yield return new WaitForSeconds (0.1f);

		if (Game.TipNivoa == "TIME") {
			gtimer = transform.GetComponent<GameTimer> ();
			gtimer.bPause = true;
		}
		yield return new WaitForSeconds (1.0f);

		if (GameData.listLevels.ContainsKey (lvl)) {

			// Every goal image is switched off first, so only the one matching this level's type
			// is shown below.
			imgTop.gameObject.SetActive (false);

			LevelData li = GameData.listLevels [lvl];
			imgClock.enabled = false;
			imgTop.enabled = false
			;
			imgBoss.enabled = false;
			ImgBossAnim.bEnable = false;
			imgPet.enabled = false;
			imgAdd.enabled= false;
			imgAdd2.enabled= false;
			imgRotate.enabled= false;
			imgTopG1.enabled = false;
			imgTopG2.enabled = false;
			imgTopG3.enabled = false;
			imgTopG4.enabled = false;
			imgTopG5.enabled = false;
			imgTop1.enabled = false;
			imgTop2.enabled = false;
			imgTop3.enabled = false;

			// Each branch appends its goal line to "LEVEL n\nGoal:\n"; any type not listed falls
			// to the last branch, "Clear the Top!".
			txtLevel.text = "LEVEL " + lvl.ToString () + "\nGoal:\n";
			txtLevelHighScore.text = "High score: " + li.highScore.ToString ();
			string nivoTIP = n.SviNivoiTip [lvl];

			if (nivoTIP == "PET") {
				imgPet.enabled = true;
				txtLevel.text += "Rescue the pets!";
			} else if (nivoTIP == "BOSS") {
				txtLevel.text += "Defeat the Boss!";
				ImgBossAnim.bEnable = true;
			} else if (nivoTIP == "TIME") {
				imgClock.enabled = true;
				txtLevel.text += "Beat the Time!";
			} else if (nivoTIP == "ROTATION") {
				imgRotate.enabled = true;
				txtLevel.text += "Rescue the pet!";
			} else if (nivoTIP == "ADDB") {
				imgAdd.enabled = true;
				imgAdd2.enabled = true;
				txtLevel.text += "Stop the bubbles!";
			} else {
				imgTop.gameObject.SetActive (true);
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

		

			animMenuLevel.SetTrigger ("tDown");
			bMenuLevel = true;
		}



	}


	void Update ()
	{


		// Escape works only while Clouds.bEnableBack allows it. The chain closes the first open
		// menu in this order; with none open it falls to btnBack, which opens the quit dialog.
		if (Input.GetKeyDown (KeyCode.Escape) && Clouds.bEnableBack) {

			if (bMenuLevel) {
				btnMenuLevel_Quit ();
			} else if (bMenuWin) {
				btnBack2 ();
			} else if (bMenuLost) {
				btnBack2 ();
			} else if (bMunuBuyMoreBubbles) {
				btnBuyMoreBubbles_No ();
			}else if (bMunuBuyMoreTime) {
				btnBuyMoreTime_No ();
			} else if (bShowFireball) {
				btnFireball_No ();
			} else if (bShowJokerColor) {
				btnJokerColor_No ();
			} else if (bShowLaserAim) {
				btnLaserAIM_No ();
			} else if (bShowOneColorLess) {
				btnOneColorLess_No ();
			} else if (bShowMenuBoostersShop) {
				btnShopBoostersClose ();
			} else if (bSettings) {
				btnSettingsClose ();
			} else {
				btnBack ();
			}
		}

	}

	/// <summary>
	/// Acts as a toggle. The first call opens the quit dialog, pauses time and sets bBtnBack; a
	/// second call while that flag is set confirms the quit through btnQuit_Yes. While the hammer
	/// is active it only cancels the hammer.
	/// </summary>
	public void btnBack ()
	{
		if (!bBtnBack) {
			BlockClicks.Instance.SetBlockAll (true);
			BlockClicks.Instance.SetBlockAllDelay (0.5f);
			AUDIO.PlayBtnClick ();

			if (!Game.bHammer) {

				if (bSettings) {
					btnSettingsClose ();
				}


				ShowQuitMenu ();
				// Cancels a pending one-color-less pop-up so its effect is reverted before the
				// game pauses.
				btnOneColorLess_No ();
				tsc = Time.timeScale;
				Time.timeScale = 0.0f;


				bBtnBack = true;

			} else {
				btnHammerCancel ();
			}
		} else {
			btnQuit_Yes ();
		}

	}


	/// <summary>
	/// Closes whichever of the win or lost menus is open and leaves for the map through WaitBack.
	/// Both close coroutines start, but "tUp" is set only on a menu that is active.
	/// </summary>
	public void btnBack2 ()
	{
		BlockClicks.Instance.SetBlockAll (true);
		AUDIO.PlayBtnClick ();
		StartCoroutine (UgasiMeni ("LOST"));
		StartCoroutine (UgasiMeni ("WIN"));
		if (animMeniWin.gameObject.activeInHierarchy) {
			animMeniWin.SetTrigger ("tUp");
		}
		if (animLostGame.gameObject.activeInHierarchy) {
			animLostGame.SetTrigger ("tUp");
		}
		StartCoroutine ("WaitBack");
	}


	public void btnBuyMoreBubbles_Yes ()
	{

		// Needs the offer to be open and at least 50 coins; otherwise the tap does nothing.
		if (bMunuBuyMoreBubbles && GameData.Coins >= 50) {

			StartCoroutine (animBtnBuyMoreBubbles_Yes ());

		}





	}


	/// <summary>
	/// The flag is cleared before the first yield, so a second tap during the countdown cannot
	/// start another purchase.
	/// </summary>
	IEnumerator animBtnBuyMoreBubbles_Yes ()
	{

		if (bMunuBuyMoreBubbles) {
			BlockClicks.Instance.SetBlockAll (true);
			BlockClicks.Instance.SetBlockAllDelay (1.2f);
			bMunuBuyMoreBubbles = false;
			GameTimer.bWaitShoot = false;
			AUDIO.PlaySound ("shop_coin");
			coinsLeft = GameObject.Find ("txtBMBCoins").GetComponent<Text> ();
			int oduzmi = 0;
			// Only the shown counter changes here: five steps each subtract 7 to 9 (the integer
			// Random.Range excludes 10), so the text drops by 35 to 45 in all. GameData.Coins
			// itself is not changed in this method.
			for (int i = 0; i < 5; i++) {
				oduzmi += Mathf.FloorToInt (Random.Range (7, 10));
				coinsLeft.text = (GameData.Coins - oduzmi).ToString ();
		
				yield return new WaitForSeconds (0.05f);
			}



			// The purchase itself goes to the main camera as the "BuyMoreBubbles" message.
			Camera.main.SendMessage ("BuyMoreBubbles");
			StartCoroutine ("WaitToCloseBMB");
			GameObject.Find ("NextBubbleBG").GetComponent<SpriteRenderer> ().enabled = true;

		}




	}

	/// <summary>
	/// Resets the counter to the real GameData.Coins, then closes the offer after one second.
	/// </summary>
	IEnumerator WaitToCloseBMB ()
	{
		coinsLeft.text = GameData.Coins.ToString ();
		yield return new WaitForSeconds (1.0f);
		animBuyMoreBubbles.ResetTrigger ("tDown");
		animBuyMoreBubbles.SetTrigger ("tUp");
		StartCoroutine (UgasiMeni ("MORE_B"));
	}

	/// <summary>
	/// Declining the offer leads straight to the lost menu.
	/// </summary>
	public void btnBuyMoreBubbles_No ()
	{
		if (bMunuBuyMoreBubbles) {
			BlockClicks.Instance.SetBlockAll (true);
			BlockClicks.Instance.SetBlockAllDelay (0.3f);
			bMunuBuyMoreBubbles = false;
			AUDIO.PlayBtnClick ();
			ShowLostGameMenu ();
			animBuyMoreBubbles.ResetTrigger ("tDown");
			animBuyMoreBubbles.SetTrigger ("tUp");
			StartCoroutine (UgasiMeni ("MORE_B"));
		}
	}


	/// <summary>
	/// Same rules as the bubbles offer: the offer must be open and at least 50 coins owned.
	/// </summary>
	public void btnBuyMoreTime_Yes ()
	{

		if (bMunuBuyMoreTime && GameData.Coins >= 50) {

			StartCoroutine (animBtnBuyMoreTime_Yes ());

		}


	}


	/// <summary>
	/// Same flow as animBtnBuyMoreBubbles_Yes but for the time offer: the counter text drops by 35
	/// to 45 over five steps and the camera receives "BuyMoreTime".
	/// </summary>
	IEnumerator animBtnBuyMoreTime_Yes ()
	{

		if (bMunuBuyMoreTime) {
			BlockClicks.Instance.SetBlockAll (true);
			BlockClicks.Instance.SetBlockAllDelay (1.2f);
			AUDIO.PlaySound ("shop_coin");
			bMunuBuyMoreTime = false;
			GameTimer.bWaitShoot = false;
			coinsLeft = GameObject.Find ("txtBMTCoins").GetComponent<Text> ();
			int oduzmi = 0;
			for (int i = 0; i < 5; i++) {
				oduzmi += Mathf.FloorToInt (Random.Range (7, 10));
				coinsLeft.text = (GameData.Coins - oduzmi).ToString ();

				yield return new WaitForSeconds (0.05f);
			}

			Camera.main.SendMessage ("BuyMoreTime");
			StartCoroutine ("WaitToCloseBMT");
			GameObject.Find ("NextBubbleBG").GetComponent<SpriteRenderer> ().enabled = true;
		}

	}


	IEnumerator WaitToCloseBMT ()
	{
		coinsLeft.text = GameData.Coins.ToString ();
		yield return new WaitForSeconds (1.0f);
		animBuyMoreTime.ResetTrigger ("tDown");
		animBuyMoreTime.SetTrigger ("tUp");
		StartCoroutine (UgasiMeni ("MORE_T"));
	}

	/// <summary>
	/// Declining extra time opens the "OUT OF TIME" lost menu.
	/// </summary>
	public void btnBuyMoreTime_No ()
	{
		if (bMunuBuyMoreTime) {
			BlockClicks.Instance.SetBlockAll (true);
			BlockClicks.Instance.SetBlockAllDelay (0.3f);
			bMunuBuyMoreTime = false;
			AUDIO.PlayBtnClick ();
			ShowLostGameMenuTime ();
			animBuyMoreTime.ResetTrigger ("tDown");
			animBuyMoreTime.SetTrigger ("tUp");
			StartCoroutine (UgasiMeni ("MORE_T"));
		}
	}

	/// <summary>
	/// Applies the effect through the camera message and closes the pop-up; the open flag is
	/// cleared after 0.5 s by UgasiMeni.
	/// </summary>
	public void btnOneColorLess_Yes ()
	{
		AUDIO.PlayBtnClick ();
		Camera.main.SendMessage ("OneColorLess_Apply");

		MenuManager.Instance.ClosePopUpMenu (MENU_OneColorLess);
		StartCoroutine (UgasiMeni ("ONE_COL_L"));
	}

	/// <summary>
	/// Reverts the effect only when the pop-up was open, so callers such as btnBack and
	/// ShowHammerMenu may call it at any time. The click sound plays either way.
	/// </summary>
	public void btnOneColorLess_No ()
	{
		AUDIO.PlayBtnClick ();
		if (MENU_OneColorLess.activeInHierarchy) {
			MenuManager.Instance.ClosePopUpMenu (MENU_OneColorLess);
			StartCoroutine (UgasiMeni ("ONE_COL_L"));
			Camera.main.SendMessage ("OneColorLess_Revert");
		}
	}

	/// <summary>
	/// Deactivates a menu and clears its flag 0.5 s after the call, after the "tUp" trigger callers
	/// set. An unknown name, or "HAMMER", does nothing. LEVEL and SETTINGS also unpause a TIME
	/// level's clock.
	/// </summary>
	IEnumerator UgasiMeni (string meni)
	{
		yield return new WaitForSeconds (0.5f);
		switch (meni) {
		case "LOST":
			animLostGame.gameObject.SetActive (false);
			bMenuLost = false;
			break;
		case "WIN":
			animMeniWin.gameObject.SetActive (false);
			bMenuWin = false;
			break;
		case "MORE_B":
			
			animBuyMoreBubbles.gameObject.SetActive (false);
			bMunuBuyMoreBubbles = false;
			break;
		case "MORE_T":
			animBuyMoreTime.gameObject.SetActive (false);
			bMunuBuyMoreTime = false;
			break;
		case "ONE_COL_L":
			Helpers.bActivatedCL = false;
			bShowOneColorLess = false;

			break;
		case "QUIT":
			animMenuQUIT.gameObject.SetActive (false);
			break;
		case "HAMMER":
			

			break;
		case "LEVEL":
			if (Game.TipNivoa == "TIME") {
				gtimer.bPause = false;
			}
			animMenuLevel.gameObject.SetActive (false);
			bMenuLevel = false;
			break;
		case "SETTINGS":
			if (Game.TipNivoa == "TIME") {
				gtimer.bPause = false;
			}
			animSettings.gameObject.SetActive (false);
			bSettings = false;
			break;

		}
	}

	/// <summary>
	/// Closes a booster pop-up or menu at once, with no delay and no animation trigger. Unlike
	/// UgasiMeni, its "ONE_COL_L" case also reverts the effect.
	/// </summary>
	public void UgasiMeni2 (string meni)
	{
		switch (meni) {
		case "FIREBALL":
			MenuManager.Instance.ClosePopUpMenu (MENU_Fireball);
			bShowFireball = false;
			break;
		case "JOKER_C":
			MenuManager.Instance.ClosePopUpMenu (MENU_JokerColor);
			bShowJokerColor = false;
			break;
		case "LASER":
			MenuManager.Instance.ClosePopUpMenu (MENU_LaserAIM);
			bShowLaserAim = false;
			break;
		case "BOOSTERS":
			if (ShopAndTrade.Instance != null) {
				ShopAndTrade.Instance.ButtonCloseBoostersMenuClicked ();
			}
			bShowMenuBoostersShop = false;
			if (Game.TipNivoa == "TIME") {
				gtimer.bPause = false;
			}
			break;
		case "HAMMER":
			
			Camera.main.SendMessage ("btnHammerCanceled");
			break;

		case "ONE_COL_L":
			Helpers.bActivatedCL = false;
			Camera.main.SendMessage ("OneColorLess_Revert");
			bShowOneColorLess = false;
			break;
		case "SETTINGS":
			if (Game.TipNivoa == "TIME") {
				gtimer.bPause = false;
			}
			animSettings.gameObject.SetActive (false);
			bSettings = false;
			break;
		}




	}


	/// <summary>
	/// The life-exit marker is cleared first, and a life is taken unless the level was won. The
	/// remaining LIVES then decide the destination: with lives left the level reloads, with none
	/// the player goes to the map.
	/// </summary>
	IEnumerator WaitRetry ()
	{
		GameData.ResetLifeExit ();
		if (!bWinGame) {
			GameData.LostLife ();
		}

		yield return new WaitForSeconds (0.6f);
		if (GameData.LIVES > 0) {
			loadNext = "igraR";
			GameObject.Find ("oblaci").SendMessage ("AnimCloudsInSave");
			Debug.Log ("GAMEOVER_INTERSTITIAL_ID");
			ZenvirixCMS.Instance.IsInterstitialAvailable (ZenvirixCMS.GAMEOVER_INTERSTITIAL_ID); 
		} else {
			loadNext = "izbor_nivoa";
			GameObject.Find ("oblaci").SendMessage ("AnimCloudsInSave");
			Debug.Log ("BACK_INTERSTITIAL_ID");
			ZenvirixCMS.Instance.IsInterstitialAvailable (ZenvirixCMS.BACK_INTERSTITIAL_ID); 
		}
	}



	IEnumerator WaitContinue ()
	{
		// Levels are capped at 140: below it the next level is queued with its level dialog; the
		// last level goes back to the map. Progress is saved either way.
		if (Game.NIVO < 140) {
			GameData.SaveEndLevel ();
			yield return new WaitForSeconds (1f);
			Game.NIVO++;
			Debug.Log ("GAMEOVER_INTERSTITIAL_ID");
			ZenvirixCMS.Instance.IsInterstitialAvailable (ZenvirixCMS.GAMEOVER_INTERSTITIAL_ID); 
			bShowLevelMenu = true;
			loadNext = "igraR";

			GameObject.Find ("oblaci").SendMessage ("AnimCloudsIn");

		} else {
			GameData.SaveEndLevel ();
			yield return new WaitForSeconds (1f);
			bShowLevelMenu = false;
			loadNext = "izbor_nivoa";
			GameObject.Find ("oblaci").SendMessage ("AnimCloudsIn");
		}
	}

	/// <summary>
	/// Leaving from the win or lost menu; a life is taken only when the level was not won, which
	/// adds 0.3 s to the wait.
	/// </summary>
	IEnumerator WaitBack ()
	{
		if (!bWinGame) {
			GameData.ResetLifeExit ();
			GameData.LostLife ();
			yield return new WaitForSeconds (0.3f);
		}
		yield return new WaitForSeconds (0.6f);
		bShowLevelMenu = false;
		loadNext = "izbor_nivoa";
		GameObject.Find ("oblaci").SendMessage ("AnimCloudsInSave");
		Debug.Log ("BACK_INTERSTITIAL_ID");
		ZenvirixCMS.Instance.IsInterstitialAvailable (ZenvirixCMS.BACK_INTERSTITIAL_ID); 
	}



	/// <summary>
	/// Coins by stars: 3 stars give 50 to 69, 2 give 30 to 49, 1 gives 9 to 29 (integer
	/// Random.Range excludes its maximum). Any other star count gives 0 and sets no star trigger.
	/// </summary>
	public void ShowWinMenu ()
	{
		BlockClicks.Instance.SetBlockAll (true);
		BlockClicks.Instance.SetBlockAllDelay (0.5f);
		Clouds.bEnableBack = false;
		GameData.ResetLifeExit ();
		bWinGame = true;
		bMenuWin = true;
		Score.gameScore += Score.levelScore;
		animMeniWin.gameObject.SetActive (true);
		btnHammerCancel ();

		int coinsToAdd = 0;
		if (Score.levelStars == 3) {
			animMeniWin.transform.Find ("Image").GetComponent<Animator> ().SetTrigger ("3Stars");
			coinsToAdd = Mathf.CeilToInt (Random.Range (50, 70));
		} else if (Score.levelStars == 2) {
			animMeniWin.transform.Find ("Image").GetComponent<Animator> ().SetTrigger ("2Stars");
			coinsToAdd = Mathf.CeilToInt (Random.Range (30, 50));
		} else if (Score.levelStars == 1) {
			animMeniWin.transform.Find ("Image").GetComponent<Animator> ().SetTrigger ("1Star");
			coinsToAdd = Mathf.CeilToInt (Random.Range (9, 30));
		}



			// The best score shown is the larger of the stored high score and this run; for 800
			// stored and 950 scored it shows 950. It is read before LevelCompleted runs, so it
			// compares against the previous record. A level missing from listLevels shows this
			// run's score.
			int ov = Score.levelScore;
			if (GameData.listLevels.ContainsKey (Game.NIVO)) {
				LevelData li = GameData.listLevels [Game.NIVO];
				ov=li.highScore;
				if (ov < Score.levelScore) {
					ov = Score.levelScore;
				}

		}
		
		animMeniWin.transform.Find ("Image").Find ("txtBestScore").GetComponent<Text> ().text =ov.ToString () ;

		animMeniWin.transform.Find ("Image").Find ("txtScore").GetComponent<Text> ().text = Score.levelScore.ToString ();

		animMeniWin.ResetTrigger ("tUp");
		animMeniWin.SetTrigger ("tDown");
		// Coins are added to GameData at once; AnimateStars only animates the text.
		GameData.Coins += coinsToAdd;

		GameData.LevelCompleted (Game.NIVO, Score.levelScore, Score.levelStars);

		StartCoroutine (AnimateStars (coinsToAdd));



	}


	/// <summary>
	/// Counts the coin text up in random steps, leaving the loop before a step would reach the
	/// target, then writes the exact total so the final value is always right. With 0 coins the
	/// loop never runs and "0" is shown.
	/// </summary>
	IEnumerator AnimateStars (int CoinsToAdd)
	{
		yield return new WaitForSeconds (0.3f);
		Text coinsWin = animMeniWin.transform.Find ("Image").Find ("txtCoins").GetComponent<Text> ();

		// addC starts at 0, so the first frame shows 0 before any step is added.
		CoinsToAddProg = 0;
		int addC = 0;
		int stepUL = Mathf.FloorToInt (CoinsToAdd * 0.115f);
		int stepLL = Mathf.FloorToInt (CoinsToAdd * 0.13f);
		while (CoinsToAddProg + addC < CoinsToAdd) {
			CoinsToAddProg += addC;
			coinsWin.text = CoinsToAddProg.ToString ();
			yield return new WaitForSeconds (0.05f);
			addC = Mathf.FloorToInt (Random.Range (stepLL, stepUL));
		}
		coinsWin.text = CoinsToAdd.ToString ();
	}

	/// <summary>
	/// The lost menu for running out of bubbles. It shows the total game score, not a level best,
	/// in txtBestScore.
	/// </summary>
	public void ShowLostGameMenu ()
	{
		BlockClicks.Instance.SetBlockAll (true);
		BlockClicks.Instance.SetBlockAllDelay (0.5f);
		Clouds.bEnableBack = false;
		AUDIO.StopAllMusic ();
		AUDIO.PlayMusic ("Level_fail");
		bMenuLost = true;
		animLostGame.gameObject.SetActive (true);
		btnHammerCancel ();

		animLostGame.transform.Find ("Image").Find ("txtBestScore").GetComponent<Text> ().text = Score.gameScore.ToString ();

		SetEndMessage2 ();

		animLostGame.ResetTrigger ("tUp");
		animLostGame.SetTrigger ("tDown");


	}

	/// <summary>
	/// Goal line for the lost menu, matched on the level type read in Start; unknown types get
	/// "Clear the Top!".
	/// </summary>
	void SetEndMessage2 ()
	{
		if (TipNivoa == "PET") {
			txtEndMessage2.text = "Rescue the pets!";
		} else if (TipNivoa == "BOSS") {
			txtEndMessage2.text = "Defeat the Boss!";
		} else if (TipNivoa == "TIME") {
			txtEndMessage2.text = "Beat the Time!";
		} else if (TipNivoa == "ROTATION") {
			txtEndMessage2.text = "Rescue the pet!";
		} else if (TipNivoa == "ADDB") {
			txtEndMessage2.text = "Stop the bubbles!";
		} else {
			txtEndMessage2.text = "Clear the Top!";
		}
	}

	/// <summary>
	/// Same as ShowLostGameMenu but also sets the end title to "OUT OF TIME" and does not cancel
	/// the hammer.
	/// </summary>
	public void ShowLostGameMenuTime ()
	{
		BlockClicks.Instance.SetBlockAll (true);
		BlockClicks.Instance.SetBlockAllDelay (0.5f);
		Clouds.bEnableBack = false;
		AUDIO.StopAllMusic ();
		AUDIO.PlayMusic ("Level_fail");
		bMenuLost = true;
		animLostGame.gameObject.SetActive (true);
		animLostGame.transform.Find ("Image").Find ("txtBestScore").GetComponent<Text> ().text = Score.gameScore.ToString ();

		GameObject.Find ("EndMessage").GetComponent<Text> ().text = "OUT OF TIME";

		SetEndMessage2 ();
		animLostGame.ResetTrigger ("tUp");
		animLostGame.SetTrigger ("tDown");

	}
	/// <summary>
	/// Lost menu with the "LEVEL FAILED!" title; the bPrikazano guard means repeated calls are
	/// ignored.
	/// </summary>
	public void ShowLostGameMenuEnd ()
	{
		if (!bPrikazano) {
			BlockClicks.Instance.SetBlockAll (true);
			BlockClicks.Instance.SetBlockAllDelay (0.5f);
			Clouds.bEnableBack = false;
			AUDIO.StopAllMusic ();
			AUDIO.PlayMusic ("Level_fail");
			bMenuLost = true;
			bPrikazano = true;
			animLostGame.gameObject.SetActive (true);
			animLostGame.transform.Find ("Image").Find ("txtBestScore").GetComponent<Text> ().text = Score.gameScore.ToString ();

			GameObject.Find ("EndMessage").GetComponent<Text> ().text = "LEVEL FAILED!";

			SetEndMessage2 ();
			animLostGame.ResetTrigger ("tUp");
			animLostGame.SetTrigger ("tDown");
			BlockClicks.Instance.SetBlockAll (true);
			BlockClicks.Instance.SetBlockAllDelay (0.5f);
		}
	}

	/// <summary>
	/// Shows the offer with the current coin count written into its counter before the drop-down
	/// starts.
	/// </summary>
	public void ShowBuyMoreBubbles ()
	{
		BlockClicks.Instance.SetBlockAll (true);
		BlockClicks.Instance.SetBlockAllDelay (0.5f);
		bMunuBuyMoreBubbles = true;
		animBuyMoreBubbles.gameObject.SetActive (true);
		GameObject.Find ("txtBMBCoins").GetComponent<Text> ().text = GameData.Coins.ToString ();
		animBuyMoreBubbles.ResetTrigger ("tUp");
		animBuyMoreBubbles.SetTrigger ("tDown");

	}


	public void ShowBuyMoreTime ()
	{
		BlockClicks.Instance.SetBlockAll (true);
		BlockClicks.Instance.SetBlockAllDelay (0.5f);
		// Aiming is switched off while the time offer is on screen.
		Cannon.bAim = false;
		bMunuBuyMoreTime = true;
		animBuyMoreTime.gameObject.SetActive (true);
		GameObject.Find ("txtBMTCoins").GetComponent<Text> ().text = GameData.Coins.ToString ();
		animBuyMoreTime.ResetTrigger ("tUp");
		animBuyMoreTime.SetTrigger ("tDown");
	}

	/// <summary>
	/// Opens only while the effect is not already active (Helpers.bActivatedCL), and ends an active
	/// hammer first so the two boosters are not used together.
	/// </summary>
	public void ShowOneColorLessMenu ()
	{
		if (!Helpers.bActivatedCL) {
			bShowOneColorLess = true;
			MenuManager.Instance.ShowPopUpMenu (MENU_OneColorLess);
			if (Game.bHammer) {
				btnHammerCancel ();
			}
		}


	}

	/// <summary>
	/// Raycasts the canvas's GraphicRaycaster at a screen point and reports whether any UI graphic
	/// was hit. It needs the canvas to carry a GraphicRaycaster and an EventSystem to exist.
	/// </summary>
	public bool IsPointerOverUIObject (Vector2 screenPosition)
	{  
		PointerEventData eventDataCurrentPosition = new PointerEventData (EventSystem.current);  
		eventDataCurrentPosition.position = screenPosition;  
		GraphicRaycaster uiRaycaster = canv.gameObject.GetComponent<GraphicRaycaster> ();  
		List<RaycastResult> results = new List<RaycastResult> ();  

		uiRaycaster.Raycast (eventDataCurrentPosition, results);  

		return results.Count > 0;  
	}


	/// <summary>
	/// Confirms the quit dialog. In retry mode it retries through btnRetry; otherwise it leaves for
	/// the map. Either way the saved time scale is restored first so the following coroutine waits
	/// run.
	/// </summary>
	public void btnQuit_Yes ()
	{
		if (!bRetry) {
			Clouds.bEnableBack = false;
			bBtnBack = false;
			AUDIO.PlayBtnClick ();
			Time.timeScale = tsc;
			animMenuQUIT.ResetTrigger ("tDown");
			animMenuQUIT.SetTrigger ("tUp");
			StartCoroutine (btnQuit_YesEnum ());
		} else {

			btnRetry ();

			Clouds.bEnableBack = false;
			bBtnBack = false;
			AUDIO.PlayBtnClick ();
			Time.timeScale = tsc;
			animMenuQUIT.ResetTrigger ("tDown");
			animMenuQUIT.SetTrigger ("tUp");

		}
	}

	/// <summary>
	/// Quitting an unfinished level costs a life; the character is switched to Sad and the fail
	/// music plays only if it was not Sad already.
	/// </summary>
	IEnumerator btnQuit_YesEnum ()
	{
		BlockClicks.Instance.SetBlockAll (true);
		if (!bWinGame) {
			GameData.ResetLifeExit ();
			GameData.LostLife ();
			if (MainChar.NewState != MainChar.CharacterState.Sad) {
				MainChar.NewState = MainChar.CharacterState.Sad;
				AUDIO.StopAllMusic ();
				AUDIO.PlayMusic ("Level_fail");
			}
			yield return new WaitForSeconds (0.3f);
		}

		yield return new WaitForSeconds (0.6f);
		bShowLevelMenu = false;
		loadNext = "izbor_nivoa";
		GameObject.Find ("oblaci").SendMessage ("AnimCloudsInSave");
		Debug.Log ("BACK_INTERSTITIAL_ID");
		ZenvirixCMS.Instance.IsInterstitialAvailable (ZenvirixCMS.BACK_INTERSTITIAL_ID); 

	}

	/// <summary>
	/// Clears retry mode as well, so the next dialog opened from Back is a plain quit prompt.
	/// </summary>
	public void btnQuit_No ()
	{
		bRetry = false;
		bBtnBack = false;
		AUDIO.PlayBtnClick ();
		Time.timeScale = tsc;
		animMenuQUIT.ResetTrigger ("tDown");

		animMenuQUIT.SetTrigger ("tUp");
		StartCoroutine (UgasiMeni ("QUIT"));
	}

	/// <summary>
	/// The text is chosen from bRetry, so callers must set that flag before calling.
	/// </summary>
	public void ShowQuitMenu ()
	{
		BlockClicks.Instance.SetBlockAll (true);
		BlockClicks.Instance.SetBlockAllDelay (0.5f);
		animMenuQUIT.gameObject.SetActive (true);

		if (bRetry) {
			txtQuitMessage.text = "RETRY LEVEL?";
		} else {
			txtQuitMessage.text = quitMessage;
		}

		animMenuQUIT.ResetTrigger ("tUp");
		animMenuQUIT.SetTrigger ("tDown");
	}

	public void ShowHammerMenu ()
	{
		AUDIO.PlayBtnClick ();
		MenuManager.Instance.ShowPopUpMenu (MENU_Hammer);
		btnOneColorLess_No ();
	}

	public void HAMMER ()
	{

		AUDIO.PlayBtnClick ();
		MenuManager.Instance.ClosePopUpMenu (MENU_Hammer);
	}

	/// <summary>
	/// The cancel message goes to the camera only when the hammer pop-up is showing, but the close
	/// call runs every time, so callers such as ShowWinMenu may use this freely.
	/// </summary>
	public void btnHammerCancel ()
	{


		AUDIO.PlayBtnClick ();

		if (MENU_Hammer.activeInHierarchy) {
			Camera.main.SendMessage ("btnHammerCanceled");

		}
		MenuManager.Instance.ClosePopUpMenu (MENU_Hammer);

	}

	public void btnRetry ()
	{
		AUDIO.PlayBtnClick ();

		StartCoroutine (WaitRetry ());
	}

	/// <summary>
	/// bContinueClicked makes later taps do nothing, so the next level is saved and queued once.
	/// </summary>
	public void btnContinue ()
	{
		AUDIO.PlayBtnClick ();

		if (!bContinueClicked) {
			bContinueClicked = true;

			StartCoroutine (WaitContinue ());
		}
	}

	/// <summary>
	/// Opens settings once and pauses the game; the current time scale is saved for
	/// btnSettingsClose.
	/// </summary>
	public void btnSettings ()
	{
		AUDIO.PlayBtnClick ();

		if (!bSettings) {
			BlockClicks.Instance.SetBlockAll (true);
			BlockClicks.Instance.SetBlockAllDelay (0.5f);
			animSettings.gameObject.SetActive (true);
			animSettings.SetTrigger ("tDown");
			animSettings.ResetTrigger ("tUp");
			bSettings = true;

			tsc = Time.timeScale;
			Time.timeScale = 0.0f;
		}
	}

	public void btnSettingsClose ()
	{
		AUDIO.PlayBtnClick ();
		if (bSettings) {
			BlockClicks.Instance.SetBlockAll (true);
			BlockClicks.Instance.SetBlockAllDelay (0.5f);

			Time.timeScale = tsc;
			animSettings.ResetTrigger ("tDown");
			animSettings.SetTrigger ("tUp");
			StartCoroutine (UgasiMeni ("SETTINGS"));
			bSettings = false;
		}
	}

	/// <summary>
	/// Opens the quit dialog in retry mode and sets bBtnBack, so a following Back press confirms
	/// the retry.
	/// </summary>
	public void btnRetry2 ()
	{
		AUDIO.PlayBtnClick ();
		if (bSettings) {
			btnSettingsClose ();
		}
		bRetry = true;



		ShowQuitMenu ();
		btnOneColorLess_No ();
		tsc = Time.timeScale;
		Time.timeScale = 0.0f;


		bBtnBack = true;

	}

	/// <summary>
	/// Toggles the music setting, updates the "off" overlay to match and switches music on or off
	/// through AUDIO.
	/// </summary>
	public void btnMusic ()
	{
		GameData.bMusic = !GameData.bMusic;
		btnMusicOffImg.enabled = !GameData.bMusic;
		if (GameData.bMusic) {
			AUDIO.MusicOn ();
		} else {
			AUDIO.MusicOff ();
		}
		AUDIO.PlayBtnClick ();
	}

	public void btnSound ()
	{
		GameData.bSound = !GameData.bSound;
		btnSoundOffImg.enabled = !GameData.bSound;
		if (GameData.bSound) {
			AUDIO.FXOn ();
		} else {
			AUDIO.FXOff ();
		}
		AUDIO.PlayBtnClick ();
	}

	/// <summary>
	/// Starts play from the goal dialog: restores time, unpauses a TIME clock, enables the cannon
	/// and calls GameData.LostLifeExit.
	/// </summary>
	public void btnMenuLevel_Play ()
	{
		AUDIO.PlayBtnClick ();

		Time.timeScale = tsc;

		animMenuLevel.ResetTrigger ("tDown");
		animMenuLevel.SetTrigger ("tUp");
		StartCoroutine (UgasiMeni ("LEVEL"));
		bShowLevelMenu = false;
		Cannon.bEnabled = true;
		bMenuLevel = false;
		if (Game.TipNivoa == "TIME") {
			gtimer.bPause = false;
		}

		GameData.LostLifeExit ();
	}

	/// <summary>
	/// Leaves for the map straight from the goal dialog, without a close animation or the
	/// interstitial check.
	/// </summary>
	public void btnMenuLevel_Quit ()
	{
		if (Game.TipNivoa == "TIME") {
			gtimer.bPause = false;
		}

		bMenuLevel = false;
		AUDIO.PlayBtnClick ();
		Time.timeScale = tsc;
		bShowLevelMenu = false;
		loadNext = "izbor_nivoa";
		GameObject.Find ("oblaci").SendMessage ("AnimCloudsIn");


	}

	/// <summary>
	/// Closes the objective dialog opened during play; unlike btnMenuLevel_Play it does not touch
	/// the TIME clock or GameData.
	/// </summary>
	public void btnLevelObjectiveClick ()
	{
		AUDIO.PlayBtnClick ();

		Time.timeScale = tsc;

		animMenuLevel.ResetTrigger ("tDown");
		animMenuLevel.SetTrigger ("tUp");
		StartCoroutine (UgasiMeni ("LEVEL"));
		bShowLevelMenu = false;
		Cannon.bEnabled = true;
		bMenuLevel = false;
	}

	/// <summary>
	/// Opens the goal dialog again during play. It is ignored once the game has ended, and it shows
	/// the tap-to-play button while hiding the close button.
	/// </summary>
	public void btnShowLevelObjective ()
	{
		if (Game.bEndGame) {
			return;
		}
		if (Game.TipNivoa == "TIME") {
			gtimer.bPause = true;
		}
		AUDIO.PlayBtnClick ();
		animMenuLevel.gameObject.SetActive (true);
	
		Cannon.bEnabled = false;
		animMenuLevel.SetTrigger ("tDown");
		bMenuLevel = true;
		btnObjectiveTapToPlay.SetActive (true);
		btnCloseObjective.SetActive (false);
	}

	public void btnShowFireballMenu ()
	{
		AUDIO.PlayBtnClick ();
		MenuManager.Instance.ShowPopUpMenu (MENU_Fireball);

		bShowFireball = true;
	}

	public void btnShowJokerColor ()
	{
		AUDIO.PlayBtnClick ();
		MenuManager.Instance.ShowPopUpMenu (MENU_JokerColor);
		bShowJokerColor = true;
	}

	public void btnShowLaserAIM ()
	{
		AUDIO.PlayBtnClick ();
		MenuManager.Instance.ShowPopUpMenu (MENU_LaserAIM);
		bShowLaserAim = true;
	}

	public void btnFireball_No ()
	{
		AUDIO.PlayBtnClick ();
		UgasiMeni2 ("FIREBALL");
	}

	public void btnJokerColor_No ()
	{
		AUDIO.PlayBtnClick ();
		UgasiMeni2 ("JOKER_C");
	}

	public void btnLaserAIM_No ()
	{
		AUDIO.PlayBtnClick ();
		UgasiMeni2 ("LASER");
	}

	/// <summary>
	/// Only plays the click sound.
	/// </summary>
	public void btnGetFreeCoins ()
	{
		AUDIO.PlayBtnClick ();



	}


	public void ShowShopCoins2 ()
	{
		AUDIO.PlayBtnClick ();
		bShop2 = true;

		ShowShopCoins ();
	}

	/// <summary>
	/// Opens the coin shop. When ShowShopCoins2 set bShop2, the boosters shop is closed first,
	/// which clears its flag.
	/// </summary>
	public void ShowShopCoins ()
	{
		bShowMenuShop = true;
		if (bShop2) {
			UgasiMeni2 ("BOOSTERS");
		}
		// Paused after the boosters shop is closed, as closing it lets a TIME level's clock run.
		if (Game.TipNivoa == "TIME") {
			gtimer.bPause = true;
		}
		animShop.gameObject.SetActive (true);
		GameObject.Find ("txtShopCoins").GetComponent<Text> ().text ="COINS:"+ GameData.Coins.ToString ();
		animShop.SetTrigger ("tOpen");
		animShop.ResetTrigger ("tClose");

	}

	/// <summary>
	/// Runs the coin count-up unless the lost menu is open.
	/// </summary>
	public void btnShopItemOK (int CoinsToAdd)
	{
		if (!bMenuLost) {
			StartCoroutine (animShopCoins (CoinsToAdd));
		}


	}

	/// <summary>
	/// Picks the boosters or the coin shop counter by bShowMenuBoostersShop, counts up from
	/// GameData.CoinsToAddStart, then shows GameData.Coins as the final value.
	/// </summary>
	IEnumerator animShopCoins (int CoinsToAdd)
	{
		CoinsToAddProg = 0;
		int addC = 0;
		// For 100 coins the bounds are 17 and 19.
		int stepUL = Mathf.FloorToInt (CoinsToAdd * 0.175f);
		int stepLL = Mathf.FloorToInt (CoinsToAdd * 0.19f);
		Text txtShopCoins;

		if (bShowMenuBoostersShop) {
			txtShopCoins = GameObject.Find ("txtBoostersCoins").GetComponent<Text> ();
		} else {
			txtShopCoins = GameObject.Find ("txtShopCoins").GetComponent<Text> ();
		}
		while (CoinsToAddProg + addC < CoinsToAdd) {
			CoinsToAddProg += addC;
			txtShopCoins.text = "COINS:" + (GameData.CoinsToAddStart + CoinsToAddProg).ToString ();
			yield return new WaitForSeconds (0.05f);
			addC = Mathf.FloorToInt (Random.Range (stepLL, stepUL));
		}
		CoinsToAddProg = CoinsToAdd;
		txtShopCoins.text ="COINS:"+ GameData.Coins.ToString ();
	}

	public void DisableBtnJokerColor ()
	{
		GameObject.Find ("btnJokerColor").GetComponent<Button> ().interactable = false;
	}


	/// <summary>
	/// Pauses a TIME clock before the boosters menu opens; closing it through
	/// UgasiMeni2("BOOSTERS") unpauses it.
	/// </summary>
	public void ShowShopBoosters ()
	{
		if (Game.TipNivoa == "TIME") {
			gtimer.bPause = true;
		}
		bShowMenuBoostersShop = true;
		if (ShopAndTrade.Instance != null) {
			ShopAndTrade.Instance.ButtonOpenBoostersMenuClicked ();
		}
	}

	public void btnShopBoostersClose ()
	{
		UgasiMeni2 ("BOOSTERS");
		
	}

	/// <summary>
	/// True while any booster pop-up flag is set or the hammer is active.
	/// </summary>
	public bool IsUseBoostersMenyActive ()
	{
		return (bShowFireball || bShowJokerColor || bShowLaserAim || bShowOneColorLess || Game.bHammer);
	}

	/// <summary>
	/// Runs each close case in turn, so the hammer cancel and one-color-less revert messages go to
	/// the camera even when those boosters were not open.
	/// </summary>
	public void UgasiSveBoostersMenije ()
	{
		UgasiMeni2 ("FIREBALL");
		UgasiMeni2 ("JOKER_C");
		UgasiMeni2 ("LASER");
		UgasiMeni2 ("HAMMER");
		UgasiMeni2 ("ONE_COL_L");
	}

	/// <summary>
	/// Sends "UpdateBoostersData" to the components on this same GameObject. SendMessage's default
	/// options log an error when no component there has that method.
	/// </summary>
	public void UpdateInterface ()
	{
		gameObject.SendMessage ("UpdateBoostersData");

	}
}
