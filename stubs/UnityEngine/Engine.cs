// Stand-in for the game engine's player loop: scenes, the frame loop with its fixed steps, script
// messages by name, coroutines, Invoke, deferred Destroy, Instantiate and what is printed in place of
// drawing and sound. The player program registers the scenes and drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static long nextOrder;
        static int sceneId;
        static bool building;
        static float fixedAccumulator;
        internal static string pendingScene;
        internal static AsyncOperation pendingAsync;
        internal static string loadedScene = "";
        internal static int loadedSceneIndex = -1;
        internal static bool quitRequested;
        public static TextWriter Out = Console.Out;
        /// <summary>Printing of what a player would see or hear is on once the first scene has been laid out.</summary>
        public static bool Printing;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        // ---- scenes -------------------------------------------------------------------------
        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        public static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
        public static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : null; }
        public static bool HasQuit { get { return quitRequested; } }

        /// <summary>Loads a scene at once (used for the first scene).</summary>
        public static void LoadScene(string name) { pendingScene = name; DoPendingLoad(); }

        internal static void RequestLoad(string name)
        {
            if (SceneIndex(name) < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            pendingScene = name;
        }

        static void DoPendingLoad()
        {
            string name = pendingScene;
            pendingScene = null;
            pendingAsync = null;
            foreach (GameObject go in objects.ToList())
                if (!go.transform.root.go.dontDestroy && !go.destroyed) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            sceneId++;
            loadedScene = name;
            loadedSceneIndex = SceneIndex(name);
            bool wasPrinting = Printing;
            Printing = false;
            building = true;
            int first = objects.Count;
            try { scenes[loadedSceneIndex].Value(); }
            catch (Exception e) { Report(e); }
            building = false;
            Printing = true;
            Print("scene", "loaded " + name);
            List<GameObject> made = objects.Skip(first).ToList();
            foreach (GameObject go in made)
                if (!go.destroyed && !go.IsAsset && go.activeInHierarchy) AwakeObject(go);
        }

        // ---- objects ------------------------------------------------------------------------
        internal static void Register(GameObject go)
        {
            go.order = nextOrder++;
            go.sceneId = sceneId;
            objects.Add(go);
        }
        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject g = objects[i];
                if (!g.destroyed && !g.IsAsset) yield return g;
            }
        }
        /// <summary>Every live object, active or not (the player's lookups).</summary>
        public static IEnumerable<GameObject> AllObjects() { return LiveObjects().ToList(); }

        internal static void ComponentAdded(Component c)
        {
            if (building || c.go.IsAsset) return;
            if (c is MonoBehaviour mb && c.go.activeInHierarchy) AwakeBehaviour(mb);
        }

        static void AwakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && go.activeInHierarchy) AwakeBehaviour(mb);
        }
        static void AwakeBehaviour(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabledValue && !mb.destroyed && mb.go.activeInHierarchy)
            {
                Call(mb, "OnEnable");
                QueueStart(mb);
            }
        }
        internal static void QueueStart(MonoBehaviour mb)
        {
            if (mb.started || mb.startQueued) return;
            mb.startQueued = true;
            startQueue.Add(mb);
        }

        internal static void ActiveChanged(GameObject root, bool nowActive)
        {
            if (root.IsAsset || building) { return; }
            List<GameObject> sub = new List<GameObject>();
            Collect(root.transform, sub);
            if (root.transform is RectTransform)
            {
                Print("ui", root.name + (nowActive ? " shown" : " hidden"));
                // What the shown object brings into view: its texts.
                if (nowActive)
                    foreach (GameObject g in sub)
                    {
                        UI.Text t = g.GetComponent<UI.Text>();
                        if (t != null && t.enabled && g.activeInHierarchy && t.text != "") Print("text", g.name + ": " + t.text);
                    }
            }
            foreach (GameObject g in sub)
            {
                if (nowActive)
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Component c in g.components.ToList())
                    {
                        if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                        if (!mb.awoken) AwakeBehaviour(mb);
                        else if (mb.enabledValue) { Call(mb, "OnEnable"); QueueStart(mb); }
                    }
                }
                else
                {
                    if (!g.activeSelfValue && g != root) continue;
                    foreach (Component c in g.components)
                        if (c is MonoBehaviour mb && mb.awoken && mb.enabledValue)
                        {
                            Call(mb, "OnDisable");
                            foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
                        }
                }
            }
        }
        static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.go);
            foreach (Transform c in t.children.ToList()) Collect(c, into);
        }

        internal static void QueueDestroy(Object o)
        {
            if (o.destroyPending) return;
            o.destroyPending = true;
            destroyQueue.Add(o);
        }
        internal static void DestroyLater(Object o, float t) { timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, o)); }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform c in go.transform.children.ToList()) DestroyNow(c.go);
                foreach (Component c in go.components.ToList()) if (!(c is Transform)) DestroyNow(c);
                go.transform.destroyed = true;
                go.destroyed = true;
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                // Unity refuses to destroy a Transform and logs an error; here destroying a
                // Transform destroys its whole GameObject, children included.
                if (c is Transform && !c.go.destroyed) { DestroyNow(c.go); return; }
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabledValue && c.go.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                if (!(c is Transform)) c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        // ---- messages -----------------------------------------------------------------------
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name, bool withArg)
        {
            var key = (t, name, withArg ? 1 : 0);
            if (methodCache.TryGetValue(key, out MethodInfo m)) return m;
            m = null;
            for (Type x = t; x != null && m == null; x = x.BaseType)
                foreach (MethodInfo mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == (withArg ? 1 : 0)) { m = mi; break; }
            if (m == null && withArg)
                for (Type x = t; x != null && m == null; x = x.BaseType)
                    foreach (MethodInfo mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == 0) { m = mi; break; }
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a lifecycle message on one script, reporting an exception as the engine does.</summary>
        internal static object Call(MonoBehaviour mb, string method, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), method, withArg);
            if (m == null) return null;
            return Invoke(mb, m, arg);
        }
        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { Convert(arg, m.GetParameters()[0].ParameterType) } : null);
                if (r is IEnumerator e && m.ReturnType == typeof(IEnumerator)) StartCoroutine(mb, e, null);
                return r;
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
            return null;
        }
        static object Convert(object arg, Type t)
        {
            if (arg == null || t.IsInstanceOfType(arg)) return arg;
            try { return System.Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture); } catch { return arg; }
        }

        /// <summary>GameObject.SendMessage: every script on the object that has the method.</summary>
        internal static void SendMessage(GameObject go, string method, object value, bool hasArg, SendMessageOptions options)
        {
            bool received = go.activeInHierarchy && Message(go, method, value, hasArg);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        /// <summary>An engine message (physics, animation event) to every script on the object.</summary>
        public static bool Message(GameObject go, string method, object arg, bool withArg)
        {
            bool received = false;
            foreach (Component c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), method, withArg);
                if (m == null) continue;
                received = true;
                Invoke(mb, m, arg);
            }
            return received;
        }

        public static void Report(Exception e)
        {
            Out.WriteLine("[exception] " + e.GetType().FullName + ": " + e.Message);
            Out.WriteLine(e.StackTrace);
        }
        public static void Print(string kind, string line)
        {
            if (Printing) Out.WriteLine("[" + kind + "] " + line);
        }

        // ---- coroutines and Invoke -----------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner && (methodName == null || co.methodName == methodName)) co.done = true;
        }

        static void Step(Coroutine co)
        {
            co.wait = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = cur;
                if (cur is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                else if (cur is WaitForSecondsRealtime r) co.waitUntil = Time.realtimeSinceStartup + r.seconds;
                return;
            }
        }

        enum Phase { Update, Fixed, EndOfFrame }
        static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || co.owner.go == null || co.owner.go.destroyed) { co.done = true; continue; }
                object w = co.wait;
                bool ready;
                if (phase == Phase.Fixed) ready = w is WaitForFixedUpdate;
                else if (phase == Phase.EndOfFrame) ready = w is WaitForEndOfFrame;
                else if (w == null) ready = true;
                else if (w is WaitForSeconds) ready = Time.time >= co.waitUntil - 1e-5f;
                else if (w is WaitForSecondsRealtime) ready = Time.realtimeSinceStartup >= co.waitUntil - 1e-5f;
                else if (w is Coroutine other) ready = other.done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else if (w is WWW www) ready = www.isDone;
                else ready = !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame);
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.at - 1e-5f) continue;
                if (i.repeat >= 0f) i.at += i.repeat > 0f ? i.repeat : FrameTime; else invokes.Remove(i);
                if (i.owner.go.activeInHierarchy && (i.owner.enabledValue || i.repeat < 0f)) Call(i.owner, i.method);
            }
        }

        // ---- the frame loop ------------------------------------------------------------------
        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects().ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.enabledValue && !mb.destroyed && mb.awoken) list.Add(mb);
            }
            return list;
        }
        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                List<MonoBehaviour> q = startQueue.ToList();
                startQueue.Clear();
                foreach (MonoBehaviour mb in q)
                {
                    mb.startQueued = false;
                    if (mb.started || mb.destroyed || !mb.enabledValue || !mb.go.activeInHierarchy) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }
        static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && !mb.destroyed && mb.enabledValue && mb.go.activeInHierarchy) Call(mb, method);
        }

        /// <summary>Input events queued by the player for the next frame.</summary>
        internal static readonly List<Action> frameInput = new List<Action>();
        public static void QueueInput(Action a) { frameInput.Add(a); }
        /// <summary>Marks an object and its children as an asset (a prefab): not in the scene, never started.</summary>
        public static GameObject MakeAsset(GameObject go) { go.isAsset = true; return go; }
        public static event Action BeforeUpdate;
        public static event Action AfterUpdate;

        public static void Frame()
        {
            if (quitRequested) return;
            // A scene asked for in the last frame loads at the start of this one, before any Start.
            if (pendingAsync != null && pendingAsync.allowSceneActivation && pendingScene == null) pendingScene = pendingAsync.sceneName;
            if (pendingScene != null) DoPendingLoad();
            Time.BeginFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            // Unity stops catching up once Time.maximumDeltaTime is reached in a frame. This loop
            // runs every fixed step the accumulated time holds, however many that is.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                CallAll("FixedUpdate");
                FixedStep(Time.fixedDeltaTime);
                Time.inFixed = false;
                ResumeCoroutines(Phase.Fixed);
            }
            Input.BeginFrame();
            BeforeUpdate?.Invoke();
            foreach (Action a in frameInput.ToList()) { try { a(); } catch (Exception e) { Report(e); } }
            frameInput.Clear();
            RunStarts();
            CallAll("Update");
            // Unity resumes coroutines waiting on null or WaitForSeconds before it updates
            // animators and fires their events. Here animators tick first, so an animation event
            // runs before those coroutines in the same frame.
            TickAnimators();
            ResumeCoroutines(Phase.Update);
            RunInvokes();
            AfterUpdate?.Invoke();
            CallAll("LateUpdate");
            ResumeCoroutines(Phase.EndOfFrame);
            AudioSource.PrintVolumeChanges();
            foreach (var td in timedDestroys.ToList())
                if (Time.time >= td.Key) { timedDestroys.Remove(td); QueueDestroy(td.Value); }
            while (destroyQueue.Count > 0)
            {
                List<Object> q = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in q) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
        }

        static partial void PhysicsStep(float dt);
        static void FixedStep(float dt) { PhysicsStep(dt); }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        /// <summary>The application ends: OnApplicationQuit on every script, PlayerPrefs written.</summary>
        public static void Quit()
        {
            // On shutdown, Unity also sends OnDisable and OnDestroy to every script. Here only
            // OnApplicationQuit is sent, and later calls to Frame simply return without running.
            if (quitRequested) return;
            foreach (GameObject go in LiveObjects().ToList())
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            quitRequested = true;
        }

        /// <summary>Calls a method on a script by name, with its argument, as a button's persistent call does.</summary>
        public static void CallMethod(Object target, string method, object arg)
        {
            // Unity's persistent calls can reach any public method on their target. Here a
            // GameObject target answers only SetActive, with a bool argument; any other method on
            // a GameObject, or any target that is neither a script nor a GameObject, does nothing
            // and logs nothing.
            if (target is MonoBehaviour mb)
            {
                MethodInfo m = FindMethod(mb.GetType(), method, arg != null);
                if (m == null) { Debug.LogError("Missing method " + method + " on " + mb.GetType().Name); return; }
                Invoke(mb, m, arg);
            }
            else if (target is GameObject g && method == "SetActive") g.SetActive((bool)arg);
        }

        // ---- Instantiate ---------------------------------------------------------------------
        internal static Object Clone(Object original, Transform parent)
        {
            // Unity's Instantiate copies any Object, assets included. Here a ScriptableAsset such
            // as a sprite comes back as the very same instance, so changing the result changes the
            // original.
            if (original is ScriptableAsset) return original;
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            GameObject copy = CloneTree(src.transform, null, map, made);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (GameObject g in made) Register(g);
            if (!building && copy.activeInHierarchy)
                foreach (GameObject g in made) if (g.activeInHierarchy) AwakeObject(g);
            return map[original];
        }
        static GameObject CloneTree(Transform t, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject s = t.go;
            GameObject g = new GameObject(s.name, true);
            g.activeSelfValue = s.activeSelfValue; g.tagValue = s.tagValue; g.layer = s.layer;
            map[s] = g;
            foreach (Component c in s.components)
            {
                if (c.destroyed) continue;
                Component n = c is Transform ? (Component)(c is RectTransform ? new RectTransform() : new Transform()) : (Component)Activator.CreateInstance(c.GetType(), true);
                if (n is Transform nt) nt.CopyTransform((Transform)c);
                if (n is RectTransform nr) { nr.anchoredPosition = ((RectTransform)c).anchoredPosition; nr.sizeDelta = ((RectTransform)c).sizeDelta; }
                g.Attach(n);
                map[c] = n;
            }
            made.Add(g);
            if (parent != null) { g.transform.parentValue = parent; parent.children.Add(g.transform); }
            foreach (Transform ch in t.children) if (!ch.destroyed) CloneTree(ch, g.transform, map, made);
            return g;
        }
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = src.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = src.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && !IsSerializable(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            if (src is Behaviour b) ((Behaviour)dst).enabledValue = b.enabledValue;
        }
        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            // Unity also serializes, and so copies on Instantiate, custom structs marked
            // Serializable. Here only value types in the UnityEngine namespace pass, so a game
            // script's field of another struct type keeps the clone's own initial value.
            if (t.IsValueType) return t.Namespace == "UnityEngine";
            // .NET's Dictionary carries the Serializable attribute, so a public or SerializeField
            // dictionary field passes this check and is copied, although Unity does not serialize
            // dictionaries. Since Remap hands a dictionary back unchanged, the clone then shares
            // the original's dictionary.
            return t.IsSerializable || typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }
        internal static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (v is Array a && !(v is string))
            {
                Array c = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(Remap(a.GetValue(i), map), i);
                return c;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                IList c = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l) c.Add(Remap(x, map));
                return c;
            }
            if (v is Events.UnityEventBase ev) return ev.CloneRemapped(map);
            // Unity serializes a field of a plain Serializable class into a fresh instance for the
            // clone. Here such an object is returned as it is unless it is ICloneable, so original
            // and clone share it, including when it is an element of a copied list or array.
            if (v is ICloneable cl && !(v is string)) return cl.Clone();
            return v;
        }
    }

    /// <summary>Assets that Instantiate hands back as they are (sprites, text assets).</summary>
    public abstract class ScriptableAsset : Object { }
}
