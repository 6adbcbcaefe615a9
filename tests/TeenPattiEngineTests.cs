using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// TeenPattiEngine driven through the calls NetGameRoom makes (Init, AddMessageSender, AddPlayer,
// Update, HandleMove, PickVariation, PlayerRequest), with a sender that records what it sends.
public class TeenPattiEngineTests
{
	const long cBoot = 100;
	const long cBuyIn = 10000;   // mMinBet 100 x mMinBuyInX 100
	const double cRake = 0.05;

	static TeenPattiEngineTests()
	{
		GenLocalDataCache.Init();   // the bet tables GenLocalDataCache.CalculateBetValues reads
	}

	class Table
	{
		public TeenPattiEngine mE = new TeenPattiEngine();
		public Room mRoom = new Room();
		public List<KeyValuePair<short, object>> mSent = new List<KeyValuePair<short, object>>();
		public long[] mStart;
		public long[] mBets;

		public Table(short pRoomType, int pPlayers, short pMaxSeen = 4)
		{
			RoomConfig.RoomConfigData lCfg = new RoomConfig.RoomConfigData(-1);
			lCfg.mRake = (float)cRake;
			lCfg.mMinBet = cBoot;
			lCfg.mMinBuyInX = 100;
			lCfg.mTpMaxSeenRounds = pMaxSeen;
			lCfg.mTpRoyalty2To10X = 1;
			lCfg.mTpRoyaltyJToKX = 2;
			lCfg.mTpRoyaltyAX = 3;

			mRoom.mRoomType = pRoomType;
			mRoom.mBetLevel = 0;
			mRoom.mPlaySpeed = 0;
			mRoom.mRoomSize = 5;
			mRoom.mPlayers = new Player[5];
			mRoom.mObservers = new List<PlrMsgData>();
			mRoom.mConfig = lCfg;
			mRoom.mRoomRake = cRake;
			mRoom.mRakeMax = -1;
			mRoom.mBootAmt = cBoot;
			mRoom.mBlindRounds = lCfg.mBlindRounds;
			mRoom.mPotMax = 0;

			// The room type to game type mapping of NetGameRoom.Init.
			MPGameTypes lType = pRoomType == MpRoomTypes.MPRT30_VariationTeenPatti ? MPGameTypes.GT30_Royal
				: MPGameTypes.GT30_Royal + (pRoomType - MpRoomTypes.MPRT10_RoyalTeenPatti);
			mE.Init(mRoom, lType);
			mE.AddMessageSender((pId, pData) => mSent.Add(new KeyValuePair<short, object>(pId, pData)));

			for (int i = 0; i < pPlayers; i++)
			{
				MPMatchDataExtra lMatch = new MPMatchDataExtra();
				lMatch.mFirstTimeRefill = -1;
				lMatch.mRefilCash = -1;
				Assert.True(mE.AddPlayer("p" + i, 100000, 0, "P" + i, i, 0, false, false, lMatch));
			}
			mStart = mRoom.mPlayers.Select(p => p.mCashGame).ToArray();
			mBets = new long[mRoom.mPlayers.Length];
			Assert.Equal(cBuyIn, mStart[0]);
		}

		public List<object> Of(short pId) { return mSent.Where(m => m.Key == pId).Select(m => m.Value).ToList(); }

		// Runs frames until pDone holds; false if it never does within pSeconds.
		public bool Run(Func<bool> pDone, float pSeconds = 120)
		{
			for (float t = 0; t < pSeconds; t += 0.1f)
			{
				if (pDone()) { return true; }
				mE.Update(0.1f);
			}
			return pDone();
		}

		// Runs until the next player is asked to move; that player's seat.
		public int Next()
		{
			Assert.True(NextOrEnd() >= 0, "no move asked");
			return mE.mMoverIx;
		}

		// The next mover's seat, or -1 once the hand has sent its winners.
		public int NextOrEnd()
		{
			int lAsked = Of(MPEventID.MsgServerSentNextPlayerMoveData).Count;
			Assert.True(Run(() => Of(MPEventID.MsgServerSentNextPlayerMoveData).Count > lAsked || Of(MPEventID.MsgServerShowResult).Count > 0));
			if (Of(MPEventID.MsgServerShowResult).Count > 0) { return -1; }
			if (mBets.Sum() == 0)
			{
				for (int i = 0; i < mBets.Length; i++) { mBets[i] = mE.PlayerIsAPotContender(i) ? cBoot : 0; }
			}
			return mE.mMoverIx;
		}

