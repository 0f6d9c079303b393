/*
 * Starts the game from hand-written prefs text and checks which saved values survive loading. Each
 * line of that text is a tab-separated type, key and value. The cases are a version 2 save with
 * its 40-hex checksum, a version 1 save without one, and a version 2 save whose checksum is wrong.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The saved game (playerprefs.txt) across starts; a v1 save; a tampered checksum.
/// </summary>
public class SaveLoadTests : GameTest
{
    /// <summary>
    /// Returns the first Super Skill reading on the screen, or an empty string when there is none.
    /// </summary>
    static string SuperSkill(string screen)
    {
        return Regex.Match(screen, "Super Skill: \\d+").Value;
    }

    [Fact]
    public void BestsSavedAsV2WithChecksumComeBackAtTheNextStart()
    {
        Start();
        Race();
        Run("key Return", "wait 0.1");
        string skill = SuperSkill(Screen);
        Assert.NotEqual("Super Skill: 0", skill);
        Assert.Contains("s\tPrefsVersion\t2\n", Prefs);
        Assert.Matches("s\tCS\t[0-9a-f]{40}\n", Prefs);

        Start();
        Run("wait 0.1");
        Assert.Equal(skill, SuperSkill(Screen));
        Assert.DoesNotContain("checksum", Log);
    }

    [Fact]
    public void V1SaveWithoutChecksumLoads()
    {
        // An all-time best of 15.5 gives a skill of 2 * 10 * (20 - 15.5) = 90.
        Prefs = "s\tPrefsVersion\t1\ni\tGSC\t4\ns\tPID\tMe\ns\tPNAME\tMe\nf\tATBEST\t15.5\ns\tST\t" + Today + ":15.5\n";
        Start();
        Run("wait 0.1");
        Assert.Equal("Super Skill: 90", SuperSkill(Screen));
        Assert.Contains("GameRun 5", Log);
        Assert.DoesNotContain("ERROR", Log);
    }

    [Fact]
    public void TamperedChecksumResetsTheScoresButKeepsPlayerAndButtons()
    {
        // The CS value 0123 is not the 40-hex form a saved game writes. Loading therefore resets
        // the scores to 0, while the player and the button positions still load, such as the left
        // button at (500, 300).
        Prefs = "s\tPrefsVersion\t2\ns\tPID\t1001\ns\tPNAME\tPat Tester\nf\tATBEST\t9.5\ns\tST\t" + Today + ":9.5\n"
            + "f\tTB.x\t1100\nf\tTB.y\t200\nf\tLB.x\t500\nf\tLB.y\t300\nf\tRB.x\t700\nf\tRB.y\t300\nf\tBS\t2\ns\tCS\t0123\n";
        Start();
        Run("wait 0.1");
        Assert.Contains("wrong checksum in saved game, resetting scores", Log);
        Assert.Equal("Super Skill: 0", SuperSkill(Screen));
        Vector3 left = Camera.main.WorldToScreenPoint(GameObject.Find("RunLeftFootButton").transform.position);
        Assert.Equal(500, left.x, 0);
        Assert.Equal(300, left.y, 0);

        Race();
        Assert.Contains("s\tPID\t1001\n", Prefs);
        Assert.Contains("s\tPNAME\tPat Tester\n", Prefs);
        // Today's best follows the new race, not the 9.5 that the reset dropped.
        Assert.Equal("Today's best: " + Text("ResultText"), Text("TodaysBestText"));
    }
}
