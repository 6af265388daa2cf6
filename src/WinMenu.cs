/*
 * Plays a star sound whose clip name is "star_achieved" followed by the passed suffix.
 */
using UnityEngine;
using UnityEngine.UI;



public class WinMenu : MonoBehaviour {

    private Audio AUDIO;

    void Start() {
        AUDIO = GameObject.Find("AUDIO").GetComponent<Audio>();
    }

    void Update() {
    }

    public void PlayStarSound(string _NO) {
        AUDIO.PlaySound("star_achieved" + _NO);
    }
}
