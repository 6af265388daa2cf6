/// <summary>
/// Keeps a particle effect drawn at sorting order 21, on itself and each direct child, and makes it
/// follow a target transform while one is set. SetCopyPosTransform restarts the particles and a 0.3
/// s coroutine that clears the target again. With no target, Update moves the object to (1000,
/// 1000) and stops the particles every frame.
/// </summary>
public class BubbleDoesntPopop : UnityEngine.MonoBehaviour {
    private UnityEngine.Transform CopyPosTransform;
    private void Start() {
        base.transform.GetComponent<UnityEngine.Renderer>().sortingOrder = 21;
        for (var i = 0; i < base.transform.childCount; i++) {
            base.transform.GetChild(i).GetComponent<UnityEngine.Renderer>().sortingOrder = 21;
        }
    }
    private void Update() {
        if (CopyPosTransform != null) {
            base.transform.position = CopyPosTransform.position;
        } else {
            base.transform.position = new UnityEngine.Vector3(1000f, 1000f, 0f);
            base.GetComponent<UnityEngine.ParticleSystem>().Stop();
        }
    }
    public void SetCopyPosTransform(UnityEngine.Transform par) {
        CopyPosTransform = par;
        base.GetComponent<UnityEngine.ParticleSystem>().Stop();
        if (par != null) {
            base.GetComponent<UnityEngine.ParticleSystem>().Play();
            // Stopping earlier coroutines first means a repeat call within 0.3 s restarts the
            // timer, so an older timer cannot clear the new target early.
            base.StopAllCoroutines();
            base.StartCoroutine("moveBubbleDoesntPopPS");
        }
    }
    private System.Collections.IEnumerator moveBubbleDoesntPopPS() {
        yield return new UnityEngine.WaitForSeconds(0.3f);
        SetCopyPosTransform(null);
    }
}
