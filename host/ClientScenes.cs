using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The client's scenes, built as the editor would have laid them out: blank placeholder objects
/// with the project's components, wired as their public fields and child lookups need. The lobby
/// and table issues fill their scenes here.
/// </summary>
public static class ClientScenes
{
	public static void Register()
	{
		EngineLoop.RegisterScene("00Logo", BuildLogo);
		EngineLoop.RegisterScene("01Login", BuildLogin);
		EngineLoop.RegisterScene("02Game_select", BuildGameSelect);
		EngineLoop.RegisterScene("03main_screen", BuildTexasLobby);
		EngineLoop.RegisterScene("05TeenPattiLobby", BuildTeenPattiLobby);
		EngineLoop.RegisterScene(GameClient.TexasTableScene, BuildTexasTable);
		EngineLoop.RegisterScene(GameClient.TeenPattiTableScene, BuildTeenPattiTable);
	}

	/// <summary>A new object under pParent (a root object when null).</summary>
	public static GameObject Make(string pName, GameObject pParent)
	{
		GameObject aObj = new GameObject(pName);
		if (pParent != null)
			aObj.transform.SetParent(pParent.transform);
		return aObj;
	}

	/// <summary>An object with a Text showing pText.</summary>
	public static Text MakeText(string pName, GameObject pParent, string pText)
	{
		Text aText = Make(pName, pParent).AddComponent<Text>();
		aText.text = pText;
		return aText;
	}

	static CanvasGroup MakeGroup(string pName, GameObject pParent, float pAlpha)
	{
		CanvasGroup aGroup = Make(pName, pParent).AddComponent<CanvasGroup>();
		aGroup.alpha = pAlpha;
		return aGroup;
	}

	static void BuildLogo()
	{
		GameObject aRoot = Make("LogoUI", null);
		LogoUIManager aLogo = aRoot.AddComponent<LogoUIManager>();
		aLogo.Connecting = MakeGroup("Connecting", aRoot, 1.0f);
		MakeText("Text", aLogo.Connecting.gameObject, "Connecting...");
		aLogo.FailMsg = MakeGroup("FailMsg", aRoot, 0.0f);
		MakeText("Text", aLogo.FailMsg.gameObject, "Could not connect. Retry: call LogoUI LogoUIManager AttemptReconnect");
		aLogo.Fader = MakeGroup("Fader", aRoot, 0.0f);
	}

	static void BuildLogin()
	{
		GameObject aRoot = Make("LoginUI", null);
		aRoot.AddComponent<LangLocalizationManager>();
		LoginScreenScroller aLogin = aRoot.AddComponent<LoginScreenScroller>();
		aLogin.mAnim = aRoot.AddComponent<Animator>();
		aLogin.Camera = Make("Camera", aRoot).AddComponent<Camera>();
		aLogin.Camera.gameObject.AddComponent<IcObjectMover>();
		aLogin.mCanvas = Make("Canvas", aRoot).AddComponent<Canvas>();
		aLogin.CanvasObj = aLogin.mCanvas.gameObject;
		aLogin.mUIBase = Make("UIBase", aLogin.CanvasObj);
		aLogin.mUIBase.AddComponent<IcObjectMover>();
		GameObject aPanel = Make("Panel", aLogin.mUIBase);
		MakeText("Text", aPanel, "Log in: call LoginUI LoginScreenScroller AttemptLogin 6 <email> <password> false (5 ... true registers; StartMove 4: as a guest)");
		aLogin.PanelVec = new GameObject[] { aPanel };
		aLogin.InfoDialog = MakeInfoDialog();
	}

	/// <summary>The info dialog prefab: a Text that UIPrefabInfoDialog fills.</summary>
	public static GameObject MakeInfoDialog()
	{
		GameObject aDialog = Make("InfoDialog", null);
		aDialog.AddComponent<RectTransform>();
		aDialog.AddComponent<UIPrefabInfoDialog>();
		MakeText("Text", aDialog, string.Empty);
		EngineLoop.MakePrefab(aDialog);
		return aDialog;
	}