		public string Id(int pIx) { return mRoom.mPlayers[pIx].mPlayerID; }

		// The mover looks at the cards (if blind) and makes a move of the seen player's size.
		public void See(int pIx) { if (mRoom.mPlayers[pIx].mSeenStatus == TPPlayerStatus.TPBT_BLIND) { mE.PlayerRequest(Id(pIx), "SeeCards", pIx); } }
		public void Move(int pIx, short pType, long pBet)
		{
			mE.HandleMove(pType, pBet, pIx, false);
			mBets[pIx] += pBet;
		}

		// Runs the hand to its end (the next hand's start) and returns the winners it sent.
		public List<MpPotWinner> Finish()
		{
			int lStarts = Of(MPEventID.MsgStartGame).Count;
			Assert.True(Run(() => Of(MPEventID.MsgStartGame).Count > lStarts, 200), "hand did not end");
			return Of(MPEventID.MsgServerShowResult).Cast<MpPotWinner>().ToList();
		}

		// The winner's chips grow by the pot less the rake, every other player's shrink by what they bet.
		public void CheckPaid(int pWinner, List<MpPotWinner> pWinners)
		{
			long lPot = mBets.Sum();
			double lRate = mRoom.mRoomRake > -1 ? mRoom.mRoomRake : 0.04;   // -1: the engine's default
			long lRake = (long)Math.Ceiling(lPot * lRate);   // rounded up, as the engine does
			MpRake lRakeData = (MpRake)Of(MPEventID.MsgServerUpdateRakeStats).Cast<object[]>().Single(r => !(bool)r[1])[0];
			Assert.Equal(lRake, lRakeData.mTotalRake);
			MpPotWinner lWin = pWinners.Single(w => w.mHand.mHandType != TPHandRanks.Royalties);
			Assert.Equal(pWinner, (int)lWin.mIx);
			Assert.Equal(lPot - lRake, lWin.mWinnings);
			for (int i = 0; i < mBets.Length; i++)
			{
				long lWon = i == pWinner ? lPot - lRake : 0;
				Assert.Equal(mStart[i] - mBets[i] + lWon, mRoom.mPlayers[i].mCashGame);
			}
		}
	}

	static MpPlayingCard[] Cards(params int[] pSuitRank)
	{
		MpPlayingCard[] lCards = new MpPlayingCard[pSuitRank.Length / 2];
		for (int i = 0; i < lCards.Length; i++) { lCards[i] = new MpPlayingCard((short)pSuitRank[2 * i], (short)pSuitRank[2 * i + 1]); }
		return lCards;
	}

	// Per room type: a winning and a losing hand (suit, rank pairs; rank 0 = A, 12 = K); null for
	// the joker rooms, where the winner holds the jokers' ranks.
	public static IEnumerable<object[]> Rooms()
	{
		int[] lTrips = { 0, 12, 1, 12, 2, 12 }, lHigh = { 0, 1, 1, 3, 2, 5 };
		yield return new object[] { MpRoomTypes.MPRT10_RoyalTeenPatti, lTrips, lHigh };
		yield return new object[] { MpRoomTypes.MPRT11_Muflis, lHigh, lTrips };
		yield return new object[] { MpRoomTypes.MPRT12_Fix_Alter, null, null };
		yield return new object[] { MpRoomTypes.MPRT13_1Assume, new[] { 0, 0, 1, 0 }, new[] { 0, 1, 1, 6 } };
		yield return new object[] { MpRoomTypes.MPRT14_1Discard, new[] { 0, 12, 1, 12, 2, 12, 3, 1 }, new[] { 0, 1, 1, 3, 2, 5, 3, 7 } };
		yield return new object[] { MpRoomTypes.MPRT15_Litti, null, null };
		yield return new object[] { MpRoomTypes.MPRT16_CloseTo, new[] { 0, 6, 1, 6, 2, 6 }, new[] { 0, 1, 1, 2, 2, 3 } };   // 777 beats 432
		yield return new object[] { MpRoomTypes.MPRT17_FixedJoker, null, null };
		yield return new object[] { MpRoomTypes.MPRT18_FoldingJokers, null, null };
		yield return new object[] { MpRoomTypes.MPRT30_VariationTeenPatti, lTrips, lHigh };   // no pick: Royal
	}

