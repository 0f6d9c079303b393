/*
 * Turns script lines into game input and prints a text view of the screen. Execute strips a
 * trailing # comment, splits the line on spaces and tabs and dispatches on the first word. Key,
 * touch and UI presses go through Engine, with Engine.Frame calls between them so that each press,
 * move and release falls in a separate frame. Objects are named by GameObject name and resolved
 * with Find, and their screen positions come from Camera.main. Bad arguments throw
 * ArgumentException, FormatException or IndexOutOfRangeException, and Program reports them per
 * line.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The engine's and the player's part: runs frames, puts keys and touches down and up, and prints
/// the screen.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Runs one command line; returns false for a line it doesn't know.
    /// </summary>
    public static bool Execute(string line)
    {
        // Everything from the first # on is dropped, so "tap 100 200 # centre" becomes "tap 100
        // 200 ", and a comment-only line becomes empty.
        int comment = line.IndexOf('#');
        if (comment >= 0) {
            line = line.Substring(0, comment);
        }
        string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank and comment-only lines count as known commands: they return true and do nothing.
        if (words.Length == 0) {
            return true;
        }
        switch (words[0]) {
        case "wait":
            Engine.Run(Number(words[1]));
            return true;
        case "key":
            Engine.KeyDown(Key(words[1]));
            Engine.Frame();
            Engine.KeyUp(Key(words[1]));
            Engine.Frame();
            return true;
        case "down":
            Engine.KeyDown(Key(words[1]));
            Engine.Frame();
            return true;
        case "up":
            Engine.KeyUp(Key(words[1]));
            Engine.Frame();
            return true;
        case "click":
            Click(words[1]);
            return true;
        case "send":
            Find(words[1]).SendMessage(words[2]);
            Engine.Frame();
            return true;
        case "tap":
            // Three words mean raw screen coordinates, so "tap 100 200" touches (100, 200); any
            // other word count treats the second word as an object name and taps its projected
            // position.
            Tap(words.Length == 3 ? new Vector2(Number(words[1]), Number(words[2])) : ScreenPoint(words[1]));
            return true;
        case "drag":
            Drag(ScreenPoint(words[1]), new Vector2(Number(words[2]), Number(words[3])));
            return true;
        case "show":
            Console.Write(Screen());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same under any locale; malformed text throws
    /// FormatException.
    /// </summary>
    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Enum.Parse is case-sensitive, so a key must be written exactly, such as Space; an unknown
    /// name throws ArgumentException.
    /// </summary>
    static KeyCode Key(string name)
    {
        return (KeyCode)Enum.Parse(typeof(KeyCode), name);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so inactive windows and children can't be
    /// targeted, and a miss becomes an ArgumentException instead of a null.
    /// </summary>
    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) {
            throw new ArgumentException("no active object named " + name);
        }
        return go;
    }

    static Vector2 ScreenPoint(string name)
    {
        return Camera.main.WorldToScreenPoint(Find(name).transform.position);
    }

    static void Click(string name)
    {
        tk2dUIItem item = Find(name).GetComponent<tk2dUIItem>();
        // Presses the tk2d item directly with a began touch at the object's own screen point,
        // bypassing Engine's touch input.
        item.Press(new tk2dUITouch(TouchPhase.Began, 0, ScreenPoint(name), Vector2.zero, 0));
        Engine.Frame();
        item.Release();
        Engine.Frame();
    }

    static void Tap(Vector2 point)
    {
        Engine.TouchBegin(0, point);
        Engine.Frame();
        Engine.Frame();
        Engine.TouchEnd(0);
        Engine.Frame();
    }

    /// <summary>
    /// The move is split into ten equal steps: from (0,0) to (100,50) it sends (10,5), (20,10) and
    /// so on, and the tenth step lands exactly on (100,50) because i/10 reaches 1.
    /// </summary>
    static void Drag(Vector2 from, Vector2 to)
    {
        Engine.TouchBegin(0, from);
        Engine.Frame();
        for (int i = 1; i <= 10; i++) {
            Engine.TouchMove(0, from + (to - from) * (i / 10.0f));
            Engine.Frame();
        }
        Engine.TouchEnd(0);
        Engine.Frame();
    }

    /// <summary>
    /// What the screen shows: the active texts, the open windows, the runner.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("--- screen at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s ---\n");
        foreach (tk2dTextMesh mesh in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>()) {
            if (!string.IsNullOrEmpty(mesh.text)) {
                Vector3 point = Camera.main.WorldToScreenPoint(mesh.transform.position);
                // Multi-line texts are joined with " / " so that each text stays on one output
                // line.
                screen.AppendFormat(CultureInfo.InvariantCulture, "text {0} ({1:0},{2:0}): {3}\n", mesh.name, point.x, point.y, mesh.text.Replace("\n", " / "));
            }
        }
        foreach (WindowController window in UnityEngine.Object.FindObjectsOfType<WindowController>()) {
            screen.Append("window " + window.name + "\n");
        }
        foreach (GameObject go in Engine.SceneObjects) {
            PlayerControl player = go.GetComponent<PlayerControl>();
            if (player != null && go.name == "JavelinMan") {
                // Metres are the runner's offset from StartLine divided by UnitsPerMeter: at x
                // 12.78 with the line at 0, this prints 10.0 m.
                screen.AppendFormat(CultureInfo.InvariantCulture, "runner x {0:0.00} ({1:0.0} m) phase {2}\n", go.transform.position.x,
                    (go.transform.position.x - GameObject.Find("StartLine").transform.position.x) / Scene.UnitsPerMeter, player.GetCurrentPerformPhase());
            }
        }
        return screen.ToString();
    }
}