	static void BuildGameSelect()
	{
		GameObject aRoot = Make("GameSelectUI", null);
		aRoot.AddComponent<LangLocalizationManager>();
		GameObject aDisclaimerObj = Make("Disclaimer", aRoot);
		aDisclaimerObj.AddComponent<Animator>();
		DisclaimerScript aDisclaimer = aDisclaimerObj.AddComponent<DisclaimerScript>();
		aDisclaimer.HeadingKey = "Legal.DisclaimerHeading";
		aDisclaimer.TextKey = "Legal.DisclaimerData";
		aDisclaimer.mHeading = MakeText("Heading", aDisclaimerObj, string.Empty);
		aDisclaimer.mContent = MakeText("Content", aDisclaimerObj, string.Empty);
		aDisclaimer.LangManagerObj = aRoot;
		BuildGameSelectMenu(aRoot);
	}

	static void BuildTexasLobby()
	{
		BuildTexasLobbyUI();
	}

	static void BuildTeenPattiLobby()
	{
		BuildTeenPattiLobbyUI();
	}

	/// <summary>The table menu: GameUIMain with its exit menu and stand-up button.</summary>
	static GameObject MakeTableMenu()
	{
		GameObject aRoot = Make("GameUI", null);
		GameUIMain aMain = aRoot.AddComponent<GameUIMain>();
		aMain.ExitMenuObj = Make("ExitMenu", aRoot);
		aMain.ExitMenuObj.AddComponent<Animator>();
		aMain.BaseMenuObj = Make("BaseMenu", aRoot);
		aMain.BaseMenuObj.AddComponent<Animator>();
		aMain.StandUpButton = Make("StandUpButton", aRoot);
		aMain.StandUpButton.AddComponent<CanvasGroup>();
		aMain.StandUpButton.AddComponent<IcAlphaFader>();
		aMain.SoundPlayer = Make("SoundPlayer", aRoot).AddComponent<SfxPlayer>();
		aMain.ScreenShotName = "shot";
		return aRoot;
	}

	static void BuildTexasTable()
	{
		MakeTableMenu();
	}

	static void BuildTeenPattiTable()
	{
		MakeTableMenu();
	}
	// ---- The lobby and menu scenes (02Game_select's menu, 03main_screen, 05TeenPattiLobby) ----

	/// <summary>The stakes (bet levels) of the lobbies' room buttons; from level 1, as MainUIManager.HandleInput takes 0 for log-out.</summary>
	static readonly int[] sLobbyBetLevels = new int[] { 1, 3, 5, 8 };

	static Text MakeTextLabel(string pName, GameObject pParent)
	{
		return MakeText(pName, pParent, string.Empty);
	}

	/// <summary>An object with a CanvasGroup at pAlpha and an IcAlphaFader (a dialog that fades in and out).</summary>
	static GameObject MakeFadeDialog(string pName, GameObject pParent, float pAlpha)
	{
		GameObject aObj = MakeGroup(pName, pParent, pAlpha).gameObject;
		aObj.AddComponent<IcAlphaFader>();
		return aObj;
	}

