/// <summary>
/// Has only a constructor; adding this component changes nothing.
/// </summary>
public class iOSLocalNotification : UnityEngine.MonoBehaviour {
    public iOSLocalNotification() {
    }
}
