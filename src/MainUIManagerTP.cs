using UnityEngine;

/// <summary>
/// A family lobby's rooms: sets up the room buttons of each room handler (03main_screen: the Texas
/// room types 0-6; 05TeenPattiLobby: Royal, Open, Variations; ButtonPrefix 0, 1, ...) with the
/// stakes of the scene's MainUIManager, and takes a chosen room, public or private, to the buy-in
/// dialog.
/// </summary>
public class MainUIManagerTP : MonoBehaviour
{
	public MainUIManager MainUIManager;
	public MainUIRoomsHandler[] RoomsHandlers;
	/// <summary>
	/// The room type of each handler.
	/// </summary>
	public short[] RoomTypes;

	private RoomDataForMatch mRoomData;
	private int mRoomPrefix;

	void Start()
	{
		for (int i = 0; i < RoomsHandlers.Length; i++)
		{
			MainUIManager.SetupRoomButtons(RoomsHandlers[i], RoomTypes[i]);
		}
	}

	/// <summary>
	/// A room button of the handler with ButtonPrefix pButtonPrefix was pressed.
	/// </summary>
	public void OnPlayerSelectedRoom(RoomDataForMatch pRoomData, int pButtonPrefix)
	{
		SetRoomDataForMatch(pButtonPrefix, pRoomData);
		MainUIManager.RequestTableOptions(pRoomData);
	}

	/// <summary>
	/// The room the player is about to join; MainUIPrivateTables gives its found private table
	/// (prefix 96) after opening the buy-in dialog itself.
	/// </summary>
	public void SetRoomDataForMatch(int pButtonPrefix, RoomDataForMatch pRoomData)
	{
		mRoomPrefix = pButtonPrefix;
		mRoomData = pRoomData;
		GenLog.Log("{0}: room type {1}, bet level {2}, size {3}, room id {4} (prefix {5})", GetType().Name, mRoomData.mRoomType, mRoomData.mBetLevel, mRoomData.mRoomSize, mRoomData.mRoomID, mRoomPrefix);
	}
}