	/// <summary>The parts every lobby scene has on its root: language manager, canvas, the lobby
	/// controller, the page router, the header (MainUIStatUpdater) and the profile dialog.</summary>
	static MainUIManager BuildLobbyMain(GameObject pRoot, string pHelp)
	{
		if (pRoot.GetComponent<LangLocalizationManager>() == null)
			pRoot.AddComponent<LangLocalizationManager>();
		Canvas aCanvas = pRoot.AddComponent<Canvas>();
		MakeText("Help", pRoot, pHelp);
		MainUIManager aManager = pRoot.AddComponent<MainUIManager>();
		aManager.BetLevels = sLobbyBetLevels;
		MainUIUIDataManager aData = pRoot.AddComponent<MainUIUIDataManager>();
		aManager.UIDataManager = aData;

		GameObject aHeader = Make("Header", pRoot);
		MainUIStatUpdater aStats = aHeader.AddComponent<MainUIStatUpdater>();
		aStats.ProfileButton = Make("ProfileButton", aHeader);
		aStats.ProfileButton.AddComponent<Image>();
		aStats.PlayerDisplayName = MakeTextLabel("Text_Name", aHeader);
		aStats.TextRank = MakeTextLabel("Text_Rank", aHeader).gameObject;
		aStats.TextARA = MakeTextLabel("Text_Ara", aHeader).gameObject;
		aStats.TextMoney = MakeTextLabel("Text_Money", aHeader).gameObject;
		aStats.TextPlayersOnline = MakeTextLabel("Text_PlayersOnline", aHeader).gameObject;
		aStats.TextFriendsOnline = MakeTextLabel("Text_FriendsOnline", aHeader).gameObject;
		aStats.LangObj = pRoot;
		aStats.GameRooms = new GameObject[0];
		aStats.mRequestStatsOfRoomType = new short[0];
		aStats.RoomPlrsOnline = new Text[0];
		aData.MainUI = aHeader;

		GameObject aProfile = Make("Profile", pRoot);
		aProfile.AddComponent<Animator>();
		MainUIProfileDlg aDlg = aProfile.AddComponent<MainUIProfileDlg>();
		aDlg.ProfileButton = Make("ProfileImage", aProfile);
		aDlg.ProfileButton.AddComponent<Image>();
		aDlg.ProfileText = MakeTextLabel("Text_Name", aProfile).gameObject;
		aDlg.IDText = MakeTextLabel("Text_ID", aProfile).gameObject;
		aDlg.CashDollarsText = MakeTextLabel("Text_Chips", aProfile).gameObject;
		aDlg.RankText = MakeTextLabel("Text_Rank", aProfile).gameObject;
		aDlg.LocationText = MakeTextLabel("Text_Location", aProfile).gameObject;
		aDlg.WinsText = MakeTextLabel("Text_Wins", aProfile).gameObject;
		aDlg.WinsPercentText = MakeTextLabel("Text_WinsPercent", aProfile).gameObject;
		aDlg.GamesPlayedText = MakeTextLabel("Text_GamesPlayed", aProfile).gameObject;
		aDlg.BestHandText = MakeTextLabel("Text_BestHand", aProfile).gameObject;
		aDlg.PlayerIDEntryText = MakeTextLabel("NameEntry", aProfile).gameObject;
		aDlg.UIDialog = MakeInfoDialog();
		aDlg.mCanvas = aCanvas;
		aDlg.LangObj = pRoot;
		aDlg.MainUIManager = aManager;
		aDlg.AvatarChooseDialogueBox = MakeFadeDialog("AvatarChooser", aProfile, 0.0f);
		foreach (Sprite lSprite in Resources.LoadAll<Sprite>("profile_pics"))
			Make(lSprite.name, aDlg.AvatarChooseDialogueBox).AddComponent<Image>().sprite = lSprite;
		aProfile.AddComponent<MainUIProfileImgChooser>().ProfileButton = aStats.ProfileButton;
		aDlg.PasswordChangeDlg = MakeFadeDialog("PasswordDlg", aProfile, 0.0f);
		GameObject aPwdBase = Make("Panel_Base", aDlg.PasswordChangeDlg);
		Make("PwdInputField", aPwdBase).AddComponent<InputField>();
		Make("PwdConfirm", aPwdBase).AddComponent<InputField>();
		aStats.mProfileDlgHandler = aDlg;
		aData.ProfilePageObj = aProfile;
		return aManager;
	}

