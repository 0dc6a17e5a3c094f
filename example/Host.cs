// The host's part that the engine plays on a phone: loads the scene, runs frames and relays the
// player's input, one command a line from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
    /// <summary>
    /// Game time advances by this many seconds per frame, whatever the real time, so "wait 1" runs
    /// round(1 / (1/30)) = 30 frames and "wait 0.5" runs 15.
    /// </summary>
    public const float FrameTime = 1 / 30f;
    /// <summary>
    /// When true, each frame also sleeps about 33 ms of real time; set it false to run frames as
    /// fast as they compute.
    /// </summary>
    public static bool paced = true;
    /// <summary>
    /// Set by Application.quitting and checked before each read, so no further input is read once
    /// the game has quit.
    /// </summary>
    static bool quit;

    public static void Main() {
        // With the invariant culture, numbers the game turns into text, and those the state report
        // prints, use a dot as the decimal mark on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.quitting += () => quit = true;
        Scene.Load();
        // This first frame runs Awake and Start on the new scene before any command is read, so
        // commands meet started scripts.
        Frame();
        string line;
        // Ends on quit or at the end of standard input, where ReadLine gives null.
        while (!quit && (line = Console.ReadLine()) != null) {
            Run(line);
        }
    }

    public static void Run(string command) {
        // Arguments are taken by position with no count check, so a command short of its words
        // throws out of Run. An empty line splits into one empty word and falls to the help text.
        string[] words = command.Trim().Split(' ');
        switch (words[0]) {
            case "wait":
                for (int i = 0; i < Math.Round(Number(words[1]) / FrameTime); i++) {
                    Frame();
                }
                break;
            case "tap":
                Tap(words[1]);
                break;
            case "type":
                // The text is the rest of the line after the four letters of "type", so inner
                // spaces survive: "type  Ann Lee" gives "Ann Lee". Only the field's text is set
                // and no frame runs.
                GUIController.instance._nicknameInput.text = command.Trim().Substring(4).Trim();
                break;
            case "slide":
                Slide(words[1], Number(words[2]));
                break;
            case "drag":
                Drag(new Vector3(Number(words[1]), Number(words[2]), 0), new Vector3(Number(words[3]), Number(words[4]), 0));
                break;
            case "key":
                // The key's name is not read; Escape is always pressed, and one frame runs so
                // Update sees the press.
                Input.Press(KeyCode.Escape);
                Frame();
                break;
            case "pause":
            case "resume":
                // Sends OnApplicationPause(true) or (false) to every live script without running a
                // frame.
                Engine.ApplicationPause(words[0] == "pause");
                break;
            case "java":
                Java(words[1], words.Skip(2).ToArray());
                break;
            case "state":
                State();
                break;
            default:
                Console.WriteLine("Commands: wait S, tap NAME, type TEXT, slide R|G|B V, drag X1 Y1 X2 Y2, key escape, pause, resume, java METHOD [ARG], state");
                break;
        }
    }

    /// <summary>
    /// Parses with a dot decimal mark and throws on text that is not a number.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Frame() {
        Engine.Frame(FrameTime);
        if (paced) {
            // (int)(33.33) sleeps 33 ms; this only paces real time and does not change what the
            // game sees.
            Thread.Sleep((int)(FrameTime * 1000));
        }
    }

    /// <summary>
    /// Calls the GUIController handler as the scene's button would.
    /// </summary>
    static void Tap(string handler) {
        // Finds public methods by exact name only. Invoke passes no arguments, so only
        // parameterless handlers can be tapped. No frame runs, so effects that wait on Update show
        // after the next wait.
        MethodInfo method = typeof(GUIController).GetMethod(handler);
        if (method == null) {
            Console.WriteLine("No button calls " + handler);
        } else {
            method.Invoke(GUIController.instance, null);
        }
    }

    static void Slide(string channel, float value) {
        GUIController gui = GUIController.instance;
        // Any channel other than R or G picks the B bar, but the handler name still uses the
        // channel as given: "slide X 0.5" sets B and then reports that no button calls
        // OnBuySpinnerXScrollbarChanged.
        Scrollbar bar = channel == "R" ? gui._buySpinnerDialogRSlider : channel == "G" ? gui._buySpinnerDialogGSlider : gui._buySpinnerDialogBSlider;
        bar.value = value;
        // For G this calls OnBuySpinnerGScrollbarChanged after the bar already holds the new
        // value, as a moved bar would.
        Tap("OnBuySpinner" + channel + "ScrollbarChanged");
    }

    /// <summary>
    /// Presses a finger at from, moves it to to over five frames, and lifts it.
    /// </summary>
    static void Drag(Vector3 from, Vector3 to) {
        // Six pressed frames at progress 0, 0.2, … 1, so from (0,0) to (100,0) touches x = 0, 20,
        // 40, 60, 80, 100, and then one release frame at the end point.
        for (int i = 0; i <= 5; i++) {
            Input.Set(true, from + (to - from) * (i / 5f));
            Frame();
        }
        Input.Set(false, to);
        Frame();
    }

    /// <summary>
    /// The Java side calling a listener that it was handed.
    /// </summary>
    static void Java(string method, string[] args) {
        // AndroidJavaProxy.passed collects every proxy handed as an argument to a Java call and is
        // emptied when the scene reloads. The last one passed that has a public method of this
        // name is the one called.
        AndroidJavaProxy listener = AndroidJavaProxy.passed.LastOrDefault(p => p.GetType().GetMethod(method) != null);
        if (listener == null) {
            Console.WriteLine("No Java listener has " + method);
        } else {
            // The words stay strings here; the proxy converts each to its parameter's type.
            listener.Invoke(method, args);
        }
    }

    static void State() {
        GUIController gui = GUIController.instance;
        // HP is the bar's size with two decimals, e.g. a full bar prints 1.00.
        Console.WriteLine("Coins " + gui._coins.text + ", HP " + gui._hpSlider.size.ToString("F2", CultureInfo.InvariantCulture));
        foreach (GameObject spinner in GameObject.FindGameObjectsWithTag("Player")) {
            Console.WriteLine("Spinner " + spinner.name.Replace("(Clone)", "") + " " + spinner.GetComponent<SpriteRenderer>().color + " at " + Pixel(spinner));
        }
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
            Console.WriteLine("Enemy at " + Pixel(enemy) + ", hits " + enemy.GetComponent<Enemy>().Hits);
        }
        GameObject[] dialogs = { gui._firstDialog, gui._shopDialog, gui._buySpinnerDialog, gui._noCoinsDialog, gui._tryAgainDialog, gui._crossDialog };
        // A dialog counts as shown only if it is active and its x scale is above 0.5, so an active
        // dialog scaled to half or less is not listed.
        Console.WriteLine("Dialogs shown: " + string.Join(", ", dialogs.Where(d => d.activeSelf && d.transform.localScale.x > 0.5f).Select(d => d.name)));
        Console.WriteLine("Leaderboard: " + string.Join(" | ", gui._leaderboardNicknames.Select(t => t.text)));
        Console.WriteLine("Try again: coins " + gui._tryAgainCoinsText.text + ", enemies " + gui._tryAgainEnemiesText.text);
        Console.WriteLine("Store link: " + gui._playStoreLink);
    }

    static string Pixel(GameObject o) {
        // World position to screen pixels through the main camera, each axis rounded to a whole
        // pixel.
        Vector3 p = Camera.main.WorldToScreenPoint(o.transform.position);
        return Math.Round(p.x) + " " + Math.Round(p.y);
    }
}