	[Theory]
	[MemberData(nameof(Rooms))]
	public void HandFromBootToPaidWinner(short pRoomType, int[] pWin, int[] pLose)
	{
		Table lT = new Table(pRoomType, 2);
		bool lJokers = pWin == null;
		int lJokersNeeded = pRoomType == MpRoomTypes.MPRT15_Litti ? 1 : pRoomType == MpRoomTypes.MPRT18_FoldingJokers ? 3 : 2;
		int lMover = lT.Next();
		// Chaal at the seen maximum until the jokers are out (their default pot values 1000, 2000).
		for (int lMoves = 0; lMoves < 2 || (lJokers && lT.Of(MPEventID.MsgServerShareVoluntaryShowCards).Count < lJokersNeeded); lMoves++)
		{
			lT.See(lMover);
			lT.Move(lMover, TPBetType.TPBT_BET, lT.mE.mAllowedMoves.mMaxRaiseSeen);
			lMover = lT.Next();
		}
		int lOther = 1 - lMover;
		if (lJokers)
		{
			// The winner holds the ranks of the first joker set: wild cards make at least three of a kind.
			List<MpPlayingCard> lCommunity = lT.Of(MPEventID.MsgServerShareVoluntaryShowCards).SelectMany(c => (MpPlayingCard[])c).ToList();
			MpJokerData lJ = GenTeenPattiEval.GenerateJokers(lCommunity, lT.mE.mGameType);
			MpPlayingCard[] lSet = lJ.mJokers[0];
			lT.mRoom.mPlayers[lMover].mCards = new[] { lSet[0], lSet[1 % lSet.Length], lSet[2 % lSet.Length] };
			HashSet<int> lWild = new HashSet<int>(lJ.mJokers.SelectMany(s => s).Select(c => (int)c.mVal));
			int[] lFree = new[] { 12, 10, 8, 6, 4, 2, 11, 9, 7, 5, 3, 1, 0 }.Where(r => !lWild.Contains(r)).Take(3).ToArray();
			lT.mRoom.mPlayers[lOther].mCards = Cards(0, lFree[0], 1, lFree[1], 2, lFree[2]);
		}
		else
		{
			lT.mRoom.mPlayers[lMover].mCards = Cards(pWin);
			lT.mRoom.mPlayers[lOther].mCards = Cards(pLose);
		}
		lT.See(lMover);
		Assert.Contains(TPBetType.TPBT_SHOW, lT.mE.mAllowedMoves.mAllowedMoves);
		lT.Move(lMover, TPBetType.TPBT_SHOW, lT.mE.mAllowedMoves.mMinimumRaiseSeen);
		List<MpPotWinner> lWinners = lT.Finish();
		Assert.NotEmpty(lT.Of(MPEventID.MsgServerShowCards));
		lT.CheckPaid(lMover, lWinners);
		if (lJokers)
		{
			Assert.True(lWinners[0].mHand.mHandType >= TPHandRanks.ThreeOfAKind, "jokers not counted: " + lWinners[0].mHand.mHandType);
		}
	}


	[Fact]
	public void FoldingJokersFoldRestartsItsSeenRounds()
	{
		// Three seen rounds (the default) after the last pack, whatever the room's own seen-round limit (here 0).
		Table lT = new Table(MpRoomTypes.MPRT18_FoldingJokers, 3, 0);
		int lMoves = 0, lAfter = 0;
		int lM;
		while ((lM = lT.NextOrEnd()) >= 0)
		{
			lT.See(lM);
			if (++lMoves == 5) { lT.Move(lM, TPBetType.TPBT_PACK, 0); } else { lT.Move(lM, TPBetType.TPBT_BET, lT.mE.mAllowedMoves.mMinimumRaiseSeen); }
			lAfter += lMoves > 5 ? 1 : 0;
		}
		Assert.Equal(3 * 2, lAfter);
	}

	[Fact]
	public void PackLeavesOnePlayerWhoWinsWithoutShow()
	{
		Table lT = new Table(MpRoomTypes.MPRT10_RoyalTeenPatti, 2);
		int lMover = lT.Next();
		int lOther = 1 - lMover;
		Assert.Equal(-1, (int)lT.Of(MPEventID.MsgServerGameStateSeenCard).Single());   // raise limit 0: none, not reached
		lT.Move(lMover, TPBetType.TPBT_PACK, 0);
		List<MpPotWinner> lWinners = lT.Finish();
		Assert.Empty(lT.Of(MPEventID.MsgServerShowCards));
		Assert.Equal(TPHandRanks.Folded, lWinners.Single().mHand.mHandType);
		lT.CheckPaid(lOther, lWinners);
	}

