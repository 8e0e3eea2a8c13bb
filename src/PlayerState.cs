/*
 * Enumerates three player states, covering throwing the dice and completing a move.
 */
using UnityEngine;

public enum PlayerState
{
	eReadyToThrow,
	eDiceThrown,
	eMoveCompleted
}
