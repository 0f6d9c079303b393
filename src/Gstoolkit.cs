/*
 * Declares the callback, error kinds and result and state types used for saving and loading game
 * state per player and slot.
 */
using System.Collections;
using UnityEngine;

public class Gstoolkit : MonoBehaviour {
	public delegate void Callback(OperationResult operationResult);

	/// <summary>
	/// The error kinds a save or load result can carry.
	/// </summary>
	public enum Error { Conflict, NetworkError, ServerError, ExceedMaxSize, Other }

	public class OperationResult
	{
		private Error error;
		private GameState remoteGameState;
	}

	public class GameState
	{
	}

	public class GameStateDiff
	{
	}

	public IEnumerator SaveGameState(string playerId, int slotNumber, GameState state, Callback callback)
	{
		yield break;
	}

	public IEnumerator LoadGameState(string playerId, int slotNumber, Callback callback)
	{
		yield break;
	}

	public GameStateDiff GetRemoteDifferences(GameState oldState, GameState newState)
	{
		return null;
	}
}
