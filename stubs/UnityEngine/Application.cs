// Stand-in for Unity's Application, Debug, Resources, Screen, Cursor, Input, JsonUtility and the
// filling of serialized engine-type fields with blank placeholders. Written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, Android, IPhonePlayer }

    public static class Application
    {
        internal static bool s_quit;
        /// <summary>The save folder: $PROGRAM_PERSISTENT_DATA_PATH, else "save" beside the program.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PROGRAM_PERSISTENT_DATA_PATH");
                // Unity puts this path in a per-user folder that depends on the platform. This
                // stub takes it from an environment variable or uses a save folder beside the
                // program, and it creates that folder on every read.
                if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "save");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Unity points this at the player's data folder, but here it is the program's own folder.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory;
        /// <summary>The system's language: settable, as a machine's setting would be; from the culture by default.</summary>
        public static SystemLanguage systemLanguage { get; set; } =
            System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;
        /// <summary>
        /// This is fixed at LinuxPlayer whatever the machine runs, unlike Unity, which reports the
        /// real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = 60;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// This is always "1.0", where Unity gives the version set for the project.
        /// </summary>
        public static string version => "1.0";
        public static bool isQuitting => s_quit;
        /// <summary>
        /// Only raises the flag read by isQuitting, while Unity closes the player.
        /// </summary>
        public static void Quit() { s_quit = true; }
        /// <summary>
        /// Does nothing, while Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) { }
    }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static TextWriter Out { get; set; } = Console.Out;
        /// <summary>
        /// Every log call writes a line to Out and drops any context object. Warnings and errors
        /// differ only by their text prefix, not by a log type as in Unity.
        /// </summary>
        public static void Log(object m) => Out.WriteLine(m);
        public static void Log(object m, Object context) => Out.WriteLine(m);
        public static void LogFormat(string f, params object[] a) => Out.WriteLine(string.Format(f, a));
        public static void LogWarning(object m) => Out.WriteLine("Warning: " + m);
        public static void LogError(object m) => Out.WriteLine("Error: " + m);
        public static void LogError(object m, Object context) => LogError(m);
        public static void LogException(Exception e) => Out.WriteLine("Exception: " + e);
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
        public static void DrawRay(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c, float d) { }
        public static void Assert(bool c) { if (!c) LogError("Assertion failed"); }
    }

    public static class Resources
    {
        /// <summary>The folder read as Resources: "Resources" beside the program.</summary>
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string FindFile(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            var name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault();
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            // Any file found is read as text into a TextAsset named after the last part of the
            // path, whatever the file holds. Unity would give the asset of its real type, such as
            // a texture.
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var f = FindFile(path);
                return f == null ? null : new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            // This is always null, so a prefab can't be loaded, while Unity returns the prefab
            // stored at the path.
            if (type == typeof(GameObject)) return null;
            // Any other type gives a new blank object even when no file exists, whereas Unity
            // gives null for a missing asset.
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            return o;
        }
        /// <summary>
        /// This is always empty, unlike Unity, which returns every asset of the type under the
        /// path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static void UnloadUnusedAssets() { }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public struct Resolution { public int width, height, refreshRate; }
    public static class Screen
    {
        /// <summary>
        /// Width and height start at 1920 by 1080 and change only through SetResolution, with no
        /// real window behind them.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static float dpi => 96;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
        /// <summary>
        /// The refresh rate is dropped.
        /// </summary>
        public static void SetResolution(int w, int h, bool full, int rate) => SetResolution(w, h, full);
    }
    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position; public TouchPhase phase; public int fingerId; }

    /// <summary>
    /// The input device: the start and the tests hold keys, buttons and axes for the next frame with
    /// Hold/SetAxis; GetKeyDown is true in the first frame that a key is held.
    /// </summary>
    public static class Input
    {
        static HashSet<string> s_next = new HashSet<string>(), s_now = new HashSet<string>(), s_before = new HashSet<string>();
        static Dictionary<string, float> s_nextAxes = new Dictionary<string, float>(), s_axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        public static string[] joystickNames { get; set; } = new string[0];
        public static int touchCount => 0;
        public static Touch GetTouch(int i) => default;

        /// <summary>Holds a key ("z", "escape", "joystick button 0", "mouse 0") or a button ("Submit") for the next frame.</summary>
        public static void Hold(string keyOrButton) => s_next.Add(keyOrButton.ToLowerInvariant());
        /// <summary>Sets an axis ("Horizontal") for the next frame.</summary>
        public static void SetAxis(string axis, float value) => s_nextAxes[axis] = value;

        internal static void Reset() { s_next.Clear(); s_now.Clear(); s_before.Clear(); s_nextAxes.Clear(); s_axes.Clear(); mousePosition = Vector3.zero; }
        internal static void BeginFrame()
        {
            s_before = s_now; s_now = s_next; s_next = new HashSet<string>();
            s_axes = s_nextAxes; s_nextAxes = new Dictionary<string, float>();
        }
        internal static void EndFrame() { }

        static string Name(KeyCode k)
        {
            if (k >= KeyCode.A && k <= KeyCode.Z) return ((char)k).ToString();
            if (k >= KeyCode.JoystickButton0 && k <= KeyCode.JoystickButton9) return "joystick button " + (k - KeyCode.JoystickButton0);
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((char)k).ToString();
            if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2) return "mouse " + (k - KeyCode.Mouse0);
            switch (k)
            {
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                case KeyCode.LeftShift: return "left shift";
                default: return k.ToString().ToLowerInvariant();
            }
        }
        public static bool GetKey(string k) => s_now.Contains(k.ToLowerInvariant());
        public static bool GetKeyDown(string k) => GetKey(k) && !s_before.Contains(k.ToLowerInvariant());
        public static bool GetKeyUp(string k) => !GetKey(k) && s_before.Contains(k.ToLowerInvariant());
        public static bool GetKey(KeyCode k) => GetKey(Name(k));
        public static bool GetKeyDown(KeyCode k) => GetKeyDown(Name(k));
        public static bool GetKeyUp(KeyCode k) => GetKeyUp(Name(k));
        /// <summary>
        /// Buttons are held names like keys, with no Input Manager table, so any name is accepted;
        /// Unity throws for a button that isn't set up.
        /// </summary>
        public static bool GetButton(string b) => GetKey(b);
        public static bool GetButtonDown(string b) => GetKeyDown(b);
        public static bool GetButtonUp(string b) => GetKeyUp(b);
        public static bool GetMouseButton(int i) => GetKey("mouse " + i);
        public static bool GetMouseButtonDown(int i) => GetKeyDown("mouse " + i);
        public static bool GetMouseButtonUp(int i) => GetKeyUp("mouse " + i);
        public static float GetAxis(string a) => s_axes.TryGetValue(a, out var v) ? v : 0;
        /// <summary>
        /// Gives only -1, 0 or 1, the sign of the value set, while Unity's raw axis is unsmoothed
        /// and can be fractional on a stick.
        /// </summary>
        public static float GetAxisRaw(string a) => Math.Sign(GetAxis(a));
        public static string[] GetJoystickNames() => joystickNames;
        public static bool anyKey => s_now.Count > 0;
        public static bool anyKeyDown => s_now.Any(k => !s_before.Contains(k));
    }

    /// <summary>Unity's JsonUtility over public and [SerializeField] fields (Newtonsoft.Json underneath).</summary>
    public static class JsonUtility
    {
        static readonly Newtonsoft.Json.JsonSerializerSettings s_settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
        };
        internal class FieldResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            /// <summary>
            /// Fields that hold a UnityEngine.Object are left out in both directions, where Unity's
            /// JsonUtility writes them as instance IDs.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                 .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Object).IsAssignableFrom(f.FieldType))
                 .Cast<MemberInfo>().ToList();
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo m, Newtonsoft.Json.MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        public static string ToJson(object o) => ToJson(o, false);
        public static string ToJson(object o, bool pretty) => Newtonsoft.Json.JsonConvert.SerializeObject(o, pretty ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None, s_settings);
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, s_settings);
        public static object FromJson(string json, Type t) => Newtonsoft.Json.JsonConvert.DeserializeObject(json, t, s_settings);
        public static void FromJsonOverwrite(string json, object o) => Newtonsoft.Json.JsonConvert.PopulateObject(json, o, s_settings);
    }

    /// <summary>
    /// What the editor would have filled in a component's serialized fields: each null field of an
    /// engine type (GameObject, Transform, a component, an asset) gets a blank placeholder named after
    /// the field; a component's placeholder sits on a child object of the component's own object.
    /// Fields of the game's own classes are left for the start to link.
    /// </summary>
    public static class Placeholders
    {
        /// <summary>How many blank assets an array of an asset type (Sprite[], Material[], ...) holds.</summary>
        public static int AssetArrayLength { get; set; } = 256;
        /// <summary>How many blank objects an array of GameObjects or components holds.</summary>
        public static int ObjectArrayLength { get; set; } = 0;

        internal static void Fill(Component c)
        {
            var type = c.GetType();
            if (type.Assembly == typeof(Object).Assembly) return;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    if (ft.IsArray && IsEngine(ft.GetElementType()))
                    {
                        var et = ft.GetElementType();
                        bool asset = !typeof(Component).IsAssignableFrom(et) && et != typeof(GameObject);
                        var arr = Array.CreateInstance(et, asset ? AssetArrayLength : ObjectArrayLength);
                        for (int i = 0; i < arr.Length; i++) arr.SetValue(Make(et, f.Name + i, asset ? null : c.gameObject), i);
                        f.SetValue(c, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsEngine(ft.GetGenericArguments()[0]))
                        f.SetValue(c, Activator.CreateInstance(ft));
                    else if (IsEngine(ft) && typeof(Component).IsAssignableFrom(ft) && c.GetComponent(ft) != null)
                        f.SetValue(c, c.GetComponent(ft));
                    else if (IsEngine(ft))
                        f.SetValue(c, Make(ft, f.Name, c.gameObject));
                    else
                        f.SetValue(c, Blank(ft));
                }
        }

        /// <summary>What Unity's serialization gives a field it holds: "" for a string, empty arrays and lists, a new serializable object.</summary>
        internal static object Blank(Type ft)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(ft))
            {
                var o = New(ft);
                for (var t = ft; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(o) == null && f.FieldType != ft) f.SetValue(o, Blank(f.FieldType));
                return o;
            }
            return null;
        }

        /// <summary>A new object as Unity's serializer makes it: by its parameterless constructor, else with no constructor run.</summary>
        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static bool IsEngine(Type t) => typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract || t == typeof(Collider2D) || t == typeof(Renderer) || t == typeof(Component);

        /// <summary>
        /// A blank object of an engine type, named n; GameObjects and components hang under parent.
        /// A placeholder object holds whatever engine component the code asks it for, as the
        /// editor's object would have.
        /// </summary>
        public static Object Make(Type t, string n, GameObject parent)
        {
            if (t == typeof(Collider2D)) t = typeof(BoxCollider2D);
            if (t == typeof(Renderer)) t = typeof(SpriteRenderer);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(n) { m_placeholder = true };
                if (parent != null) go.transform.SetParent(parent.transform, false);
                if (t == typeof(GameObject)) return go;
                if (t == typeof(Transform)) return go.transform;
                // an animation plays on a sprite
                if (t == typeof(SimpleAnimation) || t == typeof(Animator)) go.AddComponent<SpriteRenderer>();
                return go.AddComponent(t == typeof(Component) ? typeof(Transform) : t);
            }
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = n;
            return o;
        }
    }
}