	[Fact]
	public void AutoRefillKeepsTheChipsLeftAtTheTable()
	{
		Table lT = new Table(MpRoomTypes.MPRT10_RoyalTeenPatti, 2);
		int lMover = lT.Next();
		Player lPlr = lT.mRoom.mPlayers[lMover];
		lPlr.mAutoRefill = true;
		lPlr.mCashGame = cBoot / 2;   // below the minimum bet: refilled before the next hand
		long lOwned = lPlr.mCashTotal + lPlr.mCashGame;
		lT.Move(lMover, TPBetType.TPBT_PACK, 0);
		lT.Finish();
		Assert.Equal(cBuyIn, lPlr.mCashGame);
		Assert.Equal(lOwned, lPlr.mCashTotal + lPlr.mCashGame);
	}

	[Theory]
	[InlineData(MpRoomTypes.MPRT10_RoyalTeenPatti, true, false)]
	[InlineData(MpRoomTypes.MPRT10_RoyalTeenPatti, false, false)]
	[InlineData(MpRoomTypes.MPRT10_RoyalTeenPatti, false, true)]   // the target lets the time run out: a decline, charged to the target
	[InlineData(MpRoomTypes.MPRT15_Litti, true, false)]   // offered once the joker is out
	public void SideShow(short pRoomType, bool pAccept, bool pTimeOut)
	{
		Table lT = new Table(pRoomType, 3);
		int lThird = lT.Next();
		lT.See(lThird);
		lT.Move(lThird, TPBetType.TPBT_BET, lT.mE.mAllowedMoves.mMaxRaiseSeen);
		int lTarget = lT.Next();
		lT.See(lTarget);
		lT.Move(lTarget, TPBetType.TPBT_BET, lT.mE.mAllowedMoves.mMaxRaiseSeen);
		int lAsker = lT.Next();
		lT.See(lAsker);
		Assert.Contains(TPBetType.TPBT_SIDESHOW, lT.mE.mAllowedMoves.mAllowedMoves);
		long lCost = lT.mE.mAllowedMoves.mMinimumRaiseSeen;
		// The target holds J J J; the others high cards of ranks no joker makes wild.
		List<MpPlayingCard> lCommunity = lT.Of(MPEventID.MsgServerShareVoluntaryShowCards).SelectMany(c => (MpPlayingCard[])c).ToList();
		HashSet<int> lWild = new HashSet<int>(GenTeenPattiEval.GenerateJokers(lCommunity, lT.mE.mGameType).mJokers.SelectMany(s => s).Select(c => (int)c.mVal));
		int[] lFree = new[] { 1, 3, 5, 2, 4, 6, 7, 9, 11, 8, 12 }.Where(r => !lWild.Contains(r)).ToArray();
		lT.mRoom.mPlayers[lTarget].mCards = Cards(0, 10, 1, 10, 2, 10);
		lT.mRoom.mPlayers[lAsker].mCards = Cards(0, lFree[0], 1, lFree[1], 2, lFree[2]);
		lT.mRoom.mPlayers[lThird].mCards = Cards(0, lFree[3], 1, lFree[4], 2, lFree[5]);
		lT.mE.PlayerRequest(lT.Id(lAsker), "SideShow", null);
		Assert.True(lT.Run(() => lT.Of(MPEventID.MsgServerSideShowRequest).Count > 0));
		Assert.Equal(new object[] { lAsker, lTarget }, (object[])lT.Of(MPEventID.MsgServerSideShowRequest)[0]);
		if (!pTimeOut)
		{
			lT.mE.PlayerRequest(lT.Id(lTarget), "SideShowResult", pAccept ? 1 : 0);
		}
		lT.mBets[lAsker] += lCost;
		Assert.Equal(lThird, lT.Next());
		Assert.Equal(pTimeOut ? 1 : 0, lT.mRoom.mPlayers[lTarget].mTimeOuts);
		Assert.Equal(0, lT.mRoom.mPlayers[lAsker].mTimeOuts);
		Assert.Equal(pAccept, !lT.mE.PlayerIsAPotContender(lAsker));
		if (pAccept)
		{
			// The target's move, sent again once the side show is resolved, is followed by its cash (the client takes the move's bet off).
			int lResent = lT.mSent.FindLastIndex(m => m.Key == MPEventID.MsgServerHandValueAdjustment && (short)((object[])m.Value)[0] == lTarget);
			Assert.Contains(lT.mSent.Skip(lResent), m => m.Key == MPEventID.MsgServerWaitBeforeDeal && m.Value is int && (int)m.Value == lTarget);
			// The asker lost the side show and packed; the target shows against the third and wins.
			lT.Move(lThird, TPBetType.TPBT_SHOW, lT.mE.mAllowedMoves.mMinimumRaiseSeen);
			List<MpPotWinner> lWinners = lT.Finish();
			if (pRoomType == MpRoomTypes.MPRT10_RoyalTeenPatti)
			{
				// Royal: the packed player pays the three of a kind's royalty, J to K rate (2 x 100).
				MpPotWinner lRoyalty = lWinners.Single(w => w.mHand.mHandType == TPHandRanks.Royalties);
				Assert.Equal(lTarget, (int)lRoyalty.mIx);
				Assert.Equal(2 * cBoot, lRoyalty.mWinnings);
				lT.mStart[lTarget] += lRoyalty.mWinnings;
				lT.mStart[lAsker] -= lRoyalty.mWinnings;
			}
			lT.CheckPaid(lTarget, lWinners);
		}
		else
		{
			lT.Move(lThird, TPBetType.TPBT_PACK, 0);
			lT.Move(lT.Next(), TPBetType.TPBT_PACK, 0);
			lT.CheckPaid(lAsker, lT.Finish());
		}
	}

