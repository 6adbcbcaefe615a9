// Names the NetworkMessageIDs numbers of the replies that GameClient's delegates stand for.
public enum MpokerOpCode
{
	AuthenticateResponse = NetworkMessageIDs.ServerSendConnToken,
	RegisterPlayerResponse = NetworkMessageIDs.ServerSendConnToken,
	PlayerMessage = NetworkMessageIDs.ServerSendsMessageString
}