	/// <summary>The buy-in dialog (MainUITableOptionSimple), hidden until a room is chosen.</summary>
	static GameObject BuildTableOptions(GameObject pRoot, MainUIManager pManager)
	{
		GameObject aObj = MakeFadeDialog("TableOptions", pRoot, 0.0f);
		MainUITableOptionSimple aOptions = aObj.AddComponent<MainUITableOptionSimple>();
		aOptions.LanguageManagerObj = pRoot;
		GameObject aNormal = Make("Panel_Normal", aObj);
		aOptions.mBetSlider = Make("Slider_Bets", aNormal).AddComponent<Slider>();
		aOptions.mBuyIn = MakeTextLabel("Text_BuyIn", aNormal);
		aOptions.mBuyInMin = MakeTextLabel("Text_BuyInMin", aNormal);
		aOptions.mBuyInMax = MakeTextLabel("Text_BuyInMax", aNormal);
		aOptions.aBuyInToggle = Make("Toggle_BuyInMax", aNormal).AddComponent<Toggle>();
		aOptions.AutoRefillToggle = Make("Toggle_AutoRefill", aObj).AddComponent<Toggle>();
		GameObject aRules = Make("Panel_Rules", aObj);
		aOptions.mRakePercentText = MakeTextLabel("Text_Rake", aRules);
		aOptions.mRakeMaxText = MakeTextLabel("Text_RakeMax", aRules);
		aOptions.mBlindRounds = MakeTextLabel("Text_BlindRounds", aRules);
		aOptions.mBlindRoundModeText = MakeTextLabel("Text_BlindRoundMode", aRules);
		aOptions.mSeenRoundsText = MakeTextLabel("Text_SeenRounds", aRules);
		aOptions.mSeenRoundModeText = MakeTextLabel("Text_SeenRoundMode", aRules);
		aOptions.mMaxChaalText = MakeTextLabel("Text_MaxChaal", aRules);
		aOptions.mPotMax = MakeTextLabel("Text_PotMax", aRules);
		aOptions.PlayButton = Make("PlayButton", aObj).AddComponent<Button>();
		pManager.TableOptionsObj = aObj;
		pRoot.GetComponent<MainUIUIDataManager>().TableSettingsObj = aObj;
		return aObj;
	}

	/// <summary>A family's room buttons: MainUIRoomsHandler with the room-button prefab (Button,
	/// CanvasGroup and the labels MainUIStatUpdater fills) and its container.</summary>
	static MainUIRoomsHandler BuildRooms(string pName, GameObject pRoot, string pRoomType, int pPrefix)
	{
		GameObject aObj = Make(pName, pRoot);
		MainUIRoomsHandler aRooms = aObj.AddComponent<MainUIRoomsHandler>();
		aRooms.RoomType = pRoomType;
		aRooms.ButtonPrefix = pPrefix;
		aRooms.MainUIManagerObj = pRoot;
		aRooms.ButtonPanelContainer = Make("Container", aObj);
		GameObject aButton = Make("RoomButton", null);
		aButton.AddComponent<Button>();
		aButton.AddComponent<CanvasGroup>();
		MakeTextLabel("Text_Table_Size", aButton);
		MakeTextLabel("Text_Players", aButton);
		MakeTextLabel("Text_ActiveRooms", aButton);
		EngineLoop.MakePrefab(aButton);
		aRooms.ButtonPanelPrefab = aButton;
		return aRooms;
	}

	/// <summary>The header's players-online counts of MainUIStatUpdater's three groups.</summary>
	static Text[] MakeRoomPlayerTexts(GameObject pRoot)
	{
		GameObject aHeader = pRoot.transform.Find("Header").gameObject;
		return new Text[] { MakeTextLabel("Text_PlayersTexas", aHeader), MakeTextLabel("Text_PlayersTexasPrivate", aHeader), MakeTextLabel("Text_PlayersOther", aHeader) };
	}

	/// <summary>A row prefab with a component T and the named Texts and Images.</summary>
	static GameObject MakeRowPrefab<T>(string pName, string[] pTexts, string pImagePath) where T : Component
	{
		GameObject aRow = Make(pName, null);
		aRow.AddComponent<T>();
		foreach (string lText in pTexts)
			MakeTextLabel(lText, aRow);
		GameObject aParent = aRow;
		foreach (string lPart in pImagePath.Split('/'))
			aParent = Make(lPart, aParent);
		aParent.AddComponent<Image>();
		EngineLoop.MakePrefab(aRow);
		return aRow;
	}

	static GameObject MakeScrollbar(string pName, GameObject pParent)
	{
		GameObject aObj = Make(pName, pParent);
		aObj.AddComponent<Scrollbar>();
		return aObj;
	}

