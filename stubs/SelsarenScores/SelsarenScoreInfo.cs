// Stand-in for the Selsaren score server's client: SelsarenScoreInfo, one player's score of one score type.
using System;

public class SelsarenScoreInfo
{
    public string playerId;
    public string publicPlayerId;
    public float score;
    public float topScore;
    public string scoreType;
    public string appData;
    public DateTime performedAt;
}
