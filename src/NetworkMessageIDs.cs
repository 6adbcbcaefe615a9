/// <summary>
/// Gives every network message a 16-bit numeric ID as a compile-time constant, so senders and
/// receivers compare and switch on plain numbers. The primary constants come first, grouped into
/// server-to-client (150–201, TeenPatti 300–308), client-to-server (650–800, TeenPatti 900–903) and
/// local channel ranges (1000–1001, 2000–2004). Every later block only gives those same numbers
/// further names for room, bot and client-sender code. The nested Client enum gives a subset of
/// client IDs enum names with identical values, and ToStr turns an ID back into readable text.
/// Because each alias is defined by a primary constant, changing a primary value moves all of its
/// aliases with it.
/// </summary>
public class NetworkMessageIDs  {
	/// <summary>
	/// Zero lies outside every range and has no case in ToStr, so ToStr(None) returns "0".
	/// </summary>
	public const short None = 0;

	/// <summary>
	/// A new primary ID must not equal any other primary ID: ToStr lists each primary as a case
	/// label, and C# rejects two case labels with the same constant value, so a duplicate stops the
	/// build.
	/// </summary>
	public const short ServerRequestsAuthInfo = 150;
	public const short ServerSendConnToken = 151;
	public const short ServerSendPlayerDataFull = 152;
	public const short ServerSendAuthFailure = 153;
	public const short ServerSendMatchData = 154;
	public const short ServerSendOppData = 155;
	public const short ServerSendPerRoundData = 156;
	public const short ServerSendPickGameType = 157;
	public const short ServerSendRoundDataTexas = 158;
	public const short ServerSendDealCards = 159;
	public const short ServerSendStartMove = 160;
	public const short ServerSendMultipleMovesTexas = 161;
	public const short ServerSendSingleMoveTexas = 162;
	public const short ServerSendsCommunityCards = 163;
	public const short ServerSendsBettingRoundDone = 164;
	public const short ServerSendsShowCards = 165;
	public const short ServerSendsWinners = 166;
	public const short ServerSendsNewGameStart = 167;
	public const short ServerSendsStopMove = 168;
	public const short ServerSendsMovingPlrId = 169;
	public const short ServerSendsPickCardsToDrop = 170;
	public const short ServerSendsWaitMsg = 171;
	public const short ServerSendsStopWait = 172;
	public const short ServerSendsCardsToDrop = 173;
	public const short ServerSendsVariationText = 174;
	public const short ServerSendsChatText = 175;
	public const short ServerSendsRebuyOptions = 176;
	public const short ServerSendsPlayerPlayStats1 = 177;
	public const short ServerSendsRoomStats = 178;
	/// <summary>
	/// 179 has no case in ToStr, so ToStr(179) returns the digits "179" rather than this name.
	/// </summary>
	public const short ServerSendsPassChanged = 179;
	public const short ServerSendRatholeData = 180;
	public const short ServerSendsMessageString = 181;
	public const short ServerSendRoomConfig = 182;

	public const short ServerSendsTableOptions = 183;
	public const short ServerSendsTPGameStats = 184;
	public const short ServerSendsPlayerConnectedStatus = 185;
	public const short ServerSendsPrivateTableOptions = 186;
	public const short ServerSendsGameOptionsRequest = 187;
	public const short ServerSendsGameOptionsInfo = 188;
	public const short ServerSendsDealerTip = 189;
	/// <summary>
	/// Numbering jumps from 189 to 197 here; no constant in this class uses 190–196.
	/// </summary>
	public const short ServerSendsHideGUI = 197;
	public const short ServerSendsPlayerStandsUP = 198;
	public const short ServerSendsPlayerLeftRoom = 199;
	public const short ServerSendsAck = 200;
	public const short ServerSendsLoadScene = 201;

