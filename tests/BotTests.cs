using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static MpokerMsg;
using static ServerTests;

/// <summary>
/// Bots through the server as `host server` starts it: one human (a test client over loopback) asks
/// for a table; the room's ManageBots asks for bots, NetGameServer seats them, BotManager plays them.
/// </summary>
[Collection("Engine")]
public class BotTests : IDisposable
{
	// The human: ServerTests' client, which folds (Teen Patti: packs) when asked to move.
	Cl mHuman;
	// Each bot reply as the room handled it: the move asked for and the move the engine took.
	List<KeyValuePair<short, short>> mBotMoves = new List<KeyValuePair<short, short>>();
	Room mRoom;

	public BotTests()
	{
		EngineLoop.Reset();
		NetGameServer aServer = new GameObject("NetGameServer").AddComponent<NetGameServer>();
		aServer.mDbConnectionString = ServerTests.TestDb;
		aServer.mServerPort = 0;
		aServer.mLanAnnounceTarget = string.Empty;
		Tick(1);
		// After the server's own handlers: the room has asked for a bot; the room has taken the reply.
		foreach (GameObject aObj in EngineLoop.AllObjects)
			if (aObj.GetComponent<MpEventManager>() != null)
			{
				aObj.GetComponent<MpEventManager>().RegisterHandler(NetworkMessageIDs.SERVERMSG_ADDBOT, e => mRoom = (Room)e.mParams.First.Value);
				aObj.GetComponent<MpEventManager>().RegisterHandler(NetworkMessageIDs.UpdateServerHost, OnBotReply);
			}

		mHuman = new Cl(NetworkServer.listenPort);
		mHuman.Wait<ServerRequestClientForAuthInfo>(NetworkMessageIDs.ServerRequestsAuthInfo);
		mHuman.LogIn(NetworkMessageIDs.ClientSendsAuthViaID, new ClientAuthInfoID { mMsgNumber = -1, mThirdPartyIDType = (int)PlrAuthType.PlrAuthByMachineID,
			mThirdPartyID = "bots" + Guid.NewGuid().ToString("N"), mThirdPartyToken = "", mMachineUUID = "bots", mMachineInfo = "test" });
		mHuman.Wait<ServerSendConnectionToken>(NetworkMessageIDs.ServerSendConnToken);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}

	void OnBotReply(ServerEvent pEvent)
	{
		object[] aParams = new List<object>(pEvent.mParams).ToArray();
		if ((short)aParams[0] != ClientMsgTypes.PlayerMove)
			return;
		foreach (Player aPlr in mRoom.mPlayers)
			if (aPlr.mPlayerID == (string)aParams[2])
				mBotMoves.Add(new KeyValuePair<short, short>((short)aParams[3], aPlr.mBettype));
	}

	static void Until(Func<bool> pDone, int pFrames = 6000)
	{
		for (int i = 0; i < pFrames && !pDone(); i++)
			Tick(1);
		Assert.True(pDone());
	}

	void AskForTable(short pRoomType)
	{
		mHuman.Send(NetworkMessageIDs.ClientMatchRequest, new ClientRequestsRoom { mRoomType = pRoomType, mBetRank = 0,
			mBuyInMax = 0, mAutoReBuy = 0, mPlaySpeed = 0, mTableSize = 5, mBuyInSelected = 1000, mName = "human", mPicID = "", mRoomID = 0, mPassword = "abcd" });
	}

	/// <summary>A Hold'em table with one human gets bots within the room's timer; they play hands
	/// to the winners, each bot move taken by the engine as asked (or all-in; an illegal one would be a fold);
	/// when the human leaves, the bots leave too.</summary>
	[Fact]
	public void HoldemTableGetsBotsThatPlayToWinnersAndLeaveWithTheHuman()
	{
		AskForTable(MpRoomTypes.MPRT01_TexasHoldem);
		Until(() => mHuman.Has(NetworkMessageIDs.ServerSendsWinners) && mBotMoves.Count >= 3);
		Assert.All(mBotMoves, m => Assert.Contains(m.Value, new short[] { m.Key, MpBetType.MPBT_AllIn }));
		Assert.Contains(mRoom.mPlayers, p => p.mIsInitialized && p.mPlayerType == Player.COMPUTERPLAYER);

		mHuman.Send(NetworkMessageIDs.ClientSendsLeaveRoom, new GenMiscVec { mShorts = new short[0], mInts = new int[0],
			mLongs = new long[0], mFloats = new float[0], mStrings = new string[0] });
		Until(() => mRoom.mPlayersInRoom == 0, 300);
	}

