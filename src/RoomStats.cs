/// <summary>
/// Occupancy of the rooms of one type and bet level, as the lobby shows it. A struct: the room
/// manager fills array elements in place.
/// </summary>
public struct RoomStats
{
	public short mNoOfActiveRooms;
	public short mCurPlr;
	public short mBetLvl;
	public short mMaxPlr;
	public short mRoomType;
}