	//Teenpatti messages
	public const short ServerSendsStartMoveTeenPatti = 300;
	/// <summary>
	/// ToStr prints 300, 301 and 302 as ServerSend... without the s of Sends, so a text search for
	/// these constant names will not match what ToStr returns for them.
	/// </summary>
	public const short ServerSendsMultipleMovesTeenPatti = 301;
	public const short ServerSendsSingleMoveTeenPatti = 302;
	public const short ServerSendsBootAmountCollected = 303;
	public const short ServerSendsPlayerSeenCards = 304;
	public const short ServerSendsSideShowResult = 305;
	public const short ServerSendsSideShowMessage = 306;
	public const short ServerSendsFoldPlayer = 307;
	public const short ServerSendsBlindRoundsEnded = 308;

	//Msg to Server.
	public const short ClientSendsAuthUsernamePwd = 650;
	public const short ClientSendsAuthViaID = 651;
	public const short ClientSendsAuthConnToken = 652;
	public const short ClientSendsNoAutoReconnect = 653;
	public const short ClientSendsAck = 654;
	public const short ClientSendsStateSync = 655;


	/// <summary>
	/// Client-to-server IDs are not declared in numeric order: 650–658, 672–681, 753–760, 799–800
	/// and 900–903 are scattered across the groups below, so scan the whole list before choosing a
	/// new number.
	/// </summary>
	public const short ClientSendsPlayerInfo = 672;
	public const short ClientRequestsPlayerPlayStats = 673;
	public const short ClientSendsNewPassword = 656;
	public const short ClientSendsGameOptions = 657;//settings such as show dot,dealer tip etc.
	public const short ClientSendsTipsDealer = 658;
	public const short ClientRequestRoomConfig = 678;
	public const short ClientRequestsAddFriend = 674;

	//Matchmaking
	public const short ClientMatchRequest = 754;
	public const short ClientRequestGameData = 753;

	//Game play message.
	public const short ClientGameTypePicked = 755;
	public const short ClientSendsMoveTexas = 756;
	public const short ClientSendsVariationPick = 757;
	public const short ClientSendsCardPickToDrop = 758;
	public const short ClientSendsChatText = 759;
	public const short ClientSendsReBuyInfo = 760;
	/// <summary>
	/// 679 carries two more names below, MOVE_SET_PREFERENCES and the enum member
	/// Client.ClientArrowTicked; all three resolve to the same number.
	/// </summary>
	public const short ClientSendsPlayerConfig = 679;
	public const short ClientRequestsTableConfig = 680;
	public const short ClientRequestsPrivateTableConfig = 681;

	public const short ClientSendsLeaveRoom = 799;
	public const short ClientSendsRoomStandUp = 800;

	public const short ClientRequestRoomStats = 675;
	public const short ClientSendsRatholeRequest = 676;
	public const short ClientSendsMessageStringRequest = 677;

	//Teenpatti Messages
	public const short ClientSendsTeenPattiMove = 900;
	public const short ClientSendsPlayerCardSeen = 901;
	public const short ClientRequestsSideShow = 902;
	public const short ClientSendsSideShowResult = 903;

	//Local channel messages
	public const short LocalMsgSendDataToServer = 1000;
	/// <summary>
	/// Local channel IDs start at 1000, above every server and client number declared here, so they
	/// never share a value with those.
	/// </summary>
	public const short LocalMsgSavePlayerData = 1001;

	public const short LocalMsgAddBot = 2000;
	public const short LocalServerSendsMsgToBots = 2001;
	public const short LocalBotSendsMsgToServer = 2002;
	public const short LocalMsgRemoveBot = 2003;
	public const short LocalMsgRemovePlayer = 2004;

