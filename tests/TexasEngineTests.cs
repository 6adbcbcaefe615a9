/*
 * Tests the betting, dealing, pot and ranking rules of the Texas variants engine by driving it the
 * way a room does, plus GenPokerEval's hand scoring. Start builds a room and engine and routes
 * every outgoing message into mSent, which the other helpers search. The helpers must run in
 * order: Start, then Deal, then Move, Turn or CheckDown, then Winners. Deal runs the engine to the
 * deal and then forces known hole cards and board cards through reflection. Turn and Winners only
 * advance simulated time until the expected message appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

// TexasVariantsEngine driven through its own calls as NetGameRoom makes them, and GenPokerEval.
public class TexasEngineTests
{
	TexasVariantsEngine mEngine;
	Room mRoom;
	/// <summary>
	/// Every message the engine sends, in send order, as id and payload. Sent filters it by id, so
	/// counts grow over a test and are never reset.
	/// </summary>
	List<KeyValuePair<short, object>> mSent = new List<KeyValuePair<short, object>>();

	// "As" = ace of spades; ranks A23456789TJQK = 0..12, suits d s c h = 0..3.
	static MpPlayingCard[] Cards(string pCards)
	{
		// Each card token is rank letter then suit letter, looked up by position in the two
		// strings. For example "Td" gives suit 0 and rank 9.
		return pCards.Split(' ').Select(c => new MpPlayingCard((short)"dsch".IndexOf(c[1]), (short)"A23456789TJQK".IndexOf(c[0]))).ToArray();
	}

	// A room of pRoomType at bet level 3 (blinds 10/20), rake 12.5%, buy-in 1000; one cash per seat.
	void Start(short pRoomType, params long[] pCash)
	{
		// Start asserts a room of pRoomType at bet level 3 (blinds 10/20), rake 12.5% and buy-in
		// 1000. That buy-in is minimum bet 20 times 50.
		GenLocalDataCache.GetBetLevelNumber();
		mRoom = new Room();
		mRoom.mRoomType = pRoomType;
		mRoom.mBetLevel = 3;
		mRoom.mRoomSize = (short)pCash.Length;
		mRoom.mPlayers = new Player[pCash.Length];
		mRoom.mObservers = new List<PlrMsgData>();
		mRoom.mRoomRake = 0.125f;
		RoomConfig.RoomConfigData aConfig = new RoomConfig.RoomConfigData(0);
		aConfig.mMinBet = 20;
		aConfig.mMinBuyInX = 50;
		mRoom.mConfig = aConfig;

		mEngine = new TexasVariantsEngine();
		IGameEngine aEngine = mEngine;
		// Step Pyramid maps to its own game type. Every other room type is offset from the Hold'em
		// game type by its room type value, so the two enumerations must stay aligned.
		aEngine.Init(mRoom, pRoomType == MpRoomTypes.MPRT05_StepPyramid ? MPGameTypes.GT05_StepPyramid : MPGameTypes.GT01_Texas_Holdem + pRoomType);
		aEngine.AddMessageSender((pId, pData) => mSent.Add(new KeyValuePair<short, object>(pId, pData)));
		for (int i = 0; i < pCash.Length; i++)
		{
			MPMatchDataExtra aMatch = new MPMatchDataExtra();
			aMatch.mFirstTimeRefill = -1;
			// A cash of 1000 equals the buy-in and is marked with -1. Any other amount is handed
			// over as the refill cash, which is how short stacks such as 300 are made.
			aMatch.mRefilCash = pCash[i] == 1000 ? -1 : pCash[i];
			Assert.True(aEngine.AddPlayer("p" + i, 5000, 0, "P" + i, i, 0, false, false, aMatch));
		}
	}

	/// <summary>
	/// Returns the payloads of every message with this id so far, oldest first.
	/// </summary>
	List<object> Sent(short pId)
	{
		return mSent.Where(m => m.Key == pId).Select(m => m.Value).ToList();
	}

	void RunUntil(Func<bool> pDone)
	{
		// Each step advances the engine by half a second, up to 400 steps, which is 200 simulated
		// seconds. The assert after the loop turns a stalled engine into a failure instead of an
		// endless loop.
		for (int i = 0; i < 400 && !pDone(); i++)
		{
			((IGameEngine)mEngine).Update(0.5f);
		}
		Assert.True(pDone());
	}

	// Runs to the deal, then gives each seat its hand and puts the board next in the deck.
	void Deal(string[] pHands, string pBoard)
	{
		// The variant message marks that cards have been dealt. Cards are only replaced after it,
		// so the engine's own deal cannot overwrite them.
		RunUntil(() => Sent(MPEventID.MsgServerSendVarient).Count > 0);
		// mDeck is a private field declared on TeenPattiEngine, so it is looked up on that type
		// rather than on TexasVariantsEngine.
		FieldInfo aDeckField = typeof(TeenPattiEngine).GetField("mDeck", BindingFlags.NonPublic | BindingFlags.Instance);
		MpPlayingCardDeck aDeck = (MpPlayingCardDeck)aDeckField.GetValue(mEngine);
		int aDealt = 0;
		for (int i = 0; i < pHands.Length; i++)
		{
			mRoom.mPlayers[i].mCards = Cards(pHands[i]);
			// Counts the hole cards handed out. With two Hold'em seats that is 4; with two Crazy
			// Pineapple seats it is 6.
			aDealt += pHands[i].Split(' ').Length;
		}
		// The board is written just past the hole cards already drawn, so the flop, turn and river
		// come out of the deck in the order given.
		Cards(pBoard).CopyTo(aDeck.mCards, aDealt);
	}

	MpAllowedMoveData Turn()
	{
		// Counting first makes Turn wait for a new request. Without it, a seat asked again would
		// match an old one and return stale move data.
		int aAsked = Sent(NetworkMessageIDs.SERVERMSG_YOURANTEBETREQUEST).Count;
		RunUntil(() => Sent(NetworkMessageIDs.SERVERMSG_YOURANTEBETREQUEST).Count > aAsked);
		return (MpAllowedMoveData)Sent(NetworkMessageIDs.SERVERMSG_YOURANTEBETREQUEST).Last();
	}

	void Move(int pSeat, short pMove, long pBet)
	{
		// For a call the engine's current call amount is sent and pBet is ignored.
		MpAllowedMoveData aMoveData = Turn();
		Assert.Equal(pSeat, mEngine.mMoverIx);
		((IGameEngine)mEngine).HandleMove(pMove, pMove == MpBetType.MPBT_Call ? aMoveData.mCallBetValue : pBet, pSeat, false);
	}

	void CheckDown(params int[] pSeats)
	{
		foreach (int aSeat in pSeats)
		{
			Move(aSeat, MpBetType.MPBT_Check, 0);
		}
	}

	/// <summary>
	/// Waits until at least pCount pot results have gone out. It returns all of them in send order,
	/// one per pot share.
	/// </summary>
	List<MpPotWinner> Winners(int pCount)
	{
		RunUntil(() => Sent(MPEventID.MsgServerShowResult).Count >= pCount);
		return Sent(MPEventID.MsgServerShowResult).Cast<MpPotWinner>().ToList();
	}

	[Fact]
	public void HoldemHandFromBlindsToWinnersMovesThePot()
	{
		Start(MpRoomTypes.MPRT01_TexasHoldem, 1000, 1000);
		Deal(new[] { "As Ah", "Kd Qc" }, "Ad 7c 2h 9s 3d");
		Assert.Equal(new short[] { 0, 1 }, (short[])Sent(NetworkMessageIDs.SERVERMSG_ADDPLAYERCARDSCOMMANDREQUEST).Single());
		// Seat 0 posted the small blind of 10 and seat 1 the big blind of 20.
		Assert.Equal(990, mRoom.mPlayers[0].mCashGame);
		Assert.Equal(980, mRoom.mPlayers[1].mCashGame);

		Move(0, MpBetType.MPBT_Call, 0);		// dealer is the small blind heads-up and acts first
		MpAllowedMoveData aOption = Turn();
		// Once the small blind has called, the big blind has no amount to call, so it may check,
		// raise or fold. The minimum raise equals the big blind.
		Assert.Equal(new List<short> { MpBetType.MPBT_Check, MpBetType.MPBT_Raise, MpBetType.MPBT_Fold }, aOption.mAllowedMoves);
		Assert.Equal(20, aOption.mMinimumRaise);
		((IGameEngine)mEngine).HandleMove(MpBetType.MPBT_Check, 0, 1, false);
		Move(1, MpBetType.MPBT_Check, 0);		// flop: first after the dealer
		Move(0, MpBetType.MPBT_Raise, 40);
		Move(1, MpBetType.MPBT_Call, 0);
		CheckDown(1, 0, 1, 0);

		List<MpPotWinner> aWinners = Winners(1);
		// The board is revealed as three cards, then one, then one: flop, turn and river.
		Assert.Equal(new[] { 3, 1, 1 }, Sent(MPEventID.MsgServerShareVoluntaryShowCards).Select(c => ((MpPlayingCard[])c).Length));
		Assert.Equal(new short[] { 0, 1 }, (short[])Sent(MPEventID.MsgServerShowCards).Single());
		Assert.Equal(0, aWinners[0].mIx);
		Assert.Equal(MpPokerHandRank5.ThreeOfAKind, aWinners[0].mHand.mHandType);
		Assert.Equal(105, aWinners[0].mWinnings);	// 120 less 15 rake
		// Seat 0 put in 20 preflop and 40 on the flop and won 105: 1000 - 60 + 105 = 1045. Seat 1
		// lost its 60.
		Assert.Equal(1045, mRoom.mPlayers[0].mCashGame);
		Assert.Equal(940, mRoom.mPlayers[1].mCashGame);
	}

	[Fact]
	public void FoldEndsTheHand()
	{
		Start(MpRoomTypes.MPRT01_TexasHoldem, 1000, 1000, 1000);
		Deal(new[] { "2d 7c", "As Ah", "Kd Kc" }, "Ad 7h 2h 9s 3d");
		Move(0, MpBetType.MPBT_Fold, 0);
		Move(1, MpBetType.MPBT_Fold, 0);
		List<MpPotWinner> aWinners = Winners(1);
		Assert.Equal(2, aWinners[0].mIx);
		Assert.Equal(MpPokerHandRank5.Folded, aWinners[0].mHand.mHandType);
		// A rake of 12.5% on 20 is 2.5, collected as 3.
		Assert.Equal(27, aWinners[0].mWinnings);		// 20 less 3 rake, and the big blind's uncalled 10
		Assert.Empty(Sent(MPEventID.MsgServerShowCards));
		Assert.Empty(Sent(MPEventID.MsgServerShareVoluntaryShowCards));
		// Seat 2 paid its 20 blind and took back 27.
		Assert.Equal(1007, mRoom.mPlayers[2].mCashGame);
	}

	[Fact]
	public void AllInMakesASidePotPaidToTheRightPlayers()
	{
		Start(MpRoomTypes.MPRT01_TexasHoldem, 1000, 300, 1000);
		Deal(new[] { "Kd Kc", "As Ah", "2d 7c" }, "Ad 8h 3h 9s 4c");
		Move(0, MpBetType.MPBT_Raise, 200);
		MpAllowedMoveData aShort = Turn();
		// Seat 1 has 290 left after its 10 small blind, so every raise is capped there.
		Assert.Equal(290, aShort.mMinimumRaise);	// capped by the cash left: all in
		((IGameEngine)mEngine).HandleMove(MpBetType.MPBT_Raise, 290, 1, false);
		Assert.Equal(MpPlayerBlindStatus.MPPBS_AllIn, mRoom.mPlayers[1].mBlindStatus);
		Move(2, MpBetType.MPBT_Call, 0);
		MpAllowedMoveData aReopened = Turn();
		Assert.DoesNotContain(MpBetType.MPBT_Raise, aReopened.mAllowedMoves);	// a short all in reopens no raise
		((IGameEngine)mEngine).HandleMove(MpBetType.MPBT_Call, aReopened.mCallBetValue, 0, false);
		Move(2, MpBetType.MPBT_Raise, 100);
		Move(0, MpBetType.MPBT_Call, 0);
		CheckDown(2, 0, 2, 0);

		List<MpPotWinner> aWinners = Winners(2);
		Assert.Equal(1, aWinners[0].mIx);
		// The main pot is 300 from each of the three seats. Its rake of 112.5 is taken as 113.
		Assert.Equal(787, aWinners[0].mWinnings);	// main pot 900 less 113
		Assert.Equal(0, aWinners[1].mIx);
		// The side pot is the 100 seat 2 bet on the flop plus seat 0's call. Seat 1 is all in and
		// cannot win it.
		Assert.Equal(175, aWinners[1].mWinnings);	// side pot 200 less 25
		// Seat 0: 1000 - 400 + 175 = 775. Seat 2: 1000 - 400 = 600.
		Assert.Equal(new long[] { 775, 787, 600 }, mRoom.mPlayers.Select(p => p.mCashGame));
	}

	[Fact]
	public void CrazyPineappleDropsOneCardAfterTheFirstRound()
	{
		Start(MpRoomTypes.MPRT01_TexasCrazyPineApple, 1000, 1000);
		// Crazy Pineapple deals three hole cards each, so the board goes into the deck after six
		// cards.
		Deal(new[] { "As Ah 2c", "Kd Qc Jd" }, "Ad 7c 2h 9s 3d");
		Assert.Equal(3, mRoom.mPlayers[1].mCards.Length);
		Move(0, MpBetType.MPBT_Call, 0);
		Move(1, MpBetType.MPBT_Check, 0);
		RunUntil(() => Sent(NetworkMessageIDs.SERVERMSG_YOURTURN).Count > 0);
		Assert.Equal(1, (int)Sent(NetworkMessageIDs.SERVERMSG_YOURTURN).Single());
		Assert.Single(Sent(MPEventID.MsgServerShareVoluntaryShowCards));	// the flop is out first

		((IGameEngine)mEngine).HandleCardDrop("p0", new short[] { 2 }, new short[] { 1 });
		Assert.Empty(Sent(NetworkMessageIDs.SERVERMSG_SHOWDOWN));
		RunUntil(() => Sent(NetworkMessageIDs.SERVERMSG_SHOWDOWN).Count > 0);	// p1 times out: its first card goes
		Assert.Equal(Cards("As Ah"), mRoom.mPlayers[0].mCards);
		Assert.Equal(Cards("2c"), mRoom.mPlayers[0].mDroppedCards);
		Assert.Equal(Cards("Qc Jd"), mRoom.mPlayers[1].mCards);
		Assert.Equal(Cards("Kd"), mRoom.mPlayers[1].mDroppedCards);
		// Betting resumes after the discards.
		Turn();
	}

	[Fact]
	public void OmahaShowdownUsesExactlyTwoHoleCards()
	{
		Start(MpRoomTypes.MPRT02_FourCardOmaha, 1000, 1000);
		// Any five of seven would give seat 0 a royal flush (Ts and the board's four spades).
		Deal(new[] { "Ts 3c 4c 5c", "9s 8s 3h 3d" }, "As Ks Qs Js 2d");
		Move(0, MpBetType.MPBT_Call, 0);
		// After the preflop call, seat 1 checks first, then each street is checked by seat 1 then
		// seat 0.
		CheckDown(1, 1, 0, 1, 0, 1, 0);
		List<MpPotWinner> aWinners = Winners(1);
		// Seat 0 holds only one spade, so using exactly two hole cards it cannot reach a flush or
		// straight. The flush of seat 1 wins.
		Assert.Equal(1, aWinners[0].mIx);
		Assert.Equal(MpPokerHandRank5.Flush, aWinners[0].mHand.mHandType);
		Assert.Equal(2, aWinners[0].mHand.mBestHand.Count(c => Cards("9s 8s").Contains(c)));
	}

	[Fact]
	public void OmahaHiLoSplitsThePot()
	{
		Start(MpRoomTypes.MPRT03_OmahaHiLo, 1000, 1000);
		Deal(new[] { "Kh Kc 9c 9d", "Ad 3s Qc Jh" }, "2d 5c 8h Kd Ks");
		Move(0, MpBetType.MPBT_Call, 0);
		CheckDown(1, 1, 0, 1, 0, 1, 0);
		List<MpPotWinner> aWinners = Winners(2);
		Assert.Equal(0, aWinners[0].mIx);
		Assert.Equal(MpPokerHandRank5.Quads, aWinners[0].mHand.mHandType);
		// The pot of 40 less a rake of 5 leaves 35. That splits into 18 for the high hand and 17
		// for the low hand, with the odd chip to high.
		Assert.Equal(18, aWinners[0].mWinnings);	// 35 after rake, the odd chip high
		Assert.Equal(1, aWinners[1].mIx);
		Assert.Equal(17, aWinners[1].mWinnings);
		// Seat 1 makes the eight-low from Ad 3s and the board's 2d 5c 8h. Seat 0's hole cards are
		// all above eight, so it has no low hand and the low half goes to seat 1.
		Assert.Equal(Cards("8h 5c 3s 2d Ad"), aWinners[1].mHand.mBestHand);
	}

	[Fact]
	public void StepPyramidDealerPicksTheGame()
	{
		Start(MpRoomTypes.MPRT05_StepPyramid, 1000, 1000);
		RunUntil(() => Sent(MPEventID.MsgServerDealerChoosesVariation).Count > 0);
		Assert.Equal(0, (int)((object[])Sent(MPEventID.MsgServerDealerChoosesVariation).Single())[1]);
		((IGameEngine)mEngine).PickVariation(MpRoomTypes.MPRT02_FourCardOmaha, false);
		RunUntil(() => Sent(MPEventID.MsgServerSendVarient).Count > 0);
		Assert.Equal((MPGameTypes)2, mEngine.mGameType);
		Assert.Equal((MPGameTypes)2, (MPGameTypes)Sent(MPEventID.MsgSendGameTypeSelectionOptionData).Single());
		Assert.Equal(4, mRoom.mPlayers[0].mCards.Length);
		Assert.Equal(1, mRoom.mPlayers[0].mGameStats[2].mChosen);
		Assert.Equal(3 * 17.0f + 1.0f, Turn().mMoveTime);	// Step Pyramid's triple move time
	}

	[Fact]
	public void RaiseOutOfBoundsIsTakenAsAFold()
	{
		Start(MpRoomTypes.MPRT01_TexasHoldem, 1000, 1000);
		Deal(new[] { "As Ah", "Kd Qc" }, "Ad 7c 2h 9s 3d");
		MpAllowedMoveData aMoveData = Turn();
		// The maximum raise is everything seat 0 has left after its small blind.
		Assert.Equal(990, aMoveData.mMaxRaise);
		((IGameEngine)mEngine).HandleMove(MpBetType.MPBT_Raise, 15, 0, false);	// below the minimum raise
		Assert.Equal(MpPlayerBlindStatus.MPPBS_Folded, mRoom.mPlayers[0].mBlindStatus);
		Assert.Equal(MpBetType.MPBT_Fold, mRoom.mPlayers[0].mBettype);
		// The fold takes no chips beyond the blind already posted.
		Assert.Equal(990, mRoom.mPlayers[0].mCashGame);
		Assert.Equal(1, Winners(1)[0].mIx);
	}

	[Fact]
	public void PotAndFixedLimitBoundTheRaise()
	{
		Start(MpRoomTypes.MPRT01_TexasHoldem, 1000, 1000);
		mRoom.mBetLimitType = MpBettingLimitType.MPBL_PotLimit;
		Deal(new[] { "As Ah", "Kd Qc" }, "Ad 7c 2h 9s 3d");
		MpAllowedMoveData aPot = Turn();
		// Pot limit: the call is 10 and the minimum raise is 30, which is the call plus the big
		// blind. The maximum is 50, which is the call plus the 40 pot after calling.
		Assert.Equal(new long[] { 10, 30, 50 }, new[] { aPot.mCallBetValue, aPot.mMinimumRaise, aPot.mMaxRaise });	// call 10, pot 30 + 10
		// The limit type is switched before the raise, and the move data for the next turn follows
		// the new type.
		mRoom.mBetLimitType = MpBettingLimitType.MPBL_FixedLimit;
		((IGameEngine)mEngine).HandleMove(MpBetType.MPBT_Raise, 30, 0, false);
		MpAllowedMoveData aFixed = Turn();
		// Fixed limit: seat 1 calls 20 to match seat 0's 40. It may raise only by exactly the bet
		// size, so the minimum and maximum are both 40.
		Assert.Equal(new long[] { 20, 40, 40 }, new[] { aFixed.mCallBetValue, aFixed.mMinimumRaise, aFixed.mMaxRaise });
	}

	[Fact]
	public void EachHandTypeRanksAboveTheOneBelow()
	{
		// The hands rise one category at a time. The five-high straight, with the ace low, is
		// checked to score below the six-high straight.
		string[] aHands = { "Kd Qs 9c 5h 3d", "Kd Ks 9c 5h 3d", "Kd Ks 9c 9h 3d", "Kd Ks Kc 5h 3d", "5d 4s 3c 2h Ad",
			"6d 5s 4c 3h 2d", "Kd Qd 9d 5d 3d", "Kd Ks Kc 3h 3d", "Kd Ks Kc Kh 3d", "9h 8h 7h 6h 5h", "Ah Kh Qh Jh Th" };
		short[] aTypes = { MpPokerHandRank5.HighCard, MpPokerHandRank5.OnePair, MpPokerHandRank5.TwoPair, MpPokerHandRank5.ThreeOfAKind, MpPokerHandRank5.Straight, MpPokerHandRank5.Straight, MpPokerHandRank5.Flush, MpPokerHandRank5.FullHouse, MpPokerHandRank5.Quads, MpPokerHandRank5.StraightFlush, MpPokerHandRank5.RoyalFlush };
		List<PokerEvalResult> aResults = aHands.Select(h => GenPokerEval.Eval5(Cards(h))).ToList();
		Assert.Equal(aTypes, aResults.Select(r => r.mHandType));
		for (int i = 1; i < aResults.Count; i++)
		{
			// Scores must rise strictly, not just the hand type, so two hands of the same type
			// still compare by their cards.
			Assert.True(aResults[i].mHandScore > aResults[i - 1].mHandScore, aHands[i]);
		}
		Assert.True(GenPokerEval.Eval5(Cards("Kd Ks 9c 5h 4d")).mHandScore > aResults[1].mHandScore);	// kicker
		Assert.Equal(GenPokerEval.Eval5(Cards("Kh Ks 9d 5h 3c")).mHandScore, aResults[1].mHandScore);	// suits do not count
		Assert.Equal(MpPokerHandRank5.None, GenPokerEval.EvalLow(Cards("9c 9d"), Cards("2d 5c 8h Kd Ks"), 3).mHandType);
	}

	[Fact]
	public void EqualHandsSplitThePot()
	{
		Start(MpRoomTypes.MPRT01_TexasHoldem, 1000, 1000);
		Deal(new[] { "2c 3c", "2d 4h" }, "As Ks Qd Jh Tc");	// the board plays for both
		Move(0, MpBetType.MPBT_Call, 0);
		CheckDown(1, 1, 0, 1, 0, 1, 0);
		List<MpPotWinner> aWinners = Winners(2);
		Assert.Equal(new short[] { 0, 1 }, aWinners.Select(w => w.mIx));
		// Both players play the board straight. The 35 left after rake splits 18/17, and the odd
		// chip goes to seat 0, the first winner listed.
		Assert.Equal(new long[] { 18, 17 }, aWinners.Select(w => w.mWinnings));	// 35 after rake
		Assert.All(aWinners, w => Assert.Equal(MpPokerHandRank5.Straight, w.mHand.mHandType));
	}
}
