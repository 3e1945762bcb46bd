namespace Networking
{
	/// <summary>
	/// What the packet event handlers pass.
	/// </summary>
	public class Packet
	{
	}
}
