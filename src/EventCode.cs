// Names the NetworkMessageIDs numbers of server messages handled through MpEventManager.
public enum EventCode
{
	SendRoomStats = NetworkMessageIDs.ServerSendsRoomStats,
	RoomConfigReceived = NetworkMessageIDs.ServerSendRoomConfig
}
