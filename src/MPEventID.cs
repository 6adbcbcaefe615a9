// Names the NetworkMessageIDs numbers (SERVERMSG_*) of what a game engine sends to its room.
public class MPEventID
{
	public const short MsgServerRequestsRefillArray = NetworkMessageIDs.SERVERMSG_SENDPLAYERCASHREFILLINFO;
	public const short MsgStartGame = NetworkMessageIDs.SERVERMSG_ADDCOMMUNITYCARDS;
	public const short MsgServerWaitBeforeDeal = NetworkMessageIDs.SERVERMSG_PLAYERPOS;
	public const short MsgSendGameTypeSelectionOptionData = NetworkMessageIDs.SERVERMSG_RESETCARDS;
	public const short MsgServerDealerChoosesVariation = NetworkMessageIDs.SERVERMSG_VARIATIONPICKTIME;
	public const short MsgServerVaryingCardGame = NetworkMessageIDs.SERVERMSG_YOURTURNPAYSPECIALBUYIN;
	public const short MsgServerSendGameVariationOptions = NetworkMessageIDs.SERVERMSG_DROPCARDS;
	public const short MsgServerAllGameVariationOptions = NetworkMessageIDs.SERVERMSG_SWAPCARDS;
	public const short MsgServerSendVarient = NetworkMessageIDs.SERVERMSG_SETPLAYERCHIPSMONEY;
	public const short MsgServerSendToClientRakedDataPotSize = NetworkMessageIDs.SERVERMSG_ADDCOMMCARDREQUEST;
	public const short MsgServerHandValueAdjustment = NetworkMessageIDs.SERVERMSG_ADDCARDREQUEST;
	public const short MsgServerInitialPotSize = NetworkMessageIDs.SERVERMSG_SENDMINRAISE;
	public const short MsgServerPotSize = NetworkMessageIDs.SERVERMSG_CREATESIDEPOTENTRIES;
	public const short MsgServerDealerDecided = NetworkMessageIDs.SERVERMSG_SHOWBUTTONS;
	public const short MsgServerPlayerChangedSeenStatus = NetworkMessageIDs.SERVERMSG_YOURTURNTIPSDEALER;
	public const short MsgServerSentNextPlayerMoveData = NetworkMessageIDs.SERVERMSG_TIPSDEALER;
	public const short MsgServerGameStateSeenCard = NetworkMessageIDs.SERVERMSG_YOURTURNSHOWCARDS;
	public const short MsgSendShowCardRequest = NetworkMessageIDs.SERVERMSG_SENDSPECIALBUYIN;
	public const short MsgServerSideShowRequest = NetworkMessageIDs.SERVERMSG_YOURTURNNOTIFY;
	public const short MsgServerShowCards = NetworkMessageIDs.SERVERMSG_ADDPLAYERCARDS;
	public const short MsgServerShowResult = NetworkMessageIDs.SERVERMSG_POTWINNER;
	public const short MsgServerUpdateRakeStats = NetworkMessageIDs.SERVERMSG_SENDRAKEINFO;
	public const short MsgServerHRPEvalResult = NetworkMessageIDs.SERVERMSG_CHECKSTARTGAME;
	public const short MsgServerUpdatePlayerStateOnClientNewJoin = NetworkMessageIDs.SERVERMSG_SENDBLINDINFO;
	public const short MsgServerPlayerHasLeftTheRoom = NetworkMessageIDs.SERVERMSG_REMOVEPLAYER;
	public const short MsgStandUpPlayer = NetworkMessageIDs.SERVERMSG_ADDPLAYER;
	public const short MsgSendLeaveRoomMessage = NetworkMessageIDs.SERVERMSG_CLIENTCONNECTIONINFO;
	public const short MsgServerPlayerJustRemoved = NetworkMessageIDs.SERVERMSG_BOTMSGTOSERVER;
	public const short MsgServerShowLooserFromSideShow = NetworkMessageIDs.SERVERMSG_PLAYERBREAK;
	public const short MsgServerSwitchedToSeen = NetworkMessageIDs.SERVERMSG_PLAYERBACKFROMBREAK;
	public const short MsgServerChangeBettingRound = NetworkMessageIDs.SERVERMSG_DROPSTART;
	public const short MsgCommonAddExtraTime = NetworkMessageIDs.SERVERMSG_DROPEND;
	public const short MsgServerSendTipDealerResult = NetworkMessageIDs.SERVERMSG_REMOVECOMMUNITYCARDSONCE;
	public const short MsgServerShareVoluntaryShowCards = NetworkMessageIDs.SERVERMSG_ADDBESTCARDSREQUEST;
	public const short MsgServerSendTextMessageToClients = NetworkMessageIDs.SERVERMSG_SENDMSGTEXTPLAYER;
}
