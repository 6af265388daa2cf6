/// <summary>
/// Schedules three Android local notifications on Start, with ids 1 to 3 and the same title and
/// text, at 1, 2 and 3 days plus 11 hours from now. Each call picks a random small-icon name.
/// NotificationIOS does nothing.
/// </summary>
public class Notifications : UnityEngine.MonoBehaviour {
    private void Start() {
        NotificationAndroid();
    }
    public void NotificationAndroid() {
        // The integer Range gives 0, 1 or 2, and CeilToInt leaves it unchanged. Since "1" becomes
        // empty, the icon name ends in "0", "2" or nothing.
        var iconSuffix = UnityEngine.Mathf.CeilToInt(UnityEngine.Random.Range(0, 3))
            .ToString();
        if (iconSuffix == "1") {
            iconSuffix = string.Empty;
        }
        // 1 day 11 h gives 126000 s; the second value, 2 days 11 h, gives 212400 s; the third,
        // 3 days 11 h, 298800 s.
        var delay = System.DateTime.Today.Add(new System.TimeSpan(1, 11, 0, 0)) - System.DateTime.Today;
        LocalNotificationAndroid.SendNotification1(1, (long)delay.TotalSeconds, "ANIMAL RESCUE BUBBLE SHOOTER", "You've got one free booster, enter to claim reward!", new UnityEngine.Color32(0, 0, 0, 255), true, false, true, "notify_icon_small" + iconSuffix);
        // Today appears on both sides and cancels, so each delay is the span itself, counted from
        // now rather than from a time of day.
        delay = System.DateTime.Today.Add(new System.TimeSpan(2, 11, 0, 0)) - System.DateTime.Today;
        iconSuffix = UnityEngine.Mathf.CeilToInt(UnityEngine.Random.Range(0, 3))
            .ToString();
        if (iconSuffix == "1") {
            iconSuffix = string.Empty;
        }
        LocalNotificationAndroid.SendNotification1(2, (long)delay.TotalSeconds, "ANIMAL RESCUE BUBBLE SHOOTER", "You've got one free booster, enter to claim reward!", new UnityEngine.Color32(0, 0, 0, 255), true, false, true, "notify_icon_small" + iconSuffix);
        iconSuffix = UnityEngine.Mathf.CeilToInt(UnityEngine.Random.Range(0, 3))
            .ToString();
        if (iconSuffix == "1") {
            iconSuffix = string.Empty;
        }
        delay = System.DateTime.Today.Add(new System.TimeSpan(3, 11, 0, 0)) - System.DateTime.Today;
        LocalNotificationAndroid.SendNotification1(3, (long)delay.TotalSeconds, "ANIMAL RESCUE BUBBLE SHOOTER", "You've got one free booster, enter to claim reward!", new UnityEngine.Color32(0, 0, 0, 255), true, false, true, "notify_icon_small" + iconSuffix);
    }
    public void NotificationIOS() {
    }
}