	//Room and engine names for the server messages above (NetGameRoom.SendMessage)
	public const short SERVERMSG_SENDBLINDINFO = ServerSendOppData;
	/// <summary>
	/// Each SERVERMSG_ name is only a second name for the server ID on its right and compiles to
	/// the same number. Alias and primary names often differ in wording, for example
	/// SERVERMSG_SENDBLINDINFO is ServerSendOppData, 155, so match a sender to its handler by
	/// number, not by name.
	/// </summary>
	public const short SERVERMSG_PLAYERPOS = ServerSendPerRoundData;
	public const short SERVERMSG_VARIATIONPICKTIME = ServerSendPickGameType;
	public const short SERVERMSG_SETPLAYERCHIPSMONEY = ServerSendRoundDataTexas;
	public const short SERVERMSG_SHOWBUTTONS = ServerSendDealCards;
	public const short SERVERMSG_YOURANTEBETREQUEST = ServerSendStartMove;
	public const short SERVERMSG_ADDPLAYERCARDSCOMMANDREQUEST = ServerSendMultipleMovesTexas;
	public const short SERVERMSG_ADDPLAYERCARDREQUEST = ServerSendSingleMoveTexas;
	public const short SERVERMSG_ADDBESTCARDSREQUEST = ServerSendsCommunityCards;
	public const short SERVERMSG_CREATESIDEPOTENTRIES = ServerSendsBettingRoundDone;
	public const short SERVERMSG_ADDPLAYERCARDS = ServerSendsShowCards;
	public const short SERVERMSG_POTWINNER = ServerSendsWinners;
	public const short SERVERMSG_ADDCOMMUNITYCARDS = ServerSendsNewGameStart;
	public const short SERVERMSG_SENDSPECIALBUYIN = ServerSendsStopMove;
	public const short SERVERMSG_YOURTURNSHOWCARDS = ServerSendsMovingPlrId;
	public const short SERVERMSG_YOURTURN = ServerSendsPickCardsToDrop;
	public const short SERVERMSG_YOURTURNPAYSPECIALBUYIN = ServerSendsStopWait;
	public const short SERVERMSG_SHOWDOWN = ServerSendsCardsToDrop;
	public const short SERVERMSG_RESETCARDS = ServerSendsVariationText;
	public const short SERVERMSG_SENDBUBBLETEXT = ServerSendsChatText;
	public const short SERVERMSG_SENDPLAYERCASHREFILLINFO = ServerSendsRebuyOptions;
	public const short SERVERMSG_SENDMSGTEXTPLAYER = ServerSendsMessageString;
	public const short SERVERMSG_DROPSTART = ServerSendsTPGameStats;
	public const short SERVERMSG_DROPEND = ServerSendsPlayerConnectedStatus;
	public const short SERVERMSG_DROPCARDS = ServerSendsGameOptionsRequest;
	public const short SERVERMSG_SWAPCARDS = ServerSendsGameOptionsInfo;
	public const short SERVERMSG_REMOVECOMMUNITYCARDSONCE = ServerSendsDealerTip;
	public const short SERVERMSG_ADDPLAYER = ServerSendsPlayerStandsUP;
	public const short SERVERMSG_REMOVEPLAYER = ServerSendsPlayerLeftRoom;
	public const short SERVERMSG_CLIENTCONNECTIONINFO = ServerSendsLoadScene;
	/// <summary>
	/// From here the room names reuse the TeenPatti server IDs 300–308, except 305
	/// (ServerSendsSideShowResult), which has no SERVERMSG_ name.
	/// </summary>
	public const short SERVERMSG_TIPSDEALER = ServerSendsStartMoveTeenPatti;
	public const short SERVERMSG_ADDCOMMCARDREQUEST = ServerSendsMultipleMovesTeenPatti;
	public const short SERVERMSG_ADDCARDREQUEST = ServerSendsSingleMoveTeenPatti;
	public const short SERVERMSG_SENDMINRAISE = ServerSendsBootAmountCollected;
	public const short SERVERMSG_YOURTURNTIPSDEALER = ServerSendsPlayerSeenCards;
	public const short SERVERMSG_YOURTURNNOTIFY = ServerSendsSideShowMessage;
	public const short SERVERMSG_PLAYERBREAK = ServerSendsFoldPlayer;
	public const short SERVERMSG_PLAYERBACKFROMBREAK = ServerSendsBlindRoundsEnded;
	//Server-internal room messages
	public const short SERVERMSG_SENDRAKEINFO = LocalMsgSendDataToServer;
	/// <summary>
	/// These room names reuse local channel numbers: SERVERMSG_SENDRAKEINFO is 1000 and
	/// SERVERMSG_CHECKSTARTGAME is 1001, so neither can equal any server or client ID above.
	/// </summary>
	public const short SERVERMSG_CHECKSTARTGAME = LocalMsgSavePlayerData;
	public const short SERVERMSG_ADDBOT = LocalMsgAddBot;
	/// <summary>
	/// SERVERMSG_ADDBOT and SERVERMSG_BOTLOGINDATA both equal LocalMsgAddBot, 2000, so a receiver
	/// cannot tell from the ID alone which name was used, and a switch cannot hold both as separate
	/// case labels.
	/// </summary>
	public const short SERVERMSG_BOTLOGINDATA = LocalMsgAddBot;
	public const short SERVERMSG_REMOVEBOT = LocalMsgRemoveBot;
	/// <summary>
	/// SERVERMSG_BOTMSGTOSERVER is 2004, the LocalMsgRemovePlayer number, not 2002;
	/// UpdateServerHost below is the name that equals 2002.
	/// </summary>
	public const short SERVERMSG_BOTMSGTOSERVER = LocalMsgRemovePlayer;