	/// <summary>02Game_select: header, profile, settings, leaderboard, pals, gifts, buy chips, mute
	/// and the game-family buttons (MainUIManager.OnGameFamilyChosen).</summary>
	static void BuildGameSelectMenu(GameObject pRoot)
	{
		BuildLobbyMain(pRoot, "Game: call GameSelectUI MainUIManager OnGameFamilyChosen 0 (Texas) | 1 (Teen Patti); pages: call GameSelectUI MainUIUIDataManager SetupLeaderboard | SetupPokerPals | SetupGiftData | SetupBuyData; settings: call GameSelectUI/Settings MainUISettingsHandler OnButtonPress <ButtonId>; profile: call GameSelectUI/Profile MainUIProfileDlg OnButtonClick 0 (log out)");
		MainUIUIDataManager aData = pRoot.GetComponent<MainUIUIDataManager>();

		GameObject aSettingsObj = Make("Settings", pRoot);
		aSettingsObj.AddComponent<Animator>();
		MainUISettingsHandler aSettings = aSettingsObj.AddComponent<MainUISettingsHandler>();
		aSettings.LangManagerObj = pRoot;
		aSettings.CanvasObj = pRoot;
		aSettings.CreditsScroller = MakeGroup("Credits", aSettingsObj, 0.0f).gameObject;
		MainUISettingsCreditScroller aCredits = aSettings.CreditsScroller.AddComponent<MainUISettingsCreditScroller>();
		aCredits.YSpeed = 40.0f;
		aCredits.YGap = 20.0f;
		MakeText("Text", aSettings.CreditsScroller, "Credits");
		aSettings.InterfaceHelp = MakeHelpPages("HelpInterface", aSettingsObj, 4);
		aSettings.TexasHoldemHelp = MakeHelpPages("HelpGames", aSettingsObj, 6);
		GameObject aRankings = Make("Rankings", aSettingsObj);
		for (int i = 0; i < 5; i++)
			Make("Card" + i, aRankings).AddComponent<Animator>();
		aSettings.RankingCardHolders = new GameObject[] { aRankings };
		aSettings.mRefillToggle = Make("Toggle_AutoRefill", aSettingsObj).AddComponent<Toggle>();
		GameObject aAccept = Make("AcceptDialog", null);
		UIAcceptDialog aAcceptDlg = aAccept.AddComponent<UIAcceptDialog>();
		aAcceptDlg.HeadingText = MakeTextLabel("Text_Heading", aAccept);
		aAcceptDlg.ContentText = MakeTextLabel("Text_Content", aAccept);
		aAcceptDlg.ButtonText = MakeTextLabel("Btn_Accept", aAccept);
		EngineLoop.MakePrefab(aAccept);
		aSettings.InfoDialog = aAccept;
		aData.SettingsObj = aSettingsObj;

		GameObject aBoardObj = Make("Leaderboard", pRoot);
		MainUILeaderboardHandler aBoard = aBoardObj.AddComponent<MainUILeaderboardHandler>();
		aBoard.LeaderboardContainer = Make("Container", aBoardObj);
		aBoard.LeaderboardScrollbar = MakeScrollbar("Scrollbar", aBoardObj);
		aBoard.PrefabBoardEntry = MakeRowPrefab<MainUIItemGeneric>("BoardEntry", new string[] { "Text_Serial", "Text_Info", "Text_Wins" }, "Image_Mask/Image_Profile");
		aBoard.LangManagerObj = pRoot;
		aData.LeaderboardObj = aBoardObj;

		GameObject aPalsObj = Make("PokerPals", pRoot);
		MainUIPokerPalsHandler aPals = aPalsObj.AddComponent<MainUIPokerPalsHandler>();
		aPals.PokerPalsContainer = Make("Container", aPalsObj);
		aPals.PokerPalsScrollbar = MakeScrollbar("Scrollbar", aPalsObj);
		aPals.PrefabPals = MakeRowPrefab<MainUIItemGeneric>("PalEntry", new string[] { "Text_Info" }, "Image_Profile");
		aPals.LangManagerObj = pRoot;
		aData.PokerPalsPageObj = aPalsObj;

		GameObject aGiftObj = Make("Gifts", pRoot);
		aGiftObj.AddComponent<MainUIGiftScreen>().mAnim = aGiftObj.AddComponent<Animator>();
		MainUIGiftHandler aGifts = aGiftObj.AddComponent<MainUIGiftHandler>();
		aGifts.GiftPickContainer = Make("GiftReceive", aGiftObj);
		aGifts.GiftGiveContainer = Make("GiftSend", aGiftObj);
		aGifts.InviteContainer = Make("Invite", aGiftObj);
		aGifts.GiftReceiveScrollbar = MakeScrollbar("GiftReceiveScrollbar", aGiftObj);
		aGifts.GiftGiveScrollbar = MakeScrollbar("GiftSendScrollbar", aGiftObj);
		aGifts.InviteScrollbar = MakeScrollbar("InviteScrollbar", aGiftObj);
		aGifts.PrefabReceive = MakeRowPrefab<MainUIGiftItem>("GiftReceiveEntry", new string[] { "Text_Gift" }, "Image_Profile");
		aGifts.PrefabSend = MakeRowPrefab<MainUIGiftItem>("GiftSendEntry", new string[] { "Text_Gift" }, "Image_Profile");
		aGifts.PrefabInviteFB = MakeRowPrefab<MainUIGiftItem>("InviteEntry", new string[] { "Text_Gift" }, "Image_Profile");
		aGifts.LangManagerObj = pRoot;
		aData.GiftPageObj = aGiftObj;

		GameObject aBuyObj = Make("Buy", pRoot);
		MainUIBuyHandler aBuy = aBuyObj.AddComponent<MainUIBuyHandler>();
		aBuy.BuyContainer = Make("Container", aBuyObj);
		aBuy.Prefab = MakeRowPrefab<MainUIBuyItem>("BuyEntry", new string[] { "Text_Info", "Text_Chips" }, "Btn_Buy");
		MakeTextLabel("Text", aBuy.Prefab.transform.Find("Btn_Buy").gameObject);
		aData.BuyPageObj = aBuyObj;

		GameObject aMute = Make("Mute", pRoot);
		aMute.AddComponent<SpriteRenderer>().sprite = GenMiscHelpers.GetProfileSpriteFromResources("profile_pics_0");
		aMute.AddComponent<MuteSounds>().mutedSprite = GenMiscHelpers.GetProfileSpriteFromResources("profile_pics_1");
	}

