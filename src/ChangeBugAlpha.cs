/// <summary>
/// Holds a static bVisible flag that starts false; Start and Update do nothing.
/// </summary>
public class ChangeBugAlpha : UnityEngine.MonoBehaviour {
    public static bool bVisible = false;
    private void Start() {
    }
    private void Update() {
    }
}