	//Bot names: server events handed to bots keep the number of the message they stand for
	public const short SnapshotHostToClient = ServerSendPerRoundData;
	/// <summary>
	/// Like the room names, these are second names for existing IDs, so bot code and client code
	/// see identical numbers; ResetRound, for example, is 167, the same as ServerSendsNewGameStart.
	/// </summary>
	public const short UpdateClientHost = ServerSendPickGameType;
	public const short ServerSendMinBuyinTexas = ServerSendRoundDataTexas;
	public const short ServerSendEnableMovesTexas = ServerSendStartMove;
	public const short ServerSendFlopsTexas = ServerSendsCommunityCards;
	public const short ResetRound = ServerSendsNewGameStart;
	public const short ServerSendDrawCardsTexas = ServerSendsPickCardsToDrop;
	public const short ServerSendDiscardCardsTexas = ServerSendsCardsToDrop;
	public const short ClientHostRequestGameTypeChangeByGameType = ServerSendsVariationText;
	/// <summary>
	/// Unlike the rest of this block, which takes server or local numbers, this name takes the
	/// client-to-server ID 755, ClientGameTypePicked.
	/// </summary>
	public const short ClientHostRequestGameTypeChangeByGameId = ClientGameTypePicked;
	/// <summary>
	/// 2002 is LocalBotSendsMsgToServer, and ToStr prints that name for it.
	/// </summary>
	public const short UpdateServerHost = LocalBotSendsMsgToServer;

	//Client sender names (ClientMessageSender)
	public const short ACK_MESSAGES = ClientSendsAck;
	/// <summary>
	/// Every name in this block equals a client-to-server ID, so a message built with one of these
	/// names and one built with the matching ClientSends or ClientRequests name carry the same
	/// number; MOVE_TEXAS, for example, is 756.
	/// </summary>
	public const short MOVE_TEXAS = ClientSendsMoveTexas;
	public const short CONFIRM_CARD_PICKS = ClientSendsCardPickToDrop;
	public const short CL_QUERY_RE_BUY_Q = ClientSendsReBuyInfo;
	public const short CL_RQ_RATHOLE_DATA = ClientSendsRatholeRequest;
	public const short CLIENT_PLAYER_INFO_REQ = ClientRequestsPlayerPlayStats;
	public const short CLIENT_ROOM_STATUS_REQUEST = ClientRequestRoomStats;
	public const short CLIENT_PLAYER_PASS_CHANGE = ClientSendsNewPassword;
	public const short CLIENT_ROOM_MAKE_REQUEST = ClientRequestRoomConfig;
	public const short MOVE_SET_PREFERENCES = ClientSendsPlayerConfig;
	public const short CLIENT_QUERY_TABLE_OPTIONS = ClientRequestsTableConfig;
	public const short CLIENT_QUERY_PRIVATE_TABLE_OPTIONS = ClientRequestsPrivateTableConfig;
	public const short CLIENT_OPTIONS_SETTINGS_REQ = ClientSendsGameOptions;
	public const short CL_REQ_TIP_TO_DEALER = ClientSendsTipsDealer;

