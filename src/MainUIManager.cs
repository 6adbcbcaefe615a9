using UnityEngine;

/// <summary>
/// The lobby controller on the main UI of 02Game_select, 03main_screen and 05TeenPattiLobby. At
/// start it sets up the room buttons of its family (one per stake in BetLevels; MainUIManagerTP does
/// Teen Patti's through SetupRoomButtons) in time for MainUIStatUpdater, and, once every Start has
/// run, fills the header and the profile from the local cache. A room press opens the buy-in dialog
/// (MainUITableOptionSimple), whose play button asks the server for a seat; the game-family buttons
/// open the family's lobby.
/// </summary>
public class MainUIManager : MonoBehaviour
{
	public MainUIUIDataManager UIDataManager;
	public GameObject TableOptionsObj;

	/// <summary>
	/// The family's room buttons (none in 02Game_select), their room type, the stakes (bet levels)
	/// they offer and the table size.
	/// </summary>
	public MainUIRoomsHandler RoomsHandler;
	public short RoomType;
	public int[] BetLevels;
	public int RoomSize = 7;

	private bool mIsDataShown;

	void Start()
	{
		if (RoomsHandler != null)
		{
			SetupRoomButtons(RoomsHandler, RoomType);
		}
	}

	void Update()
	{
		// After the Starts, since MainUIStatUpdater clears its language manager in its own.
		if (!mIsDataShown)
		{
			mIsDataShown = true;
			UIDataManager.PassDataToMainUI();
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
	/// closes. Any other input is the bet level of a pressed room button (the stakes start at level
	/// 1 so that the two do not meet).
	/// </summary>
	public void HandleInput(int pInput)
	{
		if (pInput == 0)
		{
			HideTableOptions();
			return;
		}
		foreach (RoomDataForMatch aRoom in RoomsHandler.GetRoomDataForMatch())
		{
			if (aRoom.mBetLevel == pInput)
			{
				ShowTableOptions(aRoom);
				return;
			}
		}
		GenLog.LogWarning("{0}: HandleInput(): no room at bet level {1}", GetType().Name, pInput);
	}

	/// <summary>
	/// The room's stake becomes the player's bet setting and play parameters; the buy-in dialog opens
	/// with its slider between the stake's buy-in limits, the buy-in shown at the slider's start.
	/// </summary>
	public void ShowTableOptions(RoomDataForMatch pRoom)
	{
		PlayParam aParam = GenLocalDataCache.CalculateBetValues(pRoom.mBetLevel);
		GenLocalDataCache.UpdateBetSettings((short)pRoom.mRoomType, aParam.mBetMin, pRoom.mBetLevel, pRoom.mRoomSize);
		GenLocalDataCache.UpdatePlayParam(pRoom);

		MainUITableOptionSimple aOptions = TableOptionsObj.GetComponent<MainUITableOptionSimple>();
		aOptions.Setup((short)pRoom.mRoomType, aParam.mBuyInMax, aParam.mBuyInMin);
		aOptions.OnBettingScrollbarChanged();
		TableOptionsObj.GetComponent<IcAlphaFader>().StartFadeAuto(TableOptionsObj.GetComponent<CanvasGroup>().alpha, 1.0f, 0.3f);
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