	/// <summary>Help pages: element 0 is the parent (Animator "TutorialState", CanvasGroup), the
	/// others the pages (Animator "StartAnim").</summary>
	static GameObject[] MakeHelpPages(string pName, GameObject pParent, int pCount)
	{
		GameObject[] aPages = new GameObject[pCount];
		aPages[0] = MakeGroup(pName, pParent, 0.0f).gameObject;
		aPages[0].AddComponent<Animator>();
		for (int i = 1; i < pCount; i++)
		{
			aPages[i] = Make("Page" + i, aPages[0]);
			aPages[i].AddComponent<Animator>();
		}
		return aPages;
	}

	/// <summary>03main_screen: the Texas lobby.</summary>
	static void BuildTexasLobbyUI()
	{
		GameObject aRoot = Make("TexasLobbyUI", null);
		MainUIManager aManager = BuildLobbyMain(aRoot, "Rooms: call TexasLobbyUI/TexasRooms MainUIRoomsHandler OnButtonPress <row>; buy-in: call TexasLobbyUI/TableOptions/Panel_Normal/Slider_Bets Slider set_value <n> then call TexasLobbyUI/TableOptions MainUITableOptionSimple OnBettingScrollbarChanged; play: call TexasLobbyUI MainUIManager OnPlayButtonPressed; back: call TexasLobbyUI/Profile MainUIProfileDlg OnMainMenuClicked");
		MainUIRoomsHandler aRooms = BuildRooms("TexasRooms", aRoot, "Texas", 0);
		aManager.RoomsHandler = aRooms;
		aManager.RoomType = MpRoomTypes.MPRT01_TexasHoldem;
		MainUIStatUpdater aStats = aRoot.GetComponentInChildren<MainUIStatUpdater>();
		aStats.GameRooms = new GameObject[] { aRooms.gameObject };
		aStats.mRequestStatsOfRoomType = new short[] { MpRoomTypes.MPRT01_TexasHoldem };
		aStats.RoomPlrsOnline = MakeRoomPlayerTexts(aRoot);
		BuildTableOptions(aRoot, aManager);
	}

