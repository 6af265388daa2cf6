/// <summary>
/// Plays a cloud transition that survives scene loads. The first instance is kept with
/// DontDestroyOnLoad, and copies brought in by later loads destroy themselves in Awake.
/// AnimCloudsIn, AnimCloudsInSave and AnimCloudsOut disable UI raycasters (and the cannon in igraR)
/// before firing animator triggers. EndAnimIn then loads the next scene by the current scene name,
/// going from Splash to izbor_nivoa to igraR, and EndAnimOut turns input back on.
/// </summary>
public class Clouds : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Stays true until the first instance's Start, so every instance that wakes after that is a
    /// copy from a later scene load.
    /// </summary>
    private static bool firstLoad = true;
    public static bool bEnableBack = true;
    private UnityEngine.Animator anim;
    private bool bDontDestroy;
    private bool bWaitSave;
    private void Awake() {
        // Destroy takes effect at the end of the frame, so the rest of Awake still runs on a copy
        // being removed.
        if (!firstLoad && !bDontDestroy) {
            UnityEngine.Object.Destroy(base.gameObject);
        }
        anim = base.transform.GetComponent<UnityEngine.Animator>();
        if (UnityEngine.Application.loadedLevelName != "Splash" && !firstLoad) {
            anim.SetTrigger("tDefIn");
        } else if (UnityEngine.Application.loadedLevelName == "Splash" && !firstLoad) {
            AnimCloudsOut();
        }
    }
    private void Start() {
        firstLoad = false;
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
        bDontDestroy = true;
    }
    public void AnimCloudsIn() {
        // Cleared while the clouds cover the screen; EndAnimOut sets it again.
        bEnableBack = false;
        if (UnityEngine.Application.loadedLevelName == "Splash") {
            // Each scene has differently named canvases, so the raycasters to block are chosen by
            // scene name. This stops clicks while the clouds move.
            UnityEngine.GameObject.Find("Canvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
        } else if (UnityEngine.Application.loadedLevelName == "izbor_nivoa") {
            UnityEngine.GameObject.Find("CanvasBG").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            UnityEngine.GameObject.Find("CanvasUI").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
        } else if (UnityEngine.Application.loadedLevelName == "igraR") {
            UnityEngine.GameObject.Find("Canvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            Cannon.bEnabled = false;
        }
        Audio.bPlayHappyMonkey = false;
        anim.SetTrigger("tAnimIn");
    }
    public void AnimCloudsInSave() {
        // Same as AnimCloudsIn in igraR, but sets bWaitSave so EndAnimIn saves before loading. In
        // other scenes only the flags and the trigger change.
        bEnableBack = false;
        if (UnityEngine.Application.loadedLevelName == "igraR") {
            UnityEngine.GameObject.Find("Canvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            Cannon.bEnabled = false;
            bWaitSave = true;
        }
        Audio.bPlayHappyMonkey = false;
        anim.SetTrigger("tAnimIn");
    }
    private System.Collections.IEnumerator WaitCloudsIn() {
        yield return new UnityEngine.WaitForSeconds(2f);
        anim.SetTrigger("tAnimIn");
    }
    public void AnimCloudsOut() {
        if (UnityEngine.Application.loadedLevelName == "Splash") {
            UnityEngine.GameObject.Find("Canvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
        } else if (UnityEngine.Application.loadedLevelName == "izbor_nivoa") {
            UnityEngine.GameObject.Find("CanvasBG").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            UnityEngine.GameObject.Find("CanvasUI").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
        } else if (UnityEngine.Application.loadedLevelName == "igraR") {
            Cannon.bEnabled = false;
            UnityEngine.GameObject.Find("Canvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
        }
        anim.SetTrigger("tAnimOut");
    }
    public void EndAnimIn() {
        if (UnityEngine.Application.loadedLevelName == "Splash") {
            UnityEngine.Application.LoadLevel("izbor_nivoa");
        } else if (UnityEngine.Application.loadedLevelName == "izbor_nivoa") {
            // An empty or any other value than "MainMenu" leads to igraR. The MainMenu route is
            // cleared after use, so the next transition goes to igraR unless it is set again.
            if (IzborNivoa.loadNext != "MainMenu") {
                UnityEngine.Application.LoadLevel("igraR");
            } else {
                UnityEngine.Application.LoadLevel("Splash");
                IzborNivoa.loadNext = string.Empty;
            }
        } else if (UnityEngine.Application.loadedLevelName == "igraR") {
            if (!bWaitSave) {
                UnityEngine.GameObject.Find("AUDIO").GetComponent<Audio>().StopAllMusic();
                UnityEngine.Application.LoadLevel(Interfejs.loadNext);
            } else {
                // The coroutine is started by name, so the string must match the WaitSave method.
                base.StartCoroutine("WaitSave");
            }
        }
    }
    /// <summary>
    /// Saving happens before the 1 s wait, then music stops and the scene loads. The flag is
    /// cleared, as this object outlives the scene and a later plain cloud-in must not save.
    /// </summary>
    private System.Collections.IEnumerator WaitSave() {
        bWaitSave = false;
        GameData.SaveEndLevel();
        yield return new UnityEngine.WaitForSeconds(1f);
        UnityEngine.GameObject.Find("AUDIO").GetComponent<Audio>().StopAllMusic();
        UnityEngine.Application.LoadLevel(Interfejs.loadNext);
    }
    public void EndAnimOut() {
        bEnableBack = true;
        if (UnityEngine.Application.loadedLevelName == "Splash") {
            UnityEngine.GameObject.Find("Canvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
        } else if (UnityEngine.Application.loadedLevelName == "izbor_nivoa") {
            UnityEngine.GameObject.Find("CanvasBG").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            UnityEngine.GameObject.Find("CanvasUI").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
        } else if (UnityEngine.Application.loadedLevelName == "igraR") {
            UnityEngine.GameObject.Find("Canvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            // The cannon is left disabled while the level menu is showing.
            if (!Interfejs.bShowLevelMenu) {
                Cannon.bEnabled = true;
            }
        }
    }
}
