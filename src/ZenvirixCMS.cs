using UnityEngine;
using UnityEngine.UI;

public class ZenvirixCMS : MonoBehaviour {

	public static int START_INTERSTITIAL_ID = 1;
	private string optionID;
	private string fieldID;
	public static bool CMSinitialized = false;

	private static ZenvirixCMS instance;
	
	//flags for async part of call
	public static bool bannerReady = false;
	public static bool bannerVisible = false;

	public string bannerHeight;
	public float canvasScaleFactor;
	
	public static bool startInterstitialShown = false;
	public static bool startInterstitialReady = false;

	public const int GAMEOVER_INTERSTITIAL_ID = 2;
	public const int VIDEO_REWARD_ID = 3;
	public const int BACK_INTERSTITIAL_ID = 4;
	public const int EXIT_INTERSTITIAL_ID = 5;
	public static bool bPlayVideoReward = false;
	public static bool bVideoRewardReady = false;

    public bool adLoaded = false;

	public static ZenvirixCMS Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ZenvirixCMS)) as ZenvirixCMS;
			}
			
			return instance;
		}
	}

	void Awake ()
	{
		gameObject.name = this.GetType().Name;
		DontDestroyOnLoad(gameObject);

		canvasScaleFactor = Screen.height / GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta.y;
		bannerHeight = Mathf.CeilToInt(canvasScaleFactor * 130.0f).ToString();
	}

	void Start () 
	{
	}

	//poruka iz native net f-je FlurryEvent
	public void FlurryEvent(string eventName, string key, string parameter)
	{
		Debug.Log(" FlurryEvent: " + eventName + "  " + key + "  " + parameter );
	}

	//poruka iz native net f-je OnCMSReady
	void OnCMSReady(string msg)
	{
		switch(msg)
		{
		case "true":
			CMSinitialized = true;
			break;
		case "false":
			CMSinitialized = false;
			break;
		default:
			break;
		}
	}



	void ShowMessage(string msg)
	{
		Debug.Log("showMessage " + msg);
	}

	//poruka iz native net f-je ReturnedValueFromServer
	void ReturnedValueFromServer(string msg) //z.B. msg = 42#0#0
	{
		string[] parts = msg.Split(new string[]{"#"}, System.StringSplitOptions.None);
		string serverValue = parts[0];
		string serverOptionID = parts[1];	//v.g. 10 za "MaxScore" opciju
		string serverFieldID = parts[2];	//v.g. 83 za "MaxScore" polje 

		switch (serverOptionID)
		{
		case "10":
			switch (serverFieldID)
			{
			case "83":
				Debug.Log("Procitana vrednost sa servera je: " + serverValue + " , za optionID: " + serverOptionID + " , za fieldID: " + serverFieldID);
				break;
			default:
				Debug.Log("GRESKA. Lose prosledjena field_ID f-ji ReturnedValueFromServer iz Native dela");
				break;
			}
			break;
		default:
			Debug.Log("GRESKA. Lose prosledjena option_ID f-ji ReturnedValueFromServer iz Native dela");
			break;
		}
	}

	//poruka iz native net f-je VideoADstatus
	public void VideoRewardStatus(string fullMessage) //z.B. msg = Ready#1
	{
		string[] parts = fullMessage.Split(new string[]{"#"}, System.StringSplitOptions.None);
		string serverMessage = parts[0];
		int ID = -1;
		if (int.TryParse(parts[1], out ID))
		{
			if (ID != VIDEO_REWARD_ID)
			{
				Debug.Log("Lose prosledjen ID " + ID + " VideoADAlert-u");
			}
			else
			{
				switch (serverMessage)
				{
				case "Ready":
					
					Debug.Log("VIDEO IS READY ID "+ ID);
					bVideoRewardReady = true;
					if(bPlayVideoReward) ShowVideoReward(VIDEO_REWARD_ID);
					if(ShopAndTrade.Instance != null)
					{
						ShopAndTrade.Instance.SetWatchVideoButtons(true);
					}
					break;
				case "NotReady":
					
					Debug.Log("VIDEO IS NOT READY ID "+ ID);
					bVideoRewardReady = false;
					if(ShopAndTrade.Instance != null)
					{
						ShopAndTrade.Instance.SetWatchVideoButtons(false);
					}
					if(bPlayVideoReward && ShopAndTrade.Instance != null) ShopAndTrade.Instance.FinishWatchingVideoError();
					break;
				case "Started":
					Debug.Log("VIDEO AD STARTED");
					break;
				case "Ended":
					Debug.Log("VIDEO AD ENDED");
					break;
				case "Reward":
					
					ShopAndTrade.Instance.FinishWatchingVideo();
					Debug.Log("CE DOBIJES REWARD");
					break;
				default:
					Debug.Log("Losa poruka prosledjena VideoADAlert-u za ID: " + ID);
					break;
				}



			}
			bPlayVideoReward = false;
		}
	}


	//poruka iz native net f-je ADstatus
	void ADstatus(string fullMessage) //z.B. msg = Ready#0
	{
		string[] parts = fullMessage.Split(new string[]{"#"}, System.StringSplitOptions.None);
		string serverMessage = parts[0];
		string serverID = parts[1];

		switch (serverMessage)
		{
		case "Ready":
			Debug.Log("Reklama sa ID: " + serverID + " je spremna");
			break;
		case "NotReady":
			Debug.Log("Reklama sa ID: " + serverID + " nije spremna");
			break;
		default:
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji ADstatus");
			break;
		}
	}

	//poruka iz native net f-je InterstitialStatus
	void InterstitialStatus(string fullMessage) //z.B. msg = Ready#0
	{
		string[] parts = fullMessage.Split(new string[]{"#"}, System.StringSplitOptions.None);
		string serverMessage = parts[0];
		string serverID = parts[1];
		
		switch (serverMessage)
		{
		case "Ready":
			if(GameData.RemoveAds != 2)
			{
				ShowInterstitial(int.Parse(serverID));
			}
			break;
		case "NotReady":
			Debug.Log("INTERSTITIAL/VIDEO WITH ID: " + serverID + " NOT READY");
			break;
		default:
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
			break;
		}
	}

	//poruka iz native net f-je StickeeStatus
	void StickeeStatus(string fullMessage) //z.B. msg = Ready#0 ili NotReady#0
	{
		string[] parts = fullMessage.Split(new string[]{"#"}, System.StringSplitOptions.None);
		string serverMessage = parts[0];
		string serverID = parts[1];
		
		switch (serverMessage)
		{
		case "Ready":
			Debug.Log("StickeeAd sa ID-jem: " + serverID + " je dostupan");
			ShowStickeeAds(int.Parse(serverID));
			break;
		case "NotReady":
			Debug.Log("StickeeAd sa ID-jem: " + serverID + " nije dostupan");
			break;
		default:
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
			break;
		}
	}

	//poruka iz native net f-je CurentTime
	void CurrentTime(string date)
	{
		Debug.Log("Trenutno vreme na serveru je: " + date);
	}


	#region CALLS TO NATIVE ADS API

	//ADs calls

	//poziv native BannerAvailable()
	public void IsBannerAvailable(int ID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("IsBannerAvailable", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif

	}

	//poziv native ShowBanner()
	public void ShowBanner(int ID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("ShowBanner", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
		
	}

	//poziv native HideBanner()
	public void HideBanner()
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("HideBanner");
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
		
	}

	//poziv native InterstitialAvailable()
	public void IsInterstitialAvailable(int ID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("IsInterstitialAvailable", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif

	}

	//poziv native ShowInterstitial()
	public void ShowInterstitial(int ID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("ShowInterstitial", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif

	}

	public void ShowStartInterstitial(int ID)
	{
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("ShowStartInterstitial", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif

	}
	public void ShowExitInterstitial(int ID)
	{
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("ShowExitInterstitial", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
	}

	//poziv native VideoRewardAvailable()
	public void IsVideoRewardAvailable(int ID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("IsVideoRewardAvailable", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
			if(ShopAndTrade.Instance != null)
			{
				ShopAndTrade.Instance.SetWatchVideoButtons(false);
			}
		}
		#endif

	}

	//poziv native ShowVideoReward()
	public void ShowVideoReward(int ID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("ShowVideoReward", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif

	}

	//poziv native ShowStickeeAds()
	public void ShowStickeeAds(int ID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("ShowStickeeAds", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
		
	}

	//poziv native HideStickeeAds()
	public void HideStickeeAds(int ID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("HideStickeeAds", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
		
	}

	//poziv native StickeeAdsAvailable()
	public void IsStickeeAdsAvailable(int ID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("IsStickeeAdsAvailable", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif

	}

	//server calls
	//poziv native GetCurrentTimeFromServer()
	public void GetCurrentTimeFromServer()
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("GetCurrentTimeFromServer");
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif

	}

	//poziv native GetValueFromServer()
	public void GetValueFromServer(int serverOptionID, int serverFieldID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("getValueFromServer", serverOptionID.ToString(), serverFieldID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
		
	}

	public void GetValueFromServerByButton()
	{
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("getValueFromServer", optionID.ToString(), fieldID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
	}
	public void SetOptionIDByButton(int option_ID)
	{
		optionID = option_ID.ToString();
	}
	
	public void SetFieldIDByButton(int field_ID)
	{
		fieldID = field_ID.ToString();
	}

	//poziv native IsADreadyForActionForID()
	public void IsADreadyForActionForID(int ID)
	{
		
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("IsADreadyForActionForID", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif

	}

	//poziv native RemoveAds()
	public void RemoveAds()
	{

		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("RemoveAds");
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif

	}

	public void CMSLoadingStarted()
	{
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("CMSLoadingStarted");
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
	}
	public void CMSLoadingHidden()
	{
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("CMSLoadingHidden");
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
	}
	#endregion

	#region CALLBACK FUNCTIONS
	public void HideFakeLoadingCallback(string message)
	{
	}

	public void SetStartInterstitialAvailability(string message)
	{
		if (int.Parse(message) > 0)
		{
			START_INTERSTITIAL_ID = int.Parse(message);
			startInterstitialReady = true;
		}
		else
		{
			startInterstitialReady = false;
		}
	}

	public void DisableLog(string msg)
	{
		Debug.logger.logEnabled = false;
	}

	#endregion

	#region START INTERSTITIAL CALLS

	public void StartInterstitialBeforeSplashFinished()
	{
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("StartInterstitialBeforeSplashFinished");
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
	}

    public void HandleOnAdLoaded(string message)
    {
        START_INTERSTITIAL_ID = int.Parse(message);
        adLoaded = true;
        StartInterstitialIntro.Instance.SpeedUp();
    }

    public void HandleOnAdFailedToLoad(string message)
    {
        StartInterstitialIntro.Instance.SpeedUp();
    }

    public void HandleOnAdClosed(string message)
    {
        StartInterstitialIntro.Instance.EnableFakeLoadingAndLoadSplash();
    }

	public void AppStartFinished()
	{
		#if UNITY_ANDROID || UNITY_WP8 || UNITY_EDITOR || UNITY_TIZEN
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					activity.Call("AppStartFinished");
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
		#endif
	}
	
	
	#endregion


	
}
