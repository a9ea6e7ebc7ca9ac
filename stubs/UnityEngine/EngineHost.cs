// Stand-in for the Unity engine's player loop; no part of the game. The host program registers its
// scenes, feeds input and runs frames here; the lifecycle calls follow Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        private static List<Behaviour> deferred;
        private static int pendingLevel = -1;
        private static AsyncOperation pendingOperation;

        // Input for the frame being run.
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> holdFrames = new Dictionary<KeyCode, int>();
        internal static Vector2 mouse;
        internal static bool mouseDown;
        internal static bool clickTaken;
        internal static string typed = string.Empty;

        /// <summary>Exceptions thrown by scripts; each is also written to standard error, and the frame goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Every control the last frame's OnGUI calls drew, in drawing order.</summary>
        public static List<DrawnControl> Drawn = new List<DrawnControl>();

        public static bool QuitRequested { get { return Application.quitRequested; } }

        public static void RegisterScene(int buildIndex, string sceneName, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(sceneName, build);
        }

        /// <summary>Ends the running game as a process exit would: every object is destroyed, and time,
        /// input, screen, settings and loaded assets start over.</summary>
        public static void Reset()
        {
            foreach (GameObject go in new List<GameObject>(objects)) DestroyNow(go);
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            pendingLevel = -1;
            pendingOperation = null;
            keysHeld.Clear(); keysDown.Clear(); holdFrames.Clear();
            mouse = Vector2.zero; mouseDown = false; typed = string.Empty;
            Errors.Clear();
            Drawn = new List<DrawnControl>();
            Time.time = 0; Time.frameCount = 0;
            Application.isPlaying = false;
            Application.quitRequested = false;
            Screen.SetResolution(1024, 768, false);
            Screen.showCursor = true;
            QualitySettings.currentLevel = QualityLevel.Good;
            RenderSettings.Reset();
            Resources.loaded.Clear();
            GUI.focus = null;
            GUI.skin = null;
        }

        /// <summary>Starts play mode with the scene of the build index.</summary>
        public static void Start(int buildIndex)
        {
            Application.isPlaying = true;
            LoadScene(buildIndex);
        }

        public static int SceneIndex(string sceneName)
        {
            foreach (var scene in scenes) if (scene.Value.Key == sceneName) return scene.Key;
            throw new ArgumentException("Level '" + sceneName + "' is not in the build settings");
        }

        internal static AsyncOperation RequestLoad(int buildIndex)
        {
            if (!scenes.ContainsKey(buildIndex)) throw new ArgumentException("Level " + buildIndex + " is not in the build settings");
            pendingLevel = buildIndex;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        #region Input from the host

        public static void Click(float x, float y)
        {
            mouse = new Vector2(x, y);
            mouseDown = true;
            clickTaken = false;
        }

        /// <summary>The key goes down in the next frame and stays held for the given frames.</summary>
        public static void Hold(KeyCode key, int frames)
        {
            keysDown.Add(key);
            holdFrames[key] = frames;
        }

        public static void Type(string text) { typed += text; }

        /// <summary>A key by its KeyCode name or Unity's input name ("space", "left", "a", "1").</summary>
        public static KeyCode ParseKey(string keyName)
        {
            KeyCode key;
            string compact = keyName.Replace(" ", string.Empty);
            if (compact.Length == 1 && char.IsDigit(compact[0])) return KeyCode.Alpha0 + (compact[0] - '0');
            if (Enum.TryParse(compact, true, out key) && !char.IsDigit(compact[0])) return key;
            if (Enum.TryParse(compact + "Arrow", true, out key)) return key;
            throw new ArgumentException("Input Key named: " + keyName + " is unknown");
        }

        #endregion

        #region Frame loop

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++) Frame();
        }

        /// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, LateUpdate, OnGUI, then
        /// the destroys and the scene load asked for during the frame.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            keysHeld.Clear();
            foreach (var held in holdFrames) keysHeld.Add(held.Key);

            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.enabled && !b.destroyed) { b.started = true; Send(b, "Start"); }
            }
            // FixedUpdate runs exactly once per frame here, and the rigidbodies are stepped by
            // Time.deltaTime. Unity instead runs FixedUpdate zero or more times a frame at its
            // fixed timestep.
            Broadcast("FixedUpdate");
            foreach (Object body in Object.FindObjectsOfType(typeof(Rigidbody))) ((Rigidbody)body).Integrate(Time.deltaTime);
            Broadcast("Update");
            ResumeCoroutines();
            Broadcast("LateUpdate");

            GUI.BeginFrame();
            // Each live behaviour gets OnGUI once per frame here. Unity calls OnGUI several times
            // a frame, once for each GUI event, such as layout, repaint and each input event.
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.enabled || b.destroyed) continue;
                GUI.color = Color.white;
                GUI.enabled = true;
                GUI.matrix = Matrix4x4.identity;
                Send(b, "OnGUI");
            }
            Drawn = GUI.EndFrame();
            if (mouseDown && !clickTaken) SendMouseUpAsButton();

            foreach (Object obj in new List<Object>(pendingDestroy)) DestroyNow(obj);
            pendingDestroy.Clear();

            foreach (KeyCode key in new List<KeyCode>(holdFrames.Keys))
            {
                if (--holdFrames[key] <= 0) holdFrames.Remove(key);
            }
            keysDown.Clear();
            mouseDown = false;
            typed = string.Empty;

            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                AsyncOperation operation = pendingOperation;
                pendingLevel = -1;
                LoadScene(level);
                // The asynchronous load finishes at the end of the same frame that asked for it.
                // Unity's LoadLevelAsync instead loads in the background over later frames.
                operation.isDone = true;
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.components)
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.awake && !b.destroyed) result.Add(b);
                }
            }
            return result;
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && b.enabled && !b.destroyed) Send(b, message);
            }
        }

        /// <summary>A copy of the scene's objects (a destroyed one leaves the list at once), safe to
        /// iterate while scripts create and destroy objects.</summary>
        internal static List<GameObject> LiveObjects() { return new List<GameObject>(objects); }

        /// <summary>The object under the click, seen from the main camera, gets OnMouseUpAsButton.</summary>
        private static void SendMouseUpAsButton()
        {
            // The object is picked by its renderer's bounds on the screen, nearest first. Unity
            // raycasts against colliders instead, and sends the message only when the press and
            // the release land on the same collider.
            Camera camera = Camera.main;
            if (camera == null) return;
            GameObject nearest = null;
            float nearestDepth = float.MaxValue;
            foreach (GameObject go in LiveObjects())
            {
                Renderer r = go.renderer;
                Rect rect;
                if (r == null || !r.enabled || !ScreenRect(camera, r.bounds, out rect) || !rect.Contains(mouse)) continue;
                bool listens = false;
                foreach (Component c in go.components) listens |= c is MonoBehaviour && Find(c.GetType(), "OnMouseUpAsButton") != null;
                float depth = camera.WorldToScreenPoint(r.bounds.center).z;
                if (listens && depth < nearestDepth) { nearest = go; nearestDepth = depth; }
            }
            if (nearest == null) return;
            foreach (Component c in new List<Component>(nearest.components))
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.enabled) Send(b, "OnMouseUpAsButton");
            }
        }

        /// <summary>The screen rectangle (top-left origin) of the bounds as the camera sees them;
        /// false when they are behind the camera or off the screen.</summary>
        public static bool ScreenRect(Camera camera, Bounds bounds, out Rect rect)
        {
            rect = new Rect();
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            bool inFront = false;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    (i & 1) == 0 ? bounds.min.x : bounds.max.x,
                    (i & 2) == 0 ? bounds.min.y : bounds.max.y,
                    (i & 4) == 0 ? bounds.min.z : bounds.max.z);
                Vector3 p = camera.WorldToScreenPoint(corner);
                if (p.z <= 0.01f && !camera.orthographic) continue;
                inFront = true;
                minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
                minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
            }
            float width = camera.pixelWidth, height = camera.pixelHeight;
            if (!inFront || maxX < 0 || minX > width || maxY < 0 || minY > height) return false;
            rect = new Rect(minX, height - maxY, maxX - minX, maxY - minY);
            return true;
        }

        #endregion

        #region Lifecycle

        /// <summary>A component added to a scene object: awake now, or once the scene or copy being
        /// built is complete, so its fields are set first as Unity's loader does.</summary>
        internal static void Created(Component component)
        {
            Behaviour b = component as Behaviour;
            if (b == null) return;
            if (deferred != null) deferred.Add(b);
            else Awaken(b);
        }

        private static void Awaken(Behaviour b)
        {
            if (b.destroyed) return;
            b.awake = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed) Send(b, "OnEnable");
        }

        private static void AwakenDeferred(List<Behaviour> outer)
        {
            List<Behaviour> built = deferred;
            deferred = outer;
            if (outer != null) { outer.AddRange(built); return; }
            foreach (Behaviour b in built) Awaken(b);
        }

        private static void LoadScene(int buildIndex)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.transform.Root().gameObject.persistent && !go.destroyed) DestroyNow(go);
            }
            KeyValuePair<string, Action> scene = scenes[buildIndex];
            Application.loadedLevel = buildIndex;
            Application.loadedLevelName = scene.Key;
            List<Behaviour> outer = deferred;
            deferred = new List<Behaviour>();
            try { scene.Value(); }
            finally { AwakenDeferred(outer); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                for (int i = go.components.Count - 1; i >= 0; i--) DestroyComponent(go.components[i]);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                go.live = false;
                objects.Remove(go);
                return;
            }
            if (!(obj is Component)) { obj.destroyed = true; return; }
            // Destroying a Transform is silently ignored here, while Unity refuses it and logs an
            // error.
            if (obj is Transform) return;
            DestroyComponent((Component)obj);
            ((Component)obj).owner.components.Remove((Component)obj);
        }

        private static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.awake && !c.destroyed)
            {
                if (b.enabled) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            c.destroyed = true;
            if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
        }

        /// <summary>Copies a prefab or scene object with its children; references inside the copied
        /// hierarchy are pointed at the copies. The copies awake once all fields are set.</summary>
        internal static GameObject Clone(GameObject source)
        {
            List<Behaviour> outer = deferred;
            deferred = new List<Behaviour>();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map, source.name + "(Clone)");
                foreach (var pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            finally { AwakenDeferred(outer); }
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, string copyName)
        {
            GameObject go = new GameObject(copyName);
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // A component that [RequireComponent] already added is reused.
                Component target = null;
                foreach (Component existing in go.components)
                {
                    if (existing.GetType() == c.GetType() && !map.ContainsValue(existing)) target = existing;
                }
                if (target == null) target = go.AddComponent(c.GetType());
                map[c] = target;
                if (c is Behaviour) ((Behaviour)target).enabled = ((Behaviour)c).enabled;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, go.transform, map, child.gameObject.name);
            return go;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            // Only public, writable instance fields are copied. Unity's Instantiate also copies
            // private [SerializeField] fields and deep-copies serialized lists and nested
            // serializable objects, which here stay shared with the source.
            foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.IsInitOnly) continue;
                object value = field.GetValue(source);
                Object reference = value as Object;
                if (!ReferenceEquals(reference, null) && map.ContainsKey(reference)) value = map[reference];
                else if (value is Array) value = ((Array)value).Clone();
                field.SetValue(target, value);
            }
        }

        internal static void Send(Behaviour target, string message)
        {
            MethodInfo method = Find(target.GetType(), message);
            if (method == null) return;
            // The return value is dropped, so a message declared as IEnumerator (Start in
            // particular) only creates its iterator and runs none of its body. Unity would start
            // such a message as a coroutine.
            try { method.Invoke(target, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        private static MethodInfo Find(Type type, string message)
        {
            string key = type.FullName + "." + message;
            MethodInfo method;
            if (messageCache.TryGetValue(key, out method)) return method;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
            {
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            }
            messageCache[key] = method;
            return method;
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == (Object)owner || ReferenceEquals(c.owner, owner)) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        private static void ResumeCoroutines()
        {
            foreach (Coroutine c in new List<Coroutine>(coroutines))
            {
                // A coroutine started or resumed in this frame waits for the next one.
                if (c.done || c.steppedFrame == Time.frameCount) continue;
                if (c.owner.destroyed) { c.done = true; continue; }
                Coroutine child = c.waitingFor as Coroutine;
                if (child != null && !child.done) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs the routine to its next yield; a parent waiting on it goes on as soon as it ends.</summary>
        private static void Step(Coroutine c)
        {
            bool more;
            c.steppedFrame = Time.frameCount;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (more)
            {
                // Any yielded value other than an unfinished Coroutine just waits one frame here.
                // In Unity, WaitForSeconds, WaitForFixedUpdate and WaitForEndOfFrame each resume
                // at their own times.
                c.waitingFor = c.routine.Current;
                Coroutine child = c.waitingFor as Coroutine;
                if (child != null && child.done) Step(c);
                return;
            }
            c.done = true;
            foreach (Coroutine parent in new List<Coroutine>(coroutines))
            {
                if (!parent.done && parent.waitingFor == c && !parent.owner.destroyed) Step(parent);
            }
        }

        #endregion
    }
}
