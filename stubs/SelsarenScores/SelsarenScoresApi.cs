// Stand-in for the Selsaren score server's client: SelsarenScoresApi fetches and updates scores on the stand-in server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class SelsarenScoresApi
{
    private static SelsarenScoresApi instance;

    public string appVersion;
    public string osInfo;

    public static SelsarenScoresApi Instance {
        get {
            if (instance == null) {
                instance = new SelsarenScoresApi();
            }
            return instance;
        }
    }

    // Answers each filter's players' scores of its types, or for a global-top filter each type's best scores.
    public SelsarenScoresFetchRequest GetScores(List<SelsarenScoresRequestFilter> filters)
    {
        bool globalTopAsked = filters.Exists(f => f.searchGlobalTopScoresOnly);
        string error, reason;
        Dictionary<string, Dictionary<string, SelsarenScoresServer.Entry>> store = SelsarenScoresServer.Read(out error, out reason);
        if (store == null) {
            Debug.Log("Scores server: fetch failed: " + error + ": " + reason);
            return new SelsarenScoresFetchRequest(new WWW(string.Empty, error), null, globalTopAsked, null);
        }

        List<SelsarenScoreInfo> scores = new List<SelsarenScoreInfo>();
        HashSet<string> topTypes = new HashSet<string>();
        foreach (SelsarenScoresRequestFilter filter in filters) {
            foreach (string scoreType in filter.scoreTypes) {
                Dictionary<string, SelsarenScoresServer.Entry> players;
                if (!store.TryGetValue(scoreType, out players) || players == null) {
                    players = new Dictionary<string, SelsarenScoresServer.Entry>();
                }
                List<KeyValuePair<string, SelsarenScoresServer.Entry>> found;
                if (filter.searchGlobalTopScoresOnly) {
                    found = players.OrderBy(p => p.Value.score).ThenBy(p => p.Value.performedAt)
                        .Take(SelsarenScoresServer.TopScoresCount).ToList();
                    topTypes.Add(scoreType);
                } else {
                    found = players.Where(p => filter.playerIds.Contains(p.Key)).ToList();
                }
                foreach (KeyValuePair<string, SelsarenScoresServer.Entry> pair in found) {
                    if (scores.Exists(s => s.scoreType == scoreType && s.playerId == pair.Key)) {
                        continue;
                    }
                    SelsarenScoreInfo info = new SelsarenScoreInfo();
                    info.playerId = pair.Key;
                    info.scoreType = scoreType;
                    info.score = pair.Value.score;
                    if (filter.searchGlobalTopScoresOnly) {
                        info.topScore = pair.Value.score;
                    }
                    info.appData = pair.Value.appData;
                    info.performedAt = pair.Value.performedAt;
                    scores.Add(info);
                }
            }
        }
        Debug.Log("Scores server: fetch of " + filters.Count + " filters from app " + appVersion + " (" + osInfo + ") answered " + scores.Count + " scores");
        string text = JsonSerializer.Serialize(scores, SelsarenScoresServer.JsonOptions);
        return new SelsarenScoresFetchRequest(new WWW(text, null), scores, globalTopAsked, topTypes);
    }

    // Keeps each player's best (lowest) score per type: topScore where it is set, else score.
    public SelsarenScoresUpdateRequest UpdateScores(List<SelsarenScoreInfo> scores, Dictionary<string, object> verifyData)
    {
        string error, reason;
        Dictionary<string, Dictionary<string, SelsarenScoresServer.Entry>> store = SelsarenScoresServer.Read(out error, out reason);
        int stored = 0;
        if (store != null) {
            foreach (SelsarenScoreInfo info in scores) {
                float value = info.topScore != 0.0f ? info.topScore : info.score;
                if (value <= 0.0f || String.IsNullOrEmpty(info.playerId) || String.IsNullOrEmpty(info.scoreType)) {
                    continue;
                }
                Dictionary<string, SelsarenScoresServer.Entry> players;
                if (!store.TryGetValue(info.scoreType, out players) || players == null) {
                    players = new Dictionary<string, SelsarenScoresServer.Entry>();
                    store[info.scoreType] = players;
                }
                SelsarenScoresServer.Entry old;
                if (!players.TryGetValue(info.playerId, out old) || value <= old.score) {
                    SelsarenScoresServer.Entry entry = new SelsarenScoresServer.Entry();
                    entry.score = value;
                    entry.appData = info.appData;
                    entry.performedAt = info.performedAt;
                    players[info.playerId] = entry;
                    stored++;
                }
            }
            error = SelsarenScoresServer.Write(store, out reason);
        }
        if (error != null) {
            Debug.Log("Scores server: update failed: " + error + ": " + reason);
            return new SelsarenScoresUpdateRequest(new WWW(string.Empty, error));
        }
        Debug.Log("Scores server: update from app " + appVersion + " (" + osInfo + ") kept " + stored + " of " + scores.Count + " scores"
            + (verifyData != null ? " (" + verifyData.Count + " verify values)" : string.Empty));
        return new SelsarenScoresUpdateRequest(new WWW("{\"stored\":" + stored + "}", null));
    }
}
