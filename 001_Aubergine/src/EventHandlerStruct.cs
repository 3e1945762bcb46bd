/*
 * Pairs an event key with a handler that receives game logic actions.
 */
using UnityEngine;

public delegate void GameLogicActionEventHandler (GameLogicAction action);

public struct EventKeyHandler {
	public EventKey eventKey;
	public GameLogicActionEventHandler handler;
}
