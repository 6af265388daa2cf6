/// <summary>
/// Empty; adding this component changes nothing.
/// </summary>
public class iOSLocalNotification : UnityEngine.MonoBehaviour {
}