	[Fact]
	public void SideShowAskedOrAnsweredOutOfTurnIsIgnored()
	{
		Table lT = new Table(MpRoomTypes.MPRT10_RoyalTeenPatti, 3);
		int lFirst = lT.Next();
		lT.See(lFirst);
		lT.Move(lFirst, TPBetType.TPBT_BET, lT.mE.mAllowedMoves.mMaxRaiseSeen);
		int lMover = lT.Next();
		// The player before the mover asks for a side show, then answers one that nobody asked.
		lT.mE.PlayerRequest(lT.Id(lFirst), "SideShow", null);
		lT.Run(() => false, 1);
		lT.mE.PlayerRequest(lT.Id(lFirst), "SideShowResult", 0);
		lT.Run(() => false, 1);
		Assert.Empty(lT.Of(MPEventID.MsgServerSideShowRequest));
		lT.See(lMover);
		lT.Move(lMover, TPBetType.TPBT_BET, lT.mE.mAllowedMoves.mMaxRaiseSeen);
		Assert.NotEqual(lMover, lT.Next());
		for (int i = 0; i < 3; i++) { Assert.Equal(lT.mStart[i] - lT.mBets[i], lT.mRoom.mPlayers[i].mCashGame); }
	}

	[Theory]
	[InlineData(50L)]
	[InlineData(0L)]   // nothing to tip: no rake data (it had no arrays)
	[InlineData(-50L)]   // a negative tip is none
	public void TipToDealer(long pTip)
	{
		Table lT = new Table(MpRoomTypes.MPRT10_RoyalTeenPatti, 2);
		lT.mE.PlayerRequest("p0", "ClientSendsTipsDealer", new object[] { new short[] { 0 }, new int[] { 0 }, new long[] { pTip }, new float[] { 0 }, new string[] { "" } });
		pTip = Math.Max(pTip, 0);   // what is tipped
		Assert.Equal(cBuyIn - pTip, lT.mRoom.mPlayers[0].mCashGame);
		Assert.Equal(pTip, (long)((object[])lT.Of(MPEventID.MsgServerSendTipDealerResult).Single())[2]);
		Assert.Equal(0, (int)lT.Of(MPEventID.MsgServerWaitBeforeDeal).Single());   // the tipper's new stack to the table (156)
		List<object[]> lRake = lT.Of(MPEventID.MsgServerUpdateRakeStats).Cast<object[]>().ToList();
		Assert.Equal(pTip > 0 ? 1 : 0, lRake.Count);
		if (pTip > 0) { Assert.Equal(pTip, ((MpRake)lRake[0][0]).mTotalRake); }
	}

