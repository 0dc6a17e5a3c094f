using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the scene the game starts with and drives it with the host's commands, frame by frame.
/// </summary>
public abstract class GameTest {
    protected static readonly string Root = FindRoot(AppContext.BaseDirectory);
    readonly StringWriter log = new StringWriter();

    static GameTest() {
        Environment.SetEnvironmentVariable("PARSE_DATA", Path.Combine(Root, "stubs", "parse"));
        Host.paced = false;
    }

    protected GameTest() {
        Console.SetOut(log);
        Scene.Load();
    }

    protected string Log => log.ToString();
    protected int Count(string text) => Log.Split(text).Length - 1;
    protected static GUIController Gui => Find<GUIController>("GUIController");
    protected static GameObject[] Enemies => GameObject.FindGameObjectsWithTag("Enemy");
    protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    static string FindRoot(string dir) => Directory.Exists(Path.Combine(dir, "stubs")) ? dir : FindRoot(Path.GetDirectoryName(dir));

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static void Run(params string[] commands) {
        foreach (string command in commands) {
            Host.Run(command);
        }
    }

    /// <summary>
    /// Runs frames until a reply from another thread has landed.
    /// </summary>
    protected static void WaitFor(Func<bool> landed) {
        for (int i = 0; i < 300 && !landed(); i++) {
            Run("wait 0.1");
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Empties each ad unit id whose field name holds the given part.
    /// </summary>
    protected static void Blank(object ads, string part) {
        foreach (FieldInfo field in ads.GetType().GetFields().Where(f => f.Name.Contains(part))) {
            field.SetValue(ads, "");
        }
    }

    /// <summary>
    /// Starts a game whose enemies hold their fire, and can't be touched, until told.
    /// </summary>
    protected static void Play(string nickname = "Guest") {
        foreach (GameObject prefab in Find<GameController>("GameController")._enemyPrefabs) {
            prefab.GetComponent<Enemy>().AttackRate = 1000;
            prefab.GetComponent<Collider2D>().radius = -1;
        }
        Run("wait 1.5", "type " + nickname, "tap OnFirstDialogAccept", "wait 2");
    }

    protected static void Fire(Enemy enemy) {
        enemy.AttackRate = -10;
        enemy.StartCoroutine(enemy.OnAttack());
        enemy.AttackRate = 1000;
        Run("wait 1");
    }

    protected static string Pixel(GameObject o) {
        Vector3 p = Camera.main.WorldToScreenPoint(o.transform.position);
        return FormattableString.Invariant($"{p.x} {p.y}");
    }
}
