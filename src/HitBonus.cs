/*
 * Slides a bonus marker to a target and shows a score sprite picked by how many hits came in
 * before the sprite is shown. Setting EndPos restarts a Lerp from StartPos. Hit counts hits and
 * fires the tHit trigger only once per round, and EvtShowScore turns the count into an index into
 * score.BonusSp.
 */
using UnityEngine.UI;
using UnityEngine;



public class HitBonus : MonoBehaviour {

    public int DispalyHitCount;

    private Vector3 _EndPos;
    public Vector3 StartPos;

    private Animator anim;
    private SpriteRenderer spriteRenderer;

    private Score score;

    public SpriteRenderer[] spritesV;

    private float moveTime = 2f;

    private bool bAnim = true;

	// Use this for initialization
	void Start () {
        anim = gameObject.GetComponent<Animator>();
        spriteRenderer = transform.FindChild("BonusScorePref").GetComponent<SpriteRenderer>();
        score = Camera.main.gameObject.GetComponent<Score>();
        // A value of -1 means no hits yet, so the first Hit makes it index 0.
        DispalyHitCount = -1;
    }

    public Vector3 EndPos {
        set {
            _EndPos = value;
            moveTime = 0f;
        }
        get {
            return _EndPos;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // moveTime is used directly as the Lerp factor, so the move takes about one second. Lerp
        // clamps at 1, and the extra 0.1 leaves time for a final frame at the end point.
        if (moveTime < 1.1f) {
            moveTime += Time.deltaTime;
            transform.position = Vector3.Lerp(StartPos, _EndPos, moveTime);
        }
    }

    public void Hit() {
        DispalyHitCount++;

        if (bAnim) {
            anim.SetTrigger("tHit");
            bAnim = false;
        }
    }

    public void EvtShowScore() {
        anim.ResetTrigger("tHit");
        bAnim = true;
        // Clamps the index to the sprite range, then resets the count. For example, 7 hits (count
        // 6) with 5 sprites show sprite 4.
        if (DispalyHitCount >= score.BonusSp.Length) {
            DispalyHitCount = score.BonusSp.Length - 1;
        }
        if (DispalyHitCount < 0) {
            DispalyHitCount = 0;
        }
        spriteRenderer.sprite = score.BonusSp[DispalyHitCount];
        DispalyHitCount = -1;
    }

    /// <summary>
    /// Sets the alpha of every sprite in spritesV to 1 or 0.5 and keeps its color.
    /// </summary>
    public void PromenaVidljivostiBubice(bool visible) {

        Color c;

        if (visible) {
            for (int i = 0; i < spritesV.Length; i++) {
                c = spritesV[i].color;
                spritesV[i].color = new Color(c.r, c.g, c.b, 1);
            }
        } else {
            for (int i = 0; i < spritesV.Length; i++) {
                c = spritesV[i].color;
                spritesV[i].color = new Color(c.r, c.g, c.b, 0.5f);
            }

        }
    }
}
