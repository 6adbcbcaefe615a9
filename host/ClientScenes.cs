/*
 * Builds every client scene in code rather than from scene files. Register pairs each scene name
 * with a builder. Each builder makes named root objects, adds the project's components, and fills
 * the public fields and child names those components use. The small Make helpers create objects
 * under a parent, so paths like "TexasLobbyUI/TableOptions/Panel_Normal/Slider_Bets" exist for
 * ClientHost.Find. Shared steps must run in order: BuildLobbyMain before BuildHeader (which finds
 * "Profile"), BuildHeader before MakeRoomPlayerTexts (which finds "Header"), and MakeTableCommon
 * before the table builders look up "ProfileShort" and "Refill". Many scenes carry a "Help" Text
 * that spells out the host commands for that screen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The client's scenes, built as the editor would have laid them out: blank placeholder objects
/// with the project's components, wired as their public fields and child lookups need.
/// </summary>
public static class ClientScenes
{
	/// <summary>
	/// ClientHost.Start calls this before loading 00Logo, so every scene name must be registered by
	/// then; a name missing here has no builder for its scene.
	/// </summary>
	public static void Register()
	{
		EngineLoop.RegisterScene("00Logo", BuildLogo);
		EngineLoop.RegisterScene("01Login", BuildLogin);
		EngineLoop.RegisterScene("02Game_select", BuildGameSelect);
		EngineLoop.RegisterScene("03main_screen", BuildTexasLobby);
		EngineLoop.RegisterScene("05TeenPattiLobby", BuildTeenPattiLobby);
		// The two table scenes use GameClient's constants instead of literals, so the name
		// registered here matches the name the client uses for the table scenes.
		EngineLoop.RegisterScene(GameClient.TexasTableScene, BuildTexasTable);
		EngineLoop.RegisterScene(GameClient.TeenPattiTableScene, BuildTeenPattiTable);
	}

	/// <summary>A new object under pParent (a root object when null).</summary>
	public static GameObject Make(string pName, GameObject pParent)
	{
		// With a null parent the object stays a root; ClientHost.Find only starts its path search
		// at parentless objects, so a root's name is the first word of every path below it.
		GameObject aObj = new GameObject(pName);
		if (pParent != null)
			aObj.transform.SetParent(pParent.transform);
		return aObj;
	}

	/// <summary>An object with a Text showing pText.</summary>
	public static Text MakeText(string pName, GameObject pParent, string pText)
	{
		// The Text sits on its own new child, so the path to it is the parent's path plus pName;
		// ClientHost's "texts" command prints it by that path.
		Text aText = Make(pName, pParent).AddComponent<Text>();
		aText.text = pText;
		return aText;
	}

	static CanvasGroup MakeGroup(string pName, GameObject pParent, float pAlpha)
	{
		// An alpha of 0 counts as faded out for ClientHost.IsHidden, so Texts under such a group
		// are listed with "(hidden)" until something raises the alpha.
		CanvasGroup aGroup = Make(pName, pParent).AddComponent<CanvasGroup>();
		aGroup.alpha = pAlpha;
		return aGroup;
	}

	static void BuildLogo()
	{
		// The logo screen's three groups start as the connect state shows them: Connecting visible
		// at alpha 1, FailMsg and Fader at 0.
		GameObject aRoot = Make("LogoUI", null);
		LogoUIManager aLogo = aRoot.AddComponent<LogoUIManager>();
		aLogo.Connecting = MakeGroup("Connecting", aRoot, 1.0f);
		MakeText("Text", aLogo.Connecting.gameObject, "Connecting...");
		aLogo.FailMsg = MakeGroup("FailMsg", aRoot, 0.0f);
		// The message names the retry command word for word: root path "LogoUI", component
		// "LogoUIManager", method "AttemptReconnect" with no arguments.
		MakeText("Text", aLogo.FailMsg.gameObject, "Could not connect. Retry: call LogoUI LogoUIManager AttemptReconnect");
		aLogo.Fader = MakeGroup("Fader", aRoot, 0.0f);
	}

	static void BuildLogin()
	{
		// Unlike the lobbies, the login root gets its LangLocalizationManager directly, and the
		// scroller's Animator is on the same root object.
		GameObject aRoot = Make("LoginUI", null);
		aRoot.AddComponent<LangLocalizationManager>();
		LoginScreenScroller aLogin = aRoot.AddComponent<LoginScreenScroller>();
		aLogin.mAnim = aRoot.AddComponent<Animator>();
		aLogin.Camera = Make("Camera", aRoot).AddComponent<Camera>();
		aLogin.Camera.gameObject.AddComponent<IcObjectMover>();
		aLogin.mCanvas = Make("Canvas", aRoot).AddComponent<Canvas>();
		// CanvasObj and mCanvas refer to one object, so the scroller reaches the canvas both as a
		// GameObject and as a component.
		aLogin.CanvasObj = aLogin.mCanvas.gameObject;
		aLogin.mUIBase = Make("UIBase", aLogin.CanvasObj);
		aLogin.mUIBase.AddComponent<IcObjectMover>();
		GameObject aPanel = Make("Panel", aLogin.mUIBase);
		// The help gives AttemptLogin's argument order; ClientHost.Convert turns the numbers and
		// "false"/"true" into the method's int and bool parameters.
		MakeText("Text", aPanel, "Log in: call LoginUI LoginScreenScroller AttemptLogin 6 <email> <password> false (5 ... true registers; StartMove 4: as a guest)");
		// PanelVec has only the single panel made here, so index 0 is its only valid entry.
		aLogin.PanelVec = new GameObject[] { aPanel };
		aLogin.InfoDialog = MakeInfoDialog();
	}

	/// <summary>The info dialog prefab: a Text that UIPrefabInfoDialog fills.</summary>
	public static GameObject MakeInfoDialog()
	{
		// Each call makes a fresh root dialog with a RectTransform and an empty Text child, then
		// passes it to EngineLoop.MakePrefab; login, the lobby profile, private tables and the
		// card pick each get their own.
		GameObject aDialog = Make("InfoDialog", null);
		aDialog.AddComponent<RectTransform>();
		aDialog.AddComponent<UIPrefabInfoDialog>();
		MakeText("Text", aDialog, string.Empty);
		EngineLoop.MakePrefab(aDialog);
		return aDialog;
	}

	static void BuildGameSelect()
	{
		// The disclaimer gets only localization keys and empty Heading and Content texts;
		// LangManagerObj points at this root, which carries the LangLocalizationManager.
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
		// The menu is built onto the same root, so BuildLobbyMain finds the
		// LangLocalizationManager added above and does not add a second one.
		BuildGameSelectMenu(aRoot);
	}

	/// <summary>
	/// The same builder serves each time 03main_screen is built; the lobby parts live in
	/// BuildTexasLobbyUI.
	/// </summary>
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
		// "GameUI" is a separate root from the table's "PlayUI". It is handed to the table
		// builder, whose chat panel reads its GameUIMain.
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
		// The field gets a fixed value, "shot", here.
		aMain.ScreenShotName = "shot";
		return aRoot;
	}

	static void BuildTexasTable()
	{
		BuildTexasTableUI(MakeTableMenu());
	}

	static void BuildTeenPattiTable()
	{
		BuildTeenPattiTableUI(MakeTableMenu());
	}
	// ---- The lobby and menu scenes (02Game_select's menu, 03main_screen, 05TeenPattiLobby) ----

	/// <summary>The stakes (bet levels) of the lobbies' room buttons.</summary>
	static readonly int[] mLobbyBetLevels = new int[] { 1, 3, 5, 8 };

	/// <summary>
	/// Labels start empty; the lobby and table components fill them once data arrives.
	/// </summary>
	static Text MakeTextLabel(string pName, GameObject pParent)
	{
		return MakeText(pName, pParent, string.Empty);
	}

	/// <summary>An object with a CanvasGroup at pAlpha and an IcAlphaFader (a dialog that fades in and out).</summary>
	static GameObject MakeFadeDialog(string pName, GameObject pParent, float pAlpha)
	{
		// The fader sits next to the CanvasGroup on one object; with alpha 0 the dialog starts
		// hidden and shows as "(hidden)" in listings.
		GameObject aObj = MakeGroup(pName, pParent, pAlpha).gameObject;
		aObj.AddComponent<IcAlphaFader>();
		return aObj;
	}

	/// <summary>The parts every lobby scene has on its root: language manager, canvas, the lobby
	/// controller, the page router and the profile dialog.</summary>
	static MainUIManager BuildLobbyMain(GameObject pRoot, string pHelp)
	{
		// The check matters for 02Game_select, whose builder adds the manager before calling here;
		// the lobby roots get it here.
		if (pRoot.GetComponent<LangLocalizationManager>() == null)
			pRoot.AddComponent<LangLocalizationManager>();
		// The Canvas is also handed to the profile dialog below as mCanvas.
		Canvas aCanvas = pRoot.AddComponent<Canvas>();
		MakeText("Help", pRoot, pHelp);
		MainUIManager aManager = pRoot.AddComponent<MainUIManager>();
		// Every lobby gets the same static array instance {1, 3, 5, 8}, not a copy.
		aManager.BetLevels = mLobbyBetLevels;
		// BuildHeader, BuildTableOptions and BuildGameSelectMenu fetch this component from the
		// root with GetComponent, so this method must run before them.
		MainUIUIDataManager aData = pRoot.AddComponent<MainUIUIDataManager>();
		aManager.UIDataManager = aData;

		// The child name "Profile" is a contract: BuildHeader finds it with
		// transform.Find("Profile").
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
		// NameEntry carries both a Text and an InputField on one object, so the host's "set"
		// command can write the field and also mirror the text into that Text.
		aDlg.PlayerIDEntryText.AddComponent<InputField>();
		aDlg.UIDialog = MakeInfoDialog();
		aDlg.mCanvas = aCanvas;
		aDlg.LangObj = pRoot;
		aDlg.MainUIManager = aManager;
		aDlg.AvatarChooseDialogueBox = MakeFadeDialog("AvatarChooser", aProfile, 0.0f);
		// One Image child per sprite found under Resources/profile_pics, named after the sprite.
		// With none found, the chooser stays empty.
		foreach (Sprite lSprite in Resources.LoadAll<Sprite>("profile_pics"))
			Make(lSprite.name, aDlg.AvatarChooseDialogueBox).AddComponent<Image>().sprite = lSprite;
		// The image chooser and the profile dialog share one ProfileButton object.
		aProfile.AddComponent<MainUIProfileImgChooser>().ProfileButton = aDlg.ProfileButton;
		aDlg.PasswordChangeDlg = MakeFadeDialog("PasswordDlg", aProfile, 0.0f);
		// The password inputs are not stored in any field here, so they are reached by their names
		// under PasswordDlg/Panel_Base.
		GameObject aPwdBase = Make("Panel_Base", aDlg.PasswordChangeDlg);
		Make("PwdInputField", aPwdBase).AddComponent<InputField>();
		Make("PwdConfirm", aPwdBase).AddComponent<InputField>();
		aData.ProfilePageObj = aProfile;
		return aManager;
	}

	/// <summary>The family lobby's header (MainUIStatUpdater: the player, the players online, the
	/// room rows' stats and configs), told of the profile dialog.</summary>
	static MainUIStatUpdater BuildHeader(GameObject pRoot)
	{
		// If BuildLobbyMain has not run on pRoot, this is null and the assignment to MainUI below
		// fails.
		MainUIUIDataManager aData = pRoot.GetComponent<MainUIUIDataManager>();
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
		aData.MainUI = aHeader;

		// Find only searches direct children, so this relies on BuildLobbyMain having made
		// "Profile" straight under the root.
		aStats.mProfileDlgHandler = pRoot.transform.Find("Profile").GetComponent<MainUIProfileDlg>();
		return aStats;
	}

	/// <summary>The buy-in dialog (MainUITableOptionSimple), hidden until a room is chosen.</summary>
	static GameObject BuildTableOptions(GameObject pRoot, MainUIManager pManager)
	{
		// The dialog is hidden at alpha 0 until a room is chosen.
		GameObject aObj = MakeFadeDialog("TableOptions", pRoot, 0.0f);
		MainUITableOptionSimple aOptions = aObj.AddComponent<MainUITableOptionSimple>();
		aOptions.LanguageManagerObj = pRoot;
		GameObject aNormal = Make("Panel_Normal", aObj);
		aOptions.mBetSlider = Make("Slider_Bets", aNormal).AddComponent<Slider>();
		// Laid out at its top, as Start sets it; the slider at its top buys in at the maximum.
		aOptions.mBetSlider.maxValue = 100;
		aOptions.mBetSlider.value = 100;
		// The listener runs OnBettingScrollbarChanged whenever the slider changes, which the lobby
		// help's "Slider set_value" command relies on. The table's BetSlider has no such link, and
		// its help calls OnSliderValChanged by hand.
		aOptions.mBetSlider.onValueChanged.AddListener(delegate { aOptions.OnBettingScrollbarChanged(); });
		aOptions.mBuyIn = MakeTextLabel("Text_BuyIn", aNormal);
		aOptions.mBuyInMin = MakeTextLabel("Text_BuyInMin", aNormal);
		aOptions.mBuyInMax = MakeTextLabel("Text_BuyInMax", aNormal);
		aOptions.aBuyInToggle = Make("Toggle_BuyInMax", aNormal).AddComponent<Toggle>();
		// Starts on, together with the slider at its 100 maximum.
		aOptions.aBuyInToggle.isOn = true;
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
		// The same object is stored twice, in the manager and in the data manager.
		pManager.TableOptionsObj = aObj;
		pRoot.GetComponent<MainUIUIDataManager>().TableSettingsObj = aObj;
		return aObj;
	}

	/// <summary>A family's room buttons: MainUIRoomsHandler with the room-button prefab (Button,
	/// CanvasGroup and the labels MainUIStatUpdater fills) and its container.</summary>
	static MainUIRoomsHandler BuildRooms(string pName, GameObject pRoot, string pRoomType, int pPrefix)
	{
		// ButtonPrefix is the list's index within its family (0, 1, ...), set by BuildRoomLists,
		// and RoomType is the family name, "Texas" or "TeenPatti".
		GameObject aObj = Make(pName, pRoot);
		MainUIRoomsHandler aRooms = aObj.AddComponent<MainUIRoomsHandler>();
		aRooms.RoomType = pRoomType;
		aRooms.ButtonPrefix = pPrefix;
		aRooms.MainUIManagerObj = pRoot;
		aRooms.ButtonPanelContainer = Make("Container", aObj);
		// The room button template is a root object, not a child of Container. It is made a prefab
		// and kept only through ButtonPanelPrefab.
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
		// "Header" must exist already, so BuildHeader has to run first. Three Texts are made
		// whatever the number of room lists: seven for Texas, three for Teen Patti.
		GameObject aHeader = pRoot.transform.Find("Header").gameObject;
		return new Text[] { MakeTextLabel("Text_PlayersTexas", aHeader), MakeTextLabel("Text_PlayersTexasPrivate", aHeader), MakeTextLabel("Text_PlayersOther", aHeader) };
	}

	/// <summary>A row prefab with a component T and the named Texts and Images.</summary>
	static GameObject MakeRowPrefab<T>(string pName, string[] pTexts, string pImagePath) where T : Component
	{
		// Each name in pTexts becomes an empty Text directly under the row. For example,
		// "Image_Mask/Image_Profile" makes Row/Image_Mask/Image_Profile, and the Image is put only
		// on the last part.
		GameObject aRow = Make(pName, null);
		aRow.AddComponent<T>();
		foreach (string lText in pTexts)
			MakeTextLabel(lText, aRow);
		GameObject aParent = aRow;
		foreach (string lPart in pImagePath.Split('/'))
			aParent = Make(lPart, aParent);
		aParent.AddComponent<Image>();
		// The row becomes a prefab only after its Texts and Image chain are in place, so the
		// template carries all of them.
		EngineLoop.MakePrefab(aRow);
		return aRow;
	}

	static GameObject MakeScrollbar(string pName, GameObject pParent)
	{
		// The GameObject is returned rather than the Scrollbar; callers needing the component, as
		// MakeVariationChooser does, call GetComponent.
		GameObject aObj = Make(pName, pParent);
		aObj.AddComponent<Scrollbar>();
		return aObj;
	}

	/// <summary>02Game_select: header, profile, settings, leaderboard, pals, gifts, buy chips, mute
	/// and the game-family buttons (MainUIManager.OnGameFamilyChosen).</summary>
	static void BuildGameSelectMenu(GameObject pRoot)
	{
		// The help names the 02Game_select commands: family choice (0 Texas, 1 Teen Patti), the
		// data pages, settings buttons and logging out.
		BuildLobbyMain(pRoot, "Game: call GameSelectUI MainUIManager OnGameFamilyChosen 0 (Texas) | 1 (Teen Patti); pages: call GameSelectUI MainUIUIDataManager SetupLeaderboard | SetupPokerPals | SetupGiftData | SetupBuyData; settings: call GameSelectUI/Settings MainUISettingsHandler OnButtonPress <ButtonId>; profile: call GameSelectUI/Profile MainUIProfileDlg OnButtonClick 0 (log out)");
		MainUIUIDataManager aData = pRoot.GetComponent<MainUIUIDataManager>();

		GameObject aSettingsObj = Make("Settings", pRoot);
		aSettingsObj.AddComponent<Animator>();
		MainUISettingsHandler aSettings = aSettingsObj.AddComponent<MainUISettingsHandler>();
		aSettings.LangManagerObj = pRoot;
		// CanvasObj is the root itself, which holds the Canvas added by BuildLobbyMain.
		aSettings.CanvasObj = pRoot;
		// The credits start hidden at alpha 0 and scroll with YSpeed 40 and YGap 20.
		aSettings.CreditsScroller = MakeGroup("Credits", aSettingsObj, 0.0f).gameObject;
		MainUISettingsCreditScroller aCredits = aSettings.CreditsScroller.AddComponent<MainUISettingsCreditScroller>();
		aCredits.YSpeed = 40.0f;
		aCredits.YGap = 20.0f;
		MakeText("Text", aSettings.CreditsScroller, "Credits");
		// MakeHelpPages counts the parent in pCount, so 4 gives three pages and 6 gives five.
		aSettings.InterfaceHelp = MakeHelpPages("HelpInterface", aSettingsObj, 4);
		aSettings.TexasHoldemHelp = MakeHelpPages("HelpGames", aSettingsObj, 6);
		GameObject aRankings = Make("Rankings", aSettingsObj);
		// Five card holders named Card0 to Card4, each with an Animator, all under one Rankings
		// object.
		for (int i = 0; i < 5; i++)
			Make("Card" + i, aRankings).AddComponent<Animator>();
		aSettings.RankingCardHolders = new GameObject[] { aRankings };
		aSettings.mRefillToggle = Make("Toggle_AutoRefill", aSettingsObj).AddComponent<Toggle>();
		// The accept dialog is a root prefab, not a child of Settings; only InfoDialog refers to
		// it.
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
		// Leaderboard rows have three labels and a profile Image nested under Image_Mask.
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
		// The Animator is added and assigned to MainUIGiftScreen.mAnim in one statement, so both
		// live on the Gifts object.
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
		// MakeRowPrefab put Btn_Buy directly under BuyEntry, so Find reaches it in the prefab. The
		// label goes inside the button.
		MakeTextLabel("Text", aBuy.Prefab.transform.Find("Btn_Buy").gameObject);
		aData.BuyPageObj = aBuyObj;

		GameObject aMute = Make("Mute", pRoot);
		// Both sprites come from Resources by name: profile_pics_0 is shown first, and
		// profile_pics_1 is held as the muted sprite.
		aMute.AddComponent<SpriteRenderer>().sprite = GenMiscHelpers.GetProfileSpriteFromResources("profile_pics_0");
		aMute.AddComponent<MuteSounds>().mutedSprite = GenMiscHelpers.GetProfileSpriteFromResources("profile_pics_1");
	}

	/// <summary>Help pages: element 0 is the parent (Animator "TutorialState", CanvasGroup), the
	/// others the pages (Animator "StartAnim").</summary>
	static GameObject[] MakeHelpPages(string pName, GameObject pParent, int pCount)
	{
		// Index 0 is the parent group at alpha 0, with pages 1 to pCount-1 under it. For pCount 4
		// the result is HelpInterface, Page1, Page2 and Page3; a pCount of 0 would fail when index
		// 0 is set.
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
		// Each listed room path pairs with the MainUIRoomsHandler that BuildRoomLists puts on it;
		// the buy-in path is the slider made in BuildTableOptions.
		MainUIManager aManager = BuildLobbyMain(aRoot, "Rooms: call TexasLobbyUI/TexasRooms|PineappleRooms|OmahaRooms|OmahaHiLoRooms|MoreIrishRooms|KingsPlayRooms|StepPyramidRooms MainUIRoomsHandler OnButtonPress <row>; buy-in: call TexasLobbyUI/TableOptions/Panel_Normal/Slider_Bets Slider set_value <n>; play: call TexasLobbyUI MainUIManager OnPlayButtonPressed; back: call TexasLobbyUI/Profile MainUIProfileDlg OnMainMenuClicked");
		// A room list per Texas room type (0-6), as the Teen Patti lobby has per its types.
		BuildRoomLists(aRoot, aManager, "Texas", new string[] { "TexasRooms", "PineappleRooms", "OmahaRooms", "OmahaHiLoRooms", "MoreIrishRooms", "KingsPlayRooms", "StepPyramidRooms" },
			new short[] { MpRoomTypes.MPRT01_TexasHoldem, MpRoomTypes.MPRT01_TexasCrazyPineApple, MpRoomTypes.MPRT02_FourCardOmaha, MpRoomTypes.MPRT03_OmahaHiLo,
				MpRoomTypes.MPRT030_MoreIrish, MpRoomTypes.MPRT04_KingsPlay, MpRoomTypes.MPRT05_StepPyramid });
		// The buy-in dialog is built after the room lists, onto the same root and manager.
		BuildTableOptions(aRoot, aManager);
	}

	/// <summary>A family lobby's room lists (MainUIManagerTP; ButtonPrefix 0, 1, ... of pTypes) and the
	/// header that counts their players.</summary>
	static void BuildRoomLists(GameObject pRoot, MainUIManager pManager, string pFamily, string[] pNames, short[] pTypes)
	{
		// pNames and pTypes are paired by index: handler i is named pNames[i] and gets
		// ButtonPrefix i, and pTypes[i] is its room type.
		MainUIManagerTP aManagerTP = pRoot.AddComponent<MainUIManagerTP>();
		aManagerTP.MainUIManager = pManager;
		aManagerTP.RoomsHandlers = new MainUIRoomsHandler[pNames.Length];
		for (int i = 0; i < pNames.Length; i++)
			aManagerTP.RoomsHandlers[i] = BuildRooms(pNames[i], pRoot, pFamily, i);
		aManagerTP.RoomTypes = pTypes;
		// The header is made after the room handlers, since it collects their objects; it also
		// needs the "Profile" child from BuildLobbyMain.
		MainUIStatUpdater aStats = BuildHeader(pRoot);
		aStats.GameRooms = new GameObject[pNames.Length];
		for (int i = 0; i < pNames.Length; i++)
			aStats.GameRooms[i] = aManagerTP.RoomsHandlers[i].gameObject;
		// The stat updater gets the same array instance as aManagerTP.RoomTypes, not a copy.
		aStats.mRequestStatsOfRoomType = pTypes;
		// Must follow BuildHeader, since MakeRoomPlayerTexts looks up the "Header" child it
		// creates.
		aStats.RoomPlrsOnline = MakeRoomPlayerTexts(pRoot);
	}

	/// <summary>05TeenPattiLobby: the Teen Patti lobby with its Royal, Open (Muflis) and Variations
	/// rooms and the private-table search.</summary>
	static void BuildTeenPattiLobbyUI()
	{
		GameObject aRoot = Make("TeenPattiLobbyUI", null);
		// The private-table help follows the names made below: PrivateTables, then Chooser, then
		// Password.
		MainUIManager aManager = BuildLobbyMain(aRoot, "Rooms: call TeenPattiLobbyUI/RoyalRooms|OpenRooms|VariationRooms MainUIRoomsHandler OnButtonPress <row>; private: call TeenPattiLobbyUI/PrivateTables MainUIPrivateTables OnButtonClick 0, set TeenPattiLobbyUI/PrivateTables/Chooser/Password <pwd>, OnButtonClick 2; play: call TeenPattiLobbyUI MainUIManager OnPlayButtonPressed");
		BuildRoomLists(aRoot, aManager, "TeenPatti", new string[] { "RoyalRooms", "OpenRooms", "VariationRooms" },
			new short[] { MpRoomTypes.MPRT10_RoyalTeenPatti, MpRoomTypes.MPRT11_Muflis, MpRoomTypes.MPRT30_VariationTeenPatti });
		// The buy-in dialog object is kept because the private-table search is given it as
		// TableOptionsSimple.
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
		// Option order sets the dropdown values: GameType 0 is Royal and 1 is Variations; RoomSize
		// 0 is "7" and 1 is "2".
		aPrivate.GameType.options.Add(new Dropdown.OptionData("Royal"));
		aPrivate.GameType.options.Add(new Dropdown.OptionData("Variations"));
		aPrivate.RoomSize = Make("RoomSize", aPrivate.PanelPrivateTableChooser).AddComponent<Dropdown>();
		aPrivate.RoomSize.options.Add(new Dropdown.OptionData("7"));
		aPrivate.RoomSize.options.Add(new Dropdown.OptionData("2"));
		aPrivate.Password = Make("Password", aPrivate.PanelPrivateTableChooser).AddComponent<InputField>();
		aPrivate.OkButton = Make("OkButton", aPrivate.PanelPrivateTableChooser).AddComponent<Button>();
	}

	// ---- The table scenes (04TexasTable, 06TeenPattiTable) ----

	/// <summary>Opponent seats at a table (the own seat makes nine).</summary>
	const int cTableOpponents = 8;

	/// <summary>
	/// One card-back sprite is built once for the class. Every seat, the community cards and the
	/// flying-card prefab share it.
	/// </summary>
	static Sprite mCardBack = GenMiscHelpers.GetCardSprite(new MpPlayingCard(0, 0), true);

	/// <summary>A card slot: Image (its sprite is the card) with an Animator ("CardState") and a PlayUICard.</summary>
	static GameObject MakeCardSlot(string pName, GameObject pParent)
	{
		// ClientHost's "images" command lists an object like this only when its Image has an
		// overrideSprite and its Animator's CardState is not 0.
		GameObject aCard = Make(pName, pParent);
		aCard.AddComponent<RectTransform>();
		aCard.AddComponent<Image>();
		aCard.AddComponent<Animator>();
		aCard.AddComponent<PlayUICard>();
		return aCard;
	}

	static GameObject[] MakeCardSlots(string pName, GameObject pParent, int pCount)
	{
		// Card slots are named Card0 to Card(pCount-1) under a base named pName; only the cards
		// are returned, not the base.
		GameObject aBase = Make(pName, pParent);
		GameObject[] aCards = new GameObject[pCount];
		for (int i = 0; i < pCount; i++)
			aCards[i] = MakeCardSlot("Card" + i, aBase);
		return aCards;
	}

	static GameObject MakeFader(string pName, GameObject pParent, float pAlpha)
	{
		// A fade dialog plus a RectTransform, used for table parts such as Timer, Glow, Pot and
		// the Teen Patti panels.
		GameObject aObj = MakeFadeDialog(pName, pParent, pAlpha);
		aObj.AddComponent<RectTransform>();
		return aObj;
	}

	/// <summary>The speech bubble prefab: Animator ("Animstate") and its Text_Chat.</summary>
	static GameObject MakeChatBubblePrefab()
	{
		// One bubble prefab per table, shared by every seat's ChatPrefab.
		GameObject aBubble = Make("ChatBubble", null);
		aBubble.AddComponent<RectTransform>();
		aBubble.AddComponent<Animator>();
		MakeText("Text_Chat", aBubble, string.Empty);
		EngineLoop.MakePrefab(aBubble);
		return aBubble;
	}

	/// <summary>
	/// Image and Button sit on one "Portrait" object, so one path reaches the picture and the click
	/// target.
	/// </summary>
	static Button MakePortraitButton(GameObject pParent)
	{
		GameObject aObj = Make("Portrait", pParent);
		aObj.AddComponent<RectTransform>();
		aObj.AddComponent<Image>();
		return aObj.AddComponent<Button>();
	}

	static PlayPlayerPortrait MakePlayerSeat(GameObject pParent, int pCards, GameObject pChatPrefab)
	{
		GameObject aObj = Make("Player", pParent);
		aObj.AddComponent<RectTransform>();
		// The portrait ticks its spin changer by hand.
		aObj.AddComponent<IcNumberChanger>().enabled = false;
		PlayPlayerPortrait aSeat = aObj.AddComponent<PlayPlayerPortrait>();
		aSeat.CardBack = mCardBack;
		// The own seat's hand size comes from the table builder; both tables pass 4.
		aSeat.CardsHeld = MakeCardSlots("Cards", aObj, pCards);
		aSeat.CashText = MakeText("Cash", aObj, string.Empty);
		aSeat.Portrait = MakePortraitButton(aObj);
		aSeat.Timer = MakeFader("Timer", aObj, 0.0f);
		aSeat.Timer.AddComponent<Image>();
		aSeat.PortraitGlow = MakeFader("Glow", aObj, 0.0f).GetComponent<IcAlphaFader>();
		aSeat.ChatPrefab = pChatPrefab;
		aSeat.ChatLocalScaleY = 1.0f;
		aSeat.DealerButton = Make("DealerButton", aObj);
		return aSeat;
	}

	static PlayPlayerOpponentPortrait MakeOpponentSeat(GameObject pParent, int pIx, int pCards, GameObject pChatPrefab)
	{
		// Opponents are named Opponent1 to Opponent8, matching the numbering MakeTableCommon
		// passes as i + 1.
		GameObject aObj = Make("Opponent" + pIx, pParent);
		aObj.AddComponent<RectTransform>();
		// Disabled as on the own seat.
		aObj.AddComponent<IcNumberChanger>().enabled = false;
		PlayPlayerOpponentPortrait aSeat = aObj.AddComponent<PlayPlayerOpponentPortrait>();
		aSeat.CardsHeld = MakeCardSlots("Cards", aObj, pCards);
		// Held cards start showing the shared back sprite. Only the final-hand slots and the own
		// seat's held cards start with no sprite.
		foreach (GameObject lCard in aSeat.CardsHeld)
			lCard.GetComponent<Image>().sprite = mCardBack;
		// FinalHand always has five slots, however many cards are held.
		aSeat.CardsDisplay = MakeCardSlots("FinalHand", aObj, 5);
		aSeat.StatusText = MakeText("Name", aObj, string.Empty);
		aSeat.CashText = MakeText("Cash", aObj, string.Empty);
		aSeat.Portrait = MakePortraitButton(aObj);
		aSeat.Timer = MakeFader("Timer", aObj, 0.0f);
		aSeat.Timer.AddComponent<Image>();
		aSeat.InfoTextGrp = MakeGroup("Info", aObj, 0.0f);
		aSeat.InfoText = MakeText("Text", aSeat.InfoTextGrp.gameObject, string.Empty);
		aSeat.PortraitGlow = MakeFader("Glow", aObj, 0.0f).GetComponent<IcAlphaFader>();
		aSeat.ChatPrefab = pChatPrefab;
		aSeat.ChatLocalScaleY = 1.0f;
		aSeat.DealerButton = Make("DealerButton", aObj);
		aSeat.BlindStatusImg = MakeFader("BlindStatus", aObj, 0.0f).AddComponent<Image>();
		// These sprites are made just to carry a name. If they become an Image's overrideSprite,
		// the "images" command prints "blind", "seen" or "disconnected".
		aSeat.BlindEyeClosed = new Sprite { name = "blind" };
		aSeat.BlindEyeOpen = new Sprite { name = "seen" };
		aSeat.DisconnectedSprite = new Sprite { name = "disconnected" };
		return aSeat;
	}

	/// <summary>The action bar: buttons with a CanvasGroup, IcAlphaFader and a label each; the bar fades through its IcNumberChanger.</summary>
	static PlayUIPlayButtons MakePlayButtons(GameObject pParent, string[] pLabels, string pHandler)
	{
		// The bar starts at alpha 0 while each button's own fader starts at 1, so the group's
		// alpha decides what is seen.
		GameObject aObj = MakeGroup("PlayButtons", pParent, 0.0f).gameObject;
		aObj.AddComponent<IcNumberChanger>();
		PlayUIPlayButtons aButtons = aObj.AddComponent<PlayUIPlayButtons>();
		aButtons.Buttons = new GameObject[pLabels.Length];
		aButtons.ButtonLabels = new Text[pLabels.Length];
		for (int i = 0; i < pLabels.Length; i++)
		{
			// Buttons are named Button0, Button1, ... in the order of pLabels, and each label Text
			// sits under its button.
			GameObject aButton = MakeFader("Button" + i, aObj, 1.0f);
			aButton.AddComponent<Button>();
			aButtons.Buttons[i] = aButton;
			aButtons.ButtonLabels[i] = MakeText("Label", aButton, pLabels[i]);
		}
		// The help names the handler type passed in, so the same maker serves
		// PlayUIInteractionHandler and PlayUIInteractionHandlerTeenPatti.
		MakeText("Help", aObj, "Press: call PlayUI/Interaction " + pHandler + " OnPlayButtonPress <button>");
		return aButtons;
	}

	static PlayUIBetSlider MakeBetSlider(GameObject pParent)
	{
		GameObject aObj = Make("BetSlider", pParent);
		aObj.AddComponent<Animator>();
		PlayUIBetSlider aSlider = aObj.AddComponent<PlayUIBetSlider>();
		aSlider.Slider = Make("Slider", aObj).AddComponent<Slider>();
		// ChildSlider is the Slider's own object, not a separate child.
		aSlider.ChildSlider = aSlider.Slider.gameObject;
		aSlider.BetValueText = MakeText("Value", aObj, string.Empty);
		// This slider has no listener, so after set_value the help calls OnSliderValChanged by
		// hand.
		MakeText("Help", aObj, "Move: call PlayUI/BetSlider/Slider Slider set_value <step> then call PlayUI/BetSlider PlayUIBetSlider OnSliderValChanged");
		return aSlider;
	}

	static GameObject[] MakeAutoToggles(GameObject pAuto, int pCount)
	{
		GameObject[] aToggles = new GameObject[pCount];
		for (int i = 0; i < pCount; i++)
		{
			// Each toggle gets its own CanvasGroup at alpha 1 under the AutoPlay group.
			aToggles[i] = MakeGroup("Toggle" + i, pAuto, 1.0f).gameObject;
			aToggles[i].AddComponent<Toggle>();
		}
		return aToggles;
	}

	/// <summary>The parts both tables share; the family's parts are added by its builder.</summary>
	static PlayUIInitUI MakeTableCommon(GameObject pMenu, int pCards)
	{
		// Child names made here are looked up later: the table builders find "ProfileShort" and
		// "Refill" under PlayUI, so they must not be renamed here alone.
		GameObject aRoot = Make("PlayUI", null);
		aRoot.AddComponent<RectTransform>();
		LangLocalizationManager aLang = aRoot.AddComponent<LangLocalizationManager>();
		aRoot.AddComponent<SfxPlayer>();
		PlayUIInitUI aInit = aRoot.AddComponent<PlayUIInitUI>();
		aInit.Localizer = aLang;

		GameObject aChatBubble = MakeChatBubblePrefab();
		GameObject aSeats = Make("Seats", aRoot);
		// The own seat plus cTableOpponents opponents makes nine seats; opponent indexes in the
		// names start at 1.
		aInit.PlayerPortrait = MakePlayerSeat(aSeats, pCards, aChatBubble);
		aInit.OpponentPortraits = new PlayPlayerOpponentPortrait[cTableOpponents];
		for (int i = 0; i < cTableOpponents; i++)
			aInit.OpponentPortraits[i] = MakeOpponentSeat(aSeats, i + 1, pCards, aChatBubble);

		// The community cards are split 3, 1 and 1 across Deal1, Deal2 and Deal3, five slots in
		// all, and all start without a sprite.
		GameObject aCommunity = MakeGroup("Community", aRoot, 1.0f).gameObject;
		aInit.CommunityCards = aCommunity.AddComponent<PlayUITexasHoldemUI>();
		aInit.CommunityCards.Deal1 = MakeCardSlots("Deal1", aCommunity, 3);
		aInit.CommunityCards.Deal2 = MakeCardSlots("Deal2", aCommunity, 1);
		aInit.CommunityCards.Deal3 = MakeCardSlots("Deal3", aCommunity, 1);
		aInit.CommunityCards.CardBack = mCardBack;

		GameObject aPot = MakeFader("Pot", aRoot, 0.0f);
		aInit.Pot = aPot.AddComponent<PlayUIPOT>();
		aInit.Pot.BetText = MakeText("Text", aPot, string.Empty);

		// The bet panel template is a root prefab at alpha 0; its amount Text sits under Panel_BG.
		GameObject aBetPanel = Make("BetPanel", null);
		aBetPanel.AddComponent<RectTransform>();
		aBetPanel.AddComponent<CanvasGroup>().alpha = 0.0f;
		aBetPanel.AddComponent<PlayUIBetDisplayPanel>();
		Make("Img_Chip", aBetPanel).AddComponent<Image>();
		MakeText("Text_ChipAmount", Make("Panel_BG", aBetPanel), string.Empty);
		EngineLoop.MakePrefab(aBetPanel);
		aInit.BetPanelPrefab = aBetPanel;

		GameObject aDealerObj = Make("Dealer", aRoot);
		aDealerObj.AddComponent<RectTransform>();
		aDealerObj.AddComponent<Image>();
		PlayUIDealerHandler aDealer = aDealerObj.AddComponent<PlayUIDealerHandler>();
		// The dealer's flying card is a root prefab showing the shared card back.
		GameObject aFlyingCard = Make("FlyingCard", null);
		aFlyingCard.AddComponent<RectTransform>();
		aFlyingCard.AddComponent<Image>().sprite = mCardBack;
		EngineLoop.MakePrefab(aFlyingCard);
		aDealer.CardPrefab = aFlyingCard;
		aDealer.AnimateTimer = 0.1f;
		// Two named sprites for the dealer's animation, with AnimateTimer at 0.1.
		aDealer.AnimSprites = new Sprite[] { new Sprite { name = "dealer0" }, new Sprite { name = "dealer1" } };
		aDealer.ChatPanel = Make("Bubble", aDealerObj);
		aDealer.ChatPanel.AddComponent<Animator>();
		aDealer.ChatText = MakeText("Text_Chat", aDealer.ChatPanel, string.Empty);
		aDealer.LanguageManager = aLang;
		aInit.Dealer = aDealer;

		GameObject aWinObj = Make("WinText", aRoot);
		aWinObj.AddComponent<Animator>();
		PlayUIWinTextBig aWin = aWinObj.AddComponent<PlayUIWinTextBig>();
		aWin.NameText = MakeText("Name", aWinObj, string.Empty);
		aWin.WinText = MakeText("Hand", aWinObj, string.Empty);
		aInit.WinText = aWin;

		GameObject aInfoObj = Make("InfoBig", aRoot);
		aInfoObj.AddComponent<Animator>();
		aInit.InfoBig = aInfoObj.AddComponent<PlayUIInfoBig>();
		aInit.InfoBig.InfoText = MakeText("Text", aInfoObj, string.Empty);

		GameObject aProfileObj = Make("ProfileShort", aRoot);
		aProfileObj.AddComponent<Animator>();
		PlayUIPlayerProfileShort aProfile = aProfileObj.AddComponent<PlayUIPlayerProfileShort>();
		aProfile.PlayerProfileImg = Make("Picture", aProfileObj).AddComponent<Image>();
		aProfile.PlayerID = MakeText("ID", aProfileObj, string.Empty);
		aProfile.PlayerName = MakeText("Name", aProfileObj, string.Empty);
		aProfile.PlayerMoney = MakeText("Money", aProfileObj, string.Empty);
		aProfile.PlayerRank = MakeText("Rank", aProfileObj, string.Empty);
		// Stat Texts are made in this order and stored at the same indexes in PlayerStats.
		string[] aStats = { "HandsPlayed", "HandsWon", "WinRatio", "NetWon", "FavouriteGame" };
		aProfile.PlayerStats = new Text[aStats.Length];
		for (int i = 0; i < aStats.Length; i++)
			aProfile.PlayerStats[i] = MakeText(aStats[i], aProfileObj, string.Empty);
		aProfile.LocalizationObj = aRoot;
		aProfile.AddFriendButton = MakeGroup("AddFriend", aProfileObj, 0.0f).gameObject;
		// The help's "..." stands for the same path and component as the OnShowDialog command.
		MakeText("Help", aProfileObj, "Profile: call PlayUI/ProfileShort PlayUIPlayerProfileShort OnShowDialog <seat>; add friend: ... OnButtonClick 1; close: ... OnButtonClick 0");

		GameObject aRebuyObj = Make("Rebuy", aRoot);
		aRebuyObj.AddComponent<Animator>();
		PlayUIRebuyDialog aRebuy = aRebuyObj.AddComponent<PlayUIRebuyDialog>();
		aRebuy.TextMin = MakeText("Min", aRebuyObj, string.Empty);
		aRebuy.TextMax = MakeText("Max", aRebuyObj, string.Empty);
		aRebuy.TextBuyIn = MakeText("BuyIn", aRebuyObj, string.Empty);
		aRebuy.TextCashBalance = MakeText("Balance", aRebuyObj, string.Empty);
		LangObjectNamer aBalance = aRebuy.TextCashBalance.gameObject.AddComponent<LangObjectNamer>();
		aBalance.LangObj = aRoot;
		// The balance label gets its text key from LabelKey, looked up through the PlayUI root's
		// LangLocalizationManager.
		aBalance.LabelKey = "GAME.Ara";
		aRebuy.BetSlider = Make("Slider", aRebuyObj).AddComponent<Slider>();
		aRebuy.ReBuy = Make("AutoRebuy", aRebuyObj).AddComponent<Toggle>();
		// buyIn and TextBuyIn refer to one Text.
		aRebuy.buyIn = aRebuy.TextBuyIn;
		MakeText("Help", aRebuyObj, "Rebuy: call PlayUI/Rebuy/Slider Slider set_value <chips>, call PlayUI/Rebuy PlayUIRebuyDialog OnSliderValueChange, then OnButtonClick 1 (buy) or 0 (close)");
		aInit.RebuyDialog = aRebuy;

		GameObject aChatObj = Make("Chat", aRoot);
		GameUIChatPanelHandler aChat = aChatObj.AddComponent<GameUIChatPanelHandler>();
		// pMenu must carry GameUIMain, as the root from MakeTableMenu does; otherwise this field
		// is null.
		aChat.mGameUIMain = pMenu.GetComponent<GameUIMain>();
		aChat.LangLocManagerObj = aLang;
		aChat.ChatTextLog = MakeText("Log", aChatObj, string.Empty);
		MakeScrollbar("Scrollbar", aChatObj);
		Make("Input", aChatObj).AddComponent<InputField>();
		// OnTextEnteredInEntry takes a GameObject, so ClientHost.Convert resolves the last word
		// "PlayUI/Chat/Input" to the object itself through Need, and fails if that path finds
		// nothing.
		MakeText("Help", aChatObj, "Chat: set PlayUI/Chat/Input <text>, then call PlayUI/Chat GameUIChatPanelHandler OnTextEnteredInEntry PlayUI/Chat/Input");
		aInit.ChatPanel = aChat;

		// Refill starts visible at alpha 1; the table builders find it by the name "Refill" and
		// give it to their handler.
		GameObject aRefill = MakeGroup("Refill", aRoot, 1.0f).gameObject;
		aRefill.AddComponent<Button>();
		MakeText("Text", aRefill, "Refill: call PlayUI/Interaction PlayUIInteractionHandler|PlayUIInteractionHandlerTeenPatti OnRefillClicked");
		return aInit;
	}

	static void BuildTexasTableUI(GameObject pMenu)
	{
		// Each Texas seat gets four held-card slots.
		PlayUIInitUI aInit = MakeTableCommon(pMenu, 4);
		GameObject aRoot = aInit.gameObject;

		GameObject aAutoObj = MakeGroup("AutoPlay", aRoot, 0.0f).gameObject;
		aAutoObj.AddComponent<IcNumberChanger>();
		PlayUIAutoPlayButtons aAuto = aAutoObj.AddComponent<PlayUIAutoPlayButtons>();
		aAuto.Toggles = MakeAutoToggles(aAutoObj, 3);

		GameObject aHandlerObj = Make("Interaction", aRoot);
		PlayUIInteractionHandler aHandler = aHandlerObj.AddComponent<PlayUIInteractionHandler>();
		aHandler.PlayUIObj = aRoot;
		// Button0, Button1 and Button2 carry Raise, Call and Fold in that order.
		aHandler.PlaybuttonUI = MakePlayButtons(aRoot, new string[] { "Raise", "Call", "Fold" }, "PlayUIInteractionHandler");
		aHandler.BetSlider = MakeBetSlider(aRoot);
		aHandler.PlayerPanel = aInit.PlayerPortrait.gameObject;
		aHandler.BigWinTextHandler = aInit.WinText;
		aHandler.Localizer = aInit.Localizer;
		// Find searches direct children only; MakeTableCommon made ProfileShort straight under
		// PlayUI.
		aHandler.ShortProfileHandler = aRoot.transform.Find("ProfileShort").GetComponent<PlayUIPlayerProfileShort>();
		aHandler.AutoPlayHandler = aAuto;
		aHandler.mRefillButton = aRoot.transform.Find("Refill").gameObject;
		aInit.InteractionHandler = aHandler;

		// The chooser is given this Texas handler directly; the Teen Patti table needs an extra
		// hold'em handler for the same reason.
		aInit.VariationChooser = MakeVariationChooser(aRoot, aHandler);

		GameObject aPickObj = Make("CardPick", aRoot);
		aPickObj.AddComponent<Animator>();
		PlayUICardPickHandler aPick = aPickObj.AddComponent<PlayUICardPickHandler>();
		aPick.Timer = Make("Timer", aPickObj).AddComponent<Image>();
		aPick.CardsBase = Make("Cards", aPickObj);
		// The pick card is a root prefab with a Button and a top Image layered on its base Image.
		GameObject aPickCard = Make("PickCard", null);
		aPickCard.AddComponent<Image>();
		aPickCard.AddComponent<Button>();
		Make("Image_Top", aPickCard).AddComponent<Image>();
		EngineLoop.MakePrefab(aPickCard);
		aPick.CardsPrefab = aPickCard;
		GameObject aPickCommunity = Make("PickCommunityCard", null);
		aPickCommunity.AddComponent<Image>();
		EngineLoop.MakePrefab(aPickCommunity);
		aPick.CommunityCardPrefab = aPickCommunity;
		aPick.CommunityCardParent = Make("CommunityCards", aPickObj);
		aPick.InteractionHandler = aHandler;
		aPick.InfoDialog = MakeInfoDialog();
		aPick.CanvasObj = aRoot;
		aPick.LangLocManager = aInit.Localizer;
		// Cards are chosen one OnClick at a time, and the choice is sent with OnOk.
		MakeText("Help", aPickObj, "Drop cards: call PlayUI/CardPick PlayUICardPickHandler OnClick <card>, then OnOk");
		aInit.CardPick = aPick;
	}

	/// <summary>The dealer's-choice list (157): a toggle row prefab per variant.</summary>
	static PlayUIVariationChooser MakeVariationChooser(GameObject pRoot, PlayUIInteractionHandler pHandler)
	{
		// Two templates nest: each list item carries AnimInfoPrefab, a separate root prefab for
		// its info popup. Both are made prefabs before the chooser receives the item.
		GameObject aObj = Make("VariationChooser", pRoot);
		aObj.AddComponent<Animator>();
		PlayUIVariationChooser aChooser = aObj.AddComponent<PlayUIVariationChooser>();
		GameObject aItem = Make("Variation", null);
		aItem.AddComponent<RectTransform>();
		aItem.AddComponent<Toggle>();
		PlayUIVariationInfoPanel aPanel = aItem.AddComponent<PlayUIVariationInfoPanel>();
		aPanel.VariationText = MakeText("Name", aItem, string.Empty);
		aPanel.HighLight = Make("HighLight", aItem).AddComponent<Image>();
		aPanel.ButtonInfoText = MakeText("Info", aItem, string.Empty).gameObject;
		aPanel.ButtonInfoText.AddComponent<LangObjectNamer>().LabelKey = "UI.Info";
		GameObject aInfo = Make("VariationInfo", null);
		aInfo.AddComponent<RectTransform>();
		aInfo.AddComponent<Animator>();
		MakeText("Text_VarInfo", aInfo, string.Empty);
		EngineLoop.MakePrefab(aInfo);
		aPanel.AnimInfoPrefab = aInfo;
		EngineLoop.MakePrefab(aItem);
		aChooser.ListItemPrefab = aItem;
		aChooser.ItemListObj = Make("List", aObj);
		aChooser.ItemListObj.AddComponent<RectTransform>();
		aChooser.LocalizationObj = pRoot;
		// The ToggleGroup sits on the chooser object itself.
		aChooser.AllToggleGroup = aObj.AddComponent<ToggleGroup>();
		aChooser.ListScrollBar = MakeScrollbar("Scrollbar", aObj).GetComponent<Scrollbar>();
		aChooser.TimerImage = Make("Timer", aObj).AddComponent<Image>();
		aChooser.UIInteractionHandler = pHandler;
		// Spawned items are named "Variation(Clone)". ClientHost.Find splits "Variation(Clone)#2"
		// at '#' and takes the third sibling of that name, counting from 0.
		MakeText("Help", aObj, "Pick: call PlayUI/VariationChooser/List/Variation(Clone)#<n> Toggle set_isOn true (#0 the first), then call PlayUI/VariationChooser PlayUIVariationChooser OnOkClicked; a variant's info: call PlayUI/VariationChooser/List/Variation(Clone)#<n> PlayUIVariationInfoPanel ToggleVariationInfo 1 (again, or tap, closes it)");
		return aChooser;
	}

	static Dropdown MakeDropdown(string pName, GameObject pParent)
	{
		// The dropdown starts with no options; the variation options chooser fills them.
		return Make(pName, pParent).AddComponent<Dropdown>();
	}

	static void BuildTeenPattiTableUI(GameObject pMenu)
	{
		// Teen Patti seats also get four held-card slots from the shared builder.
		PlayUIInitUI aInit = MakeTableCommon(pMenu, 4);
		GameObject aRoot = aInit.gameObject;

		GameObject aAutoObj = MakeGroup("AutoPlay", aRoot, 0.0f).gameObject;
		aAutoObj.AddComponent<IcNumberChanger>();
		PlayUIAutoPlayButtonsTP aAuto = aAutoObj.AddComponent<PlayUIAutoPlayButtonsTP>();
		aAuto.Toggles = MakeAutoToggles(aAutoObj, 3);

		// The tip panel starts hidden at alpha 0; the handler is given it as mDealerTipUIObj.
		GameObject aTipObj = MakeFader("DealerTip", aRoot, 0.0f);
		DealerTipHandler aTip = aTipObj.AddComponent<DealerTipHandler>();
		aTip.TipText = MakeText("Tip", aTipObj, string.Empty);
		MakeText("Help", aTipObj, "Tip: call PlayUI/Interaction PlayUIInteractionHandlerTeenPatti OnDealerClicked, then OnPlayerTipsDealer");

		GameObject aHandlerObj = Make("Interaction", aRoot);
		PlayUIInteractionHandlerTeenPatti aHandler = aHandlerObj.AddComponent<PlayUIInteractionHandlerTeenPatti>();
		aHandler.PlayUIObj = aRoot;
		// Five buttons, Button0 to Button4, in the order Chaal, See cards, Side show, Show, Pack.
		aHandler.PlaybuttonUI = MakePlayButtons(aRoot, new string[] { "Chaal", "See cards", "Side show", "Show", "Pack" }, "PlayUIInteractionHandlerTeenPatti");
		aHandler.BetSlider = MakeBetSlider(aRoot);
		aHandler.PlayerPanel = aInit.PlayerPortrait.gameObject;
		aHandler.BigWinTextHandler = aInit.WinText;
		aHandler.Localizer = aInit.Localizer;
		aHandler.ShortProfileHandler = aRoot.transform.Find("ProfileShort").GetComponent<PlayUIPlayerProfileShort>();
		aHandler.mRefillButton = aRoot.transform.Find("Refill").gameObject;
		aHandler.mDealerTipUIObj = aTipObj;
		aHandler.AutoPlayHandler = aAuto;
		aInit.InteractionHandlerTP = aHandler;

		// The dealer's-choice room's pick (157) goes out through the hold'em handler's
		// OnVariationPick, the chooser's handler; here it only sends.
		PlayUIInteractionHandler aPickSender = aHandlerObj.AddComponent<PlayUIInteractionHandler>();
		// Unity calls no Update or similar per-frame methods on a disabled component, but the
		// chooser can still hold it and call its methods.
		aPickSender.enabled = false;
		aInit.VariationChooser = MakeVariationChooser(aRoot, aPickSender);

		// The side-show dialog is stored as its CanvasGroup, hidden at alpha 0.
		GameObject aSideShow = MakeGroup("SideShow", aRoot, 0.0f).gameObject;
		aInit.SideShowDialog = aSideShow.GetComponent<CanvasGroup>();
		aInit.SideShowText = MakeText("Text", aSideShow, string.Empty);
		MakeText("Help", aSideShow, "Answer: call PlayUI/Interaction PlayUIInteractionHandlerTeenPatti OnSideShowAcceptedOrDeclined true|false");

		GameObject aInfoObj = MakeFader("RoundInfo", aRoot, 0.0f);
		PlayUITeenPattiInfo aInfo = aInfoObj.AddComponent<PlayUITeenPattiInfo>();
		// The Blind and Seen groups each get RoundsLeft and EndsAt Texts, so the same names under
		// two parents stay apart by path.
		aInfo.BlindInfo = MakeGroup("Blind", aInfoObj, 0.0f).gameObject;
		aInfo.TextBlindRoundsLeft = MakeText("RoundsLeft", aInfo.BlindInfo, string.Empty);
		aInfo.TextBlindRoundsEndPlrID = MakeText("EndsAt", aInfo.BlindInfo, string.Empty);
		aInfo.SeenInfo = MakeGroup("Seen", aInfoObj, 0.0f).gameObject;
		aInfo.TextSeenRoundsLeft = MakeText("RoundsLeft", aInfo.SeenInfo, string.Empty);
		aInfo.TextSeenRoundsEndPlrID = MakeText("EndsAt", aInfo.SeenInfo, string.Empty);
		aInfo.TextPotMax = MakeText("PotMax", aInfoObj, string.Empty);
		aInit.TeenPattiInfo = aInfo;

		GameObject aJokerObj = Make("JokerInfo", aRoot);
		aJokerObj.AddComponent<Animator>();
		PlayUIJokerInfoDisplay aJoker = aJokerObj.AddComponent<PlayUIJokerInfoDisplay>();
		aJoker.JokerInfoPanel = MakeGroup("Jokers", aJokerObj, 0.0f).gameObject;
		aJoker.Joker1Info = MakeText("Joker1", aJoker.JokerInfoPanel, string.Empty);
		// Jokers 2 and 3 each sit in their own group at alpha 0; Joker1's Text is straight under
		// the panel.
		aJoker.Joker2InfoCG = MakeGroup("Joker2", aJoker.JokerInfoPanel, 0.0f);
		aJoker.Joker2Info = MakeText("Text", aJoker.Joker2InfoCG.gameObject, string.Empty);
		aJoker.Joker3InfoCG = MakeGroup("Joker3", aJoker.JokerInfoPanel, 0.0f);
		aJoker.Joker3Info = MakeText("Text", aJoker.Joker3InfoCG.gameObject, string.Empty);
		aJoker.JokerDisplayOnShowInfo = MakeText("DisplayOnShow", aJoker.JokerInfoPanel, string.Empty);
		aJoker.CloseToPanel = MakeGroup("CloseTo", aJokerObj, 0.0f).gameObject;
		aJoker.CloseTo = MakeText("Text", aJoker.CloseToPanel, string.Empty);
		aJoker.mLanManager = aInit.Localizer;
		aInit.JokerInfo = aJoker;

		// Dropdown names repeat across groups ("Card1" in FixAlter and Litti), so the group name
		// in the path, as in PlayUI/VariationOptions/Litti/Card1, tells them apart.
		GameObject aOptObj = Make("VariationOptions", aRoot);
		aOptObj.AddComponent<Animator>();
		PlayUIVariationOptionsChooser aOpt = aOptObj.AddComponent<PlayUIVariationOptionsChooser>();
		aOpt.TpFixAlterCG = MakeGroup("FixAlter", aOptObj, 0.0f);
		aOpt.TpFixAlterCard1Dropdown = MakeDropdown("Card1", aOpt.TpFixAlterCG.gameObject);
		aOpt.TpFixAlterCard2Dropdown = MakeDropdown("Card2", aOpt.TpFixAlterCG.gameObject);
		aOpt.TpFixAlterCardDisplayOnShowDropdown = MakeDropdown("DisplayOnShow", aOpt.TpFixAlterCG.gameObject);
		aOpt.TpLittiCG = MakeGroup("Litti", aOptObj, 0.0f);
		aOpt.TpLittiCard1Dropdown = MakeDropdown("Card1", aOpt.TpLittiCG.gameObject);
		aOpt.TpLittiCardDisplayOnShowDropdown = MakeDropdown("DisplayOnShow", aOpt.TpLittiCG.gameObject);
		aOpt.TpCloseToCG = MakeGroup("CloseTo", aOptObj, 0.0f);
		aOpt.TpCloseToDropdown1 = MakeDropdown("Digit1", aOpt.TpCloseToCG.gameObject);
		aOpt.TpCloseToDropdown2 = MakeDropdown("Digit2", aOpt.TpCloseToCG.gameObject);
		aOpt.TpCloseToDropdown3 = MakeDropdown("Digit3", aOpt.TpCloseToCG.gameObject);
		aOpt.TpJokerMultiCG = MakeGroup("JokerMulti", aOptObj, 0.0f);
		aOpt.TpJokerMultiDropdown1 = MakeDropdown("Count", aOpt.TpJokerMultiCG.gameObject);
		aOpt.TpJokerMultiDropdown2 = MakeDropdown("Joker1", aOpt.TpJokerMultiCG.gameObject);
		aOpt.TpJokerMultiDropdown3 = MakeDropdown("Joker2", aOpt.TpJokerMultiCG.gameObject);
		aOpt.TpJokerMultiDropdown4 = MakeDropdown("Joker3", aOpt.TpJokerMultiCG.gameObject);
		aOpt.TpJokerMultiToggle1 = Make("ShowAtShow", aOpt.TpJokerMultiCG.gameObject).AddComponent<Toggle>();
		aOpt.TpFoldingJokerCG = MakeGroup("FoldingJoker", aOptObj, 0.0f);
		aOpt.TpFoldingJokerDD1 = MakeDropdown("Jokers", aOpt.TpFoldingJokerCG.gameObject);
		aOpt.LocalizationObj = aRoot;
		aOpt.TimerImage = Make("Timer", aOptObj).AddComponent<Image>();
		aOpt.Title = MakeText("Title", aOptObj, string.Empty);
		aOpt.OkButton = Make("Ok", aOptObj).AddComponent<Button>();
		aOpt.UIInteractionHandlerTP = aHandler;
		// Each dropdown is set by value index, and OnOkClicked is then called on the chooser to
		// send the choices.
		MakeText("Help", aOptObj, "Options: call PlayUI/VariationOptions/<group>/<dropdown> Dropdown set_value <n>, then call PlayUI/VariationOptions PlayUIVariationOptionsChooser OnOkClicked");
		aInit.VariationOptions = aOpt;
	}
}
