// Stand-in for the game engine's static services: Time, Application, SceneManager, Resources,
// Input (a state that the host part sets; no device), Event, Debug (the player log on standard
// output), Screen, Cursor, QualitySettings, GUI and Gizmos (which draw nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        public static int frameCount => Host.frameCount;
        internal static void Reset() { time = unscaledTime = deltaTime = unscaledDeltaTime = 0; timeScale = 1; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
    }

    public static class Application
    {
        /// <summary>The save folder; the start's setting (SAVE_DIR) or a test points it elsewhere.</summary>
        public static string persistentDataPath =
            Environment.GetEnvironmentVariable("SAVE_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "squad-game");
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version = "1.0";
        public static string loadedLevelName => Host.activeScene;
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
        public static void Quit() { Host.quitRequested = true; }
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.LoadResources(path, null).FirstOrDefault(o => true);
        public static Object Load(string path, Type type) => Host.LoadResources(path, type).FirstOrDefault();
        public static T Load<T>(string path) where T : Object => (T)Host.LoadResources(path, typeof(T)).FirstOrDefault();
        public static Object[] LoadAll(string path) => Host.LoadResources(path, null).ToArray();
        public static Object[] LoadAll(string path, Type type) => Host.LoadResources(path, type).ToArray();
        public static T[] LoadAll<T>(string path) where T : Object => Host.LoadResources(path, typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Nothing is unloaded; the operation comes back already done, unlike Unity, which frees
        /// unreferenced assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { progress = 1, isDone = true };
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    /// <summary>No device: the state is what the host part (the start or a test) sets.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        /// <summary>Host side: the key goes down now and stays held until Release.</summary>
        public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        /// <summary>Host side: the axis (a mouse's move this frame) holds the value until set again.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void EndFrame() { down.Clear(); up.Clear(); }

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetMouseButton(int b) => held.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => down.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => up.Contains(KeyCode.Mouse0 + b);
        public static bool anyKey => held.Count > 0;
        /// <summary>
        /// An axis that was never set reads 0 and the value is not smoothed, unlike Unity, which
        /// rejects axis names that are not set up in its input settings.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        internal static KeyCode FirstKeyDown => down.FirstOrDefault(k => k < KeyCode.Mouse0);
        internal static bool ShiftHeld => held.Contains(KeyCode.LeftShift) || held.Contains(KeyCode.RightShift);
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

    /// <summary>The GUI event that OnGUI sees: a KeyDown for a key that went down this frame.</summary>
    public class Event
    {
        public EventType type = EventType.Repaint;
        public KeyCode keyCode;
        public bool shift;
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public static Event current
        {
            get
            {
                var k = Input.FirstKeyDown;
                return new Event { type = k != KeyCode.None ? EventType.KeyDown : EventType.Repaint, keyCode = k, shift = Input.ShiftHeld };
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString() ?? "Null");
        public static void LogError(object message) { Host.errors++; Host.Log(message?.ToString() ?? "Null"); }
        public static void LogException(Exception ex) => Host.LogException(ex);
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float t) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
        /// <summary>
        /// Does nothing here, unlike Unity, which replaces the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
    }

    public enum ShadowResolution { Low, Medium, High, VeryHigh }
    public static class QualitySettings
    {
        public static ShadowResolution shadowResolution = ShadowResolution.High;
        public static float shadowDistance = 150;
        public static int vSyncCount = 1;
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static void SetQualityLevel(int index, bool apply) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static void DrawTexture(Rect r, Texture t) { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawLine(Vector3 a, Vector3 b) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string name) => Host.RequestScene(name);
        /// <summary>
        /// The mode is ignored, so an additive load is requested the same way as a single one,
        /// unlike Unity, which keeps the loaded scenes on an additive load.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) => Host.RequestScene(name);
        public static void LoadScene(string name) => Host.RequestScene(name);
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}
