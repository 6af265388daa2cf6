/*
 * Displays a toast for one unlocked achievement with texts from AchievementsScript's static list,
 * replays its animation from the start and hides it 4.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AchievementNotification : MonoBehaviour {
	public Image imgSelectedAchievement;
	public Text txtName;
	public Text txtDescription;
	public Animator anim;
	public Sprite[] sprUnlockedAchievements;

	public void ShowAchievementNotification(int achNo){
		anim.gameObject.SetActive(true);
		imgSelectedAchievement.sprite = sprUnlockedAchievements[achNo-1];
		txtName.text = AchievementsScript.achievementsList[achNo].name;
		txtDescription.text = AchievementsScript.achievementsList[achNo].description.Replace("\n", " ");
		Debug.Log("ShowAchievementNotification");
		anim.Play("ShowAchievementNotification", -1, 0f);
		// Restarting the timer keeps a toast shown within 4.5 seconds of another from being cut
		// short.
		StopCoroutine("Ugasi");
		StartCoroutine("Ugasi");
	}

	IEnumerator Ugasi(){
		yield return new WaitForSeconds(4.5f);
		anim.gameObject.SetActive(false);
	}
}
