using System.Collections.Generic;

/// <summary>
/// One slot of ServerRoomManager's room table: the rooms of one type, level, speed, size and
/// headcount.
/// </summary>
public class RoomBase
{
	public LinkedList<Room> mRooms;
}
