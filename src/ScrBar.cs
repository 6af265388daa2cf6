using UnityEngine;
using UnityEngine.UI;

public class ScrBar : MonoBehaviour {
	
	
    public ScrollRect _mask;
    Slider sl;
	
	// Use this for initialization
    void Start () {
       // If no ScrollRect is assigned, the one on the parent is used.
       if(_mask == null)
           _mask = transform.parent.GetComponent<ScrollRect>();    
		sl = transform.GetComponent<Slider>();   
	}
	
	// Update is called once per frame
	void Update () {
        // Both values run from 0 to 1, so the slider mirrors the scroll position directly every
        // frame.
        sl.normalizedValue = _mask.verticalNormalizedPosition;	
	}
}
