// Names the NetworkMessageIDs numbers of the replies that GameClient's delegates stand for.
public enum OperationCode
{
	SendPlayerData = NetworkMessageIDs.ServerSendPlayerDataFull
}
