/// <summary>
/// Special room ids: ID_NONE marks a room that is being removed; ID_PRIVATE is the config room id
/// of private tables (the client asks for private tables with room id 2).
/// </summary>
public static class MpRoomIDs
{
	public const int ID_NONE = -1;
	public const int ID_PRIVATE = 2;
}
