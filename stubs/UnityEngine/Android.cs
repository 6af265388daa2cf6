// Stand-in for the engine's Java bridge (AndroidJavaClass/AndroidJavaObject) and the game's native
// Android side behind "com.unity3d.player.UnityPlayer"'s currentActivity; and for WWW.
using System;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        internal string className;
        public void Call(string methodName, params object[] args)
        {
            Engine.Print("android", className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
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

    public partial class WWW
    {
        public WWW(string url) { }
        public string error { get; private set; }
        public bool isDone { get; private set; }
    }
}