	[Theory]
	[InlineData(true, cRake)]
	[InlineData(false, cRake)]   // equal hands: the player who asked for the show loses
	[InlineData(true, -1.0)]   // a room without a rake: the engine's default, as when the other packs
	public void ShowBetweenTwo(bool pCallerBetter, double pRake)
	{
		Table lT = new Table(MpRoomTypes.MPRT10_RoyalTeenPatti, 2);
		lT.mRoom.mRoomRake = pRake;
		int lCaller = lT.Next();
		int lOther = 1 - lCaller;
		lT.mRoom.mPlayers[lCaller].mCards = Cards(0, 0, 1, 12, 2, 8);   // A K 9
		lT.mRoom.mPlayers[lOther].mCards = pCallerBetter ? Cards(3, 0, 0, 12, 1, 7) : Cards(3, 0, 0, 12, 1, 8);
		lT.See(lCaller);
		lT.Move(lCaller, TPBetType.TPBT_SHOW, lT.mE.mAllowedMoves.mMinimumRaiseSeen);
		lT.CheckPaid(pCallerBetter ? lCaller : lOther, lT.Finish());
		Assert.Equal(new short[] { 0, 1 }, (short[])lT.Of(MPEventID.MsgServerShowCards).Single());
	}

	[Fact]
	public void ShowWithANegativeBetPacks()
	{
		Table lT = new Table(MpRoomTypes.MPRT10_RoyalTeenPatti, 2);
		int lCaller = lT.Next();
		lT.mRoom.mPlayers[lCaller].mCards = Cards(0, 0, 1, 0, 2, 0);   // A A A
		lT.mRoom.mPlayers[1 - lCaller].mCards = Cards(0, 1, 1, 3, 2, 5);
		lT.See(lCaller);
		lT.mE.HandleMove(TPBetType.TPBT_SHOW, -cBoot, lCaller, false);
		List<MpPotWinner> lWinners = lT.Finish();
		Assert.Empty(lT.Of(MPEventID.MsgServerShowCards));
		lT.CheckPaid(1 - lCaller, lWinners);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]   // the other player's options while the dealer chooses: not taken
	[InlineData(2)]   // the dealer's options again, the hand under way: not taken
	public void DealersChoiceDealerPicksCloseToAndItsTarget(int pStray)
	{
		Table lT = new Table(MpRoomTypes.MPRT30_VariationTeenPatti, 2);
		Assert.True(lT.Run(() => lT.Of(MPEventID.MsgServerDealerChoosesVariation).Count > 0));
		lT.mE.PickVariation((int)MPGameTypes.GT36_CloseTo, false);
		Assert.True(lT.Run(() => lT.Of(MPEventID.MsgServerSendGameVariationOptions).Count > 0));
		object[] lOptions = { new short[] { (short)MPGameTypes.GT36_CloseTo }, new int[] { 250 }, new long[] { -1 }, new float[] { -1 }, new string[] { "" } };
		int lDealer = (int)((object[])lT.Of(MPEventID.MsgServerDealerChoosesVariation)[0])[1];
		object[] lStray = { new short[] { (short)MPGameTypes.GT36_CloseTo }, new int[] { 999 }, new long[] { -1 }, new float[] { -1 }, new string[] { "" } };
		if (pStray == 1) { lT.mE.PlayerRequest(lT.Id(1 - lDealer), "ClientSendsGameOptions", lStray); lT.Run(() => false, 1); }
		lT.mE.PlayerRequest(lT.Id(lDealer), "ClientSendsGameOptions", lOptions);
		int lMover = lT.Next();
		if (pStray == 2) { lT.mE.PlayerRequest(lT.Id(lDealer), "ClientSendsGameOptions", lStray); lT.Run(() => false, 1); }
		Assert.Equal(MPGameTypes.GT36_CloseTo, lT.mE.mGameType);
		Assert.Equal(250, (int)((object[])((object[])lT.Of(MPEventID.MsgServerAllGameVariationOptions).Single())[2])[0]);
		lT.mRoom.mPlayers[lMover].mCards = Cards(0, 1, 1, 4, 2, 9);   // 2 5 10: 250
		lT.mRoom.mPlayers[1 - lMover].mCards = Cards(0, 6, 1, 6, 2, 6);   // 777
		lT.See(lMover);
		lT.Move(lMover, TPBetType.TPBT_SHOW, lT.mE.mAllowedMoves.mMinimumRaiseSeen);
		lT.CheckPaid(lMover, lT.Finish());
	}
}
