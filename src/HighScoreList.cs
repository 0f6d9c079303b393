using System;
using System.Collections.Generic;

/// <summary>
/// A named top list of race times, kept in rank order: index 0 is the best.
/// </summary>
public class HighScoreList
{
    public enum HighScoreListType
    {
        RankingList // one entry a player: that player's best
    }

    public enum SortOrder
    {
        Ascending // the lower score ranks higher (times)
    }

    public string listName;

    private List<HighScoreListEntry> entries = new List<HighScoreListEntry>();
    private int maxEntries = 0;

    public HighScoreListType ListType { get; set; }

    public SortOrder Ordering { get; set; }

    /// <summary>
    /// Entries the list keeps, 0 for no limit. Lowering it cuts the entries past it.
    /// </summary>
    public int MaxEntries
    {
        get { return maxEntries; }
        set {
            maxEntries = value;
            CutToMaxEntries();
        }
    }

    public int Count
    {
        get { return entries.Count; }
    }

    /// <summary>
    /// Enters a result performed now. A player's worse (or equal) result does not enter, and a
    /// better one replaces the player's old entry. Returns the index the entry took, or
    /// null when it did not enter (also when it falls past MaxEntries).
    /// </summary>
    public int? Add(string playerId, string playerName, float score)
    {
        int? oldIndex = GetBestRank(playerId);
        if (oldIndex != null) {
            if (!IsBetter(score, entries[(int)oldIndex].score)) {
                return null;
            }
            entries.RemoveAt((int)oldIndex);
        }

        int index = GetInsertIndex(score);
        if (maxEntries > 0 && index >= maxEntries) {
            return null;
        }

        entries.Insert(index, new HighScoreListEntry(playerId, playerName, score, DateTime.Now));
        CutToMaxEntries();
        return index;
    }

    /// <summary>
    /// Index of the player's best entry, or null when the player is not listed.
    /// </summary>
    public int? GetBestRank(string playerId)
    {
        for (int i = 0; i < entries.Count; ++i) {
            if (entries[i].playerId == playerId) {
                return i;
            }
        }
        return null;
    }

    public float? GetBestScore(string playerId)
    {
        int? index = GetBestRank(playerId);
        if (index == null) {
            return null;
        }
        return entries[(int)index].score;
    }

    /// <summary>
    /// A copy of the player's best entry, or null when the player is not listed.
    /// </summary>
    public HighScoreListEntry GetBestEntry(string playerId)
    {
        int? index = GetBestRank(playerId);
        if (index == null) {
            return null;
        }
        return new HighScoreListEntry(entries[(int)index]);
    }

    /// <summary>
    /// A copy of the entry at index i, or null when i is out of range.
    /// </summary>
    public HighScoreListEntry GetEntry(int i)
    {
        if (i < 0 || i >= entries.Count) {
            return null;
        }
        return new HighScoreListEntry(entries[i]);
    }

    /// <summary>
    /// The index the score would reach, or null when it would fall past MaxEntries. A score equal
    /// to listed ones reaches the first of them, so a score already in the list counts as entering.
    /// </summary>
    public int? GetWouldBeIndex(float score)
    {
        int index = 0;
        while (index < entries.Count && IsBetter(entries[index].score, score)) {
            ++index;
        }
        if (maxEntries > 0 && index >= maxEntries) {
            return null;
        }
        return index;
    }

    /// <summary>
    /// Gives the entries of oldId the new id and name. Only the best entry of the player remains if
    /// the new id was listed already.
    /// </summary>
    public void ChangePlayerIdentity(string oldId, string newId, string newName)
    {
        foreach (HighScoreListEntry entry in entries) {
            if (entry.playerId == oldId) {
                entry.playerId = newId;
                entry.playerName = newName;
            }
        }

        int? best = GetBestRank(newId);
        if (best != null) {
            for (int i = entries.Count - 1; i > (int)best; --i) {
                if (entries[i].playerId == newId) {
                    entries.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Removes every entry that is not the given player's.
    /// </summary>
    public void DropOutEveryoneBut(string playerId)
    {
        entries.RemoveAll(entry => entry.playerId != playerId);
    }

    public void Clear()
    {
        entries.Clear();
    }

    private bool IsBetter(float score, float than)
    {
        return score < than;
    }

    // After the entries the score does not beat, so an earlier equal result keeps the higher rank.
    private int GetInsertIndex(float score)
    {
        int index = 0;
        while (index < entries.Count && !IsBetter(score, entries[index].score)) {
            ++index;
        }
        return index;
    }

    private void CutToMaxEntries()
    {
        if (maxEntries > 0 && entries.Count > maxEntries) {
            entries.RemoveRange(maxEntries, entries.Count - maxEntries);
        }
    }
}
