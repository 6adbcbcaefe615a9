using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One table on the server: its seats, observers and the settings the room manager and the game
/// engine read.
/// </summary>
public class Room
{
	public int mID;
	public short mRoomType;
	public short mBetLevel;
	public short mPlaySpeed;
	public short mRoomSize;
	public int mPlayersInRoom;

	public Player[] mPlayers;
	public List<PlrMsgData> mObservers;

	public short mBetLimitType;
	public short mEvalType;

	/// <summary>
	/// The boxed RoomConfig.RoomConfigData the room was made from.
	/// </summary>
	public object mConfig;

	/// <summary>
	/// Rake as a fraction of the pot (0.04 = 4%); -1 keeps the engine's default.
	/// </summary>
	public double mRoomRake = -1;
	public long mRakeMax = -1;
	public ulong mPotMax;
	public long mBootAmt;
	public short mBlindRounds;

	/// <summary>
	/// Server only: the object that carries this room's NetGameRoom.
	/// </summary>
	public GameObject mManagerObj;
}
