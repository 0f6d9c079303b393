/*
 * Drives the game through scripted input and checks the high-score window, Facebook sign-in,
 * invites and logout against a scores server. Each test sets the server's contents through Server
 * and can read them back as JSON. Tests build state in a fixed order: set the server and the
 * profile variable, start, race, then open the scores window and assert on Screen, Log and Prefs.
 * Server is set to "not json" to make its answer unusable. Log.Length is recorded where only later
 * log lines matter.
 */
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The leaderboards, sign-in, invites, log out and the score server.
/// </summary>
public class LeaderboardTests : GameTest
{
    [Fact]
    public void ScoresWindowShowsTheThreeListsInTurnAndLoadsUntilFetched()
    {
        // With an unusable answer the world lists never fill, so they show Loading... The friends
        // list asks for a Facebook login instead, as nobody has signed in.
        Server = "not json";
        Start();
        Race();
        Run("send ResultWindow(Clone) Scores", "wait 1");
        Assert.Contains("Daily World Top", Screen);
        Assert.Contains("Loading...", Screen);
        // Each toggle moves to the next list in turn: Daily World Top, then Friends Top, then Wall
        // of Fame.
        Run("send ScoresWindow(Clone) ToggleHighscoreList", "wait 1");
        Assert.Contains("Friends Top", Screen);
        Assert.Contains("Log in with Facebook", Screen);
        Assert.NotNull(GameObject.Find("LoginFacebookButton"));
        Run("send ScoresWindow(Clone) ToggleHighscoreList", "wait 1");
        Assert.Contains("Wall of Fame", Screen);
        Assert.Contains("Loading...", Screen);
        Run("key Return", "wait 0.1");
        Assert.DoesNotContain("ScoresWindow", Screen);
        Assert.Contains("phase Waiting", Screen);

        // Once the server file is gone, the window stops showing Loading... and lists the unsigned
        // player under the name Me with the time just raced.
        File.Delete(DataFile("scores-server.json"));
        Race();
        string time = Text("ResultText");
        Run("send ResultWindow(Clone) Scores", "wait 1");
        Assert.Contains("Daily World Top", Screen);
        Assert.Contains("1. Me " + time, Screen);
        Assert.DoesNotContain("Loading...", Screen);
        Assert.NotNull(GameObject.Find("LoginFacebookButton"));
    }

    [Fact]
    public void LoginButtonSignsInRenamesMyRowsAddsFriendsAndSyncsMyBest()
    {
        // Friend 1001 holds 30 and 1002 holds 12.5, while the daily list holds only 2001 at 12.
        // Lower times rank first, so the expected rows put Pat second, behind the 12.00 or the
        // 12.50.
        Server = "{'friendtop':{'1002':{'score':12.5,'appData':'Kim F, SE'},'1001':{'score':30,'appData':'Pat T, FI'}},'"
            + Day + "':{'2001':{'score':12,'appData':'Ann A, US'}}}";
        // The profile file makes the sign-in come back as player 1001, whose rows then read Pat T,
        // FI instead of Me.
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", DataFile("me.json", Pat));
        Start();
        Race();
        string time = Text("ResultText");
        Run("send ResultWindow(Clone) Scores", "wait 1", "send ScoresWindow(Clone) Login", "wait 1");
        Assert.Contains("1. Ann A, US 12.00 s / 2. Pat T, FI " + time, Screen);
        Run("send ScoresWindow(Clone) ToggleHighscoreList", "wait 1");
        Assert.Contains("1. Kim F, SE 12.50 s / 2. Pat T, FI " + time, Screen);
        Assert.NotNull(GameObject.Find("InviteFriendsButton"));
        // Sign-in stores the player's id and country in the saved prefs, one tab-separated type,
        // key and value per line.
        Assert.Contains("s\tPID\t1001\n", Prefs);
        Assert.Contains("s\tPCC\tFI\n", Prefs);
        // my best beats the one the server held, so it is synced
        using (JsonDocument server = JsonDocument.Parse(Server)) {
            float synced = server.RootElement.GetProperty("friendtop").GetProperty("1001").GetProperty("score").GetSingle();
            Assert.Equal(time, String.Format("{0:0.00} s", synced));
        }
    }

    [Fact]
    public void AFailedSyncOrFetchAfterSignInEndsTheLogin()
    {
        Server = "{'friendtop':{'1001':{'score':30,'appData':'Pat T, FI'}}}";
        Start();
        Race();
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", DataFile("me.json", Pat));
        Game.Loginfb();
        // the fetch was answered; the server breaks before my better best is synced
        Server = "not json";
        Run("wait 0.5");
        Assert.Contains("SyncScores:Failure", Log);
        // Either failure clears the logging-in flag and sets the failed flag, so the game does not
        // stay waiting on the login.
        Assert.False(Game.IsPlayerLoggingIn());
        Assert.True(Game.IsPlayerLoginFailed());
        // A second sign-in with the server still broken fails at the fetch instead, and must end
        // the login in the same way.
        SignIn(Pat);
        Assert.Contains("GetScores:Failure", Log);
        Assert.False(Game.IsPlayerLoggingIn());
        Assert.True(Game.IsPlayerLoginFailed());
    }

