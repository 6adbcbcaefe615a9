/// <summary>
/// How a game engine sends its events (MPEventID codes with their data) to its room.
/// </summary>
public delegate void GEMessageSender(short pMsgType, object pObjData);
