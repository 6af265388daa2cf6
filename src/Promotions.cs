/*
 * Runs two one-time promotion buttons that open a configured URL and pay RewardCoins. Without
 * internet at Start both buttons are destroyed; otherwise the PlayerPrefs keys "FBLike" and "VP"
 * mark claimed ones for removal. A click blocks input, opens the URL, stores the key and starts
 * CGetReward, which waits out any pause, adds and saves coins, removes claimed buttons and
 * unblocks after 1.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class Promotions : MonoBehaviour {
	string pageURL;
	[Header("Linkovi do stranica")]
	public string FBLikeURL;
	public string VisitPageURL;
	/// <summary>
	/// Set when a reward is claimed, so the achievement fires once both are true.
	/// </summary>
	private bool bVP, bFB;

	public int RewardCoins = 100;

	// Use this for initialization
	void Start () {
		if(GameData.bInternetOn) {
			SetButtons();
		} else {
			GameObject bObj = GameObject.Find("btnFBLike");
			if(bObj != null) {
				GameObject.Destroy(bObj);
			}
			bObj = GameObject.Find("btnVisitPage");
			if(bObj != null) {
				GameObject.Destroy(bObj);
			}
		}
	}

	private void SetButtons() {
		if(PlayerPrefs.HasKey("FBLike")) {
			GameObject bObj = GameObject.Find("btnFBLike");
			if(bObj != null) {
				GameObject.Destroy(bObj);
			}
			bFB = true;
		}
		if(PlayerPrefs.HasKey("VP")) {
			GameObject bObj = GameObject.Find("btnVisitPage");
			if(bObj != null) {
				GameObject.Destroy(bObj);
			}
			bVP = true;
		}
	}

	public void ButtonFBLikeClicked() {
		BlockClicks.Instance.SetBlockAll(true);
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			Application.OpenURL(FBLikeURL);
			PlayerPrefs.SetInt ("FBLike", 1);
			bFB = true;
			StartCoroutine("CGetReward");
			if(bVP && bFB) {
				AchievementsScript.WisitedWebAndFBPage();
			}
		} else {
			// Offline clicks give no reward and only unblock after 0.3 seconds.
			BlockClicks.Instance.SetBlockAllDelay(0.3f, false);
		}
	}

	public void ButtonVisitPageClicked() {
		BlockClicks.Instance.SetBlockAll(true);
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			Application.OpenURL(VisitPageURL);
			PlayerPrefs.SetInt ("VP", 1);
			bVP = true;
			StartCoroutine("CGetReward");
			if(bVP && bFB) {
				AchievementsScript.WisitedWebAndFBPage();
			}
		} else {
			BlockClicks.Instance.SetBlockAllDelay(0.3f, false);
		}
	}

	IEnumerator CGetReward() {
		// Realtime waits keep counting when the time scale is zero.
		yield return new WaitForSecondsRealtime(0.2f);
		
		while(GlobalVariables.bPauseGame) {
			yield return new WaitForSecondsRealtime(0.2f);
		}

		if(Audio.Instance != null) {
			Audio.Instance.PlaySound ("shop_coin");
		}
		// Keeps the old total for the counting animation, e.g. 250 before Coins becomes 350 with
		// RewardCoins 100.
		GameData.CoinsToAddStart = GameData.Coins;
		GameData.Coins += RewardCoins;
		GameData.SaveLocalDataCoins();
		ShopAndTrade.Instance.AnimateCountingCoins(RewardCoins);
		SetButtons();
		yield return new WaitForSecondsRealtime(1.2f);
		BlockClicks.Instance.SetBlockAll(false);
	}
}
