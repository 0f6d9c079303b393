using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays whole races with the example's commands, jumping each hurdle as HelpController does, and
/// writes what a test sets up under dataPath: a saved game, the score server's file, a profile.
/// </summary>
public abstract class RaceTest : GameTest
{
    // A signed-in player from Finland with a friend who plays (1002) and one who doesn't (1003).
    protected const string Pat = "{'id':'1001','name':'Pat Tester','hometown':{'name':'Helsinki, Finland'},"
        + "'location':{'name':'Stockholm, Sweden'},'friends':{'data':[{'id':'1002','name':'Kim Friend','installed':true},"
        + "{'id':'1003','name':'Lee Other'}]}}";

    protected static readonly string Day = DateTime.Now.Year + "d" + DateTime.Now.DayOfYear;
    protected static readonly string Today = DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day;

    protected PlayerControl Runner
    {
        get { return GameObject.Find("JavelinMan").GetComponent<PlayerControl>(); }
    }

    // The ready tap, steps from the shot on, a jump when the next hurdle is near, then the wait
    // for the result window.
    protected void Race()
    {
        Run("key Return", "wait 2.6");
        float start = GameObject.Find("StartLine").transform.position.x;
        int jumped = 0;
        for (int step = 0; step < 400 && Runner.GetCurrentPerformPhase() <= PlayerControl.PerformPhase.Performing; step++) {
            float hurdle = start + (13.75f + jumped * 9.14f) * Scene.UnitsPerMeter;
            if (jumped < 10 && hurdle - Runner.transform.position.x < Runner.rigidbody2D.velocity.x / 2.65f) {
                Run("key Space");
                jumped++;
            }
            Run(step % 2 == 0 ? "key LeftArrow" : "key RightArrow", "wait 0.02");
        }
        Run("wait 2");
    }

    // The text of the active text object of that name.
    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
    }

    protected string DataFile(string name, string text = null)
    {
        string path = Path.Combine(dataPath, name);
        if (text != null) {
            System.IO.File.WriteAllText(path, text.Replace('\'', '"'));
        }
        return path;
    }

    protected string Prefs
    {
        get { return System.IO.File.ReadAllText(DataFile("playerprefs.txt")); }
        set { DataFile("playerprefs.txt", value); }
    }

    protected string Server
    {
        get { return System.IO.File.ReadAllText(DataFile("scores-server.json")); }
        set { DataFile("scores-server.json", value); }
    }

    // Pat's profile, and a saved game holding Pat's id: the game signs in at start.
    protected void StartSignedIn()
    {
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", DataFile("me.json", Pat));
        Prefs = "s\tPrefsVersion\t1\ns\tPID\t1001\n";
        Start();
    }
}
