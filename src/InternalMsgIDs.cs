// Names the NetworkMessageIDs numbers the server uses inside itself, plus its channels and the unsequenced message number.
public class InternalMsgIDs
{
	public const short MsgAckID = NetworkMessageIDs.ServerSendsAck;
	public const short ServerSendPlayerDoStopWaiting = NetworkMessageIDs.ServerSendsStopWait;
	public const short SaveMsg = NetworkMessageIDs.LocalMsgSavePlayerData;
	public const short MsgNoticeServerProtocol = NetworkMessageIDs.LocalServerSendsMsgToBots;
	public const short MsgBroadCastID = -1;
	public const int MsgChannelReliable = 0;
	public const int MsgChannelUnreliable = 1;
}
