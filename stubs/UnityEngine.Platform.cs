// Stand-in for the Unity engine's services to scripts: time, input set by the host, the log,
// the application, web requests, sprites and coroutine waits.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
    public enum KeyCode {
        Escape
    }

    public enum SystemLanguage {
        English, Spanish
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The host sets the finger and keys before a frame; a press or release shows for that frame.
    /// </summary>
    public static class Input {
        static bool held, wasHeld, nextHeld;
        static KeyCode? key, nextKey;
        static Vector3 nextPosition;

        public static Vector3 mousePosition { get; private set; }

        public static void Set(bool pressed, Vector3 position) {
            nextHeld = pressed;
            nextPosition = position;
        }

        public static void Press(KeyCode code) {
            nextKey = code;
        }

        internal static void Next() {
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextPosition;
            key = nextKey;
            nextKey = null;
        }

        public static bool GetMouseButtonDown(int button) => held && !wasHeld;
        /// <summary>
        /// In this stub the button number is ignored, so every button reads as the one finger the
        /// host sets.
        /// </summary>
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonUp(int button) => wasHeld && !held;
        public static bool GetKeyDown(KeyCode code) => key == code;
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogError(object message) {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Application {
        public static event Action quitting;

        public static SystemLanguage systemLanguage => (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("es") ? SystemLanguage.Spanish : SystemLanguage.English;

        /// <summary>
        /// In this stub Quit only raises quitting and the process keeps running; a Unity player
        /// would also exit.
        /// </summary>
        public static void Quit() {
            quitting?.Invoke();
        }

        /// <summary>
        /// In this stub the URL is only logged; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) {
            Debug.Log("OpenURL " + url);
        }
    }

    /// <summary>
    /// A real HTTP GET; the standard HTTP_PROXY setting applies.
    /// </summary>
    public class WWW {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> request;

        public WWW(string url) {
            request = client.GetStringAsync(url);
        }

        public bool isDone => request.IsCompleted;
        public string text => request.IsCompletedSuccessfully ? request.Result : "";
        public string error => request.IsFaulted ? request.Exception.GetBaseException().Message : null;
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public class Sprite : Object {
    }

    public class SpriteRenderer : Component {
        public Color color = Color.white;
    }
}
