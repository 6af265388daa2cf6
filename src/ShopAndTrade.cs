/*
 * Runs the boosters shop and the rewarded-video buttons, reachable through a static Instance set
 * in Awake and cleared in OnDestroy. A purchase checks coins and the 99 cap, deducts the price,
 * raises the Helpers count and its PlayerPrefs key, and saves. It then animates every coin label
 * from GameData.CoinsToAddStart toward the new total while clicks stay blocked. A video button
 * stores the pending reward in rewardType and asks ZenvirixCMS to play. FinishWatchingVideo or
 * FinishWatchingVideoError then grants or rejects the reward and clears rewardType.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Xml.Serialization;
using System;

public class ShopAndTrade : MonoBehaviour
{	
	public static ShopAndTrade Instance;

	#region "POPUP MENUS"	
	[Header("POPUP MENUS")]
	public GameObject MENU_SHOP;
	public GameObject MENU_BOOSTERS;	
	public GameObject MENU_ERROR_MESSAGE;
	/// <summary>
	/// All coin labels are set together, in Start and by the counting animation.
	/// </summary>
	public Text[] txtCoinsToUpdate;
	public Animator animCoinsBoosters;
	#endregion

	#region "BOOSTERS LEFT"
	[Header("BOOSTERS LEFT")]
	public Text txtHLFireball;
	public Text txtHLJokerColor;
	public Text txtHLChangeColor;
	public Text txtHLLaserAim;
	public Text txtHLHammer;
	#endregion
	
	#region "BOOSTERS PRICE"
	[Header("BOOSTERS PRICE")]
	public Text txtPriceFireball;
	public Text txtPriceJokerColor;
	public Text txtPriceChangeColor;
	public Text txtPriceLaserAim;
	public Text txtPriceHammer;
	int priceFireball = 200;
	int priceJokerColor = 250;
	int priceChangeColor = 300;
	int priceLaserAim = 100;
	int priceHammer = 150;
	#endregion
	
	#region "WATCH VIDEO BUTTONS"
	[Header("WATCH VIDEO BUTTONS")]
	public Button[] WatchVideoButtons;
	int watchVideoCoins = 50;
	/// <summary>
	/// Pending video reward, set by the button handlers and reset to none when the video finishes
	/// or fails.
	/// </summary>
	RewardType rewardType;
	#endregion	
	
	#region "TESTING"
	bool bTest = false;
	public bool bTestVideoError = true;
	#endregion
	
	#region "UNSORTED VARIABLES"
	[HideInInspector]
	public int priceExtraLife = 400;
	
	public string MenuItemName = string.Empty;

	public enum RewardType{none,extraLife,coins};
	#endregion
	
	void Awake ()
	{
		ShopAndTrade.Instance = this;
	}
	
	void Start ()
	{	
		SetHelpLeft();
		
		for (int i = 0; i < txtCoinsToUpdate.Length; i++)
		{
			txtCoinsToUpdate[i].text = GameData.Coins.ToString();
		}
		
		txtPriceLaserAim.text = priceLaserAim.ToString();
		txtPriceFireball.text = priceFireball.ToString();
		txtPriceJokerColor.text = priceJokerColor.ToString();
		txtPriceChangeColor.text = priceChangeColor.ToString();
		txtPriceHammer.text = priceHammer.ToString();
		
		// Clearing bPlayVideoReward sets this query apart from WatchVideo, which sets it true
		// before the same call.
		ZenvirixCMS.bPlayVideoReward = false;
		ZenvirixCMS.Instance.IsVideoRewardAvailable(ZenvirixCMS.VIDEO_REWARD_ID);
	}
	
	public void SetHelpLeft ()
	{
		txtHLFireball.text = Helpers.HelpLeftFBL.ToString();
		txtHLJokerColor.text = Helpers.HelpLeftJC.ToString();
		txtHLChangeColor.text = Helpers.HelpLeftCL.ToString();
		txtHLLaserAim.text = Helpers.HelpLeftLA.ToString();
		txtHLHammer.text = Helpers.HelpLeftH.ToString();
	}
	
	#region "BUTTON METHODS"
	public void OnDestroy ()
	{
		ShopAndTrade.Instance = null;
	}

	public void ButtonOpenBoostersMenuClicked ()
	{
		SetHelpLeft();
		
		ZenvirixCMS.bPlayVideoReward = false;
		ZenvirixCMS.Instance.IsVideoRewardAvailable(ZenvirixCMS.VIDEO_REWARD_ID);
		
		MenuManager.Instance.ShowPopUpMenu(MENU_BOOSTERS);
		MenuManager.Instance.PlayButtonClickedSound();
	}

	public void ButtonCloseBoostersMenuClicked ()
	{
		MenuManager.Instance.ClosePopUpMenu(MENU_BOOSTERS);
		MenuManager.Instance.PlayButtonClickedSound();
	}	

	/// <summary>
	/// Item 1 is hammer, 2 laser aim, 3 change color, 4 joker and 5 fireball. Clicks are blocked
	/// and the pre-purchase coins are stored as the animation start. For example, 500 coins buying
	/// a hammer leave 350 and count down by 150. At the cap of 99, or for an item outside 1 to 5,
	/// nothing is bought. The success branch still runs with coinsToAdd 0, which saves and unblocks
	/// clicks through the animation.
	/// </summary>
	public void ButtonBuyBoosterClicked (int item)
	{
		BlockClicks.Instance.SetBlockAll(true);
		GameData.CoinsToAddStart = GameData.Coins;
		int coinsToAdd = 0;
		bool bErrorBuy = false;
		
		switch (item)
		{
			case 1:
			// Check if player has enough coins
	    	if (GameData.Coins >= priceHammer)
			{        
		 		if (Helpers.HelpLeftH < 99)
				{
					if (Audio.Instance != null) {
						Audio.Instance.PlaySoundDelay("shop_coin", 0.01f);
					}
					GameData.Coins -= priceHammer;
					coinsToAdd = -priceHammer;
					Helpers.HelpLeftH ++;
					PlayerPrefs.SetInt("HLH", Helpers.HelpLeftH);
					
					ZenvirixCMS.Instance.FlurryEvent("BoosterBought", "Booster", "Hammer");
				}								
			}
			else
			{       
				bErrorBuy = true;
			}
			
			txtHLHammer.text = Helpers.HelpLeftH.ToString();
			break;
			
			case 2:
			// Check if player has enough coins
	    	if (GameData.Coins >= priceLaserAim)
			{        
		 		if (Helpers.HelpLeftLA < 99)
				{
					if (Audio.Instance != null) {
						Audio.Instance.PlaySoundDelay("shop_coin", 0.01f);
					}
					GameData.Coins -= priceLaserAim;
					coinsToAdd = -priceLaserAim;
					Helpers.HelpLeftLA ++;
					PlayerPrefs.SetInt("HLLA", Helpers.HelpLeftLA);
					
					ZenvirixCMS.Instance.FlurryEvent("BoosterBought", "Booster", "Laser");
				}				
			}
			else
			{       
				bErrorBuy = true;
			}
			
			txtHLLaserAim.text = Helpers.HelpLeftLA.ToString();
			break;
			
			case 3:
			// Check if player has enough coins
	    	if (GameData.Coins >= priceChangeColor)
			{        
		 		if (Helpers.HelpLeftCL < 99)
				{
					if (Audio.Instance != null) {
						Audio.Instance.PlaySoundDelay("shop_coin", 0.01f);
					}
					GameData.Coins -= priceChangeColor;
					coinsToAdd = -priceChangeColor;
					Helpers.HelpLeftCL ++;
					PlayerPrefs.SetInt("HLCL", Helpers.HelpLeftCL);
					
					ZenvirixCMS.Instance.FlurryEvent("BoosterBought", "Booster", "OneColorLess");
				}				
			}
			else
			{       
				bErrorBuy = true;
			}
			
			txtHLChangeColor.text = Helpers.HelpLeftCL.ToString();
			break;
			
			case 4:
			
			// Check if player has enough coins
	    	if (GameData.Coins >= priceJokerColor)
			{        
		 		if (Helpers.HelpLeftJC < 99)
				{
					if (Audio.Instance != null) {
						Audio.Instance.PlaySoundDelay("shop_coin", 0.01f);
					}
					GameData.Coins -= priceJokerColor;
					coinsToAdd = -priceJokerColor;
					Helpers.HelpLeftJC ++;
					PlayerPrefs.SetInt("HLJC", Helpers.HelpLeftJC);
					
					ZenvirixCMS.Instance.FlurryEvent("BoosterBought", "Booster", "Joker");
				}				
			}
			else
			{       
				bErrorBuy = true;
			}
			
			txtHLJokerColor.text = Helpers.HelpLeftJC.ToString();
			break;
			
			case 5:
			
			// Check if player has enough coins
	    	if (GameData.Coins >= priceFireball)
			{        
		 		if (Helpers.HelpLeftFBL < 99)
				{
					if (Audio.Instance != null) {
						Audio.Instance.PlaySoundDelay("shop_coin", 0.01f);
					}
					GameData.Coins -= priceFireball;
					coinsToAdd = -priceFireball;
					Helpers.HelpLeftFBL ++;
					PlayerPrefs.SetInt("HLFBL", Helpers.HelpLeftFBL);
					
					ZenvirixCMS.Instance.FlurryEvent("BoosterBought", "Booster", "Fireball");
				}				
			}
			else
			{       
				bErrorBuy = true;
			}
			
			txtHLFireball.text = Helpers.HelpLeftFBL.ToString();
			break;
		}
		
		// No counting animation runs here, so this branch releases the click block itself after
		// 0.3 seconds.
		if(bErrorBuy)
		{		
			if (Audio.Instance != null) {
				Audio.Instance.PlaySound("shop_not_enough_coins");
			}
			animCoinsBoosters.Play("NotEnoughCoins", -1, 0f);
			BlockClicks.Instance.SetBlockAllDelay(0.3f, false);
		}
		else
		{			
			GameData.SaveLocalDataBoosters();
			GameData.SaveLocalDataCoins();
			
			AnimateCountingCoins(coinsToAdd);
			// Sent to components on this GameObject; no receiver is required.
			SendMessage("UpdateBoostersData", SendMessageOptions.DontRequireReceiver);
		}
	}

	#region "ANIMATE COUNTING COINS"
	public void AnimateCountingCoins (int _CoinsToAdd)
	{
		StartCoroutine("CAnimateCountingCoins", _CoinsToAdd);
	}

	/// <summary>
	/// Every 0.07 seconds adds a random step bounded by floor of 17.5% and 19% of the total. The
	/// loop stops once another step would reach or pass the total, so the labels never overshoot
	/// before the exact value is shown. For -150 the bounds are -27 and -29: steps of -28 reach
	/// -140, the next would make 168 in magnitude, so -150 is shown. For 0 the loop is skipped.
	/// </summary>
	IEnumerator CAnimateCountingCoins (int CoinsToAdd)
	{
		int CoinsToAddProg = 0, addC = 0;
		int stepUL = Mathf.FloorToInt (CoinsToAdd * 0.175f), stepLL = Mathf.FloorToInt (CoinsToAdd * 0.19f);

		string coinsTMP = string.Empty;

		// The first pass adds 0, so the unchanged start value is shown first.
		while (Mathf.Abs (CoinsToAddProg) + Mathf.Abs (addC) < Mathf.Abs (CoinsToAdd)) {
			
			CoinsToAddProg += addC;		
			coinsTMP = (GameData.CoinsToAddStart + CoinsToAddProg).ToString();
		
			yield return new WaitForSeconds (0.07f);
			
			addC = Mathf.FloorToInt (UnityEngine.Random.Range (stepLL, stepUL));
			
			for (int i = 0; i < txtCoinsToUpdate.Length; i++)
			{
				txtCoinsToUpdate[i].text = coinsTMP;
			}			
		}
					
		CoinsToAddProg = CoinsToAdd;
		
		coinsTMP = (GameData.CoinsToAddStart + CoinsToAddProg).ToString();
		for (int i = 0; i < txtCoinsToUpdate.Length; i++)
		{
			txtCoinsToUpdate[i].text = coinsTMP;
		}
		yield return new WaitForSeconds (0.1f);
		
		BlockClicks.Instance.SetBlockAll(false);
	}
	#endregion
	
	#region "WATCH VIDEO"
	/// <summary>
	/// The click block is released after 0.3 seconds, however the video ends.
	/// </summary>
	public void ButtonWatchVideoCoinsClicked ()
	{	
		BlockClicks.Instance.SetBlockAll(true);
		BlockClicks.Instance.SetBlockAllDelay(0.3f, false);
		
		rewardType = RewardType.coins;
		WatchVideo();
	}

	public void ButtonWatchVideoLifeClicked ()
	{	
		BlockClicks.Instance.SetBlockAll(true);
		BlockClicks.Instance.SetBlockAllDelay(0.3f, false);
		
		rewardType = RewardType.extraLife;
		WatchVideo();
	}
	#endregion	
	
	#region "UNITY ADS"
	public void WatchVideo ()
	{
		// bTest is false by default, so this branch is skipped unless it is changed in code.
		if(bTest)
		{
			if(bTestVideoError)
			{
				Debug.Log("ERROR");
				FinishWatchingVideoError();
			}else
			{
				FinishWatchingVideo();
			}
			return;
		}
		
		ZenvirixCMS.bPlayVideoReward = true;
		ZenvirixCMS.Instance.IsVideoRewardAvailable(ZenvirixCMS.VIDEO_REWARD_ID);
	}

	/// <summary>
	/// Grants the stored reward: a Reward_ExtraLife message to the main camera, or 50 coins that
	/// are saved at once and counted up from the previous total. With rewardType none it only
	/// releases clicks, so a repeated call grants nothing.
	/// </summary>
	public void FinishWatchingVideo ()
	{
		if (rewardType == RewardType.extraLife)
		{
			Camera.main.SendMessage("Reward_ExtraLife", SendMessageOptions.DontRequireReceiver);
		
			if (Audio.Instance != null) {
					Audio.Instance.PlaySound("shop_coin");
			}
			
			ZenvirixCMS.Instance.FlurryEvent("WatchVideo", "Free", "ExtraLife");
		}
		else if (rewardType == RewardType.coins)
		{
			// Must be set before AnimateCountingCoins, which counts from this value.
			GameData.CoinsToAddStart = GameData.Coins;
			
			GameData.Coins += watchVideoCoins;
			GameData.LastGameDate = System.DateTime.Now;			
			GameData.SaveLocalDataCoins();
			
			AnimateCountingCoins(watchVideoCoins);
			
			if (Audio.Instance != null) {
					Audio.Instance.PlaySound("shop_coin");
			}
			
			ZenvirixCMS.Instance.FlurryEvent("WatchVideo", "Free", "Coins");
		}
		rewardType = RewardType.none;
		BlockClicks.Instance.SetBlockAllDelay(0.3f, false);
	}
	/// <summary>
	/// Reuses the not-enough-coins animation and shows the error popup. It does not release clicks
	/// itself.
	/// </summary>
	public void FinishWatchingVideoError ()
	{
		animCoinsBoosters.Play("NotEnoughCoins", -1, 0f);
		MenuManager.Instance.ShowPopUpMenu(MENU_ERROR_MESSAGE);
		rewardType = RewardType.none;
	}
	
	/// <summary>
	/// Per button, toggles only the Button component, not the GameObject. It tints its Image and
	/// its direct children's Images either white or half-transparent. The child named
	/// imgVideoNotAvailable is shown only when no video is available.
	/// </summary>
	public void SetWatchVideoButtons(bool videoAwailable){
		
		
		Color unavailableColor = new Color(1f, 1f, 1f, 0.5f);
		for(int i = 0; i < WatchVideoButtons.Length; i++)
		{
			Image b = WatchVideoButtons[i].GetComponent<Image>();		
			if(videoAwailable)
			{
				WatchVideoButtons[i].enabled = true;
				if(b != null)
					b.color = Color.white;
				foreach (Transform b1 in WatchVideoButtons[i].transform)
				{
					if(b1.name != "imgVideoNotAvailable"){
						b = b1.GetComponent<Image>();
						if(b != null)
							b.color = Color.white;
					}else{
						b1.gameObject.SetActive(false);
					}
				}
			}else
			{
				WatchVideoButtons[i].enabled = false;
				if(b != null)
					b.color = unavailableColor;
				foreach (Transform b1 in WatchVideoButtons[i].transform)
				{
					if(b1.name != "imgVideoNotAvailable"){
						b = b1.GetComponent<Image>();
						if(b != null)
							b.color = unavailableColor;
					}else{
						b1.gameObject.SetActive(true);
					}
				}
			}
		}
	}
	#endregion
	#endregion
}
