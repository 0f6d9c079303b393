/*
 * Holds one high-score row: player id and name, score, and when it was achieved.
 */
using System;
using UnityEngine;

public class HighScoreListEntry
{
	public string playerId;
	public string playerName;
	public float score;
	public DateTime performedAt;

	public HighScoreListEntry(string playerId, string playerName, float score, DateTime performedAt)
	{
		this.playerId = playerId;
		this.playerName = playerName;
		this.score = score;
		this.performedAt = performedAt;
	}

	/// <summary>
	/// Copies every field; the strings are immutable and DateTime is a value type, so the copy
	/// shares no mutable state.
	/// </summary>
	public HighScoreListEntry(HighScoreListEntry other) {
		this.playerId = other.playerId;
		this.playerName = other.playerName;
		this.score = other.score;
		this.performedAt = other.performedAt;
	}
}
