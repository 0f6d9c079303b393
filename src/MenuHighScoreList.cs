using System;
using System.Text;
using UnityEngine;

/// <summary>
/// The rows of a top list in the leaderboards window: rank, name and time, one row a line.
/// </summary>
public class MenuHighScoreList : MonoBehaviour
{
    public tk2dTextMesh text;

    public void SetEntries(HighScoreList list)
    {
        StringBuilder rows = new StringBuilder();
        for (int i = 0; i < list.Count; ++i)
        {
            HighScoreListEntry entry = list.GetEntry(i);
            if (i > 0)
            {
                rows.Append("\n");
            }
            rows.Append((i + 1) + ". " + entry.playerName + " " + String.Format("{0:0.00}", entry.score) + " s");
        }
        text.text = rows.ToString();
    }
}
