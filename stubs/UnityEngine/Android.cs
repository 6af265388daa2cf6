// Stand-in for the engine's Java bridge (AndroidJavaClass/AndroidJavaObject) and the game's native
// Android side behind "com.unity3d.player.UnityPlayer"'s currentActivity (NativeSide: ads, rewarded
// video, billing, CMS, notifications); and for WWW, a real HTTP GET.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        internal string className;
        public void Call(string methodName, params object[] args)
        {
            string[] a = (args ?? new object[0]).Select(x => Convert.ToString(x, CultureInfo.InvariantCulture)).ToArray();
            Engine.Print("android", className.Substring(className.LastIndexOf('.') + 1) + "." + methodName + "(" + string.Join(", ", a) + ")");
            if (className == NativeSide.Activity) NativeSide.Called(methodName, a);
        }
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            object o = new AndroidJavaObject { className = className + "." + fieldName };
            return (FieldType)o;
        }
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { this.className = className; }
    }

    /// <summary>
    /// The game's native Android side. It answers a frame or more later, as the bridge does, by sending
    /// the callback message to the object named "ZenvirixCMS" or "ZenvirixAndroidInApps": ads are
    /// always ready and close when shown, a rewarded video ends with its reward, billing answers unpaid.
    /// </summary>
    public static class NativeSide
    {
        internal const string Activity = "com.unity3d.player.UnityPlayer.currentActivity";
        const string CMS = "ZenvirixCMS", InApps = "ZenvirixAndroidInApps";
        const int StartAdId = 1;

        class Later { public int frame; public Action act; }
        static readonly List<Later> queue = new List<Later>();
        static bool launched;

        // The native side starts with the app: it is hooked into the frame loop when the engine loads.
#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook() { Engine.AfterUpdate += Tick; }
#pragma warning restore CA2255

        static void After(int frames, Action act) { queue.Add(new Later { frame = Time.frameCount + frames, act = act }); }
        static void Answer(int frames, string obj, string method, string message)
        {
            After(frames, () =>
            {
                GameObject go = GameObject.Find(obj);
                Engine.Print("android", "answer " + obj + "." + method + "(" + message + ")" + (go == null ? ": no such object" : ""));
                if (go != null) go.SendMessage(method, message);
            });
        }
        /// <summary>An ad is shown and closes a frame later.</summary>
        static void Show(string id, Action closed = null)
        {
            After(1, () => Engine.Print("android", "ad " + id + " shown"));
            After(2, () => { Engine.Print("android", "ad " + id + " closed"); closed?.Invoke(); });
        }

        static void Tick()
        {
            if (!launched)
            {
                launched = true;
                // The app starts in scene 0: the CMS and billing report, the start ad loads in 0.5 s.
                if (Application.loadedLevel == 0) Launch();
            }
            foreach (Later l in queue.Where(l => Time.frameCount >= l.frame).ToList())
            {
                queue.Remove(l);
                try { l.act(); } catch (Exception e) { Engine.Report(e); }
            }
        }

        static void Launch()
        {
            Answer(1, CMS, "OnCMSReady", "true");
            Answer(1, InApps, "OnInAppLoad", "0#0");
            Answer(30, CMS, "HandleOnAdLoaded", StartAdId.ToString());
            Answer(30, CMS, "SetStartInterstitialAvailability", StartAdId.ToString());
        }

        internal static void Called(string method, string[] a)
        {
            string id = a.Length > 0 ? a[0] : "";
            switch (method)
            {
                case "IsInterstitialAvailable": Answer(1, CMS, "InterstitialStatus", "Ready#" + id); break;
                case "IsVideoRewardAvailable": Answer(1, CMS, "VideoRewardStatus", "Ready#" + id); break;
                case "IsStickeeAdsAvailable": Answer(1, CMS, "StickeeStatus", "Ready#" + id); break;
                case "IsADreadyForActionForID": Answer(1, CMS, "ADstatus", "Ready#" + id); break;
                case "ShowInterstitial":
                case "ShowStartInterstitial": Show(id); break;
                case "StartInterstitialBeforeSplashFinished":
                    Show(StartAdId.ToString(), () => Answer(0, CMS, "HandleOnAdClosed", StartAdId.ToString()));
                    break;
                case "ShowExitInterstitial": Show(id, Application.Quit); break;
                case "ShowVideoReward":
                    Answer(1, CMS, "VideoRewardStatus", "Started#" + id);
                    Answer(2, CMS, "VideoRewardStatus", "Ended#" + id);
                    Answer(3, CMS, "VideoRewardStatus", "Reward#" + id);
                    break;
                case "GetCurrentTimeFromServer": Answer(1, CMS, "CurrentTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)); break;
                case "BuyInApp": Answer(1, InApps, "InAppBought", id + "#0"); break;
                case "SendNotification":
                    Engine.Print("notification", "#" + a[a.Length - 1] + " in " + id + " s: " + string.Join(" - ", a.Skip(1).Take(a.Length - 2)));
                    break;
                case "CancelNotification": Engine.Print("notification", "#" + id + " cancelled"); break;
            }
        }
    }

    /// <summary>A real HTTP GET. GAME_WWW_BASE (e.g. http://127.0.0.1:8080) replaces the URL's scheme and host.</summary>
    public partial class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        readonly float startedAt = Time.realtimeSinceStartup;
        readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public WWW(string url)
        {
            string b = Environment.GetEnvironmentVariable("GAME_WWW_BASE");
            if (!string.IsNullOrEmpty(b)) url = b.TrimEnd('/') + new Uri(url).PathAndQuery;
            task = Task.Run(() => Get(url));
        }
        void Get(string url)
        {
            try
            {
                using (HttpResponseMessage r = client.GetAsync(url).GetAwaiter().GetResult())
                {
                    text = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { error = (e.InnerException ?? e).Message; if (string.IsNullOrEmpty(error)) error = e.GetType().Name; }
        }
        public string error { get; private set; }
        public string text { get; private set; } = "";
        /// <summary>Game time runs faster than real time here, so the request is given as much real time as the game has had.</summary>
        public bool isDone
        {
            get
            {
                double lag = (Time.realtimeSinceStartup - startedAt) - clock.Elapsed.TotalSeconds;
                if (!task.IsCompleted && lag > 0) task.Wait(TimeSpan.FromSeconds(lag));
                return task.IsCompleted;
            }
        }
    }
}