	/// <summary>05TeenPattiLobby: the Teen Patti lobby with its Royal, Open (Muflis) and Variations
	/// rooms and the private-table search.</summary>
	static void BuildTeenPattiLobbyUI()
	{
		GameObject aRoot = Make("TeenPattiLobbyUI", null);
		MainUIManager aManager = BuildLobbyMain(aRoot, "Rooms: call TeenPattiLobbyUI/RoyalRooms|OpenRooms|VariationRooms MainUIRoomsHandler OnButtonPress <row>; private: call TeenPattiLobbyUI/PrivateTables MainUIPrivateTables OnButtonClick 0, set TeenPattiLobbyUI/PrivateTables/Chooser/Password <pwd>, OnButtonClick 2; play: call TeenPattiLobbyUI MainUIManager OnPlayButtonPressed");
		MainUIManagerTP aManagerTP = aRoot.AddComponent<MainUIManagerTP>();
		aManagerTP.MainUIManager = aManager;
		aManagerTP.RoomsHandlers = new MainUIRoomsHandler[] { BuildRooms("RoyalRooms", aRoot, "TeenPatti", 0), BuildRooms("OpenRooms", aRoot, "TeenPatti", 1), BuildRooms("VariationRooms", aRoot, "TeenPatti", 2) };
		aManagerTP.RoomTypes = new short[] { MpRoomTypes.MPRT10_RoyalTeenPatti, MpRoomTypes.MPRT11_Muflis, MpRoomTypes.MPRT30_VariationTeenPatti };
		MainUIStatUpdater aStats = aRoot.GetComponentInChildren<MainUIStatUpdater>();
		aStats.GameRooms = new GameObject[aManagerTP.RoomsHandlers.Length];
		for (int i = 0; i < aStats.GameRooms.Length; i++)
			aStats.GameRooms[i] = aManagerTP.RoomsHandlers[i].gameObject;
		aStats.mRequestStatsOfRoomType = aManagerTP.RoomTypes;
		aStats.RoomPlrsOnline = MakeRoomPlayerTexts(aRoot);
		GameObject aOptions = BuildTableOptions(aRoot, aManager);

		GameObject aPrivateObj = Make("PrivateTables", aRoot);
		MainUIPrivateTables aPrivate = aPrivateObj.AddComponent<MainUIPrivateTables>();
		aPrivate.PanelPrivateTableChooser = MakeFadeDialog("Chooser", aPrivateObj, 0.0f);
		aPrivate.TableOptionsSimple = aOptions;
		aPrivate.LangObject = aRoot;
		aPrivate.InfoDialogPrefab = MakeInfoDialog();
		aPrivate.CanvasObj = aRoot;
		aPrivate.UIManagerTP = aRoot;
		aPrivate.GameType = Make("GameType", aPrivate.PanelPrivateTableChooser).AddComponent<Dropdown>();
		aPrivate.GameType.options.Add(new Dropdown.OptionData("Royal"));
		aPrivate.GameType.options.Add(new Dropdown.OptionData("Variations"));
		aPrivate.RoomSize = Make("RoomSize", aPrivate.PanelPrivateTableChooser).AddComponent<Dropdown>();
		aPrivate.RoomSize.options.Add(new Dropdown.OptionData("7"));
		aPrivate.RoomSize.options.Add(new Dropdown.OptionData("2"));
		aPrivate.Password = Make("Password", aPrivate.PanelPrivateTableChooser).AddComponent<InputField>();
		aPrivate.OkButton = Make("OkButton", aPrivate.PanelPrivateTableChooser).AddComponent<Button>();
	}
}
