/// <summary>
/// What a bot's reply (an UpdateServerHost event) asks the server to do; each is the id of the
/// client message that asks the same.
/// </summary>
public static class ClientMsgTypes
{
	public const short JoinGameRoomRequest = NetworkMessageIDs.ClientSendsVariationPick;
	public const short PlayerMove = NetworkMessageIDs.ClientSendsMoveTexas;
	public const short PlayerDrawCards = NetworkMessageIDs.ClientSendsCardPickToDrop;
}
