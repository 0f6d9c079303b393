// Stand-in for the Selsaren score server's client: the fetch and update requests, each a done WWW with the server's answer.
using System.Collections.Generic;
using UnityEngine;

public class SelsarenScoresFetchRequest
{
    private readonly WWW www;
    private readonly List<SelsarenScoreInfo> scores;
    private readonly bool globalTopAsked;
    private readonly Dictionary<string, long> topCounts;

    internal SelsarenScoresFetchRequest(WWW www, List<SelsarenScoreInfo> scores, bool globalTopAsked, Dictionary<string, long> topCounts)
    {
        this.www = www;
        this.scores = scores;
        this.globalTopAsked = globalTopAsked;
        this.topCounts = topCounts;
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

    // {"score_count": number of scores answered} for a score type asked for as a global top list.
    public Dictionary<string, object> GetTopDetails(string scoreType)
    {
        long count;
        if (topCounts == null || !topCounts.TryGetValue(scoreType, out count)) {
            return null;
        }
        return new Dictionary<string, object> { { "score_count", count } };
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
