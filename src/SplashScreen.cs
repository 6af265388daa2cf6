/*
 * Runs the menu scene shown after loading: it handles the start interstitial flag, plays either
 * the logo intro or the cloud-out animation, then links the settings, music and sound buttons to
 * the GameData flags. Input is blocked for 1.3 s at start. Escape is acted on only while
 * Clouds.bEnableBack is set, which Start sets after the setup and a 0.3 s wait.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour
{
	public CanvasGroup Logo;
	
	Animator animSettings;
	bool bSettings = false;
	
	Image btnMusicOffImg;
	Image btnSoundOffImg;

	public string PrivacyPolicyURL;

	void Awake()
	{		
		Logo.alpha = 1;

		// Show start interstitial
		if (ZenvirixCMS.startInterstitialReady && !ZenvirixCMS.startInterstitialShown)
		{
			ZenvirixCMS.startInterstitialShown = true;
			ZenvirixCMS.Instance.ShowStartInterstitial(1);
		}
		else
		{
			ZenvirixCMS.startInterstitialShown = true;
		}
	}
	
	IEnumerator Start()
	{
		BlockClicks.Instance.SetBlockAll(true);
		BlockClicks.Instance.SetBlockAllDelay(1.3f, false);
		
		// Logo path: scale grows from 1 to 2 and alpha falls from 1 to 0 over about one second of
		// frame time.
		if (Game.bLoadSplash)
		{
			float progress = 0;
			while (progress < 1)
			{
				yield return new WaitForEndOfFrame();
				progress += Time.deltaTime;
				
				Logo.transform.localScale = Vector3.one * (1 + progress);
				Logo.alpha = 1 - progress;
			}
		}
		else
		{
			GameObject.Find("oblaci").SendMessage("AnimCloudsOut");
		}
		
		Logo.alpha = 0;
		Destroy(Logo.gameObject);
		
		Audio.Instance.PlayMusic("Map_music");
		Game.bLoadSplash = false;
		
		// These lookups need the named objects present and active; each off icon is visible
		// exactly when its GameData flag is false.
		animSettings = GameObject.Find("btnSettingsMenu").GetComponent<Animator>();
		btnMusicOffImg = GameObject.Find("btnMusic").transform.FindChild("imgOff").GetComponent<Image>();
		btnSoundOffImg = GameObject.Find("btnSound").transform.FindChild("imgOff").GetComponent<Image>();

		btnMusicOffImg.enabled = !GameData.bMusic;
		btnSoundOffImg.enabled = !GameData.bSound;
		
		yield return new WaitForSeconds(0.3f);
		Clouds.bEnableBack = true;
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && Clouds.bEnableBack)
		{
			Debug.Log("EXIT");
			
			// Unless RemoveAds is 2, Escape shows the exit interstitial instead of quitting.
			if (GameData.RemoveAds != 2)
			{
				ZenvirixCMS.Instance.ShowExitInterstitial(ZenvirixCMS.EXIT_INTERSTITIAL_ID);
				Debug.Log("EXIT INTERSTITAL, ID=" + ZenvirixCMS.EXIT_INTERSTITIAL_ID);
			}
			else
			{
				Application.Quit();
			}
		}	
	}
	
	public void btnPlay()
	{

		Audio.Instance.PlayBtnClick();
		GameObject.Find("oblaci").SendMessage("AnimCloudsIn");
	}
	
	public void btnSettings()
	{

		Audio.Instance.PlayBtnClick();
		
		// Resetting the opposite trigger keeps a pending tOn or tOff from firing after the new
		// one, so the animator follows bSettings.
		if (!bSettings)
		{
			animSettings.SetTrigger("tOn");
			animSettings.ResetTrigger("tOff");
			
			bSettings = true;
		}
		else
		{
			animSettings.ResetTrigger("tOn");
			animSettings.SetTrigger("tOff");
			
			bSettings = false;
		}
	}
	
	public void btnMusic()
	{
		GameData.bMusic = !GameData.bMusic;
		btnMusicOffImg.enabled = !GameData.bMusic;
		
		if (GameData.bMusic)
		{
			Audio.Instance.MusicOn();
		}
		else
		{
			Audio.Instance.MusicOff();
		}

		Audio.Instance.PlayBtnClick();
	}
	
	public void btnSound()
	{
		GameData.bSound = !GameData.bSound;
		btnSoundOffImg.enabled = !GameData.bSound;
		
		if (GameData.bSound)
		{
			Audio.Instance.FXOn();
		}
		else
		{
			Audio.Instance.FXOff();
		}

		Audio.Instance.PlayBtnClick();
	}

	public void ButtonPricvacyPolicyClicked(){
		Audio.Instance.PlayBtnClick();
		Application.OpenURL(PrivacyPolicyURL) ;
	}
}
