using UnityEngine;

/// <summary>
/// ###MONKEY DASH PRO ### 
/// Name: GoalStar
/// Duty: Does position for star
/// Use: We use this for goal star on the top of the screen within lvl-scene gui. For some of the objects, this goal look needs to be done.
/// ___________________________________________________________________________________________________
/// </summary>

public class GoalStar : MonoBehaviour {

    public Transform CopyPosTransform;
    public Transform CopyPosTransformPom;

    // ---------------------------------------------------------------
    void Start () {	
	}
	
	// ---------------------------------------------------------------
	void Update () {
        
        // Follows the target every frame. Once cleared, the star stays where it last was.
        if (CopyPosTransform != null)
            transform.position = CopyPosTransform.position;
    }

    // ---------------------------------------------------------------
    // Ovo menja poziciju zvezde u odnosu na objekat koji trazi njen dohvat
    public void ChangeCopyPos()
    {
        // The target is cleared first, so without a parent on the helper the star stops following.
        CopyPosTransform = null;
        if (CopyPosTransformPom != null && CopyPosTransformPom.parent != null)
        {
            CopyPosTransform = CopyPosTransformPom.parent;
            // The helper is consumed, so a second call leaves the star unattached.
            CopyPosTransformPom = null;
        }
    }
}
