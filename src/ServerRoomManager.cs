/*
 * Files every open table in a jagged array indexed by room type, bet level, playing speed,
 * room-size index and current headcount; each innermost slot holds a linked list of rooms at that
 * headcount. Start builds the tables. GetEmpty creates rooms, and AddRoom files them or moves them
 * between headcount slots. The FindRoomWithPeople overloads and the GetRoomStats methods read the
 * tables. Every HousekeepingInterval seconds Update runs Cleanup, which drops empty rooms, refiles
 * rooms whose mPlayersInRoom no longer matches their slot, and recounts players and rooms per
 * type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ServerRoomManager : MonoBehaviour
{
	/// <summary>
	/// Seconds between Cleanup passes. With zero or a negative value, Update runs Cleanup on every
	/// frame.
	/// </summary>
	public float HousekeepingInterval;

	private RoomBase[][][][][]	mRooms;		// Room type, bet level, speed, room size, no of players in a room
	/// <summary>
	/// Next room ID to hand out. GetEmpty post-increments it, so IDs start at 0 after Init and rise
	/// by one per room.
	/// </summary>
	private int					mRoomID;
	private int					mTotalPlayers;

	private float				mHousekeepingTimer;

	/// <summary>
	/// One entry per room type, rebuilt by each Cleanup pass from the rooms it walks.
	/// </summary>
	private GameStats[] mGameStats;

	void Start()
	{
		// Init runs before the countdown starts because Cleanup walks mRooms and mGameStats, which
		// Init allocates.
		Init();
		mHousekeepingTimer = HousekeepingInterval;
	}

	void Update()
	{
		mHousekeepingTimer -= Time.deltaTime;
		if (mHousekeepingTimer <= 0)
		{
			Cleanup ();
			mHousekeepingTimer = HousekeepingInterval;
		}
	}

	private void Init()
	{
		mRoomID = 0;
		mTotalPlayers = 0;

		mGameStats = new GameStats[MpRoomTypes.MPRT999_TotalGameTypes];

		int lBetLevelNo = GenLocalDataCache.GetBetLevelNumber();
		// Create server room arrays
		mRooms = new RoomBase[MpRoomTypes.MPRT999_TotalGameTypes][][][][];
		for (int lInd1 = 0; lInd1 < mRooms.Length; lInd1++)
		{
			mRooms[lInd1] = new RoomBase[lBetLevelNo][][][];
			mGameStats[lInd1] = new GameStats ();
			for (int lInd2 = 0; lInd2 < mRooms[lInd1].Length; lInd2++)
			{
				mRooms[lInd1][lInd2] = new RoomBase[MpPlayingSpeed.MPPS99_TotalPlayingSpeeds][][];
				for (int lInd3 = 0; lInd3 < mRooms[lInd1][lInd2].Length; lInd3++)
				{
					mRooms[lInd1][lInd2][lInd3] = new RoomBase[MpRoomSizes.MPRS99_TotalRoomSizes][];
					for (int lInd4 = 0; lInd4 < mRooms[lInd1][lInd2][lInd3].Length; lInd4++)
					{
						// Each size gets one slot per possible headcount, from 0 up to a full
						// table, hence the + 1; a size of 6 gives slots 0 to 6.
						int lRoomSize = MpRoomSizes.IndexToRoomSize(lInd4) + 1;
						mRooms[lInd1][lInd2][lInd3][lInd4] = new RoomBase[lRoomSize];
						for (int lInd5 = 0; lInd5 < mRooms[lInd1][lInd2][lInd3][lInd4].Length; lInd5++)
						{
							mRooms[lInd1][lInd2][lInd3][lInd4][lInd5] = new RoomBase();
							mRooms[lInd1][lInd2][lInd3][lInd4][lInd5].mRooms = new LinkedList<Room>();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Bounds-checks each of the four outer indices and returns the headcount slots for that
	/// combination. It returns null when any index is out of range, and every caller tests for
	/// that.
	/// </summary>
	private RoomBase[] GetRoomBases(long pRoomType, long pBetLevel, long pPlayingSpeed, int pRoomSzIndex)
	{
		if (pRoomType < 0 || pRoomType >= mRooms.Length)
			return null;
		RoomBase[][][][] lByType = mRooms[pRoomType];
		if (pBetLevel < 0 || pBetLevel >= lByType.Length)
			return null;
		RoomBase[][][] lByLevel = lByType[pBetLevel];
		if (pPlayingSpeed < 0 || pPlayingSpeed >= lByLevel.Length)
			return null;
		RoomBase[][] lBySpeed = lByLevel[pPlayingSpeed];
		if (pRoomSzIndex < 0 || pRoomSzIndex >= lBySpeed.Length)
			return null;
		return lBySpeed[pRoomSzIndex];
	}

	public RoomStats[] GetRoomStatsSkillpoker(int pBetLevelStart,int pBetLevelEnd,
	                                          short pRoomSize,short[] pRTypes)
	{
		GenLog.Assert(pBetLevelStart >= 0, "pBetLevelStart >= 0");
		GenLog.Assert(pBetLevelEnd >= pBetLevelStart, "pBetLevelEnd >= pBetLevelStart");
		int lRTIndex=0;
		int lRoomSzIndex;
		int[] lRTArr=new int[pRTypes.Length];
		for (int lInd=0;lInd<pRTypes.Length;lInd++)
		{
			lRTArr [lInd] = pRTypes [lInd];
		}
		lRoomSzIndex = MpRoomSizes.RoomSizeToIndex(pRoomSize);
		// There is one entry per room type and bet level, filled in that order through lRTIndex;
		// for 2 types and levels 1 to 3 that gives 6 entries.
		RoomStats[] lRoomStats = new RoomStats[lRTArr.Length * ((pBetLevelEnd - pBetLevelStart) + 1)];
		for (int lRT = 0; lRT < lRTArr.Length; lRT++)
		{
			for (int lBetLevel = pBetLevelStart; lBetLevel <= pBetLevelEnd; lBetLevel++)
			{
				bool lRoomFound = false;
				RoomBase[] lRoomBase = GetRoomBases(lRTArr[lRT], lBetLevel, MpPlayingSpeed.MPPS01_Normal, lRoomSzIndex);
				for (int lRoom = 0; lRoomBase != null && lRoom < lRoomBase.Length; lRoom++)
				{
					RoomBase lBase = lRoomBase[lRoom];
					// Totals are summed over all headcount slots, with slot index times room count
					// giving the players. For room size 6 with 3 rooms in slot 2 and 1 in slot 4,
					// that gives 4 active rooms, mCurPlr 2*3 + 4*1 = 10 and mMaxPlr 6*4 = 24.
					if (lBase.mRooms.Count > 0)
					{
						lRoomStats[lRTIndex].mNoOfActiveRooms += (short)lBase.mRooms.Count;
						lRoomStats[lRTIndex].mCurPlr += (short)(lRoom * lBase.mRooms.Count);
						lRoomStats[lRTIndex].mBetLvl = (short)lBetLevel;
						lRoomStats[lRTIndex].mMaxPlr += (short)(pRoomSize * lBase.mRooms.Count);
						lRoomStats[lRTIndex].mRoomType = (short)lRTArr[lRT];
						lRoomFound = true;
					}
				}
				// With no rooms at all, the entry still gets its type and level, and mMaxPlr is
				// set to one table's size, with zero players and rooms.
				if (!lRoomFound)
				{
					lRoomStats[lRTIndex].mCurPlr = 0;
					lRoomStats[lRTIndex].mBetLvl = (short)lBetLevel;
					lRoomStats[lRTIndex].mMaxPlr = pRoomSize;
					lRoomStats[lRTIndex].mRoomType = (short)lRTArr[lRT];
					lRoomStats[lRTIndex].mNoOfActiveRooms = 0;
				}
				lRTIndex++;
			}
		}
		return lRoomStats;
	}
	public RoomStats[] GetRoomStats(long[] pBetLevels, short[] pRoomSizes, short[] pRTypes)
	{
		// pBetLevels, pRoomSizes and pRTypes are read as parallel arrays with one result entry per
		// index, so the latter two must be at least as long as pBetLevels.
		RoomStats[] lRoomStats = new RoomStats[pBetLevels.Length];
		for (int lInd = 0; lInd < pBetLevels.Length; lInd++)
		{
			bool lRoomFound = false;
			int lRoomSzIndex = MpRoomSizes.RoomSizeToIndex(pRoomSizes[lInd]);
			RoomBase[] lRoomBase = GetRoomBases(pRTypes[lInd], pBetLevels[lInd], MpPlayingSpeed.MPPS01_Normal, lRoomSzIndex);
			for (int lRoom = 0; lRoomBase != null && lRoom < lRoomBase.Length; lRoom++)
			{
				RoomBase lBase = lRoomBase[lRoom];
				if (lBase.mRooms.Count > 0)
				{
					foreach (Room lItem in lBase.mRooms)
					{
						// Rooms whose config is not RoomConfigData, and private rooms, are left
						// out of the counts.
						if (lItem.mConfig is RoomConfig.RoomConfigData)
						{
							RoomConfig.RoomConfigData lConfigData = (RoomConfig.RoomConfigData)lItem.mConfig;

							if (lConfigData.mRoomID == MpRoomIDs.ID_PRIVATE)
								continue;

							lRoomStats[lInd].mNoOfActiveRooms++;
							// mCurPlr is overwritten, not summed. Slots are scanned from headcount
							// 0 upward, so it ends as the highest headcount that holds a counted
							// room.
							lRoomStats[lInd].mCurPlr = (short)lRoom;
							lRoomStats[lInd].mBetLvl = (short)pBetLevels[lInd];
							lRoomStats[lInd].mMaxPlr = pRoomSizes[lInd];
							lRoomStats[lInd].mRoomType = pRTypes[lInd];
							lRoomFound = true;
						}
					}

				}
			}
			if (!lRoomFound)
			{
				lRoomStats[lInd].mCurPlr = 0;
				lRoomStats[lInd].mBetLvl = (short)pBetLevels[lInd];
				lRoomStats[lInd].mMaxPlr = pRoomSizes[lInd];
				lRoomStats[lInd].mRoomType = pRTypes[lInd];
				lRoomStats[lInd].mNoOfActiveRooms = 0;
			}
		}
		return lRoomStats;
	}

	public Room FindRoomWithPeople(
		   int pRoomType, 
	       int pBetLevel, 
	       int pPlayingSpeed, 
	       int pRoomSize, 
	       int pNumPeople)
	{
		int lRoomSzIndex = MpRoomSizes.RoomSizeToIndex(pRoomSize);
		RoomBase[] lRoomBases = GetRoomBases(pRoomType, pBetLevel, pPlayingSpeed, lRoomSzIndex);
		if (lRoomBases == null)
			return null;

		// A negative pNumPeople asks for any room with space, searching middle headcounts first.
		// Otherwise only the slot for exactly pNumPeople is checked.
		if (pNumPeople < 0)
		{
			if (pRoomSize < 0 || pRoomSize >= lRoomBases.Length)
				return null;
			// Order in which to look for rooms with 'middle' room sizes in a room. 
			// Aim: try room mid sizes in a room first.
			int[] lTargetRoomSize = new int[pRoomSize];
			// For pRoomSize 6 the loop yields 3, 4, 5, 2, 1, 0: it climbs from the middle until it
			// would reach a full table, then jumps below the middle and descends, clamping at 0.
			// The full slot is never tried, and empty rooms come last.
			int lSize = (pRoomSize + 1) / 2;
			
			for (int lInd1 = 0; lInd1 < lTargetRoomSize.Length; lInd1++)
			{
				lTargetRoomSize[lInd1] = lSize;
				
				if (lSize >= (pRoomSize + 1) / 2)
					lSize++;
				else
					lSize--;
				
				if (lSize == pRoomSize)
					lSize = (pRoomSize - 1) / 2;
				else
				if (lSize < 0)
					lSize = 0;
			}

			for (int lInd2 = 0; lInd2 < lTargetRoomSize.Length; lInd2++)
			{
				RoomBase lRoom = lRoomBases[lTargetRoomSize[lInd2]];
				if (lRoom.mRooms.Count > 0)
				{
					// Returns the front of the list, the earliest appended room still in that
					// slot.
					return lRoom.mRooms.First.Value;
				}
			}
		}
		else
		{
			if (pNumPeople >= lRoomBases.Length)
				return null;

			RoomBase lRoom = lRoomBases[pNumPeople];
			if (lRoom.mRooms.Count == 0)
			{
				return null;
			}

			return lRoom.mRooms.First.Value;
		}

		return null;
	}

	/// <summary>
	/// Uses the same middle-first order as the overload above, but returns the first room whose
	/// RoomConfigData has exactly this room ID and password. Full rooms are not searched, so a full
	/// matching room gives null.
	/// </summary>
	public Room FindRoomWithPeople(
		int pRoomType, 
		int pBetLevel, 
		int pPlayingSpeed, 
		int pRoomSize,
		int pRoomID, string pPassword)
	{
		int lRoomSzIndex = MpRoomSizes.RoomSizeToIndex(pRoomSize);
		RoomBase[] lRoomBases = GetRoomBases(pRoomType, pBetLevel, pPlayingSpeed, lRoomSzIndex);
		if (lRoomBases == null || pRoomSize < 0 || pRoomSize >= lRoomBases.Length)
			return null;


		// Order in which to look for rooms with 'middle' room sizes in a room. 
		// Aim: try room mid sizes in a room first.
		int[] lTargetRoomSize = new int[pRoomSize];
		int lSize = (pRoomSize + 1) / 2;

		for (int lInd1 = 0; lInd1 < lTargetRoomSize.Length; lInd1++)
		{
			lTargetRoomSize[lInd1] = lSize;

			if (lSize >= (pRoomSize + 1) / 2)
				lSize++;
			else
				lSize--;

			if (lSize == pRoomSize)
				lSize = (pRoomSize - 1) / 2;
			else
				if (lSize < 0)
					lSize = 0;
		}

		for (int lInd2 = 0; lInd2 < lTargetRoomSize.Length; lInd2++)
		{
			RoomBase lRoom = lRoomBases[lTargetRoomSize[lInd2]];

			
			if (lRoom.mRooms.Count > 0)
			{
				foreach (Room lItem in lRoom.mRooms)
				{
					if (lItem.mConfig is RoomConfig.RoomConfigData)
					{
						RoomConfig.RoomConfigData lCfgData = (RoomConfig.RoomConfigData)lItem.mConfig;
						if (lCfgData.mRoomID == pRoomID && lCfgData.mPassword == pPassword)
						{
							return lItem;
						}
					}
				}
			}
		}

		return null;
	}

	public Room GetEmpty(
		byte pRoomType, 
		byte pBetLevel, 
		byte pPlayingSpeed, 
		byte pRoomSize)
	{
		// Builds a room with no players and a seat array of pRoomSize empty entries, but does not
		// put it in the tables; AddRoom with pNewRoom true files it.
		Room lRoom = new Room();

		lRoom.mID = mRoomID++;
		lRoom.mRoomType = pRoomType;
		lRoom.mBetLevel = pBetLevel;
		lRoom.mPlayersInRoom = 0;
		lRoom.mPlaySpeed = pPlayingSpeed;
		lRoom.mRoomSize = pRoomSize;

		lRoom.mPlayers = new Player[pRoomSize];

		lRoom.mObservers = new List<PlrMsgData>();		

		lRoom.mBetLimitType = MpBettingLimitType.MPBL_NoLimit;
		lRoom.mEvalType = MpEvalType.MPET_Hi;

		// This is only for server, to make the RoomManager run as a coroutine
		lRoom.mManagerObj = new GameObject("RoomManager" + lRoom.mID);

		return lRoom;
	}

	/// <summary>
	/// pNoOfPlayersInRoom is the new headcount. For an existing room, pRoom.mPlayersInRoom must
	/// still hold the old headcount when this is called, because it locates the list to remove the
	/// room from. It has to be updated only after this call.
	/// </summary>
	public void AddRoom(
		Room pRoom,
		int pNoOfPlayersInRoom,
		bool pNewRoom)
	{
		int lRoomSzIndex = MpRoomSizes.RoomSizeToIndex(pRoom.mRoomSize);
		RoomBase[] lRoomBases = GetRoomBases(pRoom.mRoomType, pRoom.mBetLevel, pRoom.mPlaySpeed, lRoomSzIndex);
		// A room whose indices or new headcount fall outside the tables is logged and left where
		// it was.
		if (lRoomBases == null || pNoOfPlayersInRoom < 0 || pNoOfPlayersInRoom >= lRoomBases.Length)
		{
			GenLog.LogError("ServerRoomManager: AddRoom(): Error: Room {0} does not fit the room tables!", pRoom.mID);
			return;
		}

		// A new room has no old slot to leave, and an out-of-range old headcount is skipped.
		// LinkedList.Remove changes nothing if the room is not in that list.
		if (!pNewRoom && pRoom.mPlayersInRoom >= 0 && pRoom.mPlayersInRoom < lRoomBases.Length)
		{
			RoomBase lRemRoom = lRoomBases[pRoom.mPlayersInRoom];
			// Remove from old list
			lRemRoom.mRooms.Remove(pRoom);
		}
		RoomBase lAddRoom = lRoomBases[pNoOfPlayersInRoom];

		// Insert into new list
		lAddRoom.mRooms.AddLast(pRoom);


	}

	private void Cleanup()
	{
		string lStr = string.Format("ServerRoomManager: Cleanup()");
		for (int lInd1 = 0; lInd1 < mRooms.Length; lInd1++)
		{
			// The per-type totals are zeroed and rebuilt during the walk, so they reflect only
			// this pass.
			GameStats lThisGameStats = mGameStats[lInd1];
			lThisGameStats.mNumPlayers = 0;
			lThisGameStats.mRooms = 0;

			for (int lInd2 = 0; lInd2 < mRooms[lInd1].Length; lInd2++)
			{
				for (int lInd3 = 0; lInd3 < mRooms[lInd1][lInd2].Length; lInd3++)
				{
					for (int lInd4 = 0; lInd4 < mRooms[lInd1][lInd2][lInd3].Length; lInd4++)
					{
						for (int lInd5 = 0; lInd5 < mRooms[lInd1][lInd2][lInd3][lInd4].Length; lInd5++)
						{
							LinkedList<Room> lRoomList = mRooms[lInd1][lInd2][lInd3][lInd4][lInd5].mRooms;

							LinkedListNode<Room> lNode = lRoomList.First;
							while (lNode != null)
							{
								// Next is read before any Remove, because LinkedList.Remove
								// detaches the node and clears its Next link.
								LinkedListNode<Room> lNext = lNode.Next;

								// Any room with no players is removed, whatever slot it sits in.
								// Its ID is cleared to ID_NONE, and its manager GameObject is
								// destroyed 0.1 seconds later.
								if (lNode.Value.mPlayersInRoom == 0)
								{
										lNode.Value.mID = MpRoomIDs.ID_NONE;
										lRoomList.Remove(lNode);
										if (lNode.Value.mManagerObj != null)
											Destroy(lNode.Value.mManagerObj, 0.1f);
										else
											GenLog.LogError("{0}: Error: Room being destroyed has null manager obj!", lStr);
								}
								else
								{
										// A room about to move to a later slot is counted in that slot's pass.
										if (lNode.Value.mPlayersInRoom <= lInd5)
										{
											mTotalPlayers += lNode.Value.mPlayersInRoom;
				
											// Update the GameStats based on this room's stats
											lThisGameStats.mNumPlayers += lNode.Value.mPlayersInRoom;
											lThisGameStats.mRooms++;
										}
				
				
										// A room moving down to an earlier slot is counted here,
										// since that slot was already walked. A room moving up is
										// appended to a later list and counted when that list is
										// walked, where its headcount equals the slot, so each
										// room counts once.
										int lNewVal = lNode.Value.mPlayersInRoom;
										if (lNewVal != lInd5)
										{
											// Room headcount changed. Move it to the new list.
											LinkedList<Room> lNewRoomList = mRooms[lInd1][lInd2][lInd3][lInd4][lNewVal].mRooms;
				
											lNewRoomList.AddLast(lNode.Value);
											lRoomList.Remove(lNode);
										}
								}
								lNode = lNext;
							}
						}
					}
				}
			}
		}
	}
}
