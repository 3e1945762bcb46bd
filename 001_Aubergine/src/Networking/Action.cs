using System;

namespace Networking {
    /// <summary>
    /// Different networking actions are defined here.
    /// </summary>
    [Serializable]
	public enum Action
	{
        // Connection Requests
		Connect,
        Disconnect,
		Acknowledge,

        /// <summary>
        /// Marks packets that carry game-logic data rather than connection control.
        /// </summary>
        GameLogicSpecific,
	}
}
