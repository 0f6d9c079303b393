/*
 * Plays the race itself through timed key presses and checks the level that Start builds. It
 * covers the start countdown, false starts, hurdle contact, the coach's feedback and the help
 * replay. Distance along the track is read through Meters, and hurdles are found by their Enemy
 * tag and ordered by x.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartAndRaceTests : GameTest
{
    // Runs up to hurdle i (from 0) without jumping, and presses jump when it is meters ahead.
    void JumpAt(int i, float meters)
    {
        // Hurdle i stands at 13.75 + 9.14 * i meters. For i = 1 and 1.3 m ahead the target is
        // 21.59 m. The run first gets past 20.09 m, 1.5 m short, then creeps forward in 0.02 s
        // waits so the key lands close to the mark.
        float at = 13.75f + i * 9.14f - meters;
        Steps(0, () => Meters > at - 1.5f);
        while (Meters < at) {
            Run("wait 0.02");
        }
        Run("key Space");
    }

    [Fact]
    public void StartBuildsTheLevel()
    {
        Start();
        Run("wait 1");
        Assert.Contains("SuperSkillText (208,677): Super Skill: 0", Screen);
        Assert.Contains("Coach: Welcome! Tap the question mark / for instructions!", Screen);
        Assert.DoesNotContain("window", Screen);
        // All eight windows exist in the scene from the start but stay inactive until opened.
        Assert.Equal(8, Engine.SceneObjects.Count(o => o.GetComponent<WindowController>() != null && !o.activeSelf));
        // Hurdle positions are converted from world units to meters and rounded to two places.
        // They must be the ten evenly spaced marks from 13.75 to 96.01 m.
        float[] hurdles = GameObject.FindGameObjectsWithTag("Enemy").Select(h => (float)Math.Round(h.transform.position.x / Scene.UnitsPerMeter, 2)).OrderBy(x => x).ToArray();
        Assert.Equal(Enumerable.Range(0, 10).Select(i => (float)Math.Round(13.75 + i * 9.14, 2)), hurdles);
        Transform jump = GameObject.Find("ThrowButton").transform;
        Assert.True(jump.localScale.x > 1, "jump button scaled for the screen's dpi");
        // The left foot button is the jump button's mirror image, with the same scale negated on
        // x.
        Assert.Equal(-jump.localScale.x, GameObject.Find("RunLeftFootButton").transform.localScale.x);
        Vector3 point = Camera.main.WorldToScreenPoint(jump.position);
        Assert.Equal((1108, 108), (Mathf.RoundToInt(point.x), Mathf.RoundToInt(point.y)));
        Assert.Contains("GA event: GetScores:Success", Log);
        Assert.True(Game.worldTopFetched);
    }

    [Fact]
    public void RaceToTheFinish()
    {
        Start();
        Run("key Return", "wait 0.5");
        Assert.Contains("Score (640,648): Ready!", Screen);
        // Counted from Return, Ready shows by 0.5 s, Set by 1.56 s and Go by 1.76 s.
        Run("wait 1.06");
        Assert.Contains("Score (640,648): Set!", Screen);
        Run("wait 0.2");
        Assert.Contains("Score (640,648): Go!!!", Screen);
        Steps(3.3f, () => Meters > 40);
        Assert.Matches(@"Score \(640,648\): \d\.\d\d s", Screen);
        Steps();
        Assert.Equal(PlayerControl.PerformPhase.Finished, Phase);
        Run("wait 2");
        // The expected text is built the way the result shows it: two decimals in invariant
        // culture plus " s".
        string time = Score.Instance.score.ToString("0.00", CultureInfo.InvariantCulture) + " s";
        Assert.Contains("window ResultWindow(Clone)", Screen);
        Assert.Contains("ResultText (640,468): " + time, Screen);
        Assert.Contains("Today's best: " + time, Screen);
        Assert.Contains("All-time best: " + time, Screen);
        Assert.Equal(Score.Instance.score, Game.WorldDailyTop.GetBestScore("Me"));
        // The prefs keep the round-trip form, so the saved best equals the exact float, not the
        // two-decimal text.
        Assert.Contains("ATBEST\t" + Score.Instance.score.ToString("R", CultureInfo.InvariantCulture), Prefs);
        float best = Score.Instance.score;
        Run("key Escape", "wait 0.5");
        // Skill is 2 * max(0, 10 * (20 - best)). A best of 14.25 gives 115, and any best of 20 s
        // or slower gives 0.
        Assert.Contains("Super Skill: " + Mathf.RoundToInt(2 * Mathf.Max(0, 10 * (20 - best))), Screen);
    }

    [Fact]
    public void ScoreWaitsForARunnerThatComesLater()
    {
        Engine.Reset();
        // Builds a level holding only the Score component with no runner in it. A tenth of a
        // second later, no exception may have been logged.
        Engine.LoadFirstLevel(() => new GameObject("Score").AddComponent<tk2dTextMesh>().gameObject.AddComponent<Score>());
        Run("wait 0.1");
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void StepBeforeTheShotIsAFalseStart()
    {
        Start();
        // The step at 1.56 s comes after Set but before Go, which RaceToTheFinish shows by 1.76 s.
        Run("key Return", "wait 1.56", "key LeftArrow", "wait 0.06");
        Assert.Contains("Score (640,648): False start!", Screen);
        Run("wait 2.5");
        Assert.Equal(PlayerControl.PerformPhase.FalseStart, Phase);
        Run("wait 1");
        Assert.Equal(PlayerControl.PerformPhase.Waiting, Phase);
        Assert.Contains("Coach: A bit too fast on start!", Screen);
    }

    [Fact]
    public void HurdlesAreClearedCrashedKickedAndFallenOver()
    {
        Start();
        Run("key Return", "wait 1.8");
        // Sorted by x, index i is hurdle i from the start line, matching JumpAt.
        GameObject[] hurdles = GameObject.FindGameObjectsWithTag("Enemy").OrderBy(h => h.transform.position.x).ToArray();
        PerformanceRecord record = Game.GetCurrentPerformanceRecord();
        Steps(3.3f, () => Meters > 18);
        Assert.Empty(record.crashedHurdles);
        // Jumping 1.3 m before hurdle 1 hits it: exactly one crash is recorded, with a value
        // between 0.01 and 0.5.
        JumpAt(1, 1.3f);
        Steps(0, () => Meters > 26);
        Assert.InRange(record.crashedHurdles.Values.Single(), 0.01f, 0.5f);
        // Jumping only 0.5 m before hurdle 2 kicks it instead. Its collider turns off and it flies
        // forward, while the crash record does not grow.
        JumpAt(2, 0.5f);
        Run("wait 0.2");
        Assert.False(hurdles[2].collider2D.enabled);
        Assert.True(hurdles[2].rigidbody2D.velocity.x > 0, "the kicked hurdle flies");
        Assert.Single(record.crashedHurdles);
        // The runner then falls, and the run is back at Waiting 3.1 s later.
        Steps(0);
        Assert.Equal(PlayerControl.PerformPhase.Ragdoll, Phase);
        Assert.Contains("Score (640,648): Failed!", Screen);
        Run("wait 3.1");
        Assert.Equal(PlayerControl.PerformPhase.Waiting, Phase);
    }

    [Fact]
    public void CoachTalksAfterTheRun()
    {
        Start();
        // Replacing each sound set with one named clip makes the log show which set played.
        CoachController.Instance.happySounds = new AudioClip[] { new AudioClip() { name = "cheer" } };
        CoachController.Instance.neutralSounds = new AudioClip[] { new AudioClip() { name = "hum" } };
        CoachController.Instance.unhappySounds = new AudioClip[] { new AudioClip() { name = "sigh" } };
        Race();
        Run("wait 2", "key Escape", "wait 1");
        float reaction = Game.GetPreviousPerformanceRecord().reactionTime;
        Assert.Contains("Coach: ", Screen);
        Assert.Contains(reaction.ToString("0.00", CultureInfo.InvariantCulture) + " s reaction", Screen);
        // The set follows today's best: under 16.5 s cheers, under 19 s hums, otherwise sighs. For
        // example, a 17.2 s best hums.
        Assert.Contains("LOG: Sound: " + (Game.todaysBestResult < 16.5f ? "cheer" : Game.todaysBestResult < 19 ? "hum" : "sigh"), Log);
    }

    [Fact]
    public void HelpPlaysTheRaceAndATapSkipsIt()
    {
        Start();
        Run("wait 1", "click HelpButton");
        string seen = "";
        // Help texts appear at different times, so every screen is collected. This goes on for up
        // to 80 half-second waits (40 s) while help stays on.
        for (int i = 0; i < 80 && Game.IsHelpOn(); i++) {
            Run("wait 0.5");
            seen += Screen;
        }
        Assert.Contains("Score (640,648): Hurdling Help", seen);
        Assert.Contains("HelpText (640,468): 1. Wait for the start shot", seen);
        Assert.Contains("HelpText (640,468): 2. Swipe between step buttons fast", seen);
        Assert.Contains("HelpText (640,468): 3. Jump at the right time. Long button / press jumps higher but slows you down.", seen);
        Assert.Contains("HelpText (640,468): 4. Be the first at 110m! ;)", seen);
        Assert.Contains("phase Finished", seen);
        Assert.Equal(PlayerControl.PerformPhase.Waiting, Phase);
        Assert.Equal(0, Meters);
        // A tap in the middle of the screen 3 s into a second replay must end help and leave the
        // runner waiting.
        Run("click HelpButton", "wait 3", "tap 640 360", "wait 2.1");
        Assert.False(Game.IsHelpOn());
        Assert.Equal(PlayerControl.PerformPhase.Waiting, Phase);
        Assert.DoesNotContain("HelpText", Screen);
    }
}
