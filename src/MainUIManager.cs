using UnityEngine;

/// <summary>
/// The lobby controller on the main UI of 02Game_select, 03main_screen and 05TeenPattiLobby. Its
/// MainUIManagerTP sets up the family's room buttons (one per stake in BetLevels) through
/// SetupRoomButtons in time for MainUIStatUpdater, and, once every Start has run, it fills the
/// header and the profile from the local cache. A room press opens the buy-in dialog
/// (MainUITableOptionSimple) with the room's table options from the server, and the dialog's play
/// button asks the server for a seat; the game-family buttons open the family's lobby.
/// </summary>
public class MainUIManager : MonoBehaviour
{
	public MainUIUIDataManager UIDataManager;
	public GameObject TableOptionsObj;

	/// <summary>
	/// The stakes (bet levels) the room buttons offer and the table size.
	/// </summary>
	public int[] BetLevels;
	public int RoomSize = MpRoomSizes.MPRS02_Seven;

	private bool mIsDataShown;
	private RoomDataForMatch mRoom;
	private long mRatholeCash;
	private MpEventManager mEventManager;

	void Start()
	{
		mEventManager = GameObject.FindGameObjectWithTag("MpClientEventManager").GetComponent<MpEventManager>();
		mEventManager.RegisterHandler(NetworkMessageIDs.ServerSendsTableOptions, OnTableOptionsReceived);
		mEventManager.RegisterHandler(NetworkMessageIDs.ServerSendRatholeData, OnRatholeReceived);
	}

	void OnDestroy()
	{
		if (mEventManager != null)
		{
			mEventManager.UnRegisterHandler(NetworkMessageIDs.ServerSendsTableOptions, OnTableOptionsReceived);
			mEventManager.UnRegisterHandler(NetworkMessageIDs.ServerSendRatholeData, OnRatholeReceived);
		}
	}

	void Update()
	{
		// After the Starts, since MainUIStatUpdater clears its language manager in its own. The
		// header is in the family lobbies only.
		if (!mIsDataShown)
		{
			mIsDataShown = true;
			if (UIDataManager.MainUI != null)
			{
				UIDataManager.PassDataToMainUI();
			}
			UIDataManager.PassDataToProfileDialog();
		}
	}

	/// <summary>
	/// One button per stake of BetLevels, for public tables (room id 0, no password).
	/// </summary>
	public void SetupRoomButtons(MainUIRoomsHandler pRoomsHandler, short pRoomType)
	{
		RoomDataForMatch[] aRooms = new RoomDataForMatch[BetLevels.Length];
		for (int i = 0; i < BetLevels.Length; i++)
		{
			aRooms[i] = new RoomDataForMatch(BetLevels[i], RoomSize, pRoomType, 0, string.Empty);
		}
		pRoomsHandler.SetupButtons(aRooms);
	}

	/// <summary>
	/// 0 is the log-out input of MainUIProfileDlg, which then leaves for 00Logo: the buy-in dialog
	/// closes.
	/// </summary>
	public void HandleInput(int pInput)
	{
		if (pInput == 0)
		{
			HideTableOptions();
		}
	}

	/// <summary>
	/// Asks the server for what the player left this room's tables with (676 → 180) and for the
	/// room's table options (680); their reply (183) opens the buy-in dialog.
	/// </summary>
	public void RequestTableOptions(RoomDataForMatch pRoom)
	{
		mRoom = pRoom;
		ClientMessageSender.RequestRatholeData((short)pRoom.mBetLevel, pRoom.mRoomType, (short)pRoom.mRoomSize);
		ClientMessageSender.RequestTableOptions(pRoom.mBetLevel, (short)pRoom.mRoomType, (short)pRoom.mRoomSize, (short)pRoom.mRoomID, pRoom.mPassword);
	}

	/// <summary>
	/// The room's config becomes the player's bet setting and play parameters; the buy-in dialog
	/// opens with its slider between the config's minimum buy-in (or, above it, what the player left
	/// the room with) and the server's maximum. A room with no config (mBlindRounds 99) is not opened.
	/// </summary>
	private void OnTableOptionsReceived(ServerEvent pEvent)
	{
		MpokerMsg.ServerSendsTableOptions aOptions = (MpokerMsg.ServerSendsTableOptions)pEvent.mParams.First.Value;
		if (aOptions.mBlindRounds == 99)
		{
			GenLog.LogWarning("{0}: no table options for room type {1}, bet level {2}", GetType().Name, mRoom.mRoomType, mRoom.mBetLevel);
			return;
		}
		RoomConfig.RoomConfigData aConfig = new RoomConfig.RoomConfigData(-1);
		aConfig.mRake = aOptions.mRake;
		aConfig.mRakeMax = aOptions.mRakeMax;
		aConfig.mSeenRoundMode = aOptions.mSeenRoundMode;
		aConfig.mTPBetRaiseLimit = aOptions.mTPMaxChaal;
		aConfig.mTpBlindRoundMode = aOptions.mTpBlindRoundMode;
		aConfig.mTpMaxSeenRounds = aOptions.mTpMaxSeenRounds;
		aConfig.mPotMax = aOptions.mPotMax;
		aConfig.mMinBuyInX = aOptions.mMinBuyInX;
		aConfig.mMinBet = aOptions.mMinBet;
		aConfig.mBuyMaxMode = aOptions.mBuyMaxMode;
		aConfig.mBlindRounds = aOptions.mBlindRounds;
		aConfig.mBetLevel = aOptions.mBetLevel;
		if (mRatholeCash > aConfig.mMinBuyInX * aConfig.mMinBet)
		{
			aConfig.mMinBuyInX = (short)(mRatholeCash / aConfig.mMinBet);
		}

		GenLocalDataCache.UpdateBetSettings((short)mRoom.mRoomType, aConfig.mMinBet, mRoom.mBetLevel, mRoom.mRoomSize);
		GenLocalDataCache.UpdatePlayParam(mRoom);

		MainUITableOptionSimple aDialog = TableOptionsObj.GetComponent<MainUITableOptionSimple>();
		aDialog.Setup((short)mRoom.mRoomType, aOptions.mBuyInMax, aConfig);
		TableOptionsObj.GetComponent<IcAlphaFader>().StartFadeAuto(TableOptionsObj.GetComponent<CanvasGroup>().alpha, 1.0f, 0.3f);
	}

	private void OnRatholeReceived(ServerEvent pEvent)
	{
		mRatholeCash = (int)pEvent.mParams.First.Value;
	}

	/// <summary>
	/// The buy-in dialog's play button: the dialog's settings are saved and the server is asked for
	/// a seat (754); its reply (154) loads the table.
	/// </summary>
	public void OnPlayButtonPressed()
	{
		UIDataManager.SaveTableOptions();
		TableOptionsObj.GetComponent<MainUITableOptionSimple>().PlayButtonEnable(false);
		GameClient.mInstance.GameRoomRequest();
	}

	/// <summary>
	/// The buy-in dialog's close button.
	/// </summary>
	public void HideTableOptions()
	{
		if (TableOptionsObj != null)
		{
			TableOptionsObj.GetComponent<IcAlphaFader>().StartFadeAuto(TableOptionsObj.GetComponent<CanvasGroup>().alpha, 0.0f, 0.2f);
		}
	}

	/// <summary>
	/// The game-family buttons of 02Game_select: 0 Texas Hold'em (03main_screen), 1 Teen Patti
	/// (05TeenPattiLobby).
	/// </summary>
	public void OnGameFamilyChosen(int pFamily)
	{
		GameClient.LoadGameScene(pFamily == 0 ? "03main_screen" : "05TeenPattiLobby");
	}
}
