using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game afresh through the example's scene and commands, in a data folder of
/// its own, with a fixed random seed, and reads what the game prints and saves. Races step about
/// ten times a second and jump by the runner's place.
/// </summary>
public abstract class GameTest : IDisposable
{
    // A player from Finland with a friend who plays (1002) and one who doesn't (1003).
    protected const string Pat = "{'id':'1001','name':'Pat Tester','hometown':{'name':'Helsinki, Finland'},"
        + "'location':{'name':'Stockholm, Sweden'},'friends':{'data':[{'id':'1002','name':'Kim Friend','installed':true},"
        + "{'id':'1003','name':'Lee Other'}]}}";

    protected static readonly string Day = DateTime.Now.Year + "d" + DateTime.Now.DayOfYear;
    protected static readonly string Today = DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day;

    protected readonly string dataPath = Directory.CreateTempSubdirectory("hurdles").FullName;
    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", null);
        Console.SetOut(log);
        FB.Logout();
        UnityEngine.Random.seed = 1;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(dataPath, true);
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected string Screen
    {
        get { return Commands.Screen(); }
    }

    protected GameManager Game
    {
        get { return GameManager.Instance; }
    }

    protected PlayerControl.PerformPhase Phase
    {
        get { return Game.player.GetCurrentPerformPhase(); }
    }

    // Meters from the start line.
    protected float Meters
    {
        get { return (Game.player.transform.position.x - GameObject.Find("StartLine").transform.position.x) / Scene.UnitsPerMeter; }
    }

    protected void Start()
    {
        Scene.Start();
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) {
            Assert.True(Commands.Execute(command), command);
        }
    }

    // The ready tap, steps from after the start shot to the finish, then the wait for the result
    // window.
    protected void Race()
    {
        Run("key Return", "wait 2.6");
        Steps();
        Run("wait 2");
    }

    // Alternate steps while the runner starts or runs; a jump when the next hurdle is jumpAt
    // meters ahead (jumpAt of 0: no jumps), until stop says so.
    protected void Steps(float jumpAt = 3.3f, Func<bool> stop = null)
    {
        int hurdle = 0;
        for (int i = 0; i < 500 && Phase <= PlayerControl.PerformPhase.Performing && (stop == null || !stop()); i++) {
            while (hurdle < 10 && Meters > 13.75f + hurdle * 9.14f) {
                hurdle++;
            }
            if (jumpAt > 0 && hurdle < 10 && Meters > 13.75f + hurdle * 9.14f - jumpAt) {
                Run("key Space");
                hurdle++;
            }
            Run(i % 2 == 0 ? "key LeftArrow" : "key RightArrow", "wait 0.06");
        }
    }

    // The text of the active text object of that name.
    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
    }

    // The path of a file under dataPath, written first when text is given (' for ").
    protected string DataFile(string name, string text = null)
    {
        string path = Path.Combine(dataPath, name);
        if (text != null) {
            File.WriteAllText(path, text.Replace('\'', '"'));
        }
        return path;
    }

    protected string Prefs
    {
        get { return File.ReadAllText(DataFile("playerprefs.txt")); }
        set { DataFile("playerprefs.txt", value); }
    }

    protected string Server
    {
        get { return File.ReadAllText(DataFile("scores-server.json")); }
        set { DataFile("scores-server.json", value); }
    }

    // Signs in from the login button's path with this profile.
    protected void SignIn(string profile)
    {
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", DataFile("me.json", profile));
        Game.Loginfb();
        Run("wait 0.5");
    }

    // Pat's profile, and a saved game holding Pat's id: the game signs in at start.
    protected void StartSignedIn()
    {
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", DataFile("me.json", Pat));
        Prefs = "s\tPrefsVersion\t1\ns\tPID\t1001\n";
        Start();
        Run("wait 0.1");
    }
}
