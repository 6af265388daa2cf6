/*
 * Loads scene 1 in the background with activation held back, while a timer fills the bar and then
 * releases activation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Loading : MonoBehaviour {

	public Image progressBar;
	AsyncOperation loadOperation;
	/// <summary>
	/// Added every 0.05 s, so the bar fills in about 63 steps, roughly 3.2 seconds.
	/// </summary>
	float progressBarFillRate = 0.016f;
	
	void Awake() {

		StartCoroutine( FillProgressBar() );
		Game.bLoadSplash = false;
	}

	IEnumerator Start () {
		
		loadOperation = Application.LoadLevelAsync( 1 );
		loadOperation.allowSceneActivation = false;
		yield return loadOperation;
	}
	
	IEnumerator FillProgressBar()
	{
		while ( progressBar.fillAmount < 1 )
		{
			progressBar.fillAmount += progressBarFillRate;
			yield return new WaitForSeconds( 0.05f ); 
		}

		loadOperation.allowSceneActivation = true;
	}
}