    [Fact]
    public void SignInTakesABetterBestFromTheServer()
    {
        // The server holds 12 for player 1001. The skill shown after closing is 2 * 10 * (20 - 12)
        // = 160, so the slower raced time was replaced by the server's 12.
        Server = "{'friendtop':{'1001':{'score':12,'appData':'Pat T, FI'}},'" + Day + "':{'1001':{'score':12,'appData':'Pat T, FI'}}}";
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", DataFile("me.json", Pat));
        Start();
        Race();
        Run("send ResultWindow(Clone) Scores", "wait 1", "send ScoresWindow(Clone) Login", "wait 1", "key Escape", "wait 0.1");
        Assert.Contains("Super Skill: 160", Screen);
    }

    [Fact]
    public void InviteGoesToAllFriendsThenDeletesTheRequestsOfThoseWhoPlay()
    {
        StartSignedIn();
        Race();
        // Two friends are asked, yet the event reports 1 sent invite and only 1003 remains
        // pending, while 1002's request is deleted.
        Run("send ResultWindow(Clone) Scores", "wait 1", "send ScoresWindow(Clone) InviteFriends");
        Assert.Contains("\"Try Hurdles Masters!\" to 2 friends", Log);
        Assert.Contains("_1002?method=delete", Log);
        Assert.DoesNotContain("_1003?method=delete", Log);
        Assert.Contains("InviteFriends:SentInvites 1", Log);
        Assert.Contains("1003", GameManager.Instance.pendingInvites.Keys);
    }

    [Fact]
    public void LogoutMakesThePlayerMeAgainClearsTheListsAndFetchesTheWorldLists()
    {
        Server = "{'friendtop':{'1002':{'score':12.5,'appData':'Kim F, SE'}}}";
        StartSignedIn();
        // The logout button lives in Settings and exists only while signed in.
        Run("wait 0.5", "key Escape", "wait 0.5", "send GameMenuWindow(Clone) Settings", "wait 0.5");
        Assert.NotNull(GameObject.Find("LogoutButton"));
        Assert.Equal(1, GameManager.Instance.FriendTop.Count);
        // Only log lines written after the logout are searched for the world-list fetch.
        int before = Log.Length;
        Run("send SettingsWindow(Clone) Logout", "wait 0.1");
        Assert.Null(GameObject.Find("LogoutButton"));
        // Logout restores the unsigned identity Me in the prefs, drops the country entry entirely
        // and empties the friends list.
        Assert.Contains("s\tPID\tMe\n", Prefs);
        Assert.Contains("s\tPNAME\tMe\n", Prefs);
        Assert.DoesNotContain("PCC", Prefs);
        Assert.Equal(0, GameManager.Instance.FriendTop.Count);
        Assert.Contains("Scores server: fetch of 2 filters", Log.Substring(before));
    }

    [Fact]
    public void WorldListsComeFromTheServerAtStartAndANewBestIsSynced()
    {
        // The daily list holds 12 and the all-time list 11 for 2001. A signed-in start fetches
        // both, which the log reports as 2 scores.
        Server = "{'" + Day + "':{'2001':{'score':12,'appData':'Ann A, US'}},'alltime':{'2001':{'score':11,'appData':'Ann A, US'}}}";
        StartSignedIn();
        Assert.Contains("answered 2 scores", Log);
        Race();
        string time = Text("ResultText");
        // Racing stores the new time for player 1001 under the day's key on the server.
        using (JsonDocument server = JsonDocument.Parse(Server)) {
            float synced = server.RootElement.GetProperty(Day).GetProperty("1001").GetProperty("score").GetSingle();
            Assert.Equal(time, String.Format("{0:0.00} s", synced));
        }
        Run("send ResultWindow(Clone) Scores", "wait 1");
        Assert.Contains("1. Ann A, US 12.00 s / 2. Pat T, FI " + time, Screen);
        // Toggling twice passes Friends Top to reach Wall of Fame, which shows the all-time 11.00
        // first.
        Run("send ScoresWindow(Clone) ToggleHighscoreList", "wait 1", "send ScoresWindow(Clone) ToggleHighscoreList", "wait 1");
        Assert.Contains("1. Ann A, US 11.00 s / 2. Pat T, FI " + time, Screen);
    }
}
