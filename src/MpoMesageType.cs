// Names the NetworkMessageIDs numbers of the player-profile messages.
public enum MpoMesageType
{
	message_htow_short_player_info = NetworkMessageIDs.ServerSendsPlayerPlayStats1,
	message_wtoh_adding_friend = NetworkMessageIDs.ClientRequestsAddFriend
}
