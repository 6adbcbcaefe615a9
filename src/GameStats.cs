/// <summary>
/// Players and rooms of one room type, recounted by ServerRoomManager.Cleanup.
/// </summary>
public class GameStats
{
	public int mNumPlayers;
	public int mRooms;
}
