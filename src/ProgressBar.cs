/*
 * Each frame, turns the level score into a bar width and a star count. The score is divided by the
 * level's three-star score from Nivoi and clamped to 0..1. Above 0.1, 0.6 and 0.98 it lights one,
 * two or three star groups and writes Score.levelStars. On the first crossing of each threshold it
 * also plays that group's animation and particles.
 */
using UnityEngine;
using UnityEngine.UI;


public class ProgressBar : MonoBehaviour {

    private RectTransform progressBar;

    private Image prog_star1;
    private Image prog_star2a;
    private Image prog_star2b;
    private Image prog_star3a;
    private Image prog_star3b;
    private Image prog_star3c;

    private Sprite starOn;
    private Sprite starOff;

    private bool b1starOn;
    private bool b2starsOn;
    private bool b3starsOn;

    private float MaxBonusScore;

    private float progNorm;

    public ParticlesIgra psigra;

    void Start () {
        b1starOn = false;
        b2starsOn = false;
        b3starsOn = false;
        progressBar = GameObject.Find("prog_bar").GetComponent<RectTransform>();
        prog_star1 = GameObject.Find("prog_star1").GetComponent<Image>();
        prog_star2a = GameObject.Find("prog_star2a").GetComponent<Image>();
        prog_star2b = GameObject.Find("prog_star2b").GetComponent<Image>();
        prog_star3a = GameObject.Find("prog_star3a").GetComponent<Image>();
        prog_star3b = GameObject.Find("prog_star3b").GetComponent<Image>();
        prog_star3c = GameObject.Find("prog_star3c").GetComponent<Image>();
        // The first star's sprite is taken as lit and the second's as unlit; both are read before
        // every star is set to unlit.
        starOn = prog_star1.sprite;
        starOff = prog_star2a.sprite;

        prog_star1.sprite = starOff;
        prog_star2a.sprite = starOff;
        prog_star2b.sprite = starOff;
        prog_star3a.sprite = starOff;
        prog_star3b.sprite = starOff;
        prog_star3c.sprite = starOff;

        Nivoi n = new Nivoi();
        MaxBonusScore = n.SviNivoi3StarScore[Game.NIVO];

    }

    void Update() {

        // Example: a score of 1500 against 2000 gives 0.75, which lights the first two groups and
        // leaves levelStars at 2.
        progNorm = (float)Score.levelScore / MaxBonusScore;

        if (progNorm > 1f) {
            progNorm = 1f;
        }
        if (progNorm < 0) {
            progNorm = 0;
        }

        // The checks do not exclude each other, so levelStars ends each frame at the highest
        // threshold passed. The b*On flags limit each group to one trigger per level.
        if (progNorm > 0.1) {
            prog_star1.sprite = starOn;
            Score.levelStars = 1;
            if (!b1starOn) {
                prog_star1.transform.GetComponent<Animator>().SetTrigger("tOn");
                b1starOn = true;
                psigra.GetStarPlay();
            }
        }
        if (progNorm > 0.60) {
            prog_star2a.sprite = starOn;
            prog_star2b.sprite = starOn;
            Score.levelStars = 2;
            if (!b2starsOn) {
                prog_star2a.transform.GetComponent<Animator>().SetTrigger("tOn");
                prog_star2b.transform.GetComponent<Animator>().SetTrigger("tOn");
                b2starsOn = true;
                psigra.Get2StarsPlay();
            }
        }
        if (progNorm > 0.98) {
            prog_star3a.sprite = starOn;
            prog_star3b.sprite = starOn;
            prog_star3c.sprite = starOn;
            Score.levelStars = 3;
            if (!b3starsOn) {
                prog_star3a.transform.GetComponent<Animator>().SetTrigger("tOn");
                prog_star3b.transform.GetComponent<Animator>().SetTrigger("tOn");
                prog_star3c.transform.GetComponent<Animator>().SetTrigger("tOn");
                b3starsOn = true;
                psigra.Get3StarsPlay();
            }
        }

        // A full bar is 1000 wide, so 0.75 gives a bar of 750 by 25.
        progressBar.sizeDelta = new Vector2(1000f * progNorm, 25f);
    }
}
