// Stand-in for the Selsaren score server's client: SelsarenScoresRequestFilter, which players' scores of which types a fetch asks for.
using System.Collections.Generic;

public class SelsarenScoresRequestFilter
{
    // When set, the filter asks for each type's best scores of all players instead of its players' scores.
    public bool searchGlobalTopScoresOnly;

    internal List<string> playerIds = new List<string>();
    internal List<string> scoreTypes = new List<string>();

    public void SetPlayerIds(List<string> playerIds)
    {
        this.playerIds = new List<string>(playerIds);
    }

    public void AddScoreTypeConstraint(string scoreType)
    {
        scoreTypes.Add(scoreType);
    }
}
