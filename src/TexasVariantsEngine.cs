/*
 * Runs a Texas-style hand after the base engine has started it. Update is a state machine that
 * takes mState from the round start through dealing, blinds, four betting rounds with their
 * streets and optional card drops, to the game end, and hands the pick, show and end states to
 * TeenPattiEngine.Update. A move enters through HandleMove, which checks it against the
 * mAllowedMoves built by CreateNextMoveData and sets CheckBettingRoundEnded, where the next mover,
 * the next street or the game end is chosen. mCurrentBet, mLastRaiseSize, mRaisesThisRound and
 * mActed describe one betting round; StartRoundCounters resets them before the blinds and at each
 * street. At the end, HandleGameEndTexas builds side pots from each seat's total bet, evaluates
 * the hands and queues the winners.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The Texas family engine: Hold'em, Crazy Pineapple, Omaha, Omaha Hi-Lo, More Irish, Kings Play
/// and Step Pyramid's dealer's choice. Blinds, check/call/raise/fold under the room's limit type,
/// four betting rounds with the flop, turn and river, card drops, side pots and showdown.
/// Player management, refills, rake, winner messages and the card drop come from TeenPattiEngine,
/// which shares the room, the state codes and the messages.
/// </summary>
public class TexasVariantsEngine : TeenPattiEngine, IGameEngine
{
	/// <summary>
	/// Hides the base field, so base code keeps reading its own copy. CreateNextMoveData fills this
	/// one before each move request, and IsValidMove and HandleMove judge the mover's answer
	/// against it.
	/// </summary>
	new public MpAllowedMoveData mAllowedMoves;

	long mCurrentBet;       //Highest mLastBet Of This Betting Round
	long mLastRaiseSize;    //Size Of The Last Raise, The Minimum For The Next
	/// <summary>
	/// The big blind counts as the first raise, because PostBlinds sets this to 1. Under fixed
	/// limit, no raise is offered once it reaches 4.
	/// </summary>
	int mRaisesThisRound;
	/// <summary>
	/// Init sizes this to the seats, so Init must run before any hand.
	/// </summary>
	bool[] mActed;          //Moved Since The Last Full Raise

	/// <summary>
	/// Hides the base Init. A call made through a TeenPattiEngine reference runs only the base Init
	/// and leaves mActed null.
	/// </summary>
	public new void Init(Room pRoom, MPGameTypes pGameType)
	{
		base.Init(pRoom, pGameType);
		mActed = new bool[pRoom.mPlayers.Length];
	}

	/// <summary>
	/// The small blind is the play parameters' minimum bet. The big blind below is their maximum
	/// and also the unit of raises.
	/// </summary>
	long SmallBlind()
	{
		return mPlayParam.mBetMin;
	}

	long BigBlind()
	{
		return mPlayParam.mBetMax;
	}

	public new void Update(float pDt)
	{
		// A zero or negative step does nothing, so no state, not even the untimed ones, advances
		// without time passing.
		if (pDt <= 0.0f)
		{
			return;
		}

		// The range test relies on the numeric order of the state codes: every state from Show to
		// StartNewGame goes to the base engine.
		if (mState == MpGamePlayState.MPGPS_Waiting || mState == MpGamePlayState.MPGPS_RequestGameSelection || mState == MpGamePlayState.MPGPS_WaitGameSelection || mState == MpGamePlayState.MPGPS_GameVariationPicked || (mState >= MpGamePlayState.MPGPS_Show && mState <= MpGamePlayState.MPGPS_StartNewGame))
		{
			//Game Start, Variation Request, Variation Pick (PickVariation is virtual), Variation Picked, Show Cards, Winners, Game Ended
			base.Update(pDt);
		}
		else if (mState == MpGamePlayState.MPGPS_MsgRoundStart)
		{
			//Wait Before Sending Out Cards
			mStateTimer -= pDt;

			if (mStateTimer > 0)
			{
				return;
			}

			CollectPlayerStats();

			// Fewer than two active players means nothing is dealt and the room waits again.
			if (mGameState.mActivePlayerNum < 2)
			{
				mState = MpGamePlayState.MPGPS_Waiting;
				return;
			}

			mMessageSender(MPEventID.MsgServerWaitBeforeDeal, -1);

			// Only Step Pyramid goes through the dealer's pick; PickVariation later sets
			// GameVariationPicked. Other rooms go there directly.
			if (mRoom.mRoomType == MpRoomTypes.MPRT05_StepPyramid)
			{
				mState = MpGamePlayState.MPGPS_RequestGameSelection;//Dealer Picks The Game
			}
			else
			{
				mState = MpGamePlayState.MPGPS_GameVariationPicked;//Then Send Out Cards
			}
		}
		else if (mState == MpGamePlayState.MPGPS_MsgGameData)
		{
			// Runs within a single frame: stats, move time, cards, blinds and the deal messages.
			InitPlayerPlayStats();

			// A Step Pyramid room takes its move time from GT05_StepPyramid whatever variant was
			// picked; other rooms use their own game type.
			MPGameTypes lTimeType = mRoom.mRoomType == MpRoomTypes.MPRT05_StepPyramid ? MPGameTypes.GT05_StepPyramid : mGameType;
			mAllowedMoveTime = GenLocalDataCache.GetMoveTime(lTimeType, mRoom.mPlaySpeed);

			// Dealing has to come before PostBlinds. It starts at the current mMoverIx, which
			// PostBlinds then moves to the seat after the big blind.
			DealHoleCards();
			short[] lBlinds = PostBlinds();

			mMessageSender(MPEventID.MsgServerSendVarient, null);
			mMessageSender(NetworkMessageIDs.SERVERMSG_ADDPLAYERCARDSCOMMANDREQUEST, lBlinds);

			List<short> lPplData = new List<short>();
			for (short lPIx = 0; lPIx < mRoom.mPlayers.Length; ++lPIx)
			{
				if (mRoom.mPlayers[lPIx].mIsInitialized == true)
				{
					lPplData.Add(lPIx);
				}
			}
			mMessageSender(MPEventID.MsgServerWaitBeforeDeal, lPplData.ToArray());

			mState = MpGamePlayState.MPGPS_WaitCardDeal;
			mStateTimer = 0.5f;
		}
		else if (mState == MpGamePlayState.MPGPS_WaitCardDeal)
		{
			mStateTimer -= pDt;

			if (mStateTimer <= 0.0f)
			{
				mMessageSender(MPEventID.MsgServerDealerDecided, mGameState.mDealerIx);
				mState = MpGamePlayState.MPGPS_WaitGameStart;
				mStateTimer = 0.5f;
			}
		}
		else if (mState == MpGamePlayState.MPGPS_WaitGameStart)
		{
			//Bet Wait
			CollectPlayerStats();

			// If the mover may not move, the round check decides whether someone else still has to
			// act.
			if (mGameState.mPotContenders < 2 || PlayerAllowedMove(mMoverIx) == false)
			{
				mState = MpGamePlayState.MPGPS_CheckBettingRoundEnded;
				return;
			}

			mStateTimer -= pDt;

			if (mStateTimer <= 0.0f)
			{
				mAllowedMoves = CreateNextMoveData();

				mMessageSender(NetworkMessageIDs.SERVERMSG_YOURANTEBETREQUEST, mAllowedMoves);
				mMessageSender(MPEventID.MsgServerGameStateSeenCard, mMoverIx);

				mState = MpGamePlayState.MPGPS_WaitPlrMove;
				// The server waits one second longer than the time sent to the player (see
				// CreateNextMoveData) before it moves for them.
				mMoveTimer = mAllowedMoves.mMoveTime;
			}
		}
		else if (mState == MpGamePlayState.MPGPS_WaitPlrMove)
		{
			//Resolve move or wait
			mMoveTimer -= pDt;

			if (mMoveTimer <= 0)
			{
				if (PlayerAllowedMove(mMoverIx) == true)
				{
					mMessageSender(MPEventID.MsgSendShowCardRequest, mMoverIx);

					// On timeout the player checks if a check is allowed and folds otherwise.
					// pTimedOut true also raises their mTimeOuts.
					short lMove = mAllowedMoves.mAllowedMoves.Contains(MpBetType.MPBT_Check) ? MpBetType.MPBT_Check : MpBetType.MPBT_Fold;
					HandleMove(lMove, 0, mMoverIx, true);
				}
				else
				{
					// The mover lost the right to move while waiting, so the round is re-checked
					// instead of forcing a move.
					mState = MpGamePlayState.MPGPS_CheckBettingRoundEnded;
				}
			}
		}
		else if (mState == MpGamePlayState.MPGPS_CheckBettingRoundEnded)
		{
			CollectPlayerStats();

			if (mGameState.mPotContenders < 2)
			{
				GenLog.Log("{0}: Game Finished. [{1}]", GetType().FullName, mMoverIx);
				mMessageSender(MPEventID.MsgServerPotSize, mGameState.mTotalPotCash);
				mStateTimer = 0.2f;
				mState = MpGamePlayState.MPGPS_HandleGameEnd;
			}
			else if (IsBettingRoundFinished() == true)
			{
				GenLog.LogDebug("{0}: Betting Done. Round {1}", GetType().FullName, mGameState.mBettingRound);
				// Betting rounds are counted 0 preflop, 1 flop, 2 turn, 3 river. After the river
				// round the count becomes 4 and the game ends.
				mGameState.mBettingRound++;
				mMessageSender(MPEventID.MsgServerPotSize, mGameState.mTotalPotCash);
				mStateTimer = 0.4f;
				mState = mGameState.mBettingRound >= 4 ? MpGamePlayState.MPGPS_HandleGameEnd : MpGamePlayState.MPGPS_SetupNextRound;
			}
			else
			{
				mGameState.mLastIx = mMoverIx;
				// The search starts at the player who just moved. That player is skipped because
				// HandleMove marked them as acted and matched.
				mMoverIx = NextToAct(mMoverIx);
				mState = MpGamePlayState.MPGPS_WaitGameStart;
				mStateTimer = 0.1f;
			}
		}
		else if (mState == MpGamePlayState.MPGPS_SetupNextRound)
		{
			mStateTimer -= pDt;

			if (mStateTimer <= 0)
			{
				// StartStreet sets the next state itself: a card drop or the betting.
				StartStreet();
			}
		}
		else if (mState == MpGamePlayState.MPGPS_HandleGameEnd)
		{
			mStateTimer -= pDt;

			if (mStateTimer <= 0)
			{
				CollectPlayerStats();

				mStateTimer = 0;

				// The exception is caught so that the rake message and the state change below
				// still happen.
				try
				{
					HandleGameEndTexas();
				}
				catch (Exception e)
				{
					GenLog.LogError("TexasVariantsEngine: HandleGameEndTexas() Failed: {0}\n{1}", e.Message, e.StackTrace);
				}

				object[] lRakeData = new object[2];

				lRakeData[0] = mRake;
				lRakeData[1] = false;
				mMessageSender(MPEventID.MsgServerUpdateRakeStats, lRakeData);
				mMessageSender(MPEventID.MsgServerHRPEvalResult, -1);

				if (mGameState.mPotContenders >= 2)
				{
					mState = MpGamePlayState.MPGPS_Show;
				}
				else
				{
					mState = MpGamePlayState.MPGPS_GameEnded;
					mGameState.mTmpTimer = 0.1f;
				}

				// The timer was set to 0 above, so the next state starts with 0.1 seconds.
				mStateTimer += 0.1f;
			}
		}
		else if (mState == MpGamePlayState.MPGPS_RequestCardDrop)
		{
			mMessageSender(NetworkMessageIDs.SERVERMSG_YOURTURN, mGameState.mNumCardsToDrop);
			mState = MpGamePlayState.MPGPS_WaitCardDrop;
			// Players get one move time to drop their cards.
			mStateTimer = mAllowedMoveTime;
		}
		else if (mState == MpGamePlayState.MPGPS_WaitCardDrop)
		{
			mStateTimer -= pDt;

			bool lAllDropped = true;
			for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
			{
				Player lPlr = mRoom.mPlayers[lIx];
				// A contender still holding back cards, or one with no drop at all, keeps the wait
				// going until the timer ends.
				if (PlayerIsAPotContender(lIx) == true && (lPlr.mDroppedCards == null || lPlr.mDroppedCards.Length < mGameState.mTotalCardsToDrop))
				{
					lAllDropped = false;
				}
			}

			if (lAllDropped == true || mStateTimer <= 0)
			{
				// AutoCardDrop runs both when everyone has dropped and on timeout.
				AutoCardDrop();
				mState = MpGamePlayState.MPGPS_CardDropDone;
			}
		}
		else if (mState == MpGamePlayState.MPGPS_CardDropDone)
		{
			mMessageSender(NetworkMessageIDs.SERVERMSG_SHOWDOWN, null);
			StartBettingRound();
		}
	}

	public override void PickVariation(int pVarID, bool pTimedOut)
	{
		if (mState != MpGamePlayState.MPGPS_WaitGameSelection)
		{
			return;
		}

		// Step Pyramid itself is outside the accepted range, so an invalid value, or the pyramid
		// id itself, becomes Hold'em.
		if (pVarID < MpRoomTypes.MPRT01_TexasHoldem || pVarID >= MpRoomTypes.MPRT05_StepPyramid)
		{
			GenLog.Log("{0}: PickVariation(): Called With INVALID VALUE {1}", GetType().FullName, pVarID);
			pVarID = MpRoomTypes.MPRT01_TexasHoldem;
		}

		// The game type is GT01_Texas_Holdem offset by the room-type id, so the two code lists
		// have to line up.
		mGameType = MPGameTypes.GT01_Texas_Holdem + pVarID;
		GenLog.Log("{0}: PickVariation(): Picking {1}, Timed out: {2}", GetType().FullName, mGameType, pTimedOut);
		mState = MpGamePlayState.MPGPS_GameVariationPicked;

		Player lPlr = mRoom.mPlayers[mGameState.mDealerIx];
		// The stats entry is created before it is counted, so the indexer below finds it.
		if (lPlr.mGameStats.ContainsKey((short)mGameType) == false)
		{
			lPlr.mGameStats.Add((short)mGameType, new PlayerGameTypeStats());
		}
		// mTimeOuts counts consecutive timeouts: any answer in time resets it to 0.
		lPlr.mTimeOuts = pTimedOut == true ? (short)(lPlr.mTimeOuts + 1) : (short)0;
		lPlr.mGameStats[(short)mGameType].mChosen++;
	}

	void DealHoleCards()
	{
		int lSetSize = GenPokerEval.NumHoleCards((short)mGameType);
		int lCurDealIx = mMoverIx;

		// Each seat in turn, starting at mMoverIx and wrapping, gets its whole set at once. With 3
		// seats and a mover at 2, the order is 2, 0, 1. Seats that may not move get null cards.
		for (int lCount = 0; lCount < mRoom.mPlayers.Length; lCount++)
		{
			Player lPlayer = mRoom.mPlayers[lCurDealIx];
			lPlayer.mCards = null;
			if (PlayerAllowedMove(lCurDealIx) == true)
			{
				lPlayer.mCards = new MpPlayingCard[lSetSize];
				for (int lCardIx = 0; lCardIx < lSetSize; lCardIx++)
				{
					lPlayer.mCards[lCardIx] = mDeck.GetNextCard();
				}
			}
			lCurDealIx = (lCurDealIx + 1) % mRoom.mPlayers.Length;
		}
	}

	/// <summary>
	/// Small blind after the dealer, big blind after it; with two players the dealer posts the
	/// small blind and moves first. Returns the two blind seats.
	/// </summary>
	short[] PostBlinds()
	{
		CollectPlayerStats();

		int lDealerIx = mGameState.mDealerIx;
		// Heads-up, the dealer posts the small blind. The seat after the dealer then posts the big
		// blind and acts second.
		int lSmallIx = mGameState.mActivePlayerNum == 2 ? lDealerIx : NextValidPlayer(lDealerIx);
		int lBigIx = NextValidPlayer(lSmallIx);

		mRoom.mPlayers[lDealerIx].mBlindStatus = MpPlayerBlindStatus.MPPBS_Dealer;
		// Heads-up, this small-blind status overwrites the Dealer status set on the same seat just
		// above.
		mRoom.mPlayers[lSmallIx].mBlindStatus = MpPlayerBlindStatus.MPPBS_SmallBlind;
		mRoom.mPlayers[lBigIx].mBlindStatus = MpPlayerBlindStatus.MPPBS_BigBlind;

		// Reset first, so the blinds count as this round's mLastBet. mActed stays false, so the
		// big blind still gets a move when everyone only calls.
		StartRoundCounters();
		PlaceBet(lSmallIx, SmallBlind(), MpBetType.MPBT_SmallBlind);
		PlaceBet(lBigIx, BigBlind(), MpBetType.MPBT_BigBlind);
		// The bet to match is the full big blind even if the big blind was short and all in.
		mCurrentBet = BigBlind();
		mRaisesThisRound = 1;

		mMoverIx = NextValidPlayer(lBigIx);
		// When NextValidPlayer finds no seat, it gives a negative value, and the big blind becomes
		// the mover.
		if (mMoverIx < 0)
		{
			mMoverIx = lBigIx;
		}
		return new short[] { (short)lSmallIx, (short)lBigIx };
	}

	void StartRoundCounters()
	{
		mCurrentBet = 0;
		mLastRaiseSize = BigBlind();
		mRaisesThisRound = 0;
		for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
		{
			mActed[lIx] = false;
			mRoom.mPlayers[lIx].mLastBet = 0;
		}
	}

	/// <summary>
	/// Moves pAmount (at most the player's cash; all of it makes the player all in) into the pot.
	/// </summary>
	void PlaceBet(int pIx, long pAmount, short pBetType)
	{
		Player lPlr = mRoom.mPlayers[pIx];

		// Paying exactly all your cash also counts as all in. Example: with 30 left and a call of
		// 50, the player pays 30 and the bet type becomes AllIn.
		if (pAmount >= lPlr.mCashGame)
		{
			pAmount = lPlr.mCashGame;
			lPlr.mBlindStatus = MpPlayerBlindStatus.MPPBS_AllIn;
			pBetType = MpBetType.MPBT_AllIn;
		}

		lPlr.mCashGame -= pAmount;
		// mLastBet counts this round only. mBetAccu and mPot.mPlayerBets run over the whole hand,
		// and the side pots are built from the latter.
		lPlr.mLastBet += pAmount;
		lPlr.mBetAccu += pAmount;
		lPlr.mBettype = pBetType;
		mGameState.mTotalPotCash += (UInt64)pAmount;

		mPot.mPlayerBets[pIx] += pAmount;
		mPot.mPlayerIDs[pIx] = lPlr.mPlayerID;

		PlayerGameTypeStats lPlrStats = lPlr.mGameStats[(short)mGameType];
		if (lPlrStats.mBiggestBet < mPot.mPlayerBets[pIx])
		{
			lPlrStats.mBiggestBet = mPot.mPlayerBets[pIx];
		}
	}

	/// <summary>
	/// Deals the street of this betting round (flop 3, turn 1, river 1), then the card drop where
	/// the variant has one, then the betting.
	/// </summary>
	void StartStreet()
	{
		CollectPlayerStats();
		VariableInitRound();
		StartRoundCounters();

		// One card set is kept per street. Round 1 with no sets deals the 3-card flop; rounds 2
		// and 3 deal 1 card each, and only when that street is missing.
		if (mGameState.mCommunityCards.Count < mGameState.mBettingRound)
		{
			MpPlayingCard[] lCommCards = new MpPlayingCard[mGameState.mCommunityCards.Count == 0 ? 3 : 1];
			for (int lCnt = 0; lCnt < lCommCards.Length; lCnt++)
			{
				lCommCards[lCnt] = mDeck.GetNextCard();
			}
			mGameState.mCommunityCards.Add(lCommCards);
			mMessageSender(MPEventID.MsgServerShareVoluntaryShowCards, lCommCards);
		}

		// With a card drop, the betting starts only after MPGPS_CardDropDone.
		if (SetupCardDrop() == true)
		{
			mState = MpGamePlayState.MPGPS_RequestCardDrop;
			return;
		}
		StartBettingRound();
	}

	/// <summary>
	/// First to act is the first player after the dealer. With fewer than two players able to bet,
	/// the streets are dealt out without betting.
	/// </summary>
	void StartBettingRound()
	{
		CollectPlayerStats();

		// With everyone else all in or folded, each remaining street is dealt one second apart
		// with no betting until round 4 ends the game.
		if (mGameState.mActivePlayerNum < 2)
		{
			mGameState.mBettingRound++;
			mState = mGameState.mBettingRound >= 4 ? MpGamePlayState.MPGPS_HandleGameEnd : MpGamePlayState.MPGPS_SetupNextRound;
			mStateTimer = 1.0f;
			return;
		}

		// After the flop, the first mover is the first valid seat after the dealer.
		mMoverIx = NextValidPlayer(mGameState.mDealerIx);
		mState = MpGamePlayState.MPGPS_WaitGameStart;
		mStateTimer = 0.3f;
	}

	bool NeedsToAct(int pIx)
	{
		// A short all-in raise leaves earlier movers acted but behind the bet. They still have to
		// act, and CreateNextMoveData lets them only call or fold.
		return PlayerAllowedMove(pIx) == true && (mActed[pIx] == false || mRoom.mPlayers[pIx].mLastBet < mCurrentBet);
	}

	/// <summary>
	/// The next player, from pIx itself on, who has not moved since the last raise or has not
	/// matched the bet.
	/// </summary>
	int NextToAct(int pIx)
	{
		for (int lCount = 0; lCount < mRoom.mPlayers.Length; lCount++)
		{
			int lIx = (pIx + lCount) % mRoom.mPlayers.Length;
			if (NeedsToAct(lIx) == true)
			{
				return lIx;
			}
		}
		// If nobody needs to act, the start seat is returned.
		return pIx;
	}

	bool IsBettingRoundFinished()
	{
		int lCanAct = 0;
		for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
		{
			if (PlayerAllowedMove(lIx) == false)
			{
				continue;
			}
			lCanAct++;
			if (mRoom.mPlayers[lIx].mLastBet < mCurrentBet)
			{
				return false;
			}
		}

		//The Last One Able To Bet Need Not Move Once The Bet Is Matched
		if (lCanAct <= 1)
		{
			return true;
		}

		for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
		{
			if (NeedsToAct(lIx) == true)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Check or call, raise within the limit type (not again after a short all in), fold. Bet
	/// values are the chips the mover puts in with this move; raise values lie in [mMinimumRaise,
	/// mMaxRaise], capped by the cash left.
	/// </summary>
	MpAllowedMoveData CreateNextMoveData()
	{
		MpAllowedMoveData lData = new MpAllowedMoveData();

		lData.mMoveTime = mAllowedMoveTime + 1.0f;
		lData.mNumOpponents = (short)(mGameState.mPotContenders - 1);

		Player lMover = mRoom.mPlayers[mMoverIx];
		// The call is capped by the mover's cash. Example: a bet of 100, with 40 already in and 30
		// left, gives a call of 30.
		long lToCall = mCurrentBet - lMover.mLastBet;
		if (lToCall > lMover.mCashGame)
		{
			lToCall = lMover.mCashGame;
		}

		lData.mGameCashLeft = lMover.mCashGame;
		lData.mCallBetValue = lToCall;

		short lLimitType = mRoom.mBetLimitType;
		long lUnit = BigBlind();
		// A raise needs cash beyond the call, another player able to bet, and no earlier move by
		// this player since the last full raise.
		bool lCanRaise = lMover.mCashGame > lToCall && mGameState.mActivePlayerNum > 1 && mActed[mMoverIx] == false;

		if (lLimitType == MpBettingLimitType.MPBL_FixedLimit)
		{
			// The raise unit is the big blind preflop and on the flop, and twice the big blind on
			// the turn and river. Example: a big blind of 20, the turn, and 40 to call allow
			// exactly 80.
			if (mGameState.mBettingRound >= 2)
			{
				lUnit = 2 * BigBlind();
			}
			lData.mMinimumRaise = lToCall + lUnit;
			lData.mMaxRaise = lData.mMinimumRaise;
			if (mRaisesThisRound >= 4)
			{
				lCanRaise = false;
			}
		}
		else
		{
			// Example: the big blind is 20 and someone bets 60 in total. The raise size is now 40,
			// and a player with nothing in can raise with no less than 60 + 40 = 100.
			lData.mMinimumRaise = lToCall + Math.Max(mLastRaiseSize, BigBlind());
			lData.mMaxRaise = lMover.mCashGame;
			if (lLimitType == MpBettingLimitType.MPBL_PotLimit)
			{
				// This is the call plus a raise the size of the pot after the call. Example: a pot
				// of 150 and 50 to call give at most 50 + 150 + 50 = 250.
				lData.mMaxRaise = lToCall + (long)mGameState.mTotalPotCash + lToCall;
				if (lData.mMaxRaise < lData.mMinimumRaise)
				{
					lData.mMaxRaise = lData.mMinimumRaise;
				}
			}
		}
		lData.mRaiseIncrement = lUnit;

		// The cash caps both bounds, so a short stack may get min = max = its cash, which is all
		// in.
		if (lData.mMinimumRaise > lMover.mCashGame)
		{
			lData.mMinimumRaise = lMover.mCashGame;
		}
		if (lData.mMaxRaise > lMover.mCashGame)
		{
			lData.mMaxRaise = lMover.mCashGame;
		}

		// Fold is offered even when a check is possible.
		lData.mAllowedMoves.Add(lToCall == 0 ? MpBetType.MPBT_Check : MpBetType.MPBT_Call);
		if (lCanRaise == true)
		{
			lData.mAllowedMoves.Add(MpBetType.MPBT_Raise);
		}
		lData.mAllowedMoves.Add(MpBetType.MPBT_Fold);

		return lData;
	}

	public new bool IsValidMove(short pMoveType, Int64 pPlayerBet)
	{
		if (!mAllowedMoves.mAllowedMoves.Contains(pMoveType))
		{
			GenLog.LogError("{0}: Move {1} is not present in mAllowedMoves!", GetType().FullName, MpBetType.ToStr(pMoveType));
			return false;
		}
		// This check applies to every move type, but only raises use pPlayerBet. A check or fold
		// sent with 0 passes it.
		if (mRoom.mPlayers[mMoverIx].mCashGame < pPlayerBet)
		{
			GenLog.LogError("{0}: Playerbet [{1}] > CashGame [{2}] For Player {3}!", GetType().FullName, pPlayerBet, mRoom.mPlayers[mMoverIx].mCashGame, mMoverIx);
			return false;
		}
		if (pMoveType == MpBetType.MPBT_Raise)
		{
			if (pPlayerBet > mAllowedMoves.mMaxRaise || pPlayerBet < mAllowedMoves.mMinimumRaise)
			{
				GenLog.LogError("{0}: Playerbet [{1}] not in [{2}, {3}] For Player {4}!", GetType().FullName, pPlayerBet, mAllowedMoves.mMinimumRaise, mAllowedMoves.mMaxRaise, mMoverIx);
				return false;
			}
		}
		return true;
	}

	public new void HandleMove(short pMoveType, Int64 pPlayerBet, int pMoverIx, bool pTimedOut)
	{
		// A move arriving in another state or from another seat is dropped silently.
		if (mState != MpGamePlayState.MPGPS_WaitPlrMove || pMoverIx != mMoverIx)
		{
			return;
		}

		GenLog.LogDebug("TexasVariantsEngine: HandleMove(): MoveType: {0}, Bet {1}, Mover {2}, Timed Out {3}", pMoveType, pPlayerBet, pMoverIx, pTimedOut);

		if (IsValidMove(pMoveType, pPlayerBet) == false)
		{
			GenLog.LogWarning("HandleMove(): INVALID Move [{0}] Made, setting to FOLD: Cash: [{1}] PlrID: {2}", MpBetType.ToStr(pMoveType), pPlayerBet, pMoverIx);
			pMoveType = MpBetType.MPBT_Fold;
		}

		Player lMover = mRoom.mPlayers[mMoverIx];

		if (pMoveType == MpBetType.MPBT_Fold)
		{
			lMover.mBettype = pMoveType;
			lMover.mBlindStatus = MpPlayerBlindStatus.MPPBS_Folded;
		}
		else if (pMoveType == MpBetType.MPBT_Check)
		{
			lMover.mBettype = pMoveType;
		}
		else if (pMoveType == MpBetType.MPBT_Call)
		{
			// A call pays the amount from the move data, not pPlayerBet.
			PlaceBet(mMoverIx, mAllowedMoves.mCallBetValue, pMoveType);
		}
		else if (pMoveType == MpBetType.MPBT_Raise)
		{
			PlaceBet(mMoverIx, pPlayerBet, pMoveType);

			if (lMover.mLastBet > mCurrentBet)
			{
				// Example: with 100 to match and a last raise of 50, a total of 160 is a full
				// raise that makes everyone move again. An all in of 130 raises the bet to 130 but
				// keeps the raise size at 50 and does not reopen betting for the others.
				if (lMover.mLastBet - mCurrentBet >= mLastRaiseSize)
				{
					//A Full Raise: Everyone Else Moves Again. A Short All In Only Asks For The Difference.
					mLastRaiseSize = lMover.mLastBet - mCurrentBet;
					for (int lIx = 0; lIx < mActed.Length; lIx++)
					{
						mActed[lIx] = false;
					}
				}
				mCurrentBet = lMover.mLastBet;
				mRaisesThisRound++;
				lMover.mHasRaisedThisRound = true;
			}
		}
		// This is set after the reset above, so the raiser does not have to act again on their own
		// raise.
		mActed[mMoverIx] = true;

		if (pTimedOut == true)
		{
			lMover.mTimeOuts++;
		}
		else
		{
			lMover.mTimeOuts = 0;
		}

		mMessageSender(NetworkMessageIDs.SERVERMSG_ADDPLAYERCARDREQUEST, (short)mMoverIx);

		mState = MpGamePlayState.MPGPS_CheckBettingRoundEnded;
	}

	/// <summary>
	/// One side pot per all-in level of the contenders, each with every player who put chips in
	/// it; chips above the top level go to the top pot. What nobody called (above the second
	/// largest bet) is a pot of the bettor alone: not raked, it goes back to him.
	/// </summary>
	void CreateSidePots()
	{
		mPot.mSidePots.Clear();

		List<long> lLevels = new List<long>();
		for (int lIx = 0; lIx < mPot.mPlayerBets.Length; lIx++)
		{
			// Folded players' chips go into the pots, but their bets do not become levels.
			if (PlayerIsAPotContender(lIx) == true && mPot.mPlayerBets[lIx] > 0 && lLevels.Contains(mPot.mPlayerBets[lIx]) == false)
			{
				lLevels.Add(mPot.mPlayerBets[lIx]);
			}
		}
		Int64[] lBets = (Int64[])mPot.mPlayerBets.Clone();
		Array.Sort(lBets);
		// The second-largest bet overall becomes a level, which cuts off the uncalled part.
		// Example: B has 500 in and C, all in, has 300. This gives pot 600 for B and C, and a top
		// pot of 200 for B alone.
		if (lBets[lBets.Length - 2] > 0 && lLevels.Contains(lBets[lBets.Length - 2]) == false)
		{
			lLevels.Add(lBets[lBets.Length - 2]);
		}
		lLevels.Sort();

		long lPrevLevel = 0;
		for (int lLevelIx = 0; lLevelIx < lLevels.Count; lLevelIx++)
		{
			bool lTopLevel = lLevelIx == lLevels.Count - 1;
			MpSidePot lSidePot = CreateAndAddNewSidePot(ref mPot);
			for (int lIx = 0; lIx < mPot.mPlayerBets.Length; lIx++)
			{
				// Example: A is all in with 100, and B and C have 300 each. The levels are 100 and
				// 300: pot 300 for A, B and C, then the top pot of 400 for B and C.
				long lPart = (lTopLevel ? mPot.mPlayerBets[lIx] : Math.Min(mPot.mPlayerBets[lIx], lLevels[lLevelIx])) - lPrevLevel;
				if (lPart > 0)
				{
					lSidePot.mPlrs.Add(lIx);
					lSidePot.mTotalPotAcc += (UInt64)lPart;
					lSidePot.mPotAccuMinusRake += (UInt64)lPart;
				}
			}
			mPot.mSidePots[mPot.mSidePotIndex] = lSidePot;
			lPrevLevel = lLevels[lLevelIx];
		}
	}

	void HandleGameEndTexas()
	{
		mGameState.mWinners.Clear();

		mRake.mGameType = (short)mGameType;
		mRake.mRakePercent = mRoom.mRoomRake * 100;
		mRake.mRakeMax = mRoom.mRakeMax;

		// Matched bets, side pots and rake are computed before any hand is paid, because the
		// payouts read each pot's rake.
		CalcMatchedBets();
		CreateSidePots();
		CalculateSidePotRake();

		List<MpPlayingCard> lBoard = new List<MpPlayingCard>();
		foreach (MpPlayingCard[] lSet in mGameState.mCommunityCards)
		{
			lBoard.AddRange(lSet);
		}

		bool lHiLo = GenPokerEval.IsHiLo((short)mGameType);
		PokerEvalResult[] lLows = new PokerEvalResult[mRoom.mPlayers.Length];
		List<int> lContenders = new List<int>();
		for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
		{
			if (PlayerIsAPotContender(lIx) == true)
			{
				lContenders.Add(lIx);
				mPot.mResults[lIx][0] = GenPokerEval.EvalHigh(mRoom.mPlayers[lIx].mCards, lBoard.ToArray(), (short)mGameType);
				if (lHiLo == true)
				{
					lLows[lIx] = GenPokerEval.EvalLow(mRoom.mPlayers[lIx].mCards, lBoard.ToArray(), (short)mGameType);
				}
			}
		}

		// One contender left means everyone else folded. That contender gets a Folded result and
		// the sum of all pots and their rake.
		if (lContenders.Count == 1)
		{
			//Others Folded: The Whole Pot
			PokerEvalResult lEvalResult = new PokerEvalResult();
			lEvalResult.mHandType = MpPokerHandRank5.Folded;
			lEvalResult.mHandScore = 100;
			lEvalResult.mBestHand = new MpPlayingCard[1];
			mPot.mResults[lContenders[0]][0] = lEvalResult;

			UInt64 lTotal = 0;
			UInt64 lTotalAcc = 0;
			Int64 lRake = 0;
			foreach (MpSidePot lSidePot in mPot.mSidePots)
			{
				lTotal += lSidePot.mPotAccuMinusRake;
				lTotalAcc += lSidePot.mTotalPotAcc;
				lRake += lSidePot.mPotRake;
			}
			PayWinners(lContenders, lTotal, lTotalAcc, lRake, mPot.mResults);
		}
		else
		{
			foreach (MpSidePot lSidePot in mPot.mSidePots)
			{
				List<int> lHiWinners = BestHands(lSidePot.mPlrs, mPot.mResults);
				if (lHiWinners.Count == 0)
				{
					continue;
				}
				// A pot with one player only is that player's uncalled bet.
				if (lSidePot.mPlrs.Count == 1)
				{
					mPot.mResults[lHiWinners[0]][0].mHandType = MpPokerHandRank5.UnmatchedBet;
				}

				List<int> lLoWinners = new List<int>();
				if (lHiLo == true)
				{
					// The lows are wrapped into the [seat][0] shape that BestHands and PayWinners
					// read.
					PokerEvalResult[][] lLowResults = new PokerEvalResult[lLows.Length][];
					for (int lIx = 0; lIx < lLows.Length; lIx++)
					{
						lLowResults[lIx] = new PokerEvalResult[] { lLows[lIx] };
					}
					lLoWinners = BestHands(lSidePot.mPlrs, lLowResults);
					// The pot is split only when a low hand qualifies, meaning its score is above
					// 0, and more than one player is in the pot.
					if (lLoWinners.Count > 0 && lLows[lLoWinners[0]].mHandScore > 0 && lSidePot.mPlrs.Count > 1)
					{
						//Hi-Lo Split: The Odd Chip Goes High
						UInt64 lLoShare = lSidePot.mPotAccuMinusRake / 2;
						PayWinners(lHiWinners, lSidePot.mPotAccuMinusRake - lLoShare, lSidePot.mTotalPotAcc - lSidePot.mTotalPotAcc / 2, lSidePot.mPotRake - lSidePot.mPotRake / 2, mPot.mResults);
						PayWinners(lLoWinners, lLoShare, lSidePot.mTotalPotAcc / 2, lSidePot.mPotRake / 2, lLowResults);
						continue;
					}
				}
				PayWinners(lHiWinners, lSidePot.mPotAccuMinusRake, lSidePot.mTotalPotAcc, lSidePot.mPotRake, mPot.mResults);
			}
		}

		UpdatePlayerWinnings();
		UpdatePlayerPlayStats();
	}

	/// <summary>
	/// The contenders among pPlrs with the highest score.
	/// </summary>
	List<int> BestHands(List<int> pPlrs, PokerEvalResult[][] pResults)
	{
		List<int> lWinners = new List<int>();
		foreach (int lIx in pPlrs)
		{
			if (PlayerIsAPotContender(lIx) == false)
			{
				continue;
			}
			// A higher score wins. Ties all stay, in the order of pPlrs. Example: scores 5, 7, 7
			// give the second and third player.
			if (lWinners.Count > 0 && pResults[lIx][0].mHandScore < pResults[lWinners[0]][0].mHandScore)
			{
				continue;
			}
			if (lWinners.Count > 0 && pResults[lIx][0].mHandScore > pResults[lWinners[0]][0].mHandScore)
			{
				lWinners.Clear();
			}
			lWinners.Add(lIx);
		}
		return lWinners;
	}

	/// <summary>
	/// Splits pAmount equally (the odd chips to the first) and queues one winner entry each.
	/// </summary>
	void PayWinners(List<int> pWinners, UInt64 pAmount, UInt64 pTotalAcc, Int64 pRake, PokerEvalResult[][] pResults)
	{
		// Callers pass at least one winner. Example: 101 chips for two winners give 51 to the
		// first listed and 50 to the second.
		UInt64 lShare = pAmount / (UInt64)pWinners.Count;
		UInt64 lOdd = pAmount - lShare * (UInt64)pWinners.Count;

		foreach (int lIx in pWinners)
		{
			MpPotWinner lWinner = new MpPotWinner();
			lWinner.mIx = (short)lIx;
			lWinner.mWinnings = (Int64)(lShare + lOdd);
			lWinner.mHand = pResults[lIx][0];
			lWinner.mJokers = null;
			lWinner.mJokerSubs = null;
			lOdd = 0;

			GenLog.Log("HandleGameEndTexas(): Winner: Ix: {0} ({1}), HandType: {2}, Winnings: {3}", lIx, mRoom.mPlayers[lIx].mDisplayName, MpPokerHandRank5.ToString(lWinner.mHand.mHandType), lWinner.mWinnings);

			// The pot and rake statistics are divided by integer division, so 101 shared by 2
			// records 50 each.
			mRake.mPlayerPotWins[lIx] += (Int64)(pTotalAcc / (UInt64)pWinners.Count);
			mRake.mPlrRakes[lIx] += pRake / pWinners.Count;
			mGameState.mWinners.Enqueue(lWinner);
		}
	}
}
