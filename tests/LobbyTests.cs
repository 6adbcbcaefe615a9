/*
 * Drives the client's lobby and menu scenes end to end. Each constructor writes room config rows
 * to the test MariaDB, starts NetGameServer, starts the client against it on loopback and
 * registers a fresh email account until 02Game_select shows the starting cash. Tests then call the
 * scenes' component methods and tick the engine loop until a scene or a text appears.
 * ChangeGameData edits the player's database row directly, so a test can set money or rathole data
 * before the client asks for it. Dispose resets the loop, restores the global audio volume and
 * deletes the instance's data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ServerTests;

/// <summary>
/// The lobby and menu scenes as `host client` builds them (ClientScenes), against NetGameServer on
/// loopback and the real MariaDB, a person's clicks played as the host's commands do: the public
/// methods of the scene's components, an InputField's text.
/// </summary>
[Collection("Engine")]
public class LobbyTests : IDisposable
{
	/// <summary>
	/// Minimum bet per bet level, indexed by level: level 1 gives 2, level 3 gives 10, level 5
	/// gives 50 and level 8 gives 200. The lobby texts the tests expect are 40 (mMinBuyInX) times
	/// these: 80::2, 400::10, 2000::50 and 8000::200.
	/// </summary>
	static readonly long[] sLowBets = { 1, 2, 5, 10, 25, 50, 75, 100, 200 };
	/// <summary>
	/// A folder per test instance, used as persistentDataPath. A token or data stored by one test
	/// therefore never starts another test's client logged in.
	/// </summary>
	readonly string mDataDir = Path.Combine(Path.GetTempPath(), "lobbytests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// A fresh address per instance, so registration always creates a new account in the shared
	/// database.
	/// </summary>
	readonly string mEmail = "l" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@test.example";

	/// <summary>The operator's config rows (7 seats): public tables at the lobby's stakes, a
	/// private one (room 2, "secret") for Teen Patti; Texas has none at level 8, so that room is closed.</summary>
	static void WriteConfigRows()
	{
		DBManager aDB = new DBManager();
		aDB.OpenDB(new DbMySqlAdaptor(), ServerTests.TestDb);
		aDB.CreateTable(new ServerManagementData());
		// Each family gets one config row. The private Teen Patti search later picks the Variation
		// type, and the Royal lobby reads the Royal rows.
		foreach (short aType in new short[] { MpRoomTypes.MPRT01_TexasHoldem, MpRoomTypes.MPRT10_RoyalTeenPatti, MpRoomTypes.MPRT11_Muflis, MpRoomTypes.MPRT30_VariationTeenPatti })
		{
			List<string> aRows = new List<string>();
			// Only the non-Texas types get the private row: level 3, room ID 2, password secret.
			if (aType != MpRoomTypes.MPRT01_TexasHoldem)
				aRows.Add(Row(3, 2, "secret"));
			// Texas stops at level 5. The lobby's fourth Texas stake (level 8) then has no row and
			// shows as closed ("0::0").
			foreach (int aLevel in aType == MpRoomTypes.MPRT01_TexasHoldem ? new int[] { 1, 3, 5 } : new int[] { 1, 3, 5, 8 })
				aRows.Add(Row(aLevel, 0, ""));
			ServerManagementData aRow = new ServerManagementData();
			aRow.mRoomType = aType;
			// The rows go into one JSON object under RakeData, stored in the seven-seat field,
			// which matches the "(0/7)" the lobby shows.
			aRow.mRake7Plr = "{\"RakeData\":[" + string.Join(",", aRows) + "]}";
			// The earlier row for the type is removed before the new one is added, so repeated
			// runs still leave a single row.
			aDB.RemoveData(aType.ToString(), aRow);
			aDB.AddData(aRow);
		}
		aDB.CloseDB();
	}

	/// <summary>
	/// For example, Row(3, 2, "secret") gives mBetLevel 3, mMinBet sLowBets[3] = 10 and mRoomID 2.
	/// Room ID 0 with an empty password makes the public rows.
	/// </summary>
	static string Row(int pLevel, int pRoomID, string pPwd)
	{
		return "{\"mRake\":5,\"mRakeMax\":100,\"mBetLevel\":" + pLevel + ",\"mTableState\":1,\"mPotMax\":-1,\"mBlindRounds\":2,\"mMinBet\":" + sLowBets[pLevel] +
			",\"mMinBuyInX\":40,\"mBuyMaxMode\":\"200\",\"mPassword\":\"" + pPwd + "\",\"mRoomID\":" + pRoomID +
			",\"mTPBetRaiseLimit\":-1,\"mTpBlindRoundMode\":1,\"mTpMaxSeenRounds\":-1,\"mSeenRoundMode\":1}";
	}

	/// <summary>The player's row in MariaDB, changed by pChange.</summary>
	static void ChangeGameData(Action<PlrGameData> pChange)
	{
		DBManager aDB = new DBManager();
		aDB.OpenDB(new DbMySqlAdaptor(), ServerTests.TestDb);
		PlrGameData aData = new PlrGameData();
		// The row is looked up by the player ID the client holds, so this works only after the
		// constructor's login.
		aDB.GetData(GenLocalDataCache.GetPlayerData().mPlayerID, aData);
		pChange(aData);
		// This writes the database directly. The client sees the change only when it next receives
		// player data, which is why tests wait for the texts.
		aDB.UpdateData(aData.mPlayerID, aData);
		aDB.CloseDB();
	}

	/// <summary>Server and client as the hosts start them; the client registers and reaches 02Game_select.</summary>
	public LobbyTests()
	{
		EngineLoop.Reset();
		// The config rows are written before the server object exists.
		WriteConfigRows();
		NetGameServer aServer = new GameObject("NetGameServer").AddComponent<NetGameServer>();
		aServer.mDbConnectionString = ServerTests.TestDb;
		// Port 0 lets the listen port be chosen at start. The client reads it back from
		// NetworkServer.listenPort.
		aServer.mServerPort = 0;
		aServer.mLanAnnouncePort = FreePort();
		aServer.mLanAnnounceLocalPort = 0;
		// One frame starts the server and creates its objects.
		Tick(1);
		// The server's objects outlive the client's scenes, which come and go in the same loop.
		foreach (GameObject aObj in EngineLoop.AllObjects)
			UnityEngine.Object.DontDestroyOnLoad(aObj);

		Application.persistentDataPath = mDataDir;
		ClientHost.Start("127.0.0.1", UnityEngine.Networking.NetworkServer.listenPort, FreePort());
		WaitScene("01Login");
		// Registers the fresh email with pw1, the same call the registration tests use.
		Find("LoginUI").GetComponent<LoginScreenScroller>().AttemptLogin(5, mEmail, "pw1", true);
		WaitScene("02Game_select");
		// The scene can load before the player data arrives. The cash reaching
		// MpDefaults.StartingCash shows the data is in the cache.
		WaitFor(() => GenLocalDataCache.GetPlayerData().mPlayerCashAra == MpDefaults.StartingCash, "player data (152)");
		// Three more frames before a test starts calling the scene's components.
		Tick(3);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		// AudioListener.volume is global, and the mute test leaves it at 0, so it is set back for
		// the next test.
		AudioListener.volume = 1.0f;
		// A failed delete is ignored so that Dispose never fails the test.
		try { Directory.Delete(mDataDir, true); } catch (Exception) {}
	}

	static void WaitFor(Func<bool> pDone, string pWhat)
	{
		// The condition is checked before each tick, so a condition that already holds costs no
		// frame. After 1000 frames the TimeoutException names what was awaited.
		for (int i = 0; i < 1000; i++)
		{
			if (pDone())
				return;
			Tick(1);
		}
		throw new TimeoutException(pWhat);
	}

	static void WaitScene(string pName)
	{
		WaitFor(() => SceneManager.GetActiveScene().name == pName, "scene " + pName);
	}

	static GameObject Find(string pPath) { return ClientHost.Find(pPath); }

	static string Text(string pPath) { return Find(pPath).GetComponent<Text>().text; }

	static float Alpha(string pPath) { return Find(pPath).GetComponent<CanvasGroup>().alpha; }

	/// <summary>The Text pName of each row under the container, in order.</summary>
	static List<string> Rows(string pContainer, string pName)
	{
		List<string> aTexts = new List<string>();
		// Rows come in child order, so index 3 is the fourth row of the container.
		foreach (Transform aRow in Find(pContainer).transform)
			aTexts.Add(aRow.Find(pName).GetComponent<Text>().text);
		return aTexts;
	}

	/// <summary>02Game_select's profile, and as the family lobby opens its header (753 → 152,
	/// the player as MariaDB holds him) and profile, show the player in the language file's words.</summary>
	[Fact]
	public void LobbyHeaderShowsThePlayer()
	{
		Assert.Equal(GenLocalDataCache.GetPlayerData().mPlayerID, Text("GameSelectUI/Profile/Text_ID"));
		Assert.NotEmpty(GenLocalDataCache.GetPlayerData().mPlayerID);
		Assert.Equal("Beginner", Text("GameSelectUI/Profile/Text_Rank"));
		Assert.Matches("^Player[0-9]+$", Text("GameSelectUI/Profile/Text_Name"));
		// The money is set in the database before the lobby opens. The header must show it as
		// "4,321 Ara", which it can only get from the server.
		ChangeGameData(aData => aData.mAraMoney = 4321);
		Find("GameSelectUI").GetComponent<MainUIManager>().OnGameFamilyChosen(0);
		WaitScene("03main_screen");
		// The header fills after the scene loads, so the test waits for it rather than asserting
		// at once.
		WaitFor(() => Text("TexasLobbyUI/Header/Text_Ara") == "4,321 Ara", "header from 152");
		Assert.Equal("Beginner", Text("TexasLobbyUI/Header/Text_Rank"));
		Assert.Equal("Beginner", Text("TexasLobbyUI/Profile/Text_Rank"));
		// The pattern rejects 0, because the test's own logged-in player is online.
		Assert.Matches("^[1-9][0-9]* players online$", Text("TexasLobbyUI/Header/Text_PlayersOnline"));
		Assert.Matches("^Player[0-9]+$", Text("TexasLobbyUI/Header/Text_Name"));
	}

	/// <summary>The family buttons open the lobbies; each room row shows its config (182) and
	/// occupancy (178); a stake with no config row is closed.</summary>
	[Fact]
	public void LobbiesShowStakesAndOccupancy()
	{
		Find("GameSelectUI").GetComponent<MainUIManager>().OnGameFamilyChosen(0);
		WaitScene("03main_screen");
		// The config rows arrive after 03main_screen loads. The fourth Texas row reading "0::0"
		// (level 8, no config row) shows they are in.
		WaitFor(() => Rows("TexasLobbyUI/TexasRooms/Container", "Text_Table_Size")[3] == "0::0", "Texas config");
		Assert.Equal(new List<string> { "80::2", "400::10", "2000::50", "0::0" }, Rows("TexasLobbyUI/TexasRooms/Container", "Text_Table_Size"));
		// Seven seats from the config, with no one seated at the first stake.
		Assert.Equal("(0/7)", Rows("TexasLobbyUI/TexasRooms/Container", "Text_Players")[0]);
		Assert.Equal("Rooms: 0", Rows("TexasLobbyUI/TexasRooms/Container", "Text_ActiveRooms")[0]);
		Transform aRooms = Find("TexasLobbyUI/TexasRooms/Container").transform;
		Assert.Equal(1.0f, aRooms.GetChild(0).GetComponent<CanvasGroup>().alpha);
		// The closed stake can't be pressed, while the open first stake stays fully visible.
		Assert.False(aRooms.GetChild(3).GetComponent<CanvasGroup>().interactable);
		Assert.Equal("Players: 0", Text("TexasLobbyUI/Header/Text_PlayersTexas"));

		Find("TexasLobbyUI/Profile").GetComponent<MainUIProfileDlg>().OnMainMenuClicked();
		WaitScene("02Game_select");
		Find("GameSelectUI").GetComponent<MainUIManager>().OnGameFamilyChosen(1);
		WaitScene("05TeenPattiLobby");
		// Level 8 of the Variation rows: 40 × 200 = 8000.
		WaitFor(() => Rows("TeenPattiLobbyUI/VariationRooms/Container", "Text_Table_Size")[3] == "8000::200", "Teen Patti config");
		// Level 3 of the Royal rows: 40 × 10 = 400.
		Assert.Equal("400::10", Rows("TeenPattiLobbyUI/RoyalRooms/Container", "Text_Table_Size")[1]);
	}

	/// <summary>A room button opens the buy-in dialog with the room's options (680 → 183),
	/// its least no lower than what the player left the stake with (676 → 180); the slider sets the
	/// buy-in, and play asks for a seat (754), loads the table and seats the player with it.</summary>
	[Fact]
	public void RoomButtonBuyInAndPlaySeatThePlayer()
	{
		// The player left the seven-seat level 3 Texas stake with 800. The buy-in dialog's least
		// amount must rise from 400 (40 × 10) to 800.
		ChangeGameData(aData => aData.mRatholeData = NetGameUtil.RatholeToJson(new List<NetGameUtil.RatholeData> {
			new NetGameUtil.RatholeData { mRoomType = MpRoomTypes.MPRT01_TexasHoldem, mTableSize = 7, mBetLevel = 3, mCashGame = 800 } }));
		Find("GameSelectUI").GetComponent<MainUIManager>().OnGameFamilyChosen(0);
		WaitScene("03main_screen");
		// Lets the lobby take in its config before a room is pressed.
		Tick(10);
		// The second row, bet level 3, the stake the rathole data names.
		Find("TexasLobbyUI/TexasRooms").GetComponent<MainUIRoomsHandler>().OnButtonPress(1);
		WaitFor(() => Alpha("TexasLobbyUI/TableOptions") == 1.0f, "buy-in dialog");
		Slider aSlider = Find("TexasLobbyUI/TableOptions/Panel_Normal/Slider_Bets").GetComponent<Slider>();
		// The slider counts minimum bets of 10: min 80 is 800, value 100 is 1,000, and the maximum
		// 2,000 is 200 × 10 (mBuyMaxMode). The buy-in starts at that maximum.
		Assert.Equal(80, aSlider.minValue);
		Assert.Equal("800", Text("TexasLobbyUI/TableOptions/Panel_Normal/Text_BuyInMin"));
		Assert.Equal("2,000", Text("TexasLobbyUI/TableOptions/Panel_Normal/Text_BuyInMax"));
		Assert.Equal("2,000", Text("TexasLobbyUI/TableOptions/Panel_Normal/Text_BuyIn"));
		aSlider.value = 100;
		Assert.Equal("1,000", Text("TexasLobbyUI/TableOptions/Panel_Normal/Text_BuyIn"));

		Find("TexasLobbyUI").GetComponent<MainUIManager>().OnPlayButtonPressed();
		WaitScene(GameClient.TexasTableScene);
		// The seat's cash text shows the buy-in the server seated the player with.
		WaitFor(() => Text("PlayUI/Seats/Player/Cash") == "1,000", "seated with the buy-in");
		Assert.Equal(1000, GenLocalDataCache.GetPlayParam().mBuyIn);
		// Playing records the chosen stake's bet level in the player's settings for Texas.
		Assert.Equal(3, GenLocalDataCache.GetPlayerData().mPlayerBetSettings[MpRoomTypes.MPRT01_TexasHoldem].mBetRank);
	}

	/// <summary>The private-table search (and a Teen Patti room through MainUIManagerTP): a wrong password shows the
	/// not-found message, the right one opens the buy-in dialog, and play seats the player.</summary>
	[Fact]
	public void PrivateTableFoundByPasswordOrNot()
	{
		Find("GameSelectUI").GetComponent<MainUIManager>().OnGameFamilyChosen(1);
		WaitScene("05TeenPattiLobby");
		Tick(10);
		// The first Variation row is level 1, so its least buy-in is 80.
		Find("TeenPattiLobbyUI/VariationRooms").GetComponent<MainUIRoomsHandler>().OnButtonPress(0);
		WaitFor(() => Alpha("TeenPattiLobbyUI/TableOptions") == 1.0f, "buy-in dialog");
		Assert.Equal("80", Text("TeenPattiLobbyUI/TableOptions/Panel_Normal/Text_BuyInMin"));
		// The dialog is hidden here, so a later full alpha can only come from the private search.
		Find("TeenPattiLobbyUI").GetComponent<MainUIManager>().HideTableOptions();

		MainUIPrivateTables aPrivate = Find("TeenPattiLobbyUI/PrivateTables").GetComponent<MainUIPrivateTables>();
		aPrivate.OnButtonClick(0);
		// The later check on the Variation type's room ID shows which family index 1 selects.
		Find("TeenPattiLobbyUI/PrivateTables/Chooser/GameType").GetComponent<Dropdown>().value = 1;
		// A password with no matching config row.
		Find("TeenPattiLobbyUI/PrivateTables/Chooser/Password").GetComponent<InputField>().text = "nope";
		aPrivate.OnButtonClick(2);
		WaitFor(() => Find("TeenPattiLobbyUI/InfoDialog(Clone)") != null, "not-found dialog");
		Assert.Equal("Failed to find a private table. Please check your settings and password.", Text("TeenPattiLobbyUI/InfoDialog(Clone)/Text"));
		Tick(5);
		// After the not-found message the buy-in dialog stays hidden.
		Assert.Equal(0.0f, Alpha("TeenPattiLobbyUI/TableOptions"));

		// The password of the private row at level 3, room ID 2.
		Find("TeenPattiLobbyUI/PrivateTables/Chooser/Password").GetComponent<InputField>().text = "secret";
		aPrivate.OnButtonClick(2);
		WaitFor(() => Alpha("TeenPattiLobbyUI/TableOptions") == 1.0f, "buy-in dialog");
		// 40 × 10 at level 3, and blind rounds 2 from mBlindRounds.
		Assert.Equal("400", Text("TeenPattiLobbyUI/TableOptions/Panel_Normal/Text_BuyInMin"));
		Assert.Equal("2", Text("TeenPattiLobbyUI/TableOptions/Panel_Rules/Text_BlindRounds"));
		Find("TeenPattiLobbyUI").GetComponent<MainUIManager>().OnPlayButtonPressed();
		WaitScene(GameClient.TeenPattiTableScene);
		Assert.Equal(2, GenLocalDataCache.GetPlayerData().mPlayerBetSettings[MpRoomTypes.MPRT30_VariationTeenPatti].mRoomID);
		// The buy-in is left at its default, the maximum 200 × 10 = 2,000, which the seat shows as
		// "2K".
		WaitFor(() => Text("PlayUI/Seats/Player/Cash") == "2K", "seated with the maximum");
	}

	/// <summary>The profile's password change (656 → 179), a mismatch refused; name and avatar.</summary>
	[Fact]
	public void ProfileChangesPasswordNameAndAvatar()
	{
		MainUIProfileDlg aDlg = Find("GameSelectUI/Profile").GetComponent<MainUIProfileDlg>();
		Find("GameSelectUI/Profile/PasswordDlg/Panel_Base/PwdInputField").GetComponent<InputField>().text = "pw2";
		Find("GameSelectUI/Profile/PasswordDlg/Panel_Base/PwdConfirm").GetComponent<InputField>().text = "pwX";
		// The refusal is asserted without waiting for the server, so it comes from the client's
		// own comparison of the two fields.
		aDlg.OnButtonClick(3);
		Assert.Equal("Password text doesn't match", Text("GameSelectUI/InfoDialog(Clone)/Text"));
		// The dialog is removed and a frame passes, so the wait below can't find the old dialog
		// and pass at once.
		UnityEngine.Object.Destroy(Find("GameSelectUI/InfoDialog(Clone)"));
		Tick(1);
		Find("GameSelectUI/Profile/PasswordDlg/Panel_Base/PwdConfirm").GetComponent<InputField>().text = "pw2";
		aDlg.OnButtonClick(3);
		WaitFor(() => Find("GameSelectUI/InfoDialog(Clone)") != null, "password result");
		Assert.Equal("Password Change Successful", Text("GameSelectUI/InfoDialog(Clone)/Text"));

		Find("GameSelectUI/Profile/NameEntry").GetComponent<Text>().text = "Ravi";
		// The name label is asserted straight after the click, with no frame in between.
		aDlg.OnProfileNameOkClicked(aDlg.gameObject);
		Assert.Equal("Ravi", Text("GameSelectUI/Profile/Text_Name"));
		Find("GameSelectUI/Profile").GetComponent<MainUIProfileImgChooser>().ProfileImgChooseButtonClicked(Find("GameSelectUI/Profile/AvatarChooser/profile_pics_3"));
		Assert.Equal("profile_pics_3", GenLocalDataCache.GetProfileImageStr());
		Assert.Equal("profile_pics_3", Find("GameSelectUI/Profile/ProfileImage").GetComponent<Image>().overrideSprite.name);
	}

	/// <summary>The leaderboard, pals, gifts and buy pages fill their rows.</summary>
	[Fact]
	public void PagesFillTheirRows()
	{
		MainUIUIDataManager aData = Find("GameSelectUI").GetComponent<MainUIUIDataManager>();
		aData.SetupLeaderboard();
		aData.SetupPokerPals();
		aData.SetupGiftData();
		aData.SetupBuyData();
		// The four pages fill over later frames, and 200 frames give them room.
		Tick(200);
		Assert.Equal("1.", Rows("GameSelectUI/Leaderboard/Container", "Text_Serial")[0]);
		Assert.Equal("$9.9M", Rows("GameSelectUI/Leaderboard/Container", "Text_Info")[0]);
		// Each pal row's status is one of the three states.
		Assert.Contains(Rows("GameSelectUI/PokerPals/Container", "Text_Info")[0], new[] { "Online", "Offline", "Playing" });
		List<string> aGifts = Rows("GameSelectUI/Gifts/GiftReceive", "Text_Gift");
		aGifts.AddRange(Rows("GameSelectUI/Gifts/GiftSend", "Text_Gift"));
		aGifts.AddRange(Rows("GameSelectUI/Gifts/Invite", "Text_Gift"));
		// The first row found comes from whichever gift container has rows first, so the pattern
		// allows all three kinds.
		Assert.Matches("^(NiceFellow[0-9]+ has gifted you chips|Send chips to NiceFellow[0-9]+|Invite NiceFellow[0-9]+ to play)$", aGifts[0]);
		Assert.EndsWith("% Extra!", Rows("GameSelectUI/Buy/Container", "Text_Info")[0]);
	}

	/// <summary>Disclaimer, settings pages, auto-refill, mute, and log-out to 00Logo with the token cleared.</summary>
	[Fact]
	public void SettingsDisclaimerMuteAndLogout()
	{
		Find("GameSelectUI/Disclaimer").GetComponent<DisclaimerScript>().OnAcceptPressed(0.5f);
		Tick(10);
		Assert.Null(Find("GameSelectUI/Disclaimer"));
		// Acceptance is stored in PlayerPrefs under a key holding the player ID. Going to a lobby
		// and back then checks the disclaimer stays gone.
		Assert.Equal(1, PlayerPrefs.GetInt("Diclaimer_" + GenLocalDataCache.GetPlayerData().mPlayerID + "_v1.0", 0));
		Find("GameSelectUI").GetComponent<MainUIManager>().OnGameFamilyChosen(0);
		WaitScene("03main_screen");
		Find("TexasLobbyUI/Profile").GetComponent<MainUIProfileDlg>().OnMainMenuClicked();
		WaitScene("02Game_select");
		Tick(2);
		Assert.Null(Find("GameSelectUI/Disclaimer"));

		MainUISettingsHandler aSettings = Find("GameSelectUI/Settings").GetComponent<MainUISettingsHandler>();
		Animator aAnim = Find("GameSelectUI/Settings").GetComponent<Animator>();
		aSettings.OnButtonPress((int)ButtonId.HandRankings);
		Tick(5);
		Assert.Equal(1, aAnim.GetInteger("NextState"));
		aSettings.OnButtonPress((int)ButtonId.Disclaimer);
		Tick(5);
		Assert.Equal("Disclaimer", Text("GameSelectUI/AcceptDialog(Clone)/Text_Heading"));
		Assert.Equal("OK", Text("GameSelectUI/AcceptDialog(Clone)/Btn_Accept"));
		aSettings.OnButtonPress((int)ButtonId.HelpGames);
		aSettings.OnButtonPress((int)ButtonId.HelpNext);
		Tick(10);
		Assert.Equal(1, Find("GameSelectUI/Settings/HelpGames/Page2").GetComponent<Animator>().GetInteger("StartAnim"));
		Find("GameSelectUI/Settings/Toggle_AutoRefill").GetComponent<Toggle>().isOn = false;
		aSettings.OnButtonPress((int)ButtonId.AutoRefill);
		Assert.False(GameClient.mInstance.mRefillButtonShow);

		MuteSounds aMute = Find("GameSelectUI/Mute").GetComponent<MuteSounds>();
		// The private click handler is called through reflection, as a click on the object would
		// call it.
		typeof(MuteSounds).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(aMute, null);
		Assert.Equal(0.0f, AudioListener.volume);
		// The muted state shows the profile_pics_1 sprite, and sound on shows profile_pics_0.
		Assert.Equal("profile_pics_1", Find("GameSelectUI/Mute").GetComponent<SpriteRenderer>().sprite.name);
		// The volume changed elsewhere: the mute's flag and sprite follow it.
		AudioListener.volume = 1.0f;
		Tick(2);
		Assert.Equal(1.0f, AudioListener.volume);
		Assert.Equal("profile_pics_0", Find("GameSelectUI/Mute").GetComponent<SpriteRenderer>().sprite.name);
		AudioListener.volume = 0.0f;
		Tick(2);
		Assert.Equal(0.0f, AudioListener.volume);
		Assert.Equal("profile_pics_1", Find("GameSelectUI/Mute").GetComponent<SpriteRenderer>().sprite.name);

		Find("GameSelectUI/Profile").GetComponent<MainUIProfileDlg>().OnButtonClick(0);
		WaitScene("01Login");
		Assert.Equal(string.Empty, GenLocalDataCache.GetGenericData().mAccessToken);
		// The default "x" is returned only when the key is missing. An empty result therefore
		// means the key holds an empty token.
		Assert.Equal(string.Empty, PlayerPrefs.GetString("mAccessToken", "x"));
	}
}