	//Room names for the client messages (NetGameRoom.HandleMessage)
	public enum Client
	{
		/// <summary>
		/// The enum has no declared base type, so its values are int and the short constants widen
		/// into them. Casting a received short ID to Client yields the member with that number, for
		/// example 756 gives ClientMove; an ID with no member, such as 650, casts without error to
		/// an unnamed value, so a switch over Client needs a default branch.
		/// </summary>
		ClientMove = NetworkMessageIDs.ClientSendsMoveTexas,
		ClientPickedVariations = NetworkMessageIDs.ClientSendsVariationPick,
		ClientDropCard = NetworkMessageIDs.ClientSendsCardPickToDrop,
		ClientWantsToSendBubbleText = NetworkMessageIDs.ClientSendsChatText,
		ClientWantsSeeCards = NetworkMessageIDs.ClientSendsPlayerCardSeen,
		ClientWantsSideShow = NetworkMessageIDs.ClientRequestsSideShow,
		ClientSideShowResponds = NetworkMessageIDs.ClientSendsSideShowResult,
		ClientWantsToLeaveRoom = NetworkMessageIDs.ClientSendsLeaveRoom,
		ClientWantsToSitOut = NetworkMessageIDs.ClientSendsRoomStandUp,
		/// <summary>
		/// The NetworkMessageIDs prefix matters here: inside the enum, the bare names
		/// ClientSendsGameOptions and ClientSendsTipsDealer would refer to these enum members
		/// themselves rather than to the outer constants.
		/// </summary>
		ClientSendsGameOptions = NetworkMessageIDs.ClientSendsGameOptions,
		ClientSendsTipsDealer = NetworkMessageIDs.ClientSendsTipsDealer,
		ClientSendsState = NetworkMessageIDs.ClientSendsStateSync,
		ClientArrowTicked = NetworkMessageIDs.ClientSendsPlayerConfig
	}

