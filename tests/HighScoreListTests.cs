/*
 * Ranking lists sorted ascending, where a lower time ranks higher, are built by List and printed
 * as "id:score" rows by Rows. The tests check that Add returns the new index or null, that a
 * player keeps one best entry, and how entries are cut at MaxEntries. They also cover the index a
 * score would take and the merging of two identities into one player.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The rules of the top lists the leaderboards show: a ranking list of times, lowest first.
/// </summary>
public class HighScoreListTests
{
    static HighScoreList List(int maxEntries, params (string id, float score)[] entries)
    {
        HighScoreList list = new HighScoreList();
        list.ListType = HighScoreList.HighScoreListType.RankingList;
        list.Ordering = HighScoreList.SortOrder.Ascending;
        // Tests pass 0 where every entry must be kept, for example three rows with MaxEntries 0.
        list.MaxEntries = maxEntries;
        foreach ((string id, float score) in entries) {
            list.Add(id, id, score);
        }
        return list;
    }

    static string Rows(HighScoreList list)
    {
        return string.Join(" ", Enumerable.Range(0, list.Count).Select(i => list.GetEntry(i).playerId + ":" + list.GetEntry(i).score));
    }

    [Fact]
    public void OnePlayerKeepsOneEntryHisBestInAscendingOrder()
    {
        HighScoreList list = List(0, ("a", 15), ("b", 14));
        // Player a's worse 16 and equal 15 both return null. Player c's 14 ties b and lands after
        // it at index 1. Player a's 13 replaces its 15 at index 0, leaving c last with rank 2.
        Assert.Null(list.Add("a", "a", 16));
        Assert.Null(list.Add("a", "a", 15));
        Assert.Equal(1, list.Add("c", "c", 14));
        Assert.Equal(0, list.Add("a", "a", 13));
        Assert.Equal("a:13 b:14 c:14", Rows(list));
        Assert.Equal(2, list.GetBestRank("c"));
    }

    [Fact]
    public void MaxEntriesRefusesTheTooSlowAndCutsTheLast()
    {
        HighScoreList list = List(3, ("a", 12), ("b", 13), ("c", 14));
        // On a full list a tie with the last entry returns null, while 12.5 enters at index 1 and
        // cuts c.
        Assert.Null(list.Add("d", "d", 14));
        Assert.Equal(1, list.Add("e", "e", 12.5f));
        Assert.Equal("a:12 e:12.5 b:13", Rows(list));
        Assert.Equal(0, list.Add("c", "c", 11));
        Assert.Equal("c:11 a:12 e:12.5", Rows(list));
        list.MaxEntries = 2;
        Assert.Equal("c:11 a:12", Rows(list));
    }

    [Fact]
    public void WouldBeIndexReachesTheFirstOfEqualScoresAndNoneBeyondTheCut()
    {
        HighScoreList list = List(3, ("a", 12), ("b", 13));
        // A score of 13 reaches index 1, ahead of b's equal 13. Once three rows fill the list, 20
        // gives null.
        Assert.Equal(1, list.GetWouldBeIndex(13));
        Assert.Equal(2, list.GetWouldBeIndex(20));
        list.Add("c", "c", 14);
        Assert.Null(list.GetWouldBeIndex(20));
        Assert.Equal(0, list.GetWouldBeIndex(11));
    }

    [Fact]
    public void IdentityChangeRenamesAndKeepsOnlyTheBestOfTheMergedPlayer()
    {
        HighScoreList list = List(0, ("1001", 13), ("x", 14), ("Me", 15));
        // Me's 15 is dropped because 1001 already has 13. In the second list Me's 12 is better, so
        // it takes id 1001 and the name Pat T.
        list.ChangePlayerIdentity("Me", "1001", "Pat T");
        Assert.Equal("1001:13 x:14", Rows(list));

        list = List(0, ("Me", 12), ("1001", 13), ("x", 14));
        list.ChangePlayerIdentity("Me", "1001", "Pat T");
        Assert.Equal("1001:12 x:14", Rows(list));
        Assert.Equal("Pat T", list.GetBestEntry("1001").playerName);
    }
}