	/// <summary>A bot that calls a bet sends the call value with its move (the engine's move data:
	/// 900 to call, a pot of 30); a weak hand and a cautious bot call rather than raise.</summary>
	[Fact]
	public void BotCallSendsTheCallValue()
	{
		BotManager aBots = null;
		foreach (GameObject aObj in EngineLoop.AllObjects)
			if (aObj.GetComponent<BotManager>() != null)
				aBots = aObj.GetComponent<BotManager>();
		BotData aBot = new BotData { mIDNum = 1, mPersona = BotPersonality.Cautious, mCashGame = 1000, mPotCash = 30, mGameType = (short)MPGameTypes.GT01_Texas_Holdem };
		aBot.mHandCards.Add(new MpPlayingCard(0, 6));
		aBot.mHandCards.Add(new MpPlayingCard(1, 1));
		MpAllowedMoveData aMoves = new MpAllowedMoveData { mNumOpponents = 1, mCallBetValue = 900, mMinimumRaise = 1000, mMaxRaise = 1000, mRaiseIncrement = 20, mGameCashLeft = 1000 };
		aMoves.mAllowedMoves.AddRange(new short[] { MpBetType.MPBT_Call, MpBetType.MPBT_Fold });
		Assert.Equal(new KeyValuePair<short, long>(MpBetType.MPBT_Call, 900), aBots.Think(aBot, aMoves));
	}

	/// <summary>Card drops: the room's showdown event with two bots that each dropped a card;
	/// each bot is told its own dropped card.</summary>
	[Fact]
	public void EachBotIsToldItsOwnDroppedCards()
	{
		List<object[]> aNotices = new List<object[]>();
		MpEventManager aEvents = null;
		foreach (GameObject aObj in EngineLoop.AllObjects)
			if (aObj.GetComponent<MpEventManager>() != null)
				aEvents = aObj.GetComponent<MpEventManager>();
		aEvents.RegisterHandler(InternalMsgIDs.MsgNoticeServerProtocol, e => aNotices.Add(new List<object>(e.mParams).ToArray()));
		Player[] aSeats = new Player[] { new Player { mPlayerID = "drop1", mPlayerType = Player.COMPUTERPLAYER, mDroppedCards = new MpPlayingCard[] { new MpPlayingCard(0, 5) } },
			new Player { mPlayerID = "drop2", mPlayerType = Player.COMPUTERPLAYER, mDroppedCards = new MpPlayingCard[] { new MpPlayingCard(3, 9) } } };
		aEvents.AddEvent(new ServerEvent(NetworkMessageIDs.SERVERMSG_SHOWDOWN, aSeats));
		Until(() => aNotices.Count >= 2, 100);
		foreach (Player aSeat in aSeats)
		{
			object[] aNotice = aNotices.Find(n => (string)n[1] == aSeat.mPlayerID);
			Assert.Equal(new short[] { aSeat.mDroppedCards[0].mSuite }, (short[])aNotice[2]);
			Assert.Equal(new short[] { aSeat.mDroppedCards[0].mVal }, (short[])aNotice[3]);
		}
	}

	/// <summary>Bots play only the Texas family's messages: a Teen Patti table with one human gets
	/// none (the first would come after 4 s).</summary>
	[Fact]
	public void TeenPattiTableGetsNoBot()
	{
		AskForTable(MpRoomTypes.MPRT10_RoyalTeenPatti);
		Until(() => mHuman.Has(NetworkMessageIDs.ServerSendMatchData));
		Tick(100);
		Assert.Null(mRoom);
	}
}