	/// <summary>
	/// Maps an ID to text with one switch over the primary constants only. Aliases cannot be extra
	/// cases because they share values, so an alias prints under the primary name with the same
	/// number: ToStr(SERVERMSG_SHOWDOWN) is 173 and returns "ServerSendsCardsToDrop". IDs without a
	/// case, including 0, 179 and any number not declared here, fall through to the default and
	/// come back as decimal digits.
	/// </summary>
	public static string ToStr(short pEventID)
	{
		switch(pEventID)
		{
		case ServerRequestsAuthInfo:
			return "ServerRequestsAuthInfo";
		case ServerSendConnToken:
			return "ServerSendConnToken";
		case ServerSendPlayerDataFull:
			return "ServerSendPlayerDataFull";
		case ServerSendAuthFailure:
			return "ServerSendAuthFailure";
		case ServerSendMatchData:
			return "ServerSendMatchData";
		case ServerSendOppData:
			return "ServerSendOppData";
		case ServerSendPerRoundData:
			return "ServerSendPerRoundData";
		case ServerSendPickGameType:
			return "ServerSendPickGameType";
		case ServerSendRoundDataTexas:
			return "ServerSendRoundDataTexas";
		case ServerSendDealCards:
			return "ServerSendDealCards";
		case ServerSendStartMove:
			return "ServerSendStartMove";
		case ServerSendMultipleMovesTexas:
			return "ServerSendMultipleMovesTexas";
		case ServerSendSingleMoveTexas:
			return "ServerSendSingleMoveTexas";
		case ServerSendsCommunityCards:
			return "ServerSendsCommunityCards";
		case ServerSendsBettingRoundDone:
			return "ServerSendsBettingRoundDone";
		case ServerSendsWinners:
			return "ServerSendsWinners";
		case ServerSendsShowCards:
			return "ServerSendsShowCards";
		case ServerSendsNewGameStart:
			return "ServerSendsNewGameStart";
		case ServerSendsStopMove:
			return "ServerSendsStopMove";
		case ServerSendsMovingPlrId:
			return "ServerSendsMovingPlrId";
		case ServerSendsPickCardsToDrop:
			return "ServerSendsPickCardsToDrop";
		case ServerSendsWaitMsg:
			return "ServerSendsWaitMsg";
		case ServerSendsStopWait:
			return "ServerSendsStopWait";
		case ServerSendsCardsToDrop:
			return "ServerSendsCardsToDrop";
		case ServerSendsVariationText:
			return "ServerSendsVariationText";
		case ServerSendsChatText:
			return "ServerSendsChatText";
		case ServerSendsRebuyOptions:
			return "ServerSendsRebuyOptions";
		case ServerSendsPlayerPlayStats1:
			return "ServerSendsPlayerPlayStats1";
		case ServerSendsRoomStats:
			return "ServerSendsRoomStats";
		case ServerSendsHideGUI:
			return "ServerSendsHideGUI";
		case ServerSendsPlayerStandsUP:
			return "ServerSendsPlayerStandsUP";
		case ServerSendsPlayerLeftRoom:
			return "ServerSendsPlayerLeftRoom";
		case ServerSendsAck:
			return "ServerSendsAck";
		case ServerSendsLoadScene:
			return "ServerSendsLoadScene";
		case ServerSendRatholeData:
			return "ServerSendRatholeData";
		case ServerSendsMessageString:
			return "ServerSendsMessageString";
		case ServerSendRoomConfig:
			return "ServerSendRoomConfig";
		case ServerSendsStartMoveTeenPatti:
			return "ServerSendStartMoveTeenPatti";
		case ServerSendsMultipleMovesTeenPatti:
			return "ServerSendMultipleMovesTeenPatti";
		case ServerSendsSingleMoveTeenPatti:
			return "ServerSendSingleMoveTeenPatti";
		case ServerSendsBootAmountCollected:
			return "ServerSendsBootAmountCollected";
		case ServerSendsPlayerSeenCards:
			return "ServerSendsPlayerSeenCards";
		case ServerSendsSideShowResult:
			return "ServerSendsSideShowResult";
		case ServerSendsSideShowMessage:
			return "ServerSendsSideShowMessage";
		case ServerSendsFoldPlayer:
			return "ServerSendsFoldPlayer";
		case ServerSendsBlindRoundsEnded:
			return "ServerSendsBlindRoundsEnded";
		case ServerSendsTableOptions:
			return "ServerSendsTableOptions";
		case ServerSendsTPGameStats:
			return "ServerSendsTPGameStats";
		case ServerSendsPlayerConnectedStatus:
			return "ServerSendsPlayerConnectedStatus";
		case ServerSendsPrivateTableOptions:
			return "ServerSendsPrivateTableOptions";
		case ServerSendsGameOptionsRequest:
			return "ServerSendsGameOptionsRequest";
		case ServerSendsGameOptionsInfo:
			return "ServerSendsGameOptionsInfo";
		case ServerSendsDealerTip:
			return "ServerSendsDealerTip";

		// In the client cases the returned text mostly matches the constant name, but 756, 675 and
		// 677 return wording that differs from their constants.
		case ClientSendsAuthUsernamePwd:
			return "ClientSendsAuthUsernamePwd";
		case ClientSendsAuthViaID:
			return "ClientSendsAuthViaID";
		case ClientSendsAuthConnToken:
			return "ClientSendsAuthConnToken";
		case ClientSendsNoAutoReconnect:
			return "ClientSendsNoAutoReconnect";
		case ClientSendsAck:
			return "ClientSendsAck";
		case ClientSendsStateSync:
			return "ClientSendsStateSync";
		case ClientSendsPlayerInfo:
			return "ClientSendsPlayerInfo";
		case ClientRequestsPlayerPlayStats:
			return "ClientRequestsPlayerPlayStats";

		case ClientSendsNewPassword:
			return "ClientSendsNewPassword";
		case ClientSendsGameOptions:
			return "ClientSendsGameOptions";
		case ClientSendsTipsDealer:
			return "ClientSendsTipsDealer";
		case ClientRequestRoomConfig:
			return "ClientRequestRoomConfig";
		
		case ClientRequestsAddFriend:
			return "ClientRequestsAddFriend";
		case ClientMatchRequest:
			return "ClientMatchRequest";

		case ClientRequestGameData:
			return "ClientRequestGameData";
		case ClientGameTypePicked:
			return "ClientGameTypePicked";


		// 756 prints as "ClientSendsMove", without the Texas suffix of its constant.
		case ClientSendsMoveTexas:
			return "ClientSendsMove";
		case ClientSendsVariationPick:
			return "ClientSendsVariationPick";
		case ClientSendsCardPickToDrop:
			return "ClientSendsCardPickToDrop";
		case ClientSendsChatText:
			return "ClientSendsChatText";
		case ClientSendsReBuyInfo:
			return "ClientSendsReBuyInfo";

		case ClientSendsPlayerConfig:
			return "ClientSendsPlayerConfig";
		case ClientRequestsTableConfig:
			return "ClientRequestsTableConfig";
		case ClientRequestsPrivateTableConfig:
			return "ClientRequestsPrivateTableConfig";

		case ClientSendsLeaveRoom:
			return "ClientSendsLeaveRoom";
		case ClientSendsRoomStandUp:
			return "ClientSendsRoomStandUp";

		// 675 prints as "ClientSendsRequestRoomStats", and 677 just below prints with its own
		// spelling; neither string equals its constant name.
		case ClientRequestRoomStats:
			return "ClientSendsRequestRoomStats";
		case ClientSendsRatholeRequest:
			return "ClientSendsRatholeRequest";
		case ClientSendsMessageStringRequest:
			return "CliendSendsMessageStringRequest";

		case ClientSendsTeenPattiMove:
			return "ClientSendsTeenPattiMove";
		case ClientSendsPlayerCardSeen:
			return "ClientSendsPlayerCardSeen";
		case ClientRequestsSideShow:
			return "ClientRequestsSideShow";
		case ClientSendsSideShowResult:
			return "ClientSendsSideShowResult";

		case LocalMsgSendDataToServer:
			return "LocalMsgSendDataToServer";
		case LocalMsgSavePlayerData:
			return "LocalMsgSavePlayerData";

		case LocalMsgAddBot:
			return "LocalMsgAddBot";
		case LocalServerSendsMsgToBots:
			return "LocalServerSendsMsgToBots";
		case LocalBotSendsMsgToServer:
			return "LocalBotSendsMsgToServer";
		case LocalMsgRemoveBot:
			return "LocalMsgRemoveBot";
		case LocalMsgRemovePlayer:
			return "LocalMsgRemovePlayer";

		// Covers None, 179 and every number not declared here; short.ToString gives the decimal
		// text, so 4242 returns "4242" and a negative ID keeps its minus sign.
		default:
			return pEventID.ToString();
		}
	}
}
