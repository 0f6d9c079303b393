/*
 * Tests of the coach and of the player's country, played through the shared GameTest harness. For
 * the coach, each round taps ready, then overwrites the current performance record's score,
 * reaction time and crash phases. It then clicks restart and reads the coach's message from the
 * screen and the sounds from the log. For the country, each call starts signed out with no saved
 * preferences and signs in with a generated profile. It then checks the country code the game
 * keeps and whether the country selection window opens instead.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CoachTests : GameTest
{
    // The ready tap, then the restart button, with the run's record given these values as a run
    // can't set them exactly; returns the screen of the next level after the coach had his say.
    string CoachAfter(float score, float reaction, params float[] crashPhases)
    {
        // The record is fetched after the ready tap and edited before the restart click, so the
        // values set below are the ones the coach's message reflects on the next level.
        Run("key Return", "wait 0.1");
        PerformanceRecord record = Game.GetCurrentPerformanceRecord();
        record.resultScore = score;
        record.reactionTime = reaction;
        for (int i = 0; i < crashPhases.Length; i++) {
            // Each crash gets its own key, (i, 0), and its value is a jump phase. For example,
            // phases 0.2, 0.554 and 0.9 together must be told as two late jumps.
            record.crashedHurdles.Add(new Vector2(i, 0), crashPhases[i]);
        }
        Run("click RestartButton", "wait 1");
        return Screen;
    }

    [Fact]
    public void ScoreBracketsPickWordsPoseAndSound()
    {
        Start();
        CoachController coach = CoachController.Instance;
        // One named clip per group makes the logged "Sound: name" show which group the score
        // picked.
        coach.happySounds = new AudioClip[] { new AudioClip() { name = "cheer" } };
        coach.neutralSounds = new AudioClip[] { new AudioClip() { name = "hum" } };
        coach.unhappySounds = new AudioClip[] { new AudioClip() { name = "sigh" } };
        const string faster = "(Work on running faster.|Try to run faster.|Run as fast as you can.)";
        // Lower times are better, and the scores sit at or just below bracket edges. For example,
        // 12.99 gives "Epic run!" while 13 gives the capitalised words. 16.5 adds running advice
        // with the Neutral pose, and 19 switches to the Instruct pose and the unhappy sound.
        foreach ((float score, string words, string pose, string sound) in new[] {
                (12.99f, "Epic run! / ", "Happy", "cheer"),
                (13f, "(UNBELIEVABLE|MONUMENTAL) RUN!!!! / ", "Happy", "cheer"),
                (13.25f, "(MAGICAL|STUNNING) RUN!!! / ", "Happy", "cheer"),
                (13.75f, "(TERRIFIC|SUPERIOR|AWESOME) RUN!!! / ", "Happy", "cheer"),
                (14.5f, "(Great|Very Good|Beautiful) Run!! / ", "Happy", "cheer"),
                (15.5f, "Good run! / ", "Happy", "cheer"),
                (16.5f, "Decent run. / " + faster, "Neutral", "hum"),
                (18f, " / " + faster, "Neutral", "hum"),
                (19f, " / " + faster, "Instruct", "sigh") }) {
            // Only log text written after this mark is searched, so a sound from an earlier round
            // cannot satisfy the check.
            int mark = Log.Length;
            // The words are a regular expression, so each parenthesised group with | accepts any
            // one of the phrasings chosen at random.
            Assert.Matches(@"CoachMessage \(640,540\): Coach: " + words + "\n", CoachAfter(score, 0));
            Assert.True(GameObject.Find(pose) != null, score + " s: the coach's pose " + pose);
            Assert.Contains("Sound: " + sound, Log.Substring(mark));
        }
    }

    [Fact]
    public void CrashesAreBlamedOnLateOrEarlyJumps()
    {
        Start();
        foreach ((float[] phases, string advice) in new[] {
                (new[] { 0.3f }, ""),
                (new[] { 0.2f, 0.554f, 0.9f }, "Crashed 2 hurdles because of late jumps."),
                (new[] { 0.76f, 0.9f, 0.3f }, "Crashed 2 hurdles because of early jumps."),
                (new[] { 0f, 0.3f }, "Crashed 1 hurdle because of late jump."),
                (new[] { 0.3f, 0.9f }, "Work on consistent timing of jumps."),
                (new[] { 0.555f, 0.75f }, "Run faster and jump higher to avoid hurdles.") }) {
            // A time of 15.25 keeps the opening words in one bracket, so each row pins only the
            // crash advice. A single crash at phase 0.3 yields an empty advice part.
            Assert.Matches(@"Coach: (Great|Very Good|Beautiful) Run!! / " + advice + "\n", CoachAfter(15.25f, 0, phases));
        }
    }

    [Fact]
    public void ReactionTimeAndFalseStartAreTold()
    {
        Start();
        // A reaction of 0.254 s prints as 0.25 with "!", while 0.3 s ends with ".". At 18.5 s only
        // the reaction is told. A negative reaction is a false start, and 0 s with 0.4 s reaction
        // yields no coach line at all.
        Assert.Contains("Coach: Good run! 0.25 s reaction! / \n", CoachAfter(16f, 0.254f));
        Assert.Contains("Coach: Good run! 0.30 s reaction. / \n", CoachAfter(16f, 0.3f));
        Assert.Contains("Coach: 0.31 s reaction. / ", CoachAfter(18.5f, 0.31f));
        Assert.Contains("Coach: A bit too fast on start! / \n", CoachAfter(0, -0.2f));
        Assert.DoesNotContain("Coach:", CoachAfter(0, 0.4f));
    }

    [Fact]
    public void ReturningPlayerIsWelcomedWithoutInstructions()
    {
        Start();
        Race();
        Run("wait 2");
        // The second Start runs in the same data folder, so what the first race saved makes this a
        // returning player.
        Start();
        Run("wait 1");
        Assert.Contains("Coach: Welcome. / Let's do some hurdles!", Screen);
    }
}

public class CountryTests : GameTest
{
    // Signs in with no saved game; the country the profile gives, or null when the list is asked
    // for.
    string CountryFrom(string hometown, string location)
    {
        // The prefs file is deleted because one test calls this several times, and a country saved
        // by the previous call would otherwise be reused.
        File.Delete(Path.Combine(dataPath, "playerprefs.txt"));
        FB.Logout();
        Start();
        // Hometown and location are left out of the JSON when null.
        SignIn("{\"id\":\"42\",\"name\":\"Ann Example\"" + (hometown == null ? "" : ",\"hometown\":{\"name\":\"" + hometown + "\"}")
            + (location == null ? "" : ",\"location\":{\"name\":\"" + location + "\"}")
            + ",\"friends\":{\"data\":[{\"id\":\"7\",\"name\":\"Bo\",\"installed\":true}]}}");
        // The selection window must be open exactly when no code was found.
        Assert.Equal(Game.PlayerCountryCode == null, Screen.Contains("window CountrySelectionWindow(Clone)"));
        return Game.PlayerCountryCode;
    }

    [Fact]
    public void HometownComesBeforeLocation()
    {
        // The hometown wins when it names a known country. An unknown one such as Atlantis falls
        // back to the location, and with neither known the code is null.
        Assert.Equal("FI", CountryFrom("Helsinki, Finland", "Paris, France"));
        // The chosen code is saved to the prefs under PCC.
        Assert.Contains("PCC\tFI\n", Prefs);
        Assert.Equal("FR", CountryFrom("Atlantis", "Paris, France"));
        Assert.Equal("FR", CountryFrom(null, "Paris, France"));
        Assert.Null(CountryFrom("Atlantis", null));
    }

    [Fact]
    public void CountryIsFoundByItsWholeName()
    {
        // "Niger" lies inside "Nigeria", so matching on part of the text could give NE for Lagos.
        // These two rows pin matching on the whole name.
        Assert.Equal("NG", CountryFrom("Lagos, Nigeria", null));
        Assert.Equal("NE", CountryFrom("Niamey, Niger", null));
    }
}
