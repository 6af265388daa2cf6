/*
 * While the static bEnable flag is set, loops a preview in which a bubble of a random color slides
 * toward a background sprite. Start hides every part. Each frame with bEnable on advances a timer
 * that picks a color, moves that bubble and hides it again. When bEnable turns off, bUgasi makes
 * the full reset run only once.
 */
using UnityEngine.UI;
using UnityEngine;



public class ImgBossAnim : MonoBehaviour {

    public static bool bEnable = false;

    private SpriteRenderer LevelMenuImgBos;

    private float timeAnim;

    private int activeColor;

    /// <summary>
    /// Index 0 to 4 pairs each bubble with the background of the same color.
    /// </summary>
    private SpriteRenderer[] bubbles = new SpriteRenderer[5];
    private SpriteRenderer[] bossBg = new SpriteRenderer[5];


    private Vector3 startP = new Vector3(2.5f, -2f, 0);
    private Vector3 endP = new Vector3(1.85f, -1.57f, 0);

    private bool bUgasi = true;


	// Use this for initialization
	void Start () {
        LevelMenuImgBos = transform.GetComponent<SpriteRenderer>();
        bubbles[0] = transform.Find("bblBlue").GetComponent<SpriteRenderer>();
        bubbles[1] = transform.Find("bblRed").GetComponent<SpriteRenderer>();
        bubbles[2] = transform.Find("bblGreen").GetComponent<SpriteRenderer>();
        bubbles[3] = transform.Find("bblYellow").GetComponent<SpriteRenderer>();
        bubbles[4] = transform.Find("bblViolet").GetComponent<SpriteRenderer>();
        bossBg[0] = transform.Find("imgColorB").GetComponent<SpriteRenderer>();
        bossBg[1] = transform.Find("imgColorR").GetComponent<SpriteRenderer>();
        bossBg[2] = transform.Find("imgColorG").GetComponent<SpriteRenderer>();
        bossBg[3] = transform.Find("imgColorY").GetComponent<SpriteRenderer>();
        bossBg[4] = transform.Find("imgColorV").GetComponent<SpriteRenderer>();
        for (int i = 0; i < 5; i++) {
            bubbles[i].enabled = false;
            bubbles[i].transform.localPosition = startP;
            bossBg[i].enabled = false;
        }
        LevelMenuImgBos.enabled = false;

        bUgasi = false;
    }
	
	// Update is called once per frame
	void Update () {
        if (bEnable) {
            bUgasi = true;
            // The timer goes back to -4 once it passes 2.8, and the chosen color is shown at
            // exactly -4. At four times real speed, one cycle of 6.8 units lasts about 1.7
            // seconds. From -4 to 0 Lerp holds the bubble at startP, from 0 to 1 it moves to endP,
            // and after 2 everything is hidden.
            if (timeAnim > 2.8f) {
                timeAnim = -4f;
            }
            if (timeAnim == -4f) {
                // With int arguments Random.Range leaves out 5, so the index is 0 to 4; FloorToInt
                // does not change it.
                activeColor = Mathf.FloorToInt(Random.Range(0, 5));
                bubbles[activeColor].enabled = true;
                bubbles[activeColor].transform.localPosition = startP;
                bossBg[activeColor].enabled = true;
                LevelMenuImgBos.enabled = true;
            } else {
                bubbles[activeColor].transform.localPosition = Vector3.Lerp(startP, endP, timeAnim);
                if (timeAnim > 2f) {
                    bubbles[activeColor].enabled = false;
                    bubbles[activeColor].transform.localPosition = startP;
                    bossBg[activeColor].enabled = false;
                    LevelMenuImgBos.enabled = false;
                }
            }

            timeAnim += Time.deltaTime * 4f;
        } else {
            // Runs once after the flag turns off, so the sprites are not reset every frame.
            if (bUgasi) {
                bUgasi = false;
                for (int i = 0; i < 5; i++) {
                    bubbles[i].enabled = false;
                    bubbles[i].transform.localPosition = startP;
                    bossBg[i].enabled = false;
                }
                LevelMenuImgBos.enabled = false;
            }
        }
    }
}
