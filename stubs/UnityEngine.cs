// Stand-in for the Unity engine (UnityEngine). Unity is not on these machines and is not rebuilt:
// this plain host holds only the members that src/, example/ and tests/ call, and keeps the
// engine semantics that the scripts' flow rests on (../shared/DESIGN.md). What the engine would
// show or play it prints, a line each. Engine is for the host (example and tests), not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string mName;
        internal bool mbDestroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        internal virtual bool IsDestroyed { get { return mbDestroyed; } }

        internal Object Clone() { return (Object)MemberwiseClone(); }

        // Unity's null rule: a destroyed object compares equal to null and converts to false.
        static bool IsNull(Object o) { return (object)o == null || o.IsDestroyed; }

        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : (object)a == (object)b; }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object o) { return o is Object && this == (Object)o; }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// The cast throws for anything but a GameObject. Unity also instantiates components and
        /// other objects.
        /// </summary>
        public static Object Instantiate(Object original) { return Engine.Copy((GameObject)original); }

        public static void Destroy(Object obj, float t = 0f)
        {
            if ((object)obj != null)
                Engine.mDestroys.Add(new Engine.Call(obj, null, Engine.mTime + t));
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal bool mbInScene = true;
        bool mbActive = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.mObjects.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return mbActive; } }

        public bool activeInHierarchy
        {
            get { return mbActive && ((object)transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            mbActive = value;
            // Deactivating stops the coroutines under it; Invokes go on.
            Engine.mRoutines.RemoveAll(r => !r.mOwner.gameObject.activeInHierarchy);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in mComponents)
                if (c is T && !c.mbDestroyed)
                    return (T)c;
            return null;
        }

        /// <summary>
        /// The stub calls Awake at the next frame's Wake pass. Unity calls it inside AddComponent
        /// on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            mComponents.Add(c);
            if (c is MonoBehaviour)
                Engine.mBehaviours.Add(c as MonoBehaviour);
            return c;
        }

        /// <summary>Finds an active object by name, or by path such as "Board(Clone)/Player (1)".</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            return Engine.mObjects.FirstOrDefault(go => go.activeInHierarchy && PathIs(go.transform, parts, parts.Length - 1));
        }

        static bool PathIs(Transform t, string[] parts, int i)
        {
            return (object)t != null && t.name == parts[i] && (i == 0 || PathIs(t.parent, parts, i - 1));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal override bool IsDestroyed { get { return mbDestroyed || gameObject.mbDestroyed; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public sealed class Transform : Component
    {
        Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();

        // World values: a parent's move or turn does not carry its children here.
        public Vector3 position;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return mParent; }
            set
            {
                if ((object)mParent != null)
                    mParent.mChildren.Remove(this);
                mParent = value;
                if ((object)value != null)
                    value.mChildren.Add(this);
            }
        }

        public int childCount { get { return mChildren.Count; } }

        public Transform GetChild(int index) { return mChildren[index]; }
    }

    public class MonoBehaviour : Component
    {
        internal bool mbAwoken;
        internal bool mbStarted;

        /// <summary>Calls the parameterless method of that name after time seconds; only Destroy cancels it.</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.mInvokes.Add(new Engine.Call(this, methodName, Engine.mTime + time));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Routine { mOwner = this, mRoutine = routine });
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Engine.Send(this, methodName));
        }
    }

    public sealed class WaitForSeconds
    {
        internal float mfSeconds;

        public WaitForSeconds(float seconds) { mfSeconds = seconds; }
    }

    /// <summary>The frames, input and scene of the host; not Unity's.</summary>
    public static class Engine
    {
        public const float FrameStep = 0.05f;

        internal class Call
        {
            public Object mTarget;
            public string mName;
            public double mTime;

            public Call(Object target, string name, double time) { mTarget = target; mName = name; mTime = time; }
        }

        internal class Routine
        {
            public MonoBehaviour mOwner;
            public IEnumerator mRoutine;
            public double mWake;
            public long mWakeFrame;
        }

        internal static List<GameObject> mObjects = new List<GameObject>();
        internal static List<MonoBehaviour> mBehaviours = new List<MonoBehaviour>();
        internal static List<Call> mInvokes = new List<Call>();
        internal static List<Call> mDestroys = new List<Call>();
        internal static List<Routine> mRoutines = new List<Routine>();
        static Dictionary<(Type, string), MethodInfo> mMethods = new Dictionary<(Type, string), MethodInfo>();
        internal static double mTime;
        static long mFrame;
        internal static KeyCode? mKey;
        internal static bool mbMouseDown;
        internal static Vector3 mMousePosition;

        public static bool HasQuit { get; internal set; }

        public static IEnumerable<GameObject> Objects { get { return mObjects; } }

        /// <summary>Takes a built object and its children out of the scene, as a template for Instantiate.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.mbInScene = false;
            mObjects.Remove(go);
            foreach (Transform child in go.transform.mChildren)
                Prefab(child.gameObject);
            return go;
        }

        public static void Clear()
        {
            mObjects.Clear();
            mBehaviours.Clear();
            mInvokes.Clear();
            mDestroys.Clear();
            mRoutines.Clear();
            mTime = 0;
            mFrame = 0;
            HasQuit = false;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameStep)); i++)
                Step();
        }

        public static void PressKey(KeyCode key)
        {
            mKey = key;
            Step();
        }

        public static void PressMouse(Vector3 point)
        {
            mMousePosition = point;
            mbMouseDown = true;
            Step();
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.IsDestroyed && b.gameObject.mbInScene && b.gameObject.activeInHierarchy;
        }

        static void Step()
        {
            mFrame++;
            mTime += FrameStep;
            Time.deltaTime = FrameStep;
            foreach (MonoBehaviour b in mBehaviours.ToList())
                Wake(b);
            foreach (MonoBehaviour b in mBehaviours.ToList())
                if (Live(b) && !b.mbStarted)
                {
                    b.mbStarted = true;
                    Send(b, "Start");
                }
            Collider2D pointed = mbMouseDown ? Hit(mMousePosition) : null;
            if ((object)pointed != null)
                foreach (Component c in pointed.gameObject.mComponents.ToList())
                    if (c is MonoBehaviour && Live((MonoBehaviour)c))
                        Send((MonoBehaviour)c, "OnMouseDown");
            SendToAll("Update");
            foreach (Call call in mInvokes.ToList())
                if (call.mTime <= mTime + 1e-6 && mInvokes.Remove(call) && !call.mTarget.IsDestroyed)
                    Send((MonoBehaviour)call.mTarget, call.mName);
            foreach (Routine r in mRoutines.ToList())
                if (r.mWakeFrame <= mFrame && r.mWake <= mTime + 1e-6 && mRoutines.Remove(r))
                    Resume(r);
            SendToAll("LateUpdate");
            foreach (Call call in mDestroys.ToList())
                if (call.mTime <= mTime + 1e-6 && mDestroys.Remove(call))
                    Kill(call.mTarget);
            mKey = null;
            mbMouseDown = false;
        }

        static void Wake(MonoBehaviour b)
        {
            if (Live(b) && !b.mbAwoken)
            {
                b.mbAwoken = true;
                Send(b, "Awake");
            }
        }

        // Only the behaviours that were active when the pass began, and still are, get the message.
        static void SendToAll(string message)
        {
            foreach (MonoBehaviour b in mBehaviours.Where(b => b.mbStarted && Live(b)).ToList())
                if (Live(b))
                    Send(b, message);
        }

        internal static object Send(MonoBehaviour b, string message)
        {
            (Type, string) key = (b.GetType(), message);
            if (!mMethods.TryGetValue(key, out MethodInfo method))
                mMethods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return method == null ? null : method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Resume(Routine r)
        {
            if (r.mOwner.IsDestroyed || !r.mOwner.gameObject.activeInHierarchy || !r.mRoutine.MoveNext())
                return;
            WaitForSeconds wait = r.mRoutine.Current as WaitForSeconds;
            r.mWake = mTime + (wait == null ? 0 : wait.mfSeconds);
            r.mWakeFrame = mFrame + 1;
            mRoutines.Add(r);
        }

        internal static Collider2D Hit(Vector2 point)
        {
            return mObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Collider2D>())
                .Where(c => (object)c != null && Math.Abs(point.x - c.transform.position.x) <= c.size.x / 2 && Math.Abs(point.y - c.transform.position.y) <= c.size.y / 2)
                .OrderBy(c => (point - (Vector2)c.transform.position).sqrMagnitude).FirstOrDefault();
        }

        static void Kill(Object obj)
        {
            obj.mbDestroyed = true;
            GameObject go = obj as GameObject;
            if ((object)go == null)
            {
                ((Component)obj).gameObject.mComponents.Remove((Component)obj);
            }
            else
            {
                go.transform.parent = null;
                foreach (Transform child in go.transform.mChildren.ToList())
                    Kill(child.gameObject);
                mObjects.Remove(go);
            }
            mBehaviours.RemoveAll(b => b.IsDestroyed);
            mInvokes.RemoveAll(c => c.mTarget.IsDestroyed);
            mRoutines.RemoveAll(r => r.mOwner.IsDestroyed);
        }

        /// <summary>
        /// A deep copy named "NAME(Clone)": fields that point inside the original point at the
        /// copies, and arrays are copied. Awake runs once the whole copy is built.
        /// </summary>
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> made = new List<Component>();
            GameObject copy = CopyTree(original, map, made);
            copy.name = original.name + "(Clone)";
            foreach (Component c in made)
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Remap(f.GetValue(c), map));
            foreach (MonoBehaviour b in made.OfType<MonoBehaviour>())
                Wake(b);
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            Array array = value as Array;
            if (array != null)
            {
                array = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(Remap(array.GetValue(i), map), i);
                return array;
            }
            return value != null && map.TryGetValue(value, out object copy) ? copy : value;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map, List<Component> made)
        {
            GameObject go = new GameObject(original.name);
            go.SetActive(original.activeSelf);
            go.transform.position = original.transform.position;
            go.transform.eulerAngles = original.transform.eulerAngles;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.mComponents.Where(c => !(c is Transform)))
            {
                Component n = (Component)c.Clone();
                n.gameObject = go;
                if (n is MonoBehaviour)
                {
                    ((MonoBehaviour)n).mbAwoken = ((MonoBehaviour)n).mbStarted = false;
                    mBehaviours.Add((MonoBehaviour)n);
                }
                go.mComponents.Add(n);
                map[c] = n;
                made.Add(n);
            }
            foreach (Transform child in original.transform.mChildren)
                CopyTree(child.gameObject, map, made).transform.parent = go.transform;
            return go;
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public enum KeyCode { Space, Escape }

    public static class Input
    {
        /// <summary>
        /// Holds the world point given to PressMouse, not screen pixels. Paired with the stub's
        /// ScreenToWorldPoint, a tap lands where it was aimed.
        /// </summary>
        public static Vector3 mousePosition { get { return Engine.mMousePosition; } }

        public static bool GetKeyDown(KeyCode key) { return Engine.mKey == key; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mbMouseDown; }
    }

    public static class Time
    {
        /// <summary>
        /// This is a field that Step sets to a fixed 0.05. In Unity it is a read-only property that
        /// follows the real frame time.
        /// </summary>
        public static float deltaTime;
    }

    public static class Random
    {
        static System.Random mRandom = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) { return mRandom.Next(minInclusive, maxExclusive); }

        public static void InitState(int seed) { mRandom = new System.Random(seed); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Application
    {
        /// <summary>The folder that BOARD_GAME_DATA names, else BoardGame in the user's data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("BOARD_GAME_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BoardGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Console.WriteLine("open: " + url); }

        /// <summary>
        /// The stub only sets HasQuit. Unity ends the player, except in the editor.
        /// </summary>
        public static void Quit() { Engine.HasQuit = true; }
    }

    /// <summary>Kept as "key=value" lines in persistentDataPath, so settings survive a restart.</summary>
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> Read()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, int>();
            return File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
        }

        public static int GetInt(string key)
        {
            Read().TryGetValue(key, out int value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>A blank placeholder for a sound.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>A blank placeholder for a picture.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A blank placeholder for a text file.</summary>
    public class TextAsset : Object
    {
    }

    public class AudioSource : Component
    {
        public bool mute;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("sound: " + clip.name); }
    }

    public class Camera : Component
    {
        public static Camera main
        {
            // The stub takes the first active camera of any tag. Unity takes the first enabled
            // camera tagged MainCamera.
            get { return Engine.mObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => (object)c != null); }
        }

        /// <summary>
        /// The stub returns the point unchanged. Unity maps screen pixels to world space through
        /// the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    /// <summary>A box of size centred on its object.</summary>
    public class Collider2D : Component
    {
        /// <summary>
        /// Unity's Collider2D has no size field. The stub treats every collider as a box of this
        /// size, as BoxCollider2D is.
        /// </summary>
        public Vector2 size = new Vector2(1f, 1f);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The stub ignores direction and returns the box that holds origin and lies nearest
            // its centre. Unity casts a ray along direction.
            return new RaycastHit2D { collider = Engine.Hit(origin) };
        }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Sprite sprite;
        /// <summary>
        /// Defaults to all zero, a transparent black. A Unity SpriteRenderer starts white.
        /// </summary>
        public Color color;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    /// <summary>A button that is not interactable takes no click.</summary>
    public class Button : Component
    {
        public bool interactable = true;
    }
}
