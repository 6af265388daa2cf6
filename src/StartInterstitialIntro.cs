/*
 * Shows a timed loading bar and then loads the Splash scene. After 0.2 s the bar fills linearly
 * over timeout seconds, or by a fixed amount per frame once SpeedUp is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartInterstitialIntro : MonoBehaviour {


	public Image progressBar;
	public Image blackBg;
	
	public static float timeout = 4.0f;
	public static float normalStep;
	public static float speedupStep;
	public static float step;

	private bool stopTimer;
	private bool speedUp;
	private bool interstitialCalled;
	
	private static StartInterstitialIntro instance;
	public static StartInterstitialIntro Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(StartInterstitialIntro)) as StartInterstitialIntro;
			}
			return instance;
		}
	}

	void Start () {
		speedupStep= 0.017f;
		StartCoroutine("StartProgressBar");

	
	}

	private IEnumerator StartProgressBar()
	{
		yield return new WaitForSeconds(0.2f);
		
		float startTime = Time.time;
		while (Time.time - startTime <= timeout && !stopTimer)
		{
			
			
			if (!speedUp) {
				// Linear fill: 2 s into the 4 s timeout gives step 0.5.
				step = (Time.time - startTime)/timeout;
				progressBar.fillAmount = step;
				
				
			}
			else {
				
				// After SpeedUp, 0.017 is added each frame, so an empty bar fills in about 59
				// frames.
				progressBar.fillAmount += step;
			}
			// fillAmount is clamped to 1, so the per-frame additions reach exactly 1 and end the
			// loop before the timeout.
			if (progressBar.fillAmount ==1)  stopTimer =true;
			yield return null;
		}
		progressBar.fillAmount = 1f;
		HandleStartInterstitial();
		
		
	} 

	public void SpeedUp () {
		speedUp = true;
		step = speedupStep;
	}
	
	private void HandleStartInterstitial ()
	{
		EnableFakeLoadingAndLoadSplash();

	}

	public void EnableFakeLoadingAndLoadSplash()
	{

		Application.LoadLevel("Splash");

	}

	void OnApplicationPause(bool status)
	{
		if (!status && ZenvirixCMS.Instance.adLoaded && !interstitialCalled)
		{
			ZenvirixCMS.Instance.adLoaded = false;
		}
	}

} // class
