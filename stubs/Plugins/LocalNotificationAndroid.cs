// Stand-in for the local-notification plug-in's C# side: there is no device, so each notification
// is printed with its id, delay and text, as the device would show it after that delay.
using UnityEngine;

public class LocalNotificationAndroid
{
    public static void SendNotification1(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
    {
        Engine.Print("notification", "#" + id + " in " + delay + " s: " + title + " - " + message + " (" + bigIcon + ")");
    }
}
