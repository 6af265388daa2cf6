/*
 * After StartMove, eases this object toward (-4.2, -7.3), adds 500 to Score.levelScore and
 * disables it three seconds later; sorting order flips between 1 and -1 across y = -6.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimPetFree : MonoBehaviour {
	// Use this for initialization
	void Start () {
		poz = new Vector3 (-4.2f, -7.3f, 0);
	}
	
	// Update is called once per frame
	void Update () {
		if(base.transform.position.y > -6 && base.transform.GetComponent<Renderer>().sortingOrder == 1){
			base.transform.GetComponent<Renderer>().sortingOrder = -1;
		}
		else if(base.transform.position.y <= -6 && base.transform.GetComponent<Renderer>().sortingOrder == -1){
			base.transform.GetComponent<Renderer>().sortingOrder = 1;
		}
		if(bMove){
			// Each frame covers a deltaTime*5 share of the remaining gap, slowing near the target.
			base.transform.position = Vector3.Lerp(base.transform.position, poz, Time.deltaTime*5f);
		}
	}
	
	bool bMove = false;
	Vector3 poz;

	public void StartMove(){
		bMove = true;
		Score.levelScore += 500;
		StartCoroutine(Dest());
	}

	IEnumerator Dest(){
		yield return new WaitForSeconds(3);
		gameObject.SetActive(false);
	}
}
