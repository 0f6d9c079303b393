// Stand-in for the Selsaren score server's client: the fetch and update requests, each a done WWW with the server's answer.
using System.Collections.Generic;
using UnityEngine;

public class SelsarenScoresFetchRequest
{
    private readonly WWW www;
    private readonly List<SelsarenScoreInfo> scores;
    private readonly bool globalTopAsked;
    private readonly HashSet<string> topTypes;

    internal SelsarenScoresFetchRequest(WWW www, List<SelsarenScoreInfo> scores, bool globalTopAsked, HashSet<string> topTypes)
    {
        this.www = www;
        this.scores = scores;
        this.globalTopAsked = globalTopAsked;
        this.topTypes = topTypes;
    }

    public WWW GetWWWRequest()
    {
        return www;
    }

    // The size of the global top lists, when one was asked for and the server answered.
    public int? GetTopScoresCount()
    {
        if (scores == null || !globalTopAsked) {
            return null;
        }
        return SelsarenScoresServer.TopScoresCount;
    }

    // {"score_count": the size of the top list} for a score type asked for as a global top list.
    public Dictionary<string, object> GetTopDetails(string scoreType)
    {
        if (topTypes == null || !topTypes.Contains(scoreType)) {
            return null;
        }
        return new Dictionary<string, object> { { "score_count", (long)SelsarenScoresServer.TopScoresCount } };
    }

    // Null when the request failed.
    public List<SelsarenScoreInfo> GetScores()
    {
        return scores;
    }

    // This server answers every request.
    public bool IsRequestIgnored()
    {
        return false;
    }
}

public class SelsarenScoresUpdateRequest
{
    private readonly WWW www;

    internal SelsarenScoresUpdateRequest(WWW www)
    {
        this.www = www;
    }

    public WWW GetWWWRequest()
    {
        return www;
    }
}
