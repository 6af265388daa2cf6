using UnityEngine;

public class NotifficationsManager : MonoBehaviour {

	public void SetNottification(int timeOffset, string title, string message, int id) {
		#if UNITY_ANDROID
		using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity")) {
				obj.Call("SendNotification", timeOffset.ToString(), title, message, id);
			}
		}
		#endif
	}
	
	public void CancelAllNotifications() {
		#if UNITY_IOS
		UnityEngine.iOS.LocalNotification localNotification = new UnityEngine.iOS.LocalNotification();
		localNotification.applicationIconBadgeNumber = 0;
		UnityEngine.iOS.NotificationServices.PresentLocalNotificationNow(localNotification);
		UnityEngine.iOS.NotificationServices.CancelAllLocalNotifications();
		#endif
	}
	
	public void CancelNottificationWithID(int id) {
		#if UNITY_ANDROID
		using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity")) {
				obj.Call("CancelNotification", id);
			}
		}
		#endif
	}
	
	public void RegisterForLocalNottifications() {
		#if UNITY_IOS
		UnityEngine.iOS.NotificationServices.RegisterForNotifications ( UnityEngine.iOS.NotificationType.Alert | UnityEngine.iOS.NotificationType.Badge | UnityEngine.iOS.NotificationType.Sound, true );
		#endif
	}

	void Awake() {
		if (!PlayerPrefs.HasKey("LastTime"))
		{
			PlayerPrefs.SetString("LastTime", System.DateTime.Now.ToString());
			SetNottifications();
			return;
		}
		CancelNotiffications();
		SetNottifications();
	}
	
	public static void SetNottifications() {
		#if UNITY_IOS
		UnityEngine.iOS.NotificationServices.RegisterForNotifications ( UnityEngine.iOS.NotificationType.Alert | UnityEngine.iOS.NotificationType.Badge | UnityEngine.iOS.NotificationType.Sound, true );
		
		UnityEngine.iOS.LocalNotification notif1 = new UnityEngine.iOS.LocalNotification();


		notif1.fireDate = System.DateTime.Now.AddSeconds(86400);
		notif1.alertBody = "You've got one free booster, enter to claim reward!";
		notif1.applicationIconBadgeNumber = 1;
		UnityEngine.iOS.NotificationServices.ScheduleLocalNotification(notif1);

		notif1.fireDate = System.DateTime.Now.AddSeconds(172800);
		notif1.alertBody = "You've got one free booster, enter to claim reward!";
		notif1.applicationIconBadgeNumber = 1;
		UnityEngine.iOS.NotificationServices.ScheduleLocalNotification(notif1);

		notif1.fireDate = System.DateTime.Now.AddSeconds(345600);
		notif1.alertBody = "You've got one free booster, enter to claim reward!";
		notif1.applicationIconBadgeNumber = 1;
		UnityEngine.iOS.NotificationServices.ScheduleLocalNotification(notif1);
		#endif
		#if UNITY_ANDROID
		
		using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity")) {
				obj.Call("SendNotification", "86400", "You've got one free booster, enter to claim reward!", 11223310);
				
				obj.Call("SendNotification", "172800", "You've got one free booster, enter to claim reward!", 11223311);
				
				obj.Call("SendNotification", "345600", "You've got one free booster, enter to claim reward!", 11223312);
				
			}
		}
		#endif
	}
	
	public static void CancelNotiffications() {
		#if UNITY_ANDROID
		using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity")) {
				obj.Call("CancelNotification", 11223310);
				obj.Call("CancelNotification", 11223311);
				obj.Call("CancelNotification", 11223312);
				
			}
		}
		#endif
	}
}
