/*
 * Delegate signatures for packet, debug packet and string-based game logic event handlers.
 */
namespace Networking
{
	public delegate void PacketEventHandler(Packet eventArgs);
	public delegate void DebugPacketEventHandler(Packet eventArgs);
	public delegate void GameLogicEventHandler(string eventArgs);
}
