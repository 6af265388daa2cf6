/*
 * Slides this object from where it stood to DestPos once AnimRotEnd is called. animTime starts at
 * 3, so Update leaves the position alone until AnimRotEnd detaches it, hides the old parent and
 * resets the timer.
 */
using UnityEngine;

public class RC_Free : MonoBehaviour {
	private float animTime = 3f;
	private Vector3 DestPos = new Vector3(-4.25f, -7.6f, 0f);
	private Vector3 StartPos = Vector3.zero;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(animTime < 1.5f) {
			animTime = animTime + Time.deltaTime;
			transform.position = Vector3.Lerp (StartPos, DestPos, animTime*0.7f);
		}
	}
	
	public void AnimRotEnd() {
		// SAKRIJ Kornjaca_btn
		GameObject KornjBtn = null;
		if(transform.parent != null) {
			KornjBtn = transform.parent.gameObject;
		}
		StartPos = transform.position;
		transform.parent = null;
		
		
		if(KornjBtn != null) {
			KornjBtn.SetActive (false);
		}
		
		GetComponent<Animator>().SetTrigger ("tFree");
		
		// Vector3.Lerp clamps below 0, so it holds still for 0.4 seconds, then reaches DestPos
		// near animTime 1.43.
		animTime = -0.4f;
	}
}
