/// <summary>
/// A player's state sent with the match result (ServerMatchData.mPlayerStateInRoom).
/// </summary>
public static class PlayerGameplayStatus
{
	/// <summary>
	/// Matched into a room, not yet playing a hand.
	/// </summary>
	public const short InGameLobby = 0;
}
