/*
 * Runs one Teen Patti table on the server as a state machine that the host advances by calling
 * Update with elapsed seconds. Init must run first, and AddMessageSender must supply a sender
 * before Update, AddPlayer or any handler runs, because every outgoing event goes through that
 * delegate. Seat changes and player actions such as HandleMove, PickVariation and PlayerRequest
 * arrive between ticks. They update the shared seats, GameState and pot, and set mState for the
 * next Update. A game moves from variant selection through dealing, boots and move-by-move
 * betting. At its end, side pots are raked, hands scored, and winners queued, paid and announced
 * one by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// All table state lives in instance fields. The seat array belongs to mRoom, but InitPlayers fills
/// it with new Player objects whose mIx equals their seat index, and the engine mutates those
/// objects throughout.
/// </summary>
public class TeenPattiEngine : IGameEngine
{
	//State
	public struct PlayerBetData
    {
	    /// <summary>
	    /// One entry of a seat's bet history in GameState.mBets: the chips moved to the pot and the
	    /// type recorded for them. HandleMove records TPBT_ALLIN instead of the move type when the
	    /// bet empties the player's game cash.
	    /// </summary>
	    public long				mBet;
        public short            mBetType;

        public PlayerBetData(long pBet, short pBetType)
        {
            mBet = pBet;
            mBetType = pBetType;
        }
    }

	
	/// <summary>
	/// Mutable per-table state read and written by Update and every handler. The constructor marks
	/// seat indices and counters with -1. VariableInitGame resets them at each game start, and
	/// CollectPlayerStats recounts the player numbers from the seats before most decisions.
	/// </summary>
	public class GameState
	{
		/// <summary>
		/// Seat of the last player to move. CreateNextMoveData treats a negative value as no
		/// previous move, and then bases stakes on the room boot amount instead of on
		/// mLastRaiseRound.
		/// </summary>
		public int				mLastIx;
		public int				mDealerIx;
		/// <summary>
		/// Seat whose chips last went through UpdateSidepot. When a bet leaves a player all in, it
		/// is compared with this seat's last bet to split off the chips it did not match.
		/// </summary>
		public int				mLastBettingPlrIx;
		/// <summary>
		/// Total chips in the pot. CollectBootAmount sets it to the boot total, and HandleMove and
		/// HandleSideShow raise it. The single-winner path of HandleGameEndTeenPatti subtracts the
		/// rake from it before paying.
		/// </summary>
		public UInt64			mTotalPotCash;
		/// <summary>
		/// Count of finished betting rounds, incremented whenever IsBettingFinished reports that
		/// every movable player has acted.
		/// </summary>
		public int				mBettingRound;
        /// <summary>
        /// CollectPlayerStats fills these counts from the Playing seats. Seats that are neither
        /// folded nor all in go here, folded ones in mFoldedPlayerNum and all-in ones in
        /// mAllInPlayerNum. Active plus all-in go in mPotContenders, and active seen ones in
        /// mSeenPlayers. UpdatePlayerStatuses instead counts every Playing seat into
        /// mActivePlayerNum.
        /// </summary>
        public int              mActivePlayerNum;
        public int              mFoldedPlayerNum;
        public int              mAllInPlayerNum;
        public int              mPotContenders;
        public int              mSeenPlayers;
        public int              mPlayersAtStartOfGame;
		/// <summary>
		/// Current stake in seen terms: a blind bet of x records 2x, and a seen bet of x records x.
		/// CollectBootAmount seeds it with twice the boot. CreateNextMoveData halves it to get the
		/// base from which the move limits are derived.
		/// </summary>
		public Int64			mLastRaiseRound;
		public Int64			mMaxAccBet;
        /// <summary>
        /// Countdown used only in the GameEnded state to space out result announcements, kept apart
        /// from mStateTimer.
        /// </summary>
        public float            mTmpTimer;
        /// <summary>
        /// Joker cards shown so far, one array per dealing step. GenerateRandomJokers appends
        /// one-card sets as pot thresholds are crossed, and GenerateFoldingJokers replaces the
        /// whole list with a folded player's cards. Game end flattens the sets into mJokers for
        /// evaluation.
        /// </summary>
        public List<MpPlayingCard[]> mCommunityCards;
        public List<MpPlayingCard> mJokers;
        /// <summary>
        /// Pot awards queued by HandleGameEndTeenPatti and CalcAndSendRoyalties.
        /// UpdatePlayerWinnings credits them all at once. The GameEnded state then dequeues and
        /// announces them one at a time, 8 seconds apart.
        /// </summary>
        public Queue<MpPotWinner> mWinners;
        /// <summary>
        /// Cards each player must drop in the current round, zeroed by VariableInitRound, and the
        /// running total across rounds. HandleCardDrop requires exactly mNumCardsToDrop cards.
        /// AutoCardDrop skips players whose dropped pile already holds mTotalCardsToDrop.
        /// </summary>
        public int              mNumCardsToDrop;
        public int              mTotalCardsToDrop;
        public bool             mCardDropAfterGameFinished;
        /// <summary>
        /// Raised by UpdatePlayerStatuses when some seat moves to refilling. The Waiting state
        /// sends one refill request and clears it.
        /// </summary>
        public bool             mAskPlayersForRefill;
        /// <summary>
        /// Seats of the side-show initiator and target. PlayerRequest sets them, and the side-show
        /// resolution reads them when HandleSideShow compares the two hands.
        /// </summary>
        public int              mSideShowInitiator;
        public int              mSideShowTarget;
        /// <summary>
        /// Orbit counters for blind play. mBlindBettingNumPlrs is the orbit length (active players
        /// at the last CollectPlayerStats), and mBlindBettingPlrLeftCntr counts the moves left in
        /// the orbit. mBlindBettingLastPlrIx is the seat the orbit starts from, and
        /// mBlindBettingRoundsCounter counts completed orbits. The mSeenRounds fields below do the
        /// same for seen play. With 3 active players the counter goes 3, 2, 1, 0; then the round
        /// count rises and the counter refills to 3.
        /// </summary>
        public int              mBlindBettingRoundsCounter;
        public int              mBlindBettingLastPlrIx;
        public int              mBlindBettingNumPlrs;
        public int              mBlindBettingPlrLeftCntr;
        public int              mSeenRoundsCounter;
        public int              mSeenRoundStartPlrIx;
        public int              mSeenRoundsNumPlrs;
        public int              mSeenRoundsPlrLeftCntr;
        /// <summary>
        /// True while players may still bet blind. VariableInitGame sets it. It is cleared when
        /// StartNextBettingRound finds the blind orbit limit reached, or when every movable player
        /// has moved while seen.
        /// </summary>
        public bool             mBlindRounds;

        /// <summary>
        /// Per-seat bet histories indexed by seat number, rebuilt with empty lists at each game
        /// start.
        /// </summary>
        public List<PlayerBetData>[]    mBets;

        /// <summary>
        /// Copy made with Clone just before a leaving seat is Reset, so HandlePlayerQuit can still
        /// turn the leaver's cards into folding jokers.
        /// </summary>
        public Player           mLastPlayerToQuitCopy;
        /// <summary>
        /// Per seat, set once the player makes a move while seen. UpdateMiscCountersPerMove ends
        /// blind play when no movable seat is left with false here.
        /// </summary>
        public bool[]           mPlayerMovedAfterSeen;
        public int              mLastSeenMover;
        /// <summary>
        /// Keeps the last-round warning in UpdateMiscCountersPerMove from being sent more than once
        /// per game.
        /// </summary>
        public bool             mMsgGameEndGiven;

		public GameState()
		{
			mLastIx					= -1;
			mDealerIx				= -1;
			mLastBettingPlrIx		= -1;
			mTotalPotCash			= 0;
			mBettingRound			= -1;
            mActivePlayerNum		= -1;
            mFoldedPlayerNum        = -1;
            mAllInPlayerNum         = -1;
            mPotContenders          = -1;
            mSeenPlayers            = -1;
            mPlayersAtStartOfGame   = -1;
            mLastRaiseRound			= -1;
			mMaxAccBet				= -1;
            mTmpTimer               = 0;

            mCommunityCards         = new List<MpPlayingCard[]>();
            mJokers                 = new List<MpPlayingCard>();
            mWinners                = new Queue<MpPotWinner>();

            mNumCardsToDrop         = 0;
            mTotalCardsToDrop       = 0;
            mCardDropAfterGameFinished = false;
            mAskPlayersForRefill    = false;

            mSideShowInitiator      = -1;
            mSideShowTarget         = -1;

            mBlindBettingRoundsCounter = 0;
            mBlindBettingLastPlrIx  = -1;
            mBlindBettingNumPlrs    = -1;
            mBlindBettingPlrLeftCntr = -1;
            mSeenRoundsCounter      = 0;
            mSeenRoundStartPlrIx    = -1;
            mSeenRoundsNumPlrs      = -1;
            mSeenRoundsPlrLeftCntr  = -1;

            mBlindRounds            = false;
            mBets                   = null;

            mLastPlayerToQuitCopy   = null;
            mPlayerMovedAfterSeen   = null;
            mLastSeenMover          = -1;
            mMsgGameEndGiven        = false;
		}
	}
	
	/// <summary>
	/// Variant options for the current game. They are filled from the game type in the
	/// GameVariationPicked state and in InitGameConfig, and from the dealer's choices or timeout
	/// defaults in HandlePlayerSendsGameVariationOptions.
	/// </summary>
	public class TpEngineConfig
	{
        /// <summary>
        /// Set by InitGameConfig to 1 for Muflis and 0 for every other variant.
        /// </summary>
        public short            mEvalMode;
        /// <summary>
        /// When true in a pot-value variant, the HandleGameEnd state forces the remaining joker
        /// cards out before the show, whatever the pot reached.
        /// </summary>
        public bool             mFixAlterCardsShowAtShow;
        /// <summary>
        /// Target value passed to the Close-To evaluator; it is 777 when the dealer sends no
        /// options.
        /// </summary>
        public int              mCloseTo;
        /// <summary>
        /// Number of joker cards the pot-value variants deal. For Fixed Joker it also sets how many
        /// per-card thresholds are sent.
        /// </summary>
        public int              mJokerSeeds;
        public bool             mDealJokersOnPotValue;
        public bool             mNeedExtraOptions;
        /// <summary>
        /// Pot totals at which each joker is dealt, indexed by how many joker sets are already out.
        /// With {1000, 2000}, the first joker appears once the pot reaches 1000 and the second once
        /// it reaches 2000.
        /// </summary>
        public long[]           mComnCardShowPotVal = new long[3];
        /// <summary>
        /// Seen-round limit used in Folding Jokers instead of the room's limit; -1 until options
        /// are applied.
        /// </summary>
        public short            mSeenRoundsMax  = -1;
	}
	
	
	/// <summary>
	/// Multicast delegate that every event goes through. It is null until AddMessageSender runs,
	/// and invoking it while null throws NullReferenceException.
	/// </summary>
	protected GEMessageSender	mMessageSender;
	/// <summary>
	/// Rake fraction actually applied to side pots. CalculateSidePotRake lowers it when the room's
	/// rake cap would otherwise be exceeded.
	/// </summary>
	public double           mEffectiveRakePercent;
    
	protected Room mRoom;
	protected PlayParam mPlayParam;
    private TpEngineConfig  mConfig;

	/// <summary>
	/// Deck shared across games, from which hands and jokers are drawn. VariableInitGame rebuilds
	/// it after 45 shuffles and shuffles it three times per game.
	/// </summary>
	protected MpPlayingCardDeck mDeck;


    /// <summary>
    /// Current MpGamePlayState value. Update branches on it, and handlers change it to hand control
    /// back to the next tick.
    /// </summary>
    protected int mState;
    /// <summary>
    /// Countdown for timed states, in seconds, decremented by Update. mMoveTimer below counts only
    /// the current mover's time in WaitPlrMove.
    /// </summary>
    protected float mStateTimer;
    protected float mMoveTimer;

    protected GameState mGameState;

	/// <summary>
	/// Pot for the current game: per-seat contributions, evaluation results and the side-pot list.
	/// VariableInitGame recreates it.
	/// </summary>
	protected MpPot mPot;
    /// <summary>
    /// Rake record for the current game. It is filled at game end and sent to the host in the
    /// HandleGameEnd state.
    /// </summary>
    protected MpRake mRake;
    /// <summary>
    /// Limits and move list last sent to the mover. IsValidMove checks bets against them, and
    /// side-show resolution charges their mMinimumRaiseSeen.
    /// </summary>
    public TPAllowedMoveData mAllowedMoves;

    /// <summary>
    /// Fraction of the pot taken as rake, so 0.04 takes 40 from a pot of 1000. It is replaced by
    /// the room rake whenever that is above -1.
    /// </summary>
    public double mRakeFraction = 0.04;

    private RoomConfig.RoomConfigData   mRoomConfig;

    /// <summary>
    /// Seat whose turn it is. StartNewGame and StartNextBettingRound set it, CheckBettingRoundEnded
    /// advances it, and incoming move requests are compared with it.
    /// </summary>
    public int mMoverIx
    {
        get;
        set;
    }

    public long mBet
    {
        get;
        set;
    }

    /// <summary>
    /// Seconds allowed per move in the current phase, read from the data cache by game type and
    /// room speed.
    /// </summary>
    public float mAllowedMoveTime
    {
        get;
        set;
    }

    public MPGameTypes mGameType
    {
        get;
        set;
    }

    #region Room Control.
    /// <summary>
    /// Must be called once before anything else. It loads the evaluator tables, builds a fresh
    /// deck, state and config, and takes rake, bet and speed values from the room. It replaces
    /// every seat in mRoom.mPlayers with an empty Player and leaves the engine in MPGPS_Waiting. No
    /// sender is set here, so AddMessageSender has to follow before the first Update.
    /// </summary>
    public void Init(Room pRoom, MPGameTypes pGameType)
    {
        mGameType = pGameType;
        GenTeenPattiEval.Init();//Evaluator Tables, Before The First Evaluation

	    mDeck = default(MpPlayingCardDeck);
	    mDeck.Init();
	    
		mGameState = new GameState();

        mConfig = new TpEngineConfig();

        mMessageSender = null;
        mRoom = pRoom;
        // A room rake of -1 or lower keeps the default fraction of 0.04.
        if (mRoom.mRoomRake > -1)
        {
            mRakeFraction = mRoom.mRoomRake;
        }
        // The cast requires the room config to be a RoomConfigData; any other type throws
        // InvalidCastException here.
        mRoomConfig = (RoomConfig.RoomConfigData)mRoom.mConfig;

        mPlayParam = GenLocalDataCache.CalculateBetValues(pRoom.mBetLevel);
        
        mAllowedMoveTime = GenLocalDataCache.GetMoveTime(pGameType, pRoom.mPlaySpeed);

        mBet = mPlayParam.mBetMin;
        
        // InitPlayers must run before InitPlayerPlayStats, which reads the mGameStats dictionary
        // that InitPlayers creates for each seat.
        InitPlayers();
        InitPlayerPlayStats();

        // VariableInitGame sizes the pot, rake and bet arrays by the seat count and resets every
        // seat, so it can run only after the seats exist.
        VariableInitGame();
        VariableInitRound();
    }

    /// <summary>
    /// Advances the table by pDt seconds, with one branch per state; timed states count mStateTimer
    /// or mMoveTimer down and act on the first tick at or below zero. The normal path is Waiting
    /// and MsgRoundStart, then either RequestGameSelection and WaitGameSelection or straight to
    /// GameVariationPicked. Optional option states, MsgGameData and WaitCardDeal follow. Each move
    /// then runs WaitGameStart, WaitPlrMove and CheckBettingRoundEnded, with SetupNextRound between
    /// rounds. Finally HandleGameEnd, Show, GameEnded and StartNewGame lead back to Waiting.
    /// </summary>
    public void Update(float pDt)
    {
        // A zero or negative step is ignored, so no timer moves and no state runs on it.
        if (pDt <= 0.0f)
        {
            return;
        }

        if (mState == MpGamePlayState.MPGPS_Waiting)
        {
            // Nothing starts until at least two seats are occupied. Statuses, refill requests and
            // removals are handled only then.
            if (mRoom.mPlayersInRoom >= 2)
            {
                UpdatePlayerStatuses();
                
                if (mGameState.mAskPlayersForRefill == true)
                {
                    // GetRefillData returns null when no seat can rebuy, and that null is still
                    // sent as the payload.
                    PlayerCashRefillData[] lRefillData = GetRefillData();

                    mMessageSender(MPEventID.MsgServerRequestsRefillArray, lRefillData);
                    mGameState.mAskPlayersForRefill = false;
                }

                // RemoveInvalidPlayers only sends leave messages, but it lowers mActivePlayerNum
                // for timed-out Playing seats, so those seats do not count toward the start check
                // below.
                RemoveInvalidPlayers();
                if (mGameState.mActivePlayerNum > 1)
                {
                    // StartNewGame resets the game, recounts statuses and rotates the dealer. The
                    // 10 second wait that follows gives clients time before dealing.
                    StartNewGame();
                    mMessageSender(MPEventID.MsgStartGame, null);

                    mStateTimer = 10;
                    mState = MpGamePlayState.MPGPS_MsgRoundStart;
                }
            }
        }
        else if(mState == MpGamePlayState.MPGPS_MsgRoundStart)
        {
            //Wait Before Sending Out Cards
            mStateTimer -= pDt;

            if (mStateTimer > 0)
            {
                return;
            }

            // Players may have left during the wait, so the counts are rebuilt before the orbit
            // counters are seeded from them.
            CollectPlayerStats();

            // Orbit counters start full: with 4 active players each counter begins at 4 moves
            // left.
            mGameState.mBlindBettingPlrLeftCntr = mGameState.mBlindBettingNumPlrs;
            mGameState.mSeenRoundsPlrLeftCntr   = mGameState.mSeenRoundsNumPlrs;

            // With fewer than two active players, CheckBettingRoundEnded finds the game finished
            // and ends it without dealing.
            if (mGameState.mActivePlayerNum < 2)
            {
                mState = MpGamePlayState.MPGPS_CheckBettingRoundEnded;
                return;
            }
            
            mMessageSender(MPEventID.MsgServerWaitBeforeDeal, -1);

            // Only the variation room lets the dealer pick a variant. Every other room keeps the
            // game type given to Init and goes straight to applying it.
            if (mRoom.mRoomType == MpRoomTypes.MPRT30_VariationTeenPatti)
            {
                mState = MpGamePlayState.MPGPS_RequestGameSelection;//Send Out Cards
            }
            else
            {
                //Send GameVariation Options
                mState = MpGamePlayState.MPGPS_GameVariationPicked;//Then Send Out Cards
            }
        }
        else if (mState == MpGamePlayState.MPGPS_RequestGameSelection)
        {
            CollectPlayerStats();

            if (mGameState.mActivePlayerNum < 2)
            {
                mState = MpGamePlayState.MPGPS_Waiting;
                return;
            }

            // The picking time uses the Texas Hold'em move time for the room speed rather than the
            // table's own game type.
            float lMoveTime = GenLocalDataCache.GetMoveTime(MPGameTypes.GT01_Texas_Holdem, mRoom.mPlaySpeed);
            mAllowedMoveTime = lMoveTime;

            //Set Game Type		
            object[] lRoomData = new object[2];

            // The request carries GT30_Royal as its game type and the dealer's seat as the
            // chooser.
            lRoomData[0] = MPGameTypes.GT30_Royal;
            lRoomData[1] = mGameState.mDealerIx;

            mMessageSender(MPEventID.MsgServerDealerChoosesVariation, lRoomData);

            mState = MpGamePlayState.MPGPS_WaitGameSelection;
            mStateTimer = lMoveTime;
        }

        else if (mState == MpGamePlayState.MPGPS_WaitGameSelection)
        {
            // If players leave while the dealer is choosing, the table falls back to waiting
            // instead of continuing the selection.
            CollectPlayerStats();

            if (mGameState.mActivePlayerNum < 2)
            {
                mState = MpGamePlayState.MPGPS_Waiting;
                return;
            }

            mStateTimer -= pDt;

            // On timeout the choice goes through PickVariation. It maps any value outside
            // GT30_Royal to GT38_FoldingJokers to GT30_Royal, counts a timeout for the dealer and
            // moves to GameVariationPicked.
            if (mStateTimer <= 0.0f)
            {
                //Pick At Timeout
                PickVariation(0, true);
            }
        }

        else if (mState == MpGamePlayState.MPGPS_GameVariationPicked)
        {
            mMessageSender(MPEventID.MsgServerVaryingCardGame, mGameState.mDealerIx);

            mMessageSender(MPEventID.MsgSendGameTypeSelectionOptionData, mGameType);

            // Fix Alter, Litti Joker, Fixed Joker and Folding Jokers deal joker cards during play;
            // Close-To also needs options but deals no jokers.
            mConfig.mDealJokersOnPotValue = false;
	        if (mGameType == MPGameTypes.GT32_Fix_Alter || mGameType == MPGameTypes.GT35_LittiJoker || mGameType == MPGameTypes.GT37_FixedJoker || mGameType == MPGameTypes.GT38_FoldingJokers)
	        {
		        mConfig.mDealJokersOnPotValue = true;
	        }


            mConfig.mNeedExtraOptions = false;
	        if (mGameType == MPGameTypes.GT32_Fix_Alter || mGameType == MPGameTypes.GT35_LittiJoker || mGameType == MPGameTypes.GT36_CloseTo || mGameType == MPGameTypes.GT37_FixedJoker || mGameType == MPGameTypes.GT38_FoldingJokers)
	        {
		        mConfig.mNeedExtraOptions = true;
	        }

	        // In a fixed-variant room nobody is asked and default options are applied at once. -1
	        // is an int, so it selects the default branch of
	        // HandlePlayerSendsGameVariationOptions, which then moves to ReceivedVariationOptions.
	        if(mConfig.mNeedExtraOptions && mRoom.mRoomType != MpRoomTypes.MPRT30_VariationTeenPatti)
	        {
		        HandlePlayerSendsGameVariationOptions((short)mGameType, -1);//Fixed Variant Room: The Time-Out Defaults
	        }
	        else if(mConfig.mNeedExtraOptions)
	        {
		        mState = MpGamePlayState.MPGPS_RequestVariationOptions;
	        }
	        else
	        {
		        mState = MpGamePlayState.MPGPS_MsgGameData;
	        }
        }


        else if (mState == MpGamePlayState.MPGPS_RequestVariationOptions)
        {
	        CollectPlayerStats();

            if (mGameState.mActivePlayerNum < 2)
            {
                mState = MpGamePlayState.MPGPS_Waiting;
            }
            else
            {
				
				mMessageSender(MPEventID.MsgServerVaryingCardGame, mGameState.mDealerIx);

				float lMoveTime = GenLocalDataCache.GetMoveTime(MPGameTypes.GT01_Texas_Holdem, mRoom.mPlaySpeed);
				mAllowedMoveTime = lMoveTime;
				//Set Game Type		
				object[] lOptions = new object[1];
				lOptions[0] = -1;

				// Options payload by variant. Joker variants send the pot limit (4000 when the
				// room has none), a short 1 and the move time. Close-To sends only the move time,
				// and any other variant sends -1.
				if (mConfig.mDealJokersOnPotValue == true)
				{
					long lPotVal = mRoomConfig.mPotMax;
					if (lPotVal <= 0)
					{
						lPotVal = 4000;
					}
					lOptions = new object[3];

					lOptions[0] = lPotVal;
					lOptions[1] = (short)1;//Calculate Community Cards
					lOptions[2] = lMoveTime;
				}
				else if(mGameType == MPGameTypes.GT36_CloseTo)
				{
					lOptions = new object[1];
					lOptions[0] = lMoveTime;
				}

				// Envelope shared with ReceivedVariationOptions: game type, dealer seat, then the
				// variant payload.
				object[] lRoomData = new object[3];

				//Set Game Type		
				lRoomData[0] = (short)mGameType;
				lRoomData[1] = (short)mGameState.mDealerIx;
				lRoomData[2] = lOptions;

				mMessageSender(MPEventID.MsgServerSendGameVariationOptions, lRoomData);

				// The dealer's answer arrives through PlayerRequest("ClientSendsGameOptions")
				// while this state lasts.
				mState = MpGamePlayState.MPGPS_WaitVariationOptions;
				mStateTimer = lMoveTime;
		    }

        }

        else if (mState == MpGamePlayState.MPGPS_WaitVariationOptions)
        {
	        CollectPlayerStats();

            if (mGameState.mActivePlayerNum < 2)
            {
                mState = MpGamePlayState.MPGPS_Waiting;
                return;
            }

	        mStateTimer -= pDt;

	        // On timeout the defaults are applied; -1 is an int, which selects the default branch.
	        if (mStateTimer <= 0.0f)
	        {
		        HandlePlayerSendsGameVariationOptions((short)mGameType, -1);//Do Not Ignore for Variants that Need Options
	        }
        }
        else if(mState == MpGamePlayState.MPGPS_ReceivedVariationOptions)
        {
	        mMessageSender(MPEventID.MsgServerVaryingCardGame, mGameState.mDealerIx);

			object[] lPlayerData = new object[1];
			lPlayerData[0] = -1;
	        // Broadcasts the settled options. Fix Alter sends two thresholds, the show-at-show
	        // flag and a card count of 2, and Litti Joker sends one threshold, the flag and 1.
	        // Close-To sends its target. Fixed Joker sends one threshold per joker, the flag and
	        // the joker count, so 3 jokers give 5 elements.
	        if (mGameType == MPGameTypes.GT32_Fix_Alter)
	        {
				short lFixAlterShowAtShow = 0;
				if (mConfig.mFixAlterCardsShowAtShow == true)
				{
					lFixAlterShowAtShow = 1;
				}

				lPlayerData = new object[4];

				lPlayerData[0] = mConfig.mComnCardShowPotVal[0];
				lPlayerData[1] = mConfig.mComnCardShowPotVal[1];
				lPlayerData[2] = lFixAlterShowAtShow;//ShowAtShow
				lPlayerData[3] = (short)2;//Max Community Card Count
	        }
	        else if (mGameType == MPGameTypes.GT35_LittiJoker)
			{
				short lShowAtShow = 0;
				if (mConfig.mFixAlterCardsShowAtShow == true)
				{
					lShowAtShow = 1;
				}

				lPlayerData = new object[3];

				lPlayerData[0] = mConfig.mComnCardShowPotVal[0];
				lPlayerData[1] = lShowAtShow;//ShowAtShow
				lPlayerData[2] = (short)1;//Max Community Card Count
			}
	        else if (mGameType == MPGameTypes.GT36_CloseTo)
			{
				lPlayerData = new object[1];
				lPlayerData[0] = mConfig.mCloseTo;
			}
	        
			else if(mGameType == MPGameTypes.GT37_FixedJoker)
			{
				short lShowAtShow = 0;
				if(mConfig.mFixAlterCardsShowAtShow == true)
				{
					lShowAtShow = 1;
				}

				// Sized by mJokerSeeds, so mComnCardShowPotVal must hold at least that many
				// entries; HandlePlayerSendsGameVariationOptions sizes it to match for Fixed
				// Joker.
				lPlayerData = new object[mConfig.mJokerSeeds + 2];
				int lPlIx = 0;

				for(lPlIx = 0; lPlIx < mConfig.mJokerSeeds; lPlIx++)
				{
					lPlayerData[lPlIx] = mConfig.mComnCardShowPotVal[lPlIx];
				}
				// lPlIx equals mJokerSeeds after the loop, so the flag and count land in the last
				// two slots.
				lPlayerData[lPlIx++] = lShowAtShow;
				lPlayerData[lPlIx++] = (short)mConfig.mJokerSeeds;
				
			}
	        else if(mGameType == MPGameTypes.GT38_FoldingJokers)
			{
				// Folding Jokers takes its jokers from folded hands. It always uses 3, sends zero
				// thresholds and sets the show-at-show flag.
				mConfig.mJokerSeeds = 3;

				short lShowAtShow = 1;

				lPlayerData = new object[mConfig.mJokerSeeds + 2];
				int lPlIx = 0;

				for(lPlIx = 0; lPlIx < mConfig.mJokerSeeds; lPlIx++)
				{
					lPlayerData[lPlIx] = (long)0;
				}
				lPlayerData[lPlIx++] = lShowAtShow;
				lPlayerData[lPlIx++] = (short)mConfig.mJokerSeeds;
			}

			//Set Game Type		
			object[] lRoomData = new object[3];

			lRoomData[0] = (short)mGameType;
			lRoomData[1] = (short)mGameState.mDealerIx;
			lRoomData[2] = lPlayerData;

			mMessageSender(MPEventID.MsgServerAllGameVariationOptions, lRoomData);

	        mState = MpGamePlayState.MPGPS_MsgGameData;
        }


        else if (mState == MpGamePlayState.MPGPS_MsgGameData)
        {
            //Shuffle Cards
	        DealCardsToPlayers();
	        
	        // Order matters here. Cards have just been dealt starting from mMoverIx, and
	        // InitBetting then takes the boot from every movable seat. InitPlayerPlayStats adds a
	        // stats entry for the game type, which may have changed since Init. HandleMove and
	        // UpdatePlayerPlayStats index that entry directly and would throw KeyNotFoundException
	        // without it.
	        InitBetting();
	        
	        InitPlayerPlayStats();	
	        
	        InitGameConfig();
	        
	        // Move time is reread now that the final game type is known.
	        mAllowedMoveTime = GenLocalDataCache.GetMoveTime(mGameType, mRoom.mPlaySpeed);
	        
	        mMessageSender(MPEventID.MsgServerSendVarient, null);
			
            // Lists every occupied seat, playing or not, as recipients of the pot size and deal
            // notices.
            List<short> lPplData = new List<short>();

            //In Room For Declaring Dealer
            for (short lPIx = 0; lPIx < mRoom.mPlayers.Length; ++lPIx)
            {
                if (mRoom.mPlayers[lPIx].mIsInitialized == true)
                {
                    lPplData.Add(lPIx);
                }
            }
            object[] lData = new object[2] { lPplData.ToArray(), (long)mGameState.mTotalPotCash };

            mMessageSender(MPEventID.MsgServerSendToClientRakedDataPotSize, lData);

            mMessageSender(MPEventID.MsgServerWaitBeforeDeal, lPplData.ToArray());
            
            mMessageSender(MPEventID.MsgServerInitialPotSize, mGameState.mTotalPotCash);
            
            // The boot alone may already cross a joker threshold, so pot-value variants check for
            // jokers right after it.
            if(mConfig.mDealJokersOnPotValue)
            {
	            GenerateRandomJokers(false);
            }
            
            mState = MpGamePlayState.MPGPS_WaitCardDeal;
            mStateTimer = 0.5f;
        }

        else if (mState == MpGamePlayState.MPGPS_WaitCardDeal)
        {
            mStateTimer -= pDt;

            if (mStateTimer <= 0.0f)
            {
                mMessageSender(MPEventID.MsgServerDealerDecided, mGameState.mDealerIx);
                
                // A blind-round mode of -1 disables blind play and switches everyone to seen
                // before the first move. A mode of 0 or more starts the blind orbit at the first
                // mover, and a seen-round mode of 0 or more starts the seen orbit there too.
                if (mRoomConfig.mTpBlindRoundMode == -1)
                {
                    mGameState.mBlindRounds = false;
                    SwitchPlayersToSeen(false);
                }

                if (mRoomConfig.mTpBlindRoundMode >= 0)
                {
                    mGameState.mBlindBettingLastPlrIx = mMoverIx;
                }

                if (mRoomConfig.mSeenRoundMode >= 0)
                {
                    mGameState.mSeenRoundStartPlrIx = mMoverIx;
                }

                SendTpGameStats();

                mState = MpGamePlayState.MPGPS_WaitGameStart;
                mStateTimer = 0.5f;
            }
        }

        else if (mState == MpGamePlayState.MPGPS_WaitGameStart)
        {
            //Bet Wait
            CollectPlayerStats();

            // Folded players are counted here as well. A game whose last opponent just folded
            // still goes to CheckBettingRoundEnded, where IsGameFinished ends it.
            if (mGameState.mActivePlayerNum + mGameState.mFoldedPlayerNum < 2)
            {
                mState = MpGamePlayState.MPGPS_CheckBettingRoundEnded;//ButCheck For Blind Shows
                return;
            }
            
            mStateTimer -= pDt;

            if (mStateTimer <= 0.0f)
            {
                mAllowedMoves = CreateNextMoveData();

                mMessageSender(MPEventID.MsgServerSentNextPlayerMoveData, mAllowedMoves);

                // Once the stake has reached the room's raise limit, the seen-card notice for the
                // mover carries a one-element flag array instead of -1.
                if (mRoomConfig.mTPBetRaiseLimit > 0 && mGameState.mLastRaiseRound >= mRoomConfig.mTPBetRaiseLimit)
                {
                    object[] lData = new object[2];

                    lData[0] = mMoverIx;
                    lData[1] = new short[] { 1 };
                    mMessageSender(MPEventID.MsgServerGameStateSeenCard, lData);
                }
                else
                {
                    mMessageSender(MPEventID.MsgServerGameStateSeenCard, -1);
                }
                
                mState = MpGamePlayState.MPGPS_WaitPlrMove;
                // CreateNextMoveData added one second to the allowed move time, and that longer
                // time is what runs down here.
                mMoveTimer = mAllowedMoves.mMoveTime;
            }
        }
        else if (mState == MpGamePlayState.MPGPS_WaitPlrMove)
        {
            //Resolve move or wait
            mMoveTimer -= pDt;

            if (mMoveTimer <= 0)
            {
                // A timed-out mover who is still in the pot is packed with the timeout flag set,
                // which counts toward removal after two timeouts. Otherwise the table moves
                // straight to checking the round.
                if (PlayerIsAPotContender(mMoverIx) == true)
                {
                    mRoom.mPlayers[mMoverIx].mBettype = TPBetType.TPBT_PACK;//Fold
                    HandleMove(TPBetType.TPBT_PACK, 0, mMoverIx, true);
                }
                else
                {
                    mState = MpGamePlayState.MPGPS_CheckBettingRoundEnded;
                }
            }
        }
        else if (mState == MpGamePlayState.MPGPS_RequestSideShow)
        {
            // Entered from PlayerRequest("SideShow"). The request goes to the previous movable
            // seat, which then has one move time to answer through
            // PlayerRequest("SideShowResult").
            mState = MpGamePlayState.MPGPS_WaitSideShowResponse;
            mStateTimer = mAllowedMoveTime;

            object[] lData2 = new object[2];
            lData2[0] = mMoverIx;
            lData2[1] = mGameState.mSideShowTarget;
            mMessageSender(MPEventID.MsgServerSideShowRequest, lData2);
            //Send Request To Target Player
            mMessageSender(MPEventID.MsgServerGameStateSeenCard, mGameState.mSideShowTarget);
        }
        else if (mState == MpGamePlayState.MPGPS_WaitSideShowResponse)
        {
            mStateTimer -= pDt;

            // An unanswered request counts a timeout against the target, and the initiator is
            // charged the seen minimum as a plain bet. HandleMove accepts this because it also
            // runs in WaitSideShowResponse.
            if (mStateTimer <= 0.0f)
            {
                //Target Player Has TimedOut
                mRoom.mPlayers[mGameState.mSideShowTarget].mTimeOuts++;
                HandleMove(TPBetType.TPBT_BET, mAllowedMoves.mMinimumRaiseSeen, mMoverIx, false);
            }
        }
        else if (mState == MpGamePlayState.MPGPS_CardShowSideShowPlrs)
        {
            mStateTimer -= pDt;

            // Both hands have been shown for 5 seconds. HandleSideShow now compares them, folds
            // the loser and charges the initiator.
            if (mStateTimer <= 0)
            {
                //Resolve Sideshow
                Player lSSInitator = mRoom.mPlayers[mGameState.mSideShowInitiator];
                Player lSSTarget = mRoom.mPlayers[mGameState.mSideShowTarget];
                Player lLosingPlayer = HandleSideShow(lSSInitator, lSSTarget);


                object[] lData = new object[2];

                lData[0] = lSSTarget.mIx;
                lData[1] = (long)mGameState.mTotalPotCash;

                mMessageSender(MPEventID.MsgServerHandValueAdjustment, lData);
                mMessageSender(MPEventID.MsgServerWaitBeforeDeal, (int)lSSTarget.mIx);
                SendTextToPlayers("UI.Tp.LostTheSideshow", -1, new string[] { lLosingPlayer.mDisplayName }, 5.0f, 2);
                mState = MpGamePlayState.MPGPS_CheckBettingRoundEnded;
            }
        }
        else if (mState == MpGamePlayState.MPGPS_CheckBettingRoundEnded)
        {
            // The mover's seat may be empty by now, so the pot update is only announced for a seat
            // that is still occupied.
            if (mRoom.mPlayers[mMoverIx].mIsInitialized == true)
            {
                object[] lData = new object[2];
                lData[0] = (short)mMoverIx;
                lData[1] = (long)mGameState.mTotalPotCash;
                mMessageSender(MPEventID.MsgServerHandValueAdjustment, lData);
                mMessageSender(MPEventID.MsgServerWaitBeforeDeal, mMoverIx);
            }


            CollectPlayerStats();

            // The orbit counters are updated before the finish checks because IsGameFinished reads
            // the seen-round count.
            UpdateMiscCountersPerMove();

            // Deals any joker whose pot threshold the last bet crossed. For variants with no
            // pot-based jokers, DealCommunityCards returns null and nothing is dealt.
            GenerateRandomJokers(false);

            bool lBettingFinished = IsBettingFinished();
            // The finish check wins over the round check: a game that ends on this move never
            // starts another betting round.
            bool lGameFinished = IsGameFinished();

            if (lGameFinished == true)
            {
                GenLog.Log("{0}: Game Finished. [{1}]", GetType().FullName, mRoom.mPlayers[mMoverIx].mPlayerID);
                mMessageSender(MPEventID.MsgServerPotSize, mGameState.mTotalPotCash);
                mStateTimer = 0.2f;
                mState = MpGamePlayState.MPGPS_HandleGameEnd;


                // Announces a table show when the pot limit is what ended the game.
                if (mRoom.mPotMax > 0)
                {
                    if (mGameState.mTotalPotCash >= mRoom.mPotMax)
                    {
                        SendTextToPlayers("UI.Tp.PotLimitReachedTableShow", -1, null, 3.0f, 0);
                    }
                }
            }
            else
            {
                // In Folding Jokers, a mover who just folded has their cards turned into the
                // table's joker set.
                if (mGameType == MPGameTypes.GT38_FoldingJokers)
                {
                    Player lPlrFolded = mRoom.mPlayers[mMoverIx];
                    if (lPlrFolded.mBlindStatus == MpPlayerBlindStatus.MPPBS_Folded)
                    {
                        GenerateFoldingJokers(null, mMoverIx);
                    }
                }


                // When every movable player has acted, the round ends and StartNextBettingRound
                // runs after 0.4 seconds. Otherwise the turn passes to the next movable seat after
                // 0.1 seconds.
                if (lBettingFinished == true)
                {
                    GenLog.LogDebug("{0}: Betting Done. [{1}]", GetType().FullName, mRoom.mPlayers[mMoverIx].mPlayerID);
                    mGameState.mBettingRound++;
                    mMessageSender(MPEventID.MsgServerPotSize, mGameState.mTotalPotCash);
                    mStateTimer = 0.4f;
                    mState = MpGamePlayState.MPGPS_SetupNextRound;
                }
                else
                {
                    int lNextMover = NextValidPlayer(mMoverIx);
                    GenLog.Assert(lNextMover != mMoverIx);
                    mGameState.mLastIx = mMoverIx;
                    mMoverIx = lNextMover;
                    mState = MpGamePlayState.MPGPS_WaitGameStart;
                    mStateTimer = 0.1f;
                }
            }
        }

        else if (mState == MpGamePlayState.MPGPS_SetupNextRound)
        {
            mStateTimer -= pDt;

            if (mStateTimer <= 0)
            {
                // Counts are refreshed first because StartNextBettingRound checks the active and
                // seen player numbers to decide whether blind play ends.
                CollectPlayerStats();

                StartNextBettingRound();
                mState = MpGamePlayState.MPGPS_WaitGameStart;

                mStateTimer = 0.3f;
            }
        }

        else if (mState == MpGamePlayState.MPGPS_HandleGameEnd)
        {

            mStateTimer -= pDt;

            if (mStateTimer <= 0)
            {
                // With show-at-show, all remaining jokers are forced out before the hands are
                // scored.
                if(mConfig.mDealJokersOnPotValue == true && mConfig.mFixAlterCardsShowAtShow == true )
                {
                    GenerateRandomJokers(mConfig.mFixAlterCardsShowAtShow);
                }
                CollectPlayerStats();

	            mStateTimer = 0;

	            // An exception in scoring is logged, so the table still sends rake stats and moves
	            // on to the show and end states.
	            try
	            {
		            HandleGameEndTeenPatti();
	            }
	            catch(Exception e)
	            {
		            GenLog.LogError("TeenPattiVariantsEngine: HandleGameEndTeenPatti() Failed: {0}\n{1}", e.Message, e.StackTrace);
	            }

				object[] lRakeData = new object[2];

				lRakeData[0] = mRake;
				lRakeData[1] = false;
				mMessageSender(MPEventID.MsgServerUpdateRakeStats, lRakeData);
				mMessageSender(MPEventID.MsgServerHRPEvalResult, -1);

                // A show follows when the pot limit was reached, or when at least two players
                // remain in the pot, all-in ones included. Otherwise the result is announced
                // without the reveal step.
                if (mRoom.mPotMax > 0)
                {
                    if (mGameState.mTotalPotCash >= mRoom.mPotMax)
                    {
                        mState = MpGamePlayState.MPGPS_Show;
                    }
                    else
                    {
                        if (mGameState.mActivePlayerNum + mGameState.mAllInPlayerNum >= 2)
                        {
                            mState = MpGamePlayState.MPGPS_Show;
                        }
                        else
                        {
                            mState = MpGamePlayState.MPGPS_GameEnded;
                            mGameState.mTmpTimer = 0.1f;
                        }
                    }
                }
                else
                {
                    if (mGameState.mActivePlayerNum + mGameState.mAllInPlayerNum >= 2)
                    {
                        mState = MpGamePlayState.MPGPS_Show;
					}
					else
					{
						mState = MpGamePlayState.MPGPS_GameEnded;
						mGameState.mTmpTimer = 0.1f;
                    }
                }

				// mStateTimer was zeroed above, so the next state waits 0.1 seconds before
				// running.
				mStateTimer += 0.1f;
            }
        }
        else if (mState == MpGamePlayState.MPGPS_Show)
        {
            mStateTimer -= pDt;

            if (mStateTimer <= 0)
            {
                // Every remaining pot contender, all-in players included, is listed for the card
                // reveal.
                List<short> lShowPlrs = new List<short>();
                for (short lPlrIx = 0; lPlrIx < mRoom.mPlayers.Length; lPlrIx++)
                {
                    if (PlayerIsAPotContender(lPlrIx) == true)
                    {
                        lShowPlrs.Add((short)lPlrIx);

                        if (mGameType == MPGameTypes.GT36_CloseTo)
                        {
                            /*needed to send back the merged hand after game end for close to variant,
                             * mPot.mResults[lPlrIx][0].mBestHand contains the merged hand, hence replacing the cards w/ correct one*/
                            mRoom.mPlayers[lPlrIx].mCards = mPot.mResults[lPlrIx][0].mBestHand;
                        }
                    }
                }
                mMessageSender(MPEventID.MsgServerShowCards, lShowPlrs.ToArray());


                mState = MpGamePlayState.MPGPS_GameEnded;
                mGameState.mTmpTimer = 2;
            }
        }
        else if (mState == MpGamePlayState.MPGPS_GameEnded)
        {
            mGameState.mTmpTimer -= pDt;
            if (mGameState.mTmpTimer <= 0)
            {
                // One queued winner is announced per 8 seconds. When the last one is dequeued, the
                // same tick also sees the empty queue, and the table waits 8 more seconds before
                // resetting. A queue that is already empty goes straight to the reset wait.
                if (mGameState.mWinners.Count > 0)
                {
                    MpPotWinner lWin = mGameState.mWinners.Dequeue();

                    
                    mMessageSender(MPEventID.MsgServerShowResult, lWin);
                    mGameState.mTmpTimer = 8;
                }
                if (mGameState.mWinners.Count <= 0)
                {
                    mStateTimer = 8;
                    mState = MpGamePlayState.MPGPS_StartNewGame;

                }
            }
        }

        else if (mState == MpGamePlayState.MPGPS_StartNewGame)
        {
            mStateTimer -= pDt;

            if (mStateTimer <= 0)
            {
                CollectPlayerStats();

                mState = MpGamePlayState.MPGPS_Waiting;
                // Per-round fields are cleared now; the per-game reset happens in StartNewGame
                // once enough players are present.
                VariableInitRound();
                // With two or fewer players the clients get the wait notice, and with fewer than
                // two also a start message.
                if (mGameState.mActivePlayerNum + mGameState.mFoldedPlayerNum <= 2)
				{
					if (mGameState.mActivePlayerNum + mGameState.mFoldedPlayerNum < 2)
					{
						mMessageSender(MPEventID.MsgStartGame, null);						
					}
					mMessageSender(MPEventID.MsgServerWaitBeforeDeal, -1);
                }
            }
        }
    }
    #endregion


    /// <summary>
    /// Linear search by player ID. A null or empty ID returns null at once, so it never matches an
    /// empty seat, whose ID is string.Empty.
    /// </summary>
    private Player GetPlayer(string pPlayerID)
    {
        if ((pPlayerID == null) || (pPlayerID.Length == 0))
        {
            return null;
        }
        for (int lPIx = 0; lPIx < mRoom.mPlayers.Length; lPIx++)
        {
            if (mRoom.mPlayers[lPIx].mPlayerID == pPlayerID)
            {
                return mRoom.mPlayers[lPIx];
            }
        }
        return null;
    }

    #region Player Management
    /// <summary>
    /// Replaces every seat with a new, uninitialised Player whose mIx equals its array index. Later
    /// code relies on that, for example by using a Player's mIx to index mPot and mRoom.mPlayers.
    /// </summary>
    void InitPlayers()
    {
        //Player default initialzation is done in here
        for (int lPIx = 0; lPIx < mRoom.mPlayers.Length; lPIx++)
        {
            mRoom.mPlayers[lPIx] = new Player();

            mRoom.mPlayers[lPIx].mIsInitialized = false;
            mRoom.mPlayers[lPIx].mIx            = Convert.ToInt16(lPIx);
            mRoom.mPlayers[lPIx].mPlayerID      = string.Empty;
            mRoom.mPlayers[lPIx].mPlayerType    = -1;
            mRoom.mPlayers[lPIx].mGameStats     = new Dictionary<short, PlayerGameTypeStats>();
        }
    }

    /// <summary>
    /// Adds an empty stats record for the current game type to each seat that lacks one, so later
    /// lookups by game type find it. Seats that already have one keep their totals.
    /// </summary>
    protected void InitPlayerPlayStats()
    {
        for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
        {
	        if(mRoom.mPlayers[lIx].mGameStats.ContainsKey((short)mGameType))
	        {
		        continue;
	        }
	        PlayerGameTypeStats lNewStats = new PlayerGameTypeStats();
	        
	        mRoom.mPlayers[lIx].mGameStats.Add((short)mGameType, lNewStats);
        }
    }

	/// <summary>
	/// Muflis is scored in the low-hand mode; the same game type also turns lAscending off in
	/// HandleGameEndTeenPatti and HandleSideShow.
	/// </summary>
	void InitGameConfig()
	{
		mConfig.mEvalMode = 0;
		if (mGameType == MPGameTypes.GT31_Muflis)
		{
			mConfig.mEvalMode = 1;			
		}
	}

    /// <summary>
    /// Seats a player in the first free seat. It returns false when the ID is already seated or no
    /// seat is free. Otherwise it sets the player up as a seated observer, moves a buy-in into game
    /// cash and announces the new seat. The player starts playing once UpdatePlayerStatuses sees
    /// game cash above zero.
    /// </summary>
    public bool AddPlayer(string pPlayerID, long pCashBought, long pCashLoan, string pDisplayName, int pConnID, short pPlayerType, bool pBuyMax, bool pAutoRefill,
		MPMatchDataExtra pMatchData)
    {
        // Empty seats carry string.Empty as their ID, so a request with an empty ID matches one of
        // them and is refused here.
        for (int lPIx = 0; lPIx < mRoom.mPlayers.Length; lPIx++)
        {
            if (mRoom.mPlayers[lPIx].mPlayerID == pPlayerID)
            {
                //Player mPlayerID already in this room.
                GenLog.LogError(string.Format(
                    "{0}: AddPlayer(): Player with ID {1} already exists!", GetType().FullName, pPlayerID));
                    return false;
            }
        }

        //Add Player to Room
        int lIx = -1;

        for (int lPIx = 0; lPIx < mRoom.mPlayers.Length; lPIx++)
        {
            if (mRoom.mPlayers[lPIx].mIsInitialized == false)
            {
                lIx = lPIx;
                break;
            }
        }

        if (lIx == -1)
        {
            GenLog.LogError(GetType().FullName + ": AddPlayer(): Failed to Add Player: Out of Space.");
           
			return false;
        }

        Player lNewPlayer   = mRoom.mPlayers[lIx];

        lNewPlayer.mIsInitialized   = true;
        lNewPlayer.mPlayerID        = pPlayerID;
        lNewPlayer.mPlayerType      = pPlayerType;
        lNewPlayer.mDisplayName     = pDisplayName;
        lNewPlayer.mStateInGame     = MpPlayerStateInRoom.MPPSR_ObserverSeated;//Created

        lNewPlayer.mConnected       = true;

        // The loan is added to the total before FillCashFromPlayer moves part of it into game
        // cash.
        lNewPlayer.mCashTotal       = pCashBought + pCashLoan;
        lNewPlayer.mCashLoan        = pCashLoan;
        lNewPlayer.mCashGame        = 0;
        lNewPlayer.mRefillMax       = pBuyMax;
        lNewPlayer.mAutoRefill      = pAutoRefill;

		// If the player has no more than the room minimum bet in total, FillCashFromPlayer changes
		// nothing, so mCashGame stays 0 and the player remains an observer.
		FillCashFromPlayer(lNewPlayer, pMatchData);
        
        mRoom.mPlayersInRoom++;

        mMessageSender(MPEventID.MsgServerUpdatePlayerStateOnClientNewJoin, lIx);

        return true;
    }

    /// <summary>
    /// Please Call RemovePlayer after Calling this.
    /// </summary>
    public void RemoveInvalidPlayers()
    {
        // Flags seats for removal: observers with no cash in total or in game, and anyone with two
        // or more timeouts in a row. The seat stays occupied and only leave messages are sent. For
        // a timed-out Playing seat the active count is lowered, so the start check that follows
        // ignores it.
        foreach (Player lPlayer in mRoom.mPlayers)
        {
            if (lPlayer.mIsInitialized == false)
            {
                continue;
            }
            bool lRemovePlayer = false;
            if (lPlayer.mStateInGame == MpPlayerStateInRoom.MPPSR_ObserverNoCash && lPlayer.mCashTotal <= 0 && lPlayer.mCashGame <= 0)
            {
                lRemovePlayer = true;
            }
            else if (lPlayer.mTimeOuts >= 2)
            {
                lRemovePlayer = true;
                if (lPlayer.mStateInGame == MpPlayerStateInRoom.MPPSR_Playing)//Playing
                {
                    mGameState.mActivePlayerNum--;
                }
            }

            if (lRemovePlayer == true)
            {
	            string[] lStrArray = new string[2]{lPlayer.mPlayerID, "2"};
                mMessageSender(MPEventID.MsgSendLeaveRoomMessage, lStrArray);
                mMessageSender(MPEventID.MsgServerPlayerJustRemoved, lPlayer.mPlayerID);
            }
        }
    }

    /// <summary>
    /// Frees a player's seat. If the seat could still move, both orbit counters are shortened so
    /// the current orbit still ends with the remaining players. The seat is then copied and Reset,
    /// the counts rebuilt, and HandlePlayerQuit adjusts the turn. If no seat has the ID, the
    /// observer list is searched next.
    /// </summary>
    public void RemovePlayer(string pPlayerID)
    {
        string lCallerWho = string.Format("{0}: RemovePlayer()", GetType().FullName);
        for (int lPIx = 0; lPIx < mRoom.mPlayers.Length; lPIx++)
        {
            if (mRoom.mPlayers[lPIx].mPlayerID == pPlayerID)
            {
                Player lPlayerToDelete = mRoom.mPlayers[lPIx];
                GenLog.Log("{0}: Removing Player {1} {2} {3}", lCallerWho, pPlayerID, lPlayerToDelete.mDisplayName, lPlayerToDelete.mPlayerType);
                if (lPlayerToDelete.mIsInitialized == false)
                {
                    GenLog.LogWarning("{0}: Warning: Removing Uninitialized Player!? {1} {2}", lCallerWho, pPlayerID, lPlayerToDelete.mDisplayName);
                }
                
                // Example: with 3 players and 2 moves left in the orbit, one of them leaves, and
                // the orbit now ends after 1 more move.
                if (PlayerAllowedMove(lPIx) == true)
                {
                    if (mGameState.mBlindBettingPlrLeftCntr > 0)
                    {
                        mGameState.mBlindBettingPlrLeftCntr--;
                    }
                    
                    if (mGameState.mSeenRoundsPlrLeftCntr > 0)
                    {
                        mGameState.mSeenRoundsPlrLeftCntr--;
                    }
                }


                
                mMessageSender(MPEventID.MsgServerPlayerHasLeftTheRoom, lPIx);


                // Copied before Reset, so HandlePlayerQuit can use the leaver's cards regardless
                // of what Reset leaves in the seat.
                mGameState.mLastPlayerToQuitCopy = (Player)lPlayerToDelete.Clone();

                lPlayerToDelete.Reset();

                mRoom.mPlayersInRoom--;
                CollectPlayerStats();
                // HandlePlayerQuit runs after the counts are rebuilt because IsGameFinished inside
                // it reads mActivePlayerNum.
                HandlePlayerQuit(lPIx);
                return;
            }
        }

        GenLog.LogDebug("{0}: Player with ID {1} not found, attempting to remove observer:Id {1} instead!", lCallerWho, pPlayerID);
        //If were are here, Player not found, lets look in observers as well
        for (int lPIx = 0; lPIx < mRoom.mObservers.Count; lPIx++)
        {
            if (mRoom.mObservers[lPIx].mPlayerID == pPlayerID)
            {
                mRoom.mObservers.RemoveAt(lPIx);

                GenLog.Log("{0}: Observer {1} Removed", lCallerWho, pPlayerID);
                return;
            }
        }

        GenLog.LogError("{0}: Error: Player with ID {1} not found!", lCallerWho, pPlayerID);
    }

    /// <summary>
    /// Same steps as RemovePlayer, except that an occupied seat's player joins the observer list
    /// and the clients get a stand-up event instead of a leave event. An unknown ID does nothing.
    /// </summary>
    public void PlayerStandsUp(string pPlayerID)
    {
        string lCallerWho = string.Format("{0}: PlayerStandsUp()", GetType().FullName);
        for (int lPIx = 0; lPIx < mRoom.mPlayers.Length; lPIx++)
        {
            if (mRoom.mPlayers[lPIx].mPlayerID == pPlayerID)
            {
                Player lPlayerToDelete = mRoom.mPlayers[lPIx];
                GenLog.Log("{0}: Player {1} StoodUp.", lCallerWho, pPlayerID);
                if (lPlayerToDelete.mIsInitialized == false)
                {
                    GenLog.LogWarning("{0}: Warning: Player {1} is uninitialized!", lCallerWho, pPlayerID);
                }
                else
                {
                    mRoom.mObservers.Add(new PlrMsgData(pPlayerID, lPlayerToDelete.mPlayerType));
                }

                if (PlayerAllowedMove(lPIx) == true)
                {
                    if (mGameState.mBlindBettingPlrLeftCntr > 0)
                    {
                        mGameState.mBlindBettingPlrLeftCntr--;
                    }

                    if (mGameState.mSeenRoundsPlrLeftCntr > 0)
                    {
                        mGameState.mSeenRoundsPlrLeftCntr--;
                    }
                }

                mGameState.mLastPlayerToQuitCopy = (Player)lPlayerToDelete.Clone();

                lPlayerToDelete.Reset();
                mMessageSender(MPEventID.MsgStandUpPlayer, lPIx);

                mRoom.mPlayersInRoom--;
                CollectPlayerStats();
                HandlePlayerQuit(lPIx);
                return;
            }
        }
    }

    /// <summary>
    /// Marks a player offline and stretches the running timer. The player being waited on (the
    /// mover, or the dealer choosing a variant) gets 10 extra seconds, and anyone else 1 second.
    /// Only the waited-on case tells clients the new deadline; a mover with 3.5 seconds left gets
    /// 13.5 sent.
    /// </summary>
    public void PlayerDisconnected(string pPlayerID)
    {
        const float cExtraTime = 10.0f;
        float lNewTime = 0;
        bool lNeedToInform = false;

        for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
        {
            if (mRoom.mPlayers[lIx].mPlayerID == pPlayerID)
            {
                mRoom.mPlayers[lIx].mConnected = false;
                //Add Move Time By Extra Amount
                if (mState == MpGamePlayState.MPGPS_WaitPlrMove)
                {
                    float lMoveMoreTime = 1.0f;
                    if (lIx == mMoverIx)
                    {
                        lMoveMoreTime = cExtraTime;
                        lNeedToInform = true;
                    }
                    mMoveTimer += lMoveMoreTime;
                    lNewTime = mMoveTimer;
                    GenLog.Log("{0}: Player {1} disconnected. Extra time: {2}, {3}", GetType().FullName, lIx, lMoveMoreTime, lIx == mMoverIx ? "MOVING" : "not moving");
                }
                else if (mState == MpGamePlayState.MPGPS_WaitGameSelection)
                {
                    float lWaitMoreTime = 1.0f;
                    if (lIx == mGameState.mDealerIx)
                    {
                        lWaitMoreTime = cExtraTime;
                        lNeedToInform = true;
                    }
                    mStateTimer += lWaitMoreTime;
                    lNewTime = mStateTimer;
                    GenLog.Log("{0}: Player {1} disconnected. Extra time: {2}, {3}", GetType().FullName, lIx, lWaitMoreTime, lIx == mGameState.mDealerIx ? "PICKING VARIATION" : "not moving");
                }
                else if (mState == MpGamePlayState.MPGPS_WaitCardDrop)
                {
                    // During card drop every disconnect adds 1 second, and no client is informed.
                    mStateTimer += 1.0f;
                    GenLog.Log("{0}: Player {1} disconnected. Extra time: {2}, {3}", GetType().FullName, lIx, cExtraTime, "Maybe Dropping Card");
                }

                if (lNeedToInform == true)
                {
                    object[] lData = new object[3];
                    lData[0] = (short)0;
                    lData[1] = lNewTime;
                    lData[2] = (short)lIx;
                    mMessageSender(MPEventID.MsgCommonAddExtraTime, lData);

                }
                return;
            }
        }
    }

    #endregion



    #region Common Function
    /// <summary>
    /// Moves chips from a player's bankroll into game cash, recomputing the split from their
    /// combined cash. It returns false and changes nothing when that sum does not exceed the room
    /// minimum bet. Example with a minimum bet of 10 and a buy-in multiplier of 20: total 1000,
    /// game 0, match refill values of -1 and no buy-max give game 200 and total 800.
    /// </summary>
    private bool FillCashFromPlayer(Player pPlr, MPMatchDataExtra pMatchData)
    {
        GenLog.Assert((pPlr.mCashGame <= mRoomConfig.mMinBet), "pPlr.mCashGame ({0}) <= mRoomConfig.mMinBet ({1})", pPlr.mCashGame, mRoomConfig.mMinBet);

		long lCashAll = pPlr.mCashTotal + pPlr.mCashGame;
        if (lCashAll <= mRoomConfig.mMinBet)
        {
            return false;
        }
        // Explicit match data wins. The refill amount is used when it exceeds the first-time
        // amount, otherwise the first-time amount when it is above 0. When neither holds, this
        // branch sets nothing and only the checks below apply.
        if(pMatchData.mRefilCash > -1)
        {
            if (pMatchData.mRefilCash > pMatchData.mFirstTimeRefill)
            {
                pPlr.mCashGame = pMatchData.mRefilCash;
                pPlr.mCashTotal = lCashAll - pMatchData.mRefilCash;
            }
            else if(pMatchData.mFirstTimeRefill > 0)
            {
                pPlr.mCashGame = pMatchData.mFirstTimeRefill;
                pPlr.mCashTotal = lCashAll - pMatchData.mFirstTimeRefill;
            }
        }
        else if(pPlr.mRefillMax == false)
        {
            long lAmount = mRoomConfig.mMinBet * mRoomConfig.mMinBuyInX;
            pPlr.mCashTotal = lCashAll - lAmount;
            pPlr.mCashGame = lAmount;
	        
        }
		else
		{
			long lAmount = mRoomConfig.mMinBet * mRoomConfig.mMinBuyInX;
			// In buy-max mode, "totalplrcash" reuses the last amount moved in, and any other value
			// is read as a multiple of the minimum bet. A value that does not parse leaves the
			// minimum buy-in and logs a warning.
			if (mRoomConfig.mBuyMaxMode == "totalplrcash")
			{
				lAmount = pPlr.mCashRefill;
			}
			else
			{
				try
				{
					lAmount = mRoomConfig.mMinBet * Convert.ToInt64(mRoomConfig.mBuyMaxMode);//Uses the Data Stored in mBuyMaxMode
				}
				catch(Exception e)
				{
					GenLog.LogWarning("{0}: FillCashFromPlayer(): {1}", GetType().FullName, e.Message);
				}
			}
			pPlr.mCashTotal = lCashAll - lAmount;
			pPlr.mCashGame = lAmount;
		}

		// The first-time refill acts as a floor on the game cash.
		if (pMatchData.mFirstTimeRefill > pPlr.mCashGame)
		{
			pPlr.mCashGame = pMatchData.mFirstTimeRefill;
			pPlr.mCashTotal = lCashAll - pPlr.mCashGame;
		}

		// Clamping keeps both parts consistent with the combined cash. With 150 combined and a
		// planned 200, the total would be -50, so it becomes 0 and game cash drops to 150.
		if(pPlr.mCashTotal < 0)
		{
			pPlr.mCashTotal = 0;
		}
		if (pPlr.mCashGame > lCashAll)
		{
			pPlr.mCashGame = lCashAll;
		}
		// Remembered so that the next buy-max refill in "totalplrcash" mode moves the same amount.
		pPlr.mCashRefill = pPlr.mCashGame;

	    return true;
    }

    /// <summary>
    /// Builds one refill offer per seat that may rebuy, or returns null when there are none. The
    /// maximum is the larger of the richest seat's game cash and the room buy-in maximum, capped at
    /// the player's bankroll. The minimum is min bet times buy-in multiplier, also capped. With
    /// richest 5000, buy-in max 2000 and bankroll 3000, the maximum is 3000.
    /// </summary>
    private PlayerCashRefillData[] GetRefillData()
    {
        List<PlayerCashRefillData> lCashRefillData = new List<PlayerCashRefillData>();

        Int64 lCashMax = 0;
        
        foreach (Player lPlayer in mRoom.mPlayers)
        {
            if (lPlayer.mIsInitialized == false)
            {
                continue;
            }
            if (lCashMax < lPlayer.mCashGame)
            {
                lCashMax = lPlayer.mCashGame;
            }
        }
        for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
        {
            if (mRoom.mPlayers[lIx].mIsInitialized == false)
            {
                continue;
            }
            Player lPlr = mRoom.mPlayers[lIx];
            if (PlayerCanRebuyIntoGame(lPlr) == false)
            {
                continue;
            }

            PlayerCashRefillData lNewData = new PlayerCashRefillData();
            lNewData.mMaxCash = (lCashMax > mPlayParam.mBuyInMax ? lCashMax : mPlayParam.mBuyInMax);//CashGame Doubling Ok
            if (lNewData.mMaxCash > lPlr.mCashTotal)
            {
                lNewData.mMaxCash = lPlr.mCashTotal;
            }
            lNewData.mMinCash = mRoomConfig.mMinBet * mRoomConfig.mMinBuyInX;
            if (lNewData.mMinCash > lPlr.mCashTotal)
            {
                lNewData.mMinCash = lPlr.mCashTotal;
            }
            lNewData.mTotalCash = lPlr.mCashTotal;
            lNewData.mPlayerType = lPlr.mPlayerType;
            lNewData.mPlayerID = lPlr.mPlayerID;
            
            lCashRefillData.Add(lNewData);
        }
        if (lCashRefillData.Count == 0)
        {
            return null;
        }

        return lCashRefillData.ToArray();
    }
    #endregion



    #region Game Play
    /// <summary>
    /// Sets up a drop of one card in betting round 1 for the Crazy Pineapple and More Irish types,
    /// and in round 2 for More Irish. Each drop is added to the game's total, and the return value
    /// reports whether a drop is due.
    /// </summary>
    protected bool SetupCardDrop()
    {
	    bool lCardDrop = false;

        if(mGameState.mBettingRound == 1)
        {
            if(mGameType == MPGameTypes.GT01_Texas_Holdem_CrazyPineapple || mGameType == MPGameTypes.GT030_MoreIrish)
            {
                lCardDrop = true;
        		
                    mGameState.mNumCardsToDrop = 1;
					mGameState.mTotalCardsToDrop += 1;
            }
        }
        else if(mGameState.mBettingRound == 2)
        {
            if(mGameType == MPGameTypes.GT030_MoreIrish)
            {
                lCardDrop = true;
                mGameState.mNumCardsToDrop = 1;
				mGameState.mTotalCardsToDrop += 1;
            }
        }

        return lCardDrop;
    }

	
    /// <summary>
    /// Marks a returning player as connected and sends the clients an extra-time notice of 1 second
    /// for that seat. An unknown or empty ID does nothing.
    /// </summary>
    public void ReconnectPlayer(string pPlayerID)
    {
        GenLog.Log("{0}: ReconnectPlayer(): Called with {1}", GetType().FullName, pPlayerID);
        if (pPlayerID == null || pPlayerID == string.Empty)
        {
            return;
        }

        int lPlrIx = -1;
        for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
        {
            if (mRoom.mPlayers[lIx].mPlayerID == pPlayerID)
            {
                mRoom.mPlayers[lIx].mConnected = true;
                lPlrIx = lIx;
                break;
            }
        }

        if (lPlrIx == -1)
        {
            return;
        }

        object[] lData = new object[3];

        lData[0] = (short)1;
        lData[1] = 1.0f;
        lData[2] = (short)lPlrIx;
        mMessageSender(MPEventID.MsgCommonAddExtraTime, lData);
    }

    /// <summary>
    /// Combines senders with the delegate + operator, so every added sender receives each event in
    /// the order they were added.
    /// </summary>
    public void AddMessageSender(GEMessageSender pSender)
    {
        if (mMessageSender == null)
        {
            mMessageSender = pSender;
        }
        else
        {
            mMessageSender += pSender;
        }
    }
		
	/// <summary>
	/// Resets everything that lasts one game: counters, joker and winner lists, the deck order, and
	/// a new pot with one empty side pot. It also resets per-seat bet totals and statuses, the rake
	/// record and the bet histories. Every seat becomes unfolded and blind, and blind play is
	/// switched on.
	/// </summary>
	private void VariableInitGame()
	{
        mState = MpGamePlayState.MPGPS_Waiting;
        mStateTimer = 0;
		mGameState.mBettingRound  = 0;        //Round 1 , Preflop
		mGameState.mActivePlayerNum = 0;		//players left in round
		mGameState.mMaxAccBet     = 0;		//Max Acc bet of any player so far
		mGameState.mFoldedPlayerNum = 0;		//players folded for the round
        mGameState.mAllInPlayerNum = 0;
        mGameState.mPotContenders = 0;
        mGameState.mSeenPlayers = 0;
        mGameState.mPlayersAtStartOfGame = 0;
        mGameState.mTotalPotCash = 0;
        mGameState.mTotalCardsToDrop = 0;

        mGameState.mCommunityCards.Clear();
        mGameState.mJokers.Clear();
        mGameState.mWinners.Clear();

        mGameState.mBlindBettingRoundsCounter = 0;
        mGameState.mBlindBettingLastPlrIx = -1;
        mGameState.mBlindBettingNumPlrs = -1;
        mGameState.mBlindBettingPlrLeftCntr = -1;
        mGameState.mSeenRoundsCounter = 0;
        mGameState.mSeenRoundStartPlrIx = -1;
        mGameState.mSeenRoundsNumPlrs = -1;
        mGameState.mSeenRoundsPlrLeftCntr = -1;

        mGameState.mBlindRounds = true;
        
	    // After 45 shuffles the deck is rebuilt; each game then resets the draw position and
	    // shuffles three times.
	    if (mDeck.mShuffleCount >= 45)
	    {
		    mDeck.Init();
	    }

	    mDeck.InitCardCounter();
	    for (int i = 0 ; i < 3; ++i)
	    {
		    NetGameUtil.Shuffle(mDeck);
	    }
	
        // The pot starts with one empty side pot at index 0, so UpdateSidepot always has a current
        // side pot to add to.
        mPot = CreateNewPot();
        CreateAndAddNewSidePot(ref mPot);

		for (int ir = 0; ir < mRoom.mPlayers.Length; ++ir)
        {
            mRoom.mPlayers[ir].mBetAccu   = 0;
            mRoom.mPlayers[ir].mWinAccu   = 0;
            mRoom.mPlayers[ir].mLastBet   = 0;
            mRoom.mPlayers[ir].mDroppedCards = null;
            mRoom.mPlayers[ir].mBlindStatus = MpPlayerBlindStatus.MPPBS_Normal;
            mRoom.mPlayers[ir].mSeenStatus = TPPlayerStatus.TPBT_BLIND;
        }

        // Arrays are sized by seat so the rake record can be indexed by seat number like the pot.
        mRake = new MpRake();
        mRake.mPlayerMatchedBets = new Int64[mRoom.mPlayers.Length];
        mRake.mPlayerIDs = new string[mRoom.mPlayers.Length];
        mRake.mPlrRakes = new Int64[mRoom.mPlayers.Length];
        mRake.mPlayerPotWins = new Int64[mRoom.mPlayers.Length];
        mRake.mTotalRake = 0;
        mRake.mTotalMatched = 0;
        mRake.mPreflop = 0;
        mRake.mGameType = (short)mGameType;
        mRake.mGameSpecificData = null;


        mGameState.mBets = new List<PlayerBetData>[mRoom.mPlayers.Length];
        for (int lIx = 0; lIx < mGameState.mBets.Length; lIx++)
        {
            mGameState.mBets[lIx] = new List<PlayerBetData>();
        }
        
        mGameState.mPlayerMovedAfterSeen = new bool[mRoom.mPlayers.Length];
        for (int lIx = 0; lIx < mGameState.mPlayerMovedAfterSeen.Length; lIx++)
        {
            mGameState.mPlayerMovedAfterSeen[lIx] = false;
        }

        mGameState.mLastSeenMover = -1;
        mGameState.mMsgGameEndGiven = false;
	}
	
	/// <summary>
	/// Clears each seat's bet type for a new round, so IsBettingFinished waits until every movable
	/// player has acted again. It also clears the raise flag.
	/// </summary>
	protected void VariableInitRound()
	{
        mGameState.mNumCardsToDrop = 0;//Resolved Before Each Round
        for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
        {
            mRoom.mPlayers[lIx].mBettype = TPBetType.TPBT_NONE;//No Bet Type Yet
            mRoom.mPlayers[lIx].mHasRaisedThisRound = false;
        }
        
	}


   
    /// <summary>
    /// Creates the pot with per-seat arrays. Each seat gets one result slot with a null hand and
    /// score 0, which HandleGameEndTeenPatti overwrites only for contenders.
    /// </summary>
    private MpPot CreateNewPot()
    {
        MpPot lPot = new MpPot();

        lPot.mPlayerBets = new Int64[mRoom.mPlayers.Length];
        for (int lIx = 0; lIx < lPot.mPlayerBets.Length; lIx++)
        {
            lPot.mPlayerBets[lIx] = 0;
        }

        lPot.mPlayerIDs = new string[mRoom.mPlayers.Length];
        for (int lIx = 0; lIx < lPot.mPlayerBets.Length; lIx++)
        {
            lPot.mPlayerIDs[lIx] = string.Empty;
        }

        lPot.mResults = new PokerEvalResult[mRoom.mPlayers.Length][];
        for (int lIx = 0; lIx < lPot.mResults.Length; lIx++)
        {
            lPot.mResults[lIx] = new PokerEvalResult[1];
            for (int lIx2 = 0; lIx2 < lPot.mResults[lIx].Length; lIx2++)
            {
                lPot.mResults[lIx][lIx2] = default(PokerEvalResult);
                lPot.mResults[lIx][lIx2].mBestHand = null;
                lPot.mResults[lIx][lIx2].mHandScore = 0;
                lPot.mResults[lIx][lIx2].mHandType = 23;
            }
        }

        lPot.mSidePots = new List<MpSidePot>();
        lPot.mSidePotIndex = 0;

        return lPot;
    }

    /// <summary>
    /// Appends an empty side pot and makes it current by pointing mSidePotIndex at the new last
    /// element; later bets then go to it.
    /// </summary>
    protected MpSidePot CreateAndAddNewSidePot(ref MpPot pPot)
    {
        MpSidePot lSidePot = new MpSidePot();
        lSidePot.mPlrs = new List<int>();
        lSidePot.mFoldedPlrsAcc = 0;
        lSidePot.mPotAccuMinusRake = 0;
        lSidePot.mPotRake = 0;
        lSidePot.mTotalPotAcc = 0;

        pPot.mSidePots.Add(lSidePot);
        pPot.mSidePotIndex = pPot.mSidePots.Count - 1;

        return lSidePot;
    }
    
    /// <summary>
    /// A seat can act only when it is occupied, Playing, and neither folded nor all in. The index
    /// must be a valid seat, since unlike PlayerIsAPotContender there is no range check.
    /// </summary>
    public bool PlayerAllowedMove(int pIx)
    {
        if (mRoom.mPlayers[pIx].mIsInitialized == false || mRoom.mPlayers[pIx].mStateInGame != MpPlayerStateInRoom.MPPSR_Playing//Playing
            || mRoom.mPlayers[pIx].mBlindStatus == MpPlayerBlindStatus.MPPBS_Folded || mRoom.mPlayers[pIx].mBlindStatus == MpPlayerBlindStatus.MPPBS_AllIn)//5 Folded, 4 All in
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Like PlayerAllowedMove, but all-in players still count because they stay in the showdown.
    /// Indices outside the seat array, such as -1, return false.
    /// </summary>
    public bool PlayerIsAPotContender(int pIx)
    {
        if (pIx < 0 || pIx >= mRoom.mPlayers.Length)
        {
            return false;
        }
        if(mRoom.mPlayers[pIx].mIsInitialized == false || mRoom.mPlayers[pIx].mStateInGame != MpPlayerStateInRoom.MPPSR_Playing//Playing
            || mRoom.mPlayers[pIx].mBlindStatus == MpPlayerBlindStatus.MPPBS_Folded)//Folded
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// A seat may rebuy when it is an observer without cash or already refilling, and its bankroll
    /// covers at least the room minimum bet.
    /// </summary>
    public bool PlayerCanRebuyIntoGame(Player aPlr)
    {
        if (aPlr.mIsInitialized == false)
        {
            return false;
        }
        if (aPlr.mStateInGame == MpPlayerStateInRoom.MPPSR_ObserverNoCash || aPlr.mStateInGame == MpPlayerStateInRoom.MPPSR_ObserverRefilling)
        {
            if (aPlr.mCashTotal >= mRoomConfig.mMinBet)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks seats downward from pIx, wrapping from 0 to mRoomSize - 1, to the first seat that can
    /// move. It returns -1 when a full lap finds none. In a 5-seat room, pIx 0 starts the search at
    /// seat 4.
    /// </summary>
    private int PreviousValidPlayer(int pIx)
    {
        int lMissCount = 0;
        int lMover = pIx - 1;
        if (lMover < 0)
        {
            lMover = mRoom.mRoomSize - 1;
        }
        while (PlayerAllowedMove(lMover) == false)
        {
            lMover--;
            if (lMover < 0)
            {
                lMover = mRoom.mRoomSize - 1;
            }
            lMissCount++;
            if (lMissCount >= mRoom.mRoomSize)
            {
                return -1;
            }
        }
        return lMover;
    }

    /// <summary>
    /// Walks seats upward from pIx, wrapping at mRoomSize, to the first seat that can move, or
    /// returns -1 after a full lap. pIx -1 starts at seat 0, which is how the first dealer is
    /// chosen while mDealerIx is still -1.
    /// </summary>
    protected int NextValidPlayer(int pIx)
    {
        int lMissCount = 0;
        int lMover = (pIx + 1) % mRoom.mRoomSize;
        while (PlayerAllowedMove(lMover) == false)
        {
            lMover = (lMover + 1) % mRoom.mRoomSize;
            lMissCount++;
            if (lMissCount >= mRoom.mRoomSize)
            {
                return -1;
            }
        }
        return lMover;
    }

    /// <summary>
    /// Returns the pN-th movable seat after pIx. pN 0 returns pIx itself, and a negative pN or no
    /// movable seat returns -1. With movable seats 0, 3 and 4 out of 5, pN 2 from seat 1 steps to
    /// 3, then to 4.
    /// </summary>
    private int NthValidPlayer(int pN, int pIx)
    {
        if(pN < 0)
        {
            return -1;
        }
        if(pN == 0)
        {
            return pIx;
        }

        int lPlayerIx = pIx;
        for (int lIx = pN; lIx > 0; lIx--)
        {
            lPlayerIx = (lPlayerIx + 1) % mRoom.mRoomSize;
            int lMissCount = 0;
            while (PlayerAllowedMove(lPlayerIx) == false)
            {
                lPlayerIx = (lPlayerIx + 1) % mRoom.mRoomSize;
                lMissCount++;
                if (lMissCount >= mRoom.mRoomSize)
                {
                    return -1;
                }
            }
        }
        return lPlayerIx;
    }
	/// <summary>
	/// Moves seats between observer, refilling and playing according to their cash, topping up or
	/// refilling where configured. Every Playing seat, folded or not, is counted into
	/// mActivePlayerNum.
	/// </summary>
	private void UpdatePlayerStatuses()
    {
	    mGameState.mActivePlayerNum = 0;
        mGameState.mAskPlayersForRefill = false;

        foreach(Player lPlayer in mRoom.mPlayers)
	    {
            if (lPlayer.mIsInitialized == false)
            {
                continue;
            }
            
            if (lPlayer.mStateInGame == MpPlayerStateInRoom.MPPSR_ObserverSeated || lPlayer.mStateInGame == MpPlayerStateInRoom.MPPSR_ObserverNoCash)//Created, Zero Cash
            {
                // A seated observer with game cash joins play. One with only enough bankroll is
                // set to refilling, and a refill request is raised.
                if (lPlayer.mCashGame > 0)
                {
                    lPlayer.mStateInGame = MpPlayerStateInRoom.MPPSR_Playing;//Playing
                }
                else if (PlayerCanRebuyIntoGame(lPlayer) == true)
                {
                    lPlayer.mStateInGame = MpPlayerStateInRoom.MPPSR_ObserverRefilling;//Re-Playing
                    mGameState.mAskPlayersForRefill = true;
                }
            }
            else if (lPlayer.mStateInGame == MpPlayerStateInRoom.MPPSR_ObserverRefilling)//Re-Playing
            {
                if (lPlayer.mCashGame > 0)
                {
                    lPlayer.mStateInGame = MpPlayerStateInRoom.MPPSR_Playing;
                }
            }
            else if (lPlayer.mStateInGame == MpPlayerStateInRoom.MPPSR_Playing)//Playing
            {
                //Do These Even Before First DEAL
                if (lPlayer.mCashGame < mRoomConfig.mMinBet)
                {
                    // A player below the minimum bet is refilled automatically when auto-refill is
                    // on. Otherwise, or when the bankroll is too small, the player becomes an
                    // observer without cash, and then a refilling one if the bankroll allows a
                    // rebuy.
                    if (lPlayer.mAutoRefill == true)
                    {
                        //Refill Full
						MPMatchDataExtra lMatchData = new MPMatchDataExtra();
						lMatchData.mFirstTimeRefill = -1;
						lMatchData.mRefilCash = -1;
                        if(FillCashFromPlayer(lPlayer, lMatchData) == false)
                        {
                            lPlayer.mStateInGame = MpPlayerStateInRoom.MPPSR_ObserverNoCash;
                        }
                    }
                    else
                    {
                        lPlayer.mStateInGame = MpPlayerStateInRoom.MPPSR_ObserverNoCash;
                    }

                    if (lPlayer.mStateInGame == MpPlayerStateInRoom.MPPSR_ObserverNoCash && PlayerCanRebuyIntoGame(lPlayer) == true)
                    {
                        lPlayer.mStateInGame = MpPlayerStateInRoom.MPPSR_ObserverRefilling;//Re-Playing
                        mGameState.mAskPlayersForRefill = true;
                    }
                }
                else if (lPlayer.mConfigFlag == 1)
                {
                    // A pending config flag tops game cash up to 100 times the room's maximum bet.
                    // With a maximum of 50 the target is 5000, so a player holding 3200 is
                    // refilled by 1800. RefillPlayerCash accepts this because the flag is still 1
                    // during the call and is cleared only afterwards.
                    PlayParam lPlayParam = GenLocalDataCache.CalculateBetValues(mRoom.mBetLevel);
                    long lRegularBuyIn = 100 * lPlayParam.mBetMax;
                    
                    long lLeftAmount = lRegularBuyIn - lPlayer.mCashGame;
                    

                    if (lPlayer.mCashGame < lRegularBuyIn)
                    {
                        RefillPlayerCash(lPlayer.mPlayerID, lLeftAmount, 0);
                        lPlayer.mConfigFlag = 0;
                    }
                    else
                    {
                        lPlayer.mConfigFlag = 0;
                    }
                }
            }

			//Common Checks for 3(refill), 4(playing)
            if (lPlayer.mStateInGame == MpPlayerStateInRoom.MPPSR_Playing)//4 playing
            {
	            mGameState.mActivePlayerNum += 1;
            }
        }//End for
	}


    /// <summary>
    /// Starts a game. Per-game and per-round state are reset and statuses recounted. The dealer
    /// then moves to the next movable seat, and the first mover is the one after it.
    /// </summary>
    public void StartNewGame()
    {
        VariableInitGame();
        VariableInitRound();

        UpdatePlayerStatuses();


        // Remembers how many players started the game.
        mGameState.mPlayersAtStartOfGame = mGameState.mActivePlayerNum; 

        //RotateDealer
        mGameState.mDealerIx = NextValidPlayer(mGameState.mDealerIx);
        mMoverIx       = NextValidPlayer(mGameState.mDealerIx);
    }

    /// <summary>
    /// Deals each movable seat a hand of 3 cards (4 in One Discard, 2 in One Assume), starting at
    /// the first mover and stepping around the room. A seat's existing card array is reused when it
    /// already has the right size.
    /// </summary>
    private void DealCardsToPlayers()
    {
        int lSetSize = 3;
        if (mGameType == MPGameTypes.GT34_1Discard)
	    {
            lSetSize = 4;	    
        }
        else if (mGameType == MPGameTypes.GT33_1Assume)
	    {
            lSetSize = 2;	    
        }
        //Start With MoverIx
        int lCurDealIx = mMoverIx;

        for (int lCount = 0; lCount < mRoom.mPlayers.Length; lCount++)
        {
            Player lPlayer = mRoom.mPlayers[lCurDealIx];
            if (PlayerAllowedMove(lCurDealIx) == true)
            {
                if (lPlayer.mCards == null || lPlayer.mCards.Length != lSetSize)
                {
                    lPlayer.mCards = null;
                    lPlayer.mCards = new MpPlayingCard[lSetSize];
                }
                for (int lCardIx = 0; lCardIx < lSetSize; lCardIx++)
                {
                    lPlayer.mCards[lCardIx] = mDeck.GetNextCard();

                }
            }
            lCurDealIx = (lCurDealIx + 1) % mRoom.mRoomSize;
        }
    }

	/// <summary>
	/// Decides whether one more joker is due and draws it. Fix Alter allows two, at thresholds 0
	/// and 1, and Litti Joker one. Fixed Joker allows one per configured joker, each with its own
	/// threshold, and Folding Jokers draws up to three with no threshold. pForceAdd skips the
	/// threshold. It returns null when none is due or the deck hands back a card marked with -1.
	/// </summary>
	private MpPlayingCard[] DealCommunityCards(bool pForceAdd)
	{
		int lNewCardsReq = 0;
		if (mGameType == MPGameTypes.GT32_Fix_Alter)
		{
			if (mGameState.mCommunityCards.Count == 1)
			{
				if (pForceAdd == true || mGameState.mTotalPotCash >= (UInt64)mConfig.mComnCardShowPotVal[1])
				{
					lNewCardsReq = 1;
				}
			}
			else if (mGameState.mCommunityCards.Count == 0)
			{
				if (pForceAdd == true || mGameState.mTotalPotCash >= (UInt64)mConfig.mComnCardShowPotVal[0])
				{
					lNewCardsReq = 1;
				}
			}

		}
		else if (mGameType == MPGameTypes.GT35_LittiJoker)
		{
			if (mGameState.mCommunityCards.Count == 0)
			{
				if (pForceAdd == true || mGameState.mTotalPotCash >= (UInt64)mConfig.mComnCardShowPotVal[0])
				{
					lNewCardsReq = 1;
				}
			}

		}
		else if (mGameType == MPGameTypes.GT37_FixedJoker)
		{
			if (mConfig.mJokerSeeds > mGameState.mCommunityCards.Count)
			{
				int lCNIx = mGameState.mCommunityCards.Count;
				if (pForceAdd == true || mGameState.mTotalPotCash >= (UInt64)mConfig.mComnCardShowPotVal[lCNIx])
				{
					lNewCardsReq = 1;
				}
			}
		}
		else if (mGameType == MPGameTypes.GT38_FoldingJokers)
		{
			if (mGameState.mCommunityCards.Count < 3)
			{
				lNewCardsReq = 1;
			}
		}

		if (lNewCardsReq == 0)
		{
			return null;
		}

		MpPlayingCard[] lCommCards = new MpPlayingCard[lNewCardsReq];

		for (int lCnt = 0; lCnt < lNewCardsReq; lCnt++)
		{
			lCommCards[lCnt] = mDeck.GetNextCard();
			if (lCommCards[lCnt].mSuite == -1 || lCommCards[lCnt].mVal == -1)
			{
				return null;
			}
		}
		
		return lCommCards;
	}
	
	/// <summary>
	/// Adds jokers to the table and shows them. Pot-value variants keep drawing until no more are
	/// due, so one large bet can reveal several; other variants add at most one per call.
	/// </summary>
	private void GenerateRandomJokers(bool pForceGeneration)
	{
		MpPlayingCard[] lCommCards = DealCommunityCards(pForceGeneration);
		
		while(lCommCards != null)
		{
			mGameState.mCommunityCards.Add(lCommCards);
			mMessageSender(MPEventID.MsgServerShareVoluntaryShowCards, lCommCards);
			if(mConfig.mDealJokersOnPotValue == true)
			{
				lCommCards = DealCommunityCards(pForceGeneration);
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Replaces the joker set with a folded player's cards, one set per card, announcing each. When
	/// pPlr is given, as for a player who left, the fold check is skipped; otherwise the seat must
	/// be folded.
	/// </summary>
	private void GenerateFoldingJokers(Player pPlr, int aPlrIx)
    {
        GenLog.LogDebug("{0}: GenerateFoldingJokers() called.", GetType().FullName);
        Player lPlayer = pPlr;
        if (lPlayer == null)
        {
            lPlayer = mRoom.mPlayers[aPlrIx];
	        if (lPlayer.mBlindStatus != MpPlayerBlindStatus.MPPBS_Folded)
	        {
		        return;
	        }
        }

        GenLog.LogDebug("{0}: GenerateFoldingJokers(): Mover: [{1}] Cards: [{2}]", GetType().FullName, lPlayer.mPlayerID, NetGameUtil.DumpToString(lPlayer.mCards));
        
        MpPlayingCard[] lPlrCards = lPlayer.mCards;
        
        mGameState.mCommunityCards.Clear();
		
        foreach (MpPlayingCard lC in lPlrCards)
        {
	        MpPlayingCard[] lCSet = new MpPlayingCard[1] { lC };

					mGameState.mCommunityCards.Add(lCSet);
					mMessageSender(MPEventID.MsgServerShareVoluntaryShowCards, lCSet);
        }
    }

    #region Move Management
    
    void InitBetting()
    {
        CollectBootAmount();
    }

    /// <summary>
    /// Starts a new betting round, and the turn goes to the first movable seat after the dealer. In
    /// rooms with a positive blind-round count, blind play ends once the blind orbit count reaches
    /// that number and the player mix allows seen rounds. The mix allows them with more than two
    /// active players, exactly two with nobody seen, or two-player special mode 0.
    /// </summary>
    private void StartNextBettingRound()
    {
        VariableInitRound();
        mMoverIx = NextValidPlayer(mGameState.mDealerIx);

		bool lTryBlindRoundUpdate = false;

        if(mGameState.mBlindRounds == true)
        {
            if(mRoom.mBlindRounds > 0)
            {
                bool lBringSeenRounds = mGameState.mActivePlayerNum > 2 || 
                    (mGameState.mActivePlayerNum == 2 && mGameState.mSeenPlayers == 0) || 
                    mRoomConfig.mTwoPlrSpecialMode == 0;
                if(mGameState.mBlindBettingRoundsCounter == mRoom.mBlindRounds && lBringSeenRounds == true)
                {
                    mGameState.mBlindRounds = false;
                    lTryBlindRoundUpdate = true;
                }
            }
        }

		if (lTryBlindRoundUpdate == true)
		{
            SwitchPlayersToSeen(true);
		}

        
        
        // If the chosen seat cannot move, the turn passes on; -1 means no seat can move.
        if (PlayerAllowedMove(mMoverIx) == false)
        {
            mMoverIx = NextValidPlayer(mMoverIx);
        }
        if (mMoverIx < 0)
        {
            return;
        }
    }

    /// <summary>
    /// Builds the limits and move list for the current mover. The base is half of mLastRaiseRound
    /// after a move, or the boot before one. Seen players may bet 2 to 4 times the base, and blind
    /// players 1 to 2 times. With a boot of 10 at the first move, that is 20 to 40 seen and 10 to
    /// 20 blind. After a seen bet of 30, the base is 15 and the limits 30 to 60 and 15 to 30.
    /// </summary>
    private TPAllowedMoveData CreateNextMoveData()
    {
		TPAllowedMoveData lData = new TPAllowedMoveData();

        lData.mMoveTime = mAllowedMoveTime + 1.0f;

        // Opponents include every occupied seat except the mover, whether or not they are in this
        // hand.
        lData.mNumOpponents = (short)(mRoom.mPlayersInRoom - 1);
        
        Player lMover = mRoom.mPlayers[mMoverIx];
        Player lPrevPlr = null;
        bool lPrevPlrIsSeen = false;

        Int64 lBootAmt = 0;
        if (mGameState.mLastIx >= 0)
        {
            lPrevPlr = mRoom.mPlayers[mGameState.mLastIx];
            lBootAmt = mGameState.mLastRaiseRound / 2;
	        if (lPrevPlr.mSeenStatus == TPPlayerStatus.TPBT_SEEN)//Previous Player was Seen
	        {
		        lPrevPlrIsSeen = true;
	        }
        }
        else
        {
            lBootAmt = mRoom.mBootAmt;
        }


        //First All Calculation As If No Limit
        Int64 lSeenMinimumRaise = 2 * lBootAmt;
        Int64 lSeenMaxRaise = 4 * lBootAmt;
        // With a raise limit, the seen maximum is capped at it. If even the seen minimum reaches
        // the limit, both are pinned to it, and only then can the room pot limit lower the
        // maximum, never below the minimum.
        if (mRoomConfig.mTPBetRaiseLimit > 0)
        {
            if (lSeenMaxRaise > mRoomConfig.mTPBetRaiseLimit)
            {
                lSeenMaxRaise = mRoomConfig.mTPBetRaiseLimit;
            }
            if (lSeenMinimumRaise >= mRoomConfig.mTPBetRaiseLimit)
            {
                lSeenMinimumRaise = mRoomConfig.mTPBetRaiseLimit;
                lSeenMaxRaise = mRoomConfig.mTPBetRaiseLimit;

                if (mRoomConfig.mPotMax > -1)
                {
                    Int64 lMaxAllowedRaiseBasedOnPot = mRoomConfig.mPotMax - (Int64)mGameState.mTotalPotCash;
                    if (lMaxAllowedRaiseBasedOnPot < lSeenMaxRaise)
                    {
                        lSeenMaxRaise = lMaxAllowedRaiseBasedOnPot;
                    }
                    if (lSeenMaxRaise < lSeenMinimumRaise)
                    {
                        lSeenMaxRaise = lSeenMinimumRaise;
                    }
                }
            }
        }

        lData.mMinimumRaise = lSeenMinimumRaise;
        lData.mMaxRaise = lSeenMaxRaise;
        lData.mMinimumRaiseSeen = lSeenMinimumRaise;
        lData.mMaxRaiseSeen = lSeenMaxRaise;
        lData.mRaiseIncrement = lSeenMinimumRaise;
        lData.mRaiseIncrementSeen = lSeenMinimumRaise;
        
        

        //Consider The Player
        if (lMover.mSeenStatus == TPPlayerStatus.TPBT_BLIND)//Unseen Status
        {
            lData.mMinimumRaise = lBootAmt;
            lData.mMaxRaise = 2 * lBootAmt;

            lData.mRaiseIncrement = lBootAmt;

            // Blind players are held to half the raise limit, so a limit of 500 caps blind bets at
            // 250. Both are pinned to that half when the base reaches it, and the pot limit may
            // lower the maximum, never below the minimum.
            if (mRoomConfig.mTPBetRaiseLimit > 0)
            {
                Int64 lSeenRaiseLimit = mRoomConfig.mTPBetRaiseLimit / 2;
                
                if (lData.mMaxRaise > lSeenRaiseLimit)
                {
                    lData.mMaxRaise = lSeenRaiseLimit;
                }
                if (lBootAmt >= lSeenRaiseLimit)
                {
                    lData.mMinimumRaise = lSeenRaiseLimit;
                    lData.mRaiseIncrement = lSeenRaiseLimit;
                    lData.mMaxRaise = lSeenRaiseLimit;
                }
		        
                if (mRoomConfig.mPotMax > -1)
                {
                    Int64 lMaxAllowedRaiseBasedOnPot = mRoomConfig.mPotMax - (Int64)mGameState.mTotalPotCash;
                    if (lMaxAllowedRaiseBasedOnPot < lData.mMaxRaise)
                    {
                        lData.mMaxRaise = lMaxAllowedRaiseBasedOnPot;
                    }
                    if (lData.mMaxRaise < lData.mMinimumRaise)
                    {
                        lData.mMaxRaise = lData.mMinimumRaise;
                    }
                }
            }
        }

        lData.mGameCashLeft = lMover.mCashGame;
        if (lMover.mCashGame > 0)
        {
            if (lMover.mSeenStatus == TPPlayerStatus.TPBT_BLIND)
            {
                lData.mAllowedMoves.Add(TPBetType.TPBT_SEECARDS);//Seen
            }

            // A side show is offered only when more than two players are active and the previous
            // mover is seen, and never in Folding Jokers. In pot-value variants it also waits
            // until all configured jokers are out. A show is offered only with exactly two active
            // players. Either one also requires the mover's cash to cover the seen minimum.
            bool lIsSideShowRequestValid = false;
	        
	        if (mGameType == MPGameTypes.GT38_FoldingJokers)
	        {
		        lIsSideShowRequestValid = false;
	        }
	        else if (mGameState.mActivePlayerNum > 2 && lPrevPlrIsSeen == true)
	        {
		        lIsSideShowRequestValid = true;
		        if ((mConfig.mDealJokersOnPotValue == true) && (mGameState.mCommunityCards.Count != mConfig.mJokerSeeds))
		        {
			        lIsSideShowRequestValid = false;
		        }
	        }
	        
	        
	        if (lIsSideShowRequestValid == true)
            {
                //Consider SideShow, if the previous player is Seen and there are more than 2 players left in round
                if (lMover.mCashGame >= lSeenMinimumRaise)
                {
                    lData.mAllowedMoves.Add(TPBetType.TPBT_SIDESHOW);//Side Show Request
                }
            }
            else if (mGameState.mActivePlayerNum == 2)
            {
	            if (lMover.mCashGame >= lSeenMinimumRaise)
	            {
		            lData.mAllowedMoves.Add(TPBetType.TPBT_SHOW);//Show
	            }
            }
	        
	        
	        if (lMover.mCashGame > 0)
            {
                lData.mAllowedMoves.Add(TPBetType.TPBT_BET);//Bet

                // For example, 50 in cash against a range of 20 to 80 leaves only the minimum of
                // 20.
                if (lMover.mCashGame < lData.mMaxRaise)
                {
                    //Don't Give Raise Range, Force Raise
                    lData.mMaxRaise = lData.mMinimumRaise;
                }
            }
        }

        lData.mAllowedMoves.Add(TPBetType.TPBT_PACK);//Fold

        // Every limit is then capped at the player's cash, so a player holding 25 against a
        // minimum of 40 may still bet all 25.
        if(lData.mMinimumRaise > lMover.mCashGame)
        {
            lData.mMinimumRaise = lMover.mCashGame;
        }

		if (lData.mMaxRaise > lMover.mCashGame)
		{
			lData.mMaxRaise = lMover.mCashGame;
		}

		if (lData.mMinimumRaiseSeen > lMover.mCashGame)
		{
			lData.mMinimumRaiseSeen = lMover.mCashGame;
		}

		if (lData.mMaxRaiseSeen > lMover.mCashGame)
		{
			lData.mMaxRaiseSeen = lMover.mCashGame;
		}

        lData.mPlayerStatus = lMover.mSeenStatus;

        return lData;
    }

    /// <summary>
    /// Accepts a move only when it was offered and the bet does not exceed the mover's cash. Bets
    /// and shows must also lie in the range for the mover's current seen status, while pack and
    /// see-cards need nothing more.
    /// </summary>
    public bool IsValidMove(short pMoveType, Int64 pPlayerBet)
    {
        if (!mAllowedMoves.mAllowedMoves.Contains(pMoveType))
        {
            GenLog.LogError("{0}: Move {1} is not present in mAllowedMoves!", GetType().FullName, TPBetType.ToStr(pMoveType));
            return false;
        }
        if (mRoom.mPlayers[mMoverIx].mCashGame < pPlayerBet)
        {
            GenLog.LogError("{0}: Playerbet [{1}] > CashGame [{2}] For Player {3}!", GetType().FullName, pPlayerBet, mRoom.mPlayers[mMoverIx].mCashGame, mMoverIx);
            return false;
        }
        if (pMoveType == TPBetType.TPBT_BET || pMoveType == TPBetType.TPBT_SHOW)//Bet, Show
        {
            if (mRoom.mPlayers[mMoverIx].mSeenStatus == TPPlayerStatus.TPBT_BLIND)//Unseen
            {
                if (pPlayerBet > mAllowedMoves.mMaxRaise)
                {
                    GenLog.LogError("{0}: Playerbet [{1}] > mMaxRaise [{2}] For Player {3}!", GetType().FullName, pPlayerBet, mAllowedMoves.mMaxRaise, mMoverIx);
                    return false;
                }

                if (pPlayerBet < mAllowedMoves.mMinimumRaise)
                {
                    GenLog.LogError("{0}: Playerbet [{1}] < mMinimumRaise [{2}] For Player {3}!", GetType().FullName, pPlayerBet, mAllowedMoves.mMinimumRaise, mMoverIx);
                    return false;
                }
            }
            else if (mRoom.mPlayers[mMoverIx].mSeenStatus == TPPlayerStatus.TPBT_SEEN)//Seen
            {
                if (pPlayerBet > mAllowedMoves.mMaxRaiseSeen)
                {
                    GenLog.LogError("{0}: Playerbet [{1}] > mMaxRaiseSeen [{2}] For Player {3}!", GetType().FullName, pPlayerBet, mAllowedMoves.mMaxRaiseSeen, mMoverIx);
                    return false;
                }

                if (pPlayerBet < mAllowedMoves.mMinimumRaiseSeen)
                {
                    GenLog.LogError("{0}: Playerbet [{1}] < mMinimumRaiseSeen [{2}] For Player {3}!", GetType().FullName, pPlayerBet, mAllowedMoves.mMinimumRaiseSeen, mMoverIx);
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Applies the mover's move. Calls from the wrong seat or state are ignored, an invalid move
    /// becomes a pack, and side-show moves skip validation. A bet or show moves chips into the pot
    /// and side pot and may make the player all in; a raise restarts orbit counting. Timeout counts
    /// are kept, and the table then always moves to CheckBettingRoundEnded.
    /// </summary>
    public void HandleMove(short pMoveType, Int64 pPlayerBet, int pMoverIx, bool pTimedOut)
    {
        if ((mState != MpGamePlayState.MPGPS_WaitPlrMove && mState != MpGamePlayState.MPGPS_WaitSideShowResponse) || pMoverIx != mMoverIx)
        {
            return;
        }


        GenLog.LogDebug("TeenPattiEnging: HandleMove(): MoveType: {0}, Bet {1}, Mover {2}, Timed Out {3}", pMoveType, pPlayerBet, pMoverIx, pTimedOut);
        mGameState.mLastIx = mMoverIx;
        
        if(pMoveType != TPBetType.TPBT_SIDESHOW)//Side Show Request is Treated as Separate and (Validated Elsewhere)
        {
            if (IsValidMove(pMoveType, pPlayerBet) == false)
            {
                GenLog.LogWarning("HandleMove(): INVALID Move [{0}] Made, setting to FOLD: Cash: [{1}] PlrID: {2}", TPBetType.ToStr(pMoveType), pPlayerBet, pMoverIx);
                pMoveType = TPBetType.TPBT_PACK;//Fold
            }   
        }
        


        Player lMover = mRoom.mPlayers[mMoverIx];
        
        lMover.mBettype = pMoveType;
        
        

        // Packing folds the player. In Folding Jokers the seen-round orbit restarts from the seat
        // after the folder. Elsewhere the current phase's orbit restarts at the next movable seat,
        // in rooms whose mode for that phase is at least 1.
        if (pMoveType == TPBetType.TPBT_PACK)//Fold
        {
	        lMover.mBlindStatus = MpPlayerBlindStatus.MPPBS_Folded;
            if (mGameType == MPGameTypes.GT38_FoldingJokers)
	        {
		        ResetSeenCounter(mGameType, mMoverIx);
	        }
	        else
	        {
		        ResetRoundCounters(NextValidPlayer(mMoverIx), 0, 1);
	        }
        }
        else if (pMoveType == TPBetType.TPBT_BET || pMoveType == TPBetType.TPBT_SHOW)//Bet, Show
        {
            //Revert It Back
            if (mRoomConfig.mTPBetRaiseLimit > 0 && pPlayerBet > mRoomConfig.mTPBetRaiseLimit)
            {
                // The bet is cut to the raise limit after validation, so with a limit of 500 a bet
                // of 600 is recorded as 500.
                pPlayerBet = mRoomConfig.mTPBetRaiseLimit;
            }
            
            lMover.mLastBet = pPlayerBet;

            lMover.mCashGame -= pPlayerBet;
            lMover.mBetAccu += pPlayerBet;
            mGameState.mTotalPotCash += (UInt64)pPlayerBet;

            mPot.mPlayerBets[mMoverIx] += pPlayerBet;
            mPot.mPlayerIDs[mMoverIx] = lMover.mPlayerID;
            UpdateSidepot(mMoverIx, pPlayerBet, pMoveType);

            short lBetType = pMoveType;
            if (lMover.mCashGame <= 0)
            {
                lMover.mBlindStatus = MpPlayerBlindStatus.MPPBS_AllIn;
                lBetType = TPBetType.TPBT_ALLIN;//All in
            }

            mGameState.mBets[mMoverIx].Add(new PlayerBetData(pPlayerBet, lBetType));

            bool lResetCounter = false;
            // Raises are judged in seen terms. A blind bet of 15 records 30, and a seen bet counts
            // as a raise only when it exceeds the recorded stake.
            if(lMover.mSeenStatus == TPPlayerStatus.TPBT_BLIND)
            {
                //Raise will be Understood by if value greater than previously set value
                if (pPlayerBet * 2 > mGameState.mLastRaiseRound)
                {
	                lResetCounter = true;
                    mGameState.mLastRaiseRound = 2 * pPlayerBet;
                }
            }
            else
            {
                if (pPlayerBet > mGameState.mLastRaiseRound)
                {
	                lResetCounter = true;
                    mGameState.mLastRaiseRound = pPlayerBet;
                }
            }

	        PlayerGameTypeStats lPlrStats = lMover.mGameStats[(short)mGameType];
	
	        // The biggest bet tracks the seat's whole contribution to the pot, boot included.
	        if (lPlrStats.mBiggestBet < mPot.mPlayerBets[mMoverIx])
            {
                lPlrStats.mBiggestBet = mPot.mPlayerBets[mMoverIx];
            }

            // In rooms whose mode for the phase is at least 1, a raise makes the raiser the orbit
            // start and sets the moves left to the orbit length minus one. CheckBettingRoundEnded
            // then counts this move once more through UpdateMiscCountersPerMove. With 3 active
            // players that gives 2, then 1.
            if (lResetCounter == true)
            {
                ResetRoundCounters(pMoverIx, -1, 1);
            }
        }
        
        // Moving while seen marks the seat for the end-of-blind check. It also records the seat as
        // the last seen mover, where the seen orbit starts once blind play ends.
        if(lMover.mSeenStatus == TPPlayerStatus.TPBT_SEEN)
        {
	        mGameState.mPlayerMovedAfterSeen[pMoverIx] = true;
	        mGameState.mLastSeenMover = pMoverIx;
        }

        // A real move clears the timeout count, so only consecutive timeouts lead to removal in
        // RemoveInvalidPlayers.
        if (pTimedOut == true)
        {
            lMover.mTimeOuts++;
        }
        else
        {
            lMover.mTimeOuts = 0;
        }

        mState = MpGamePlayState.MPGPS_CheckBettingRoundEnded;
    }

    /// <summary>
    /// Adds a bet to the current side pot and lists the bettor in it. When a bet or boot leaves the
    /// mover all in for less than the previous bettor's last bet, the difference moves to a new
    /// side pot holding only that bettor. Later bets then go to the new pot. Example: previous bet
    /// 40, all in for 25, current pot 100. The new pot gets 15 and the old one ends at 110, keeping
    /// 125 in all.
    /// </summary>
    private void UpdateSidepot(int pMoverIX, Int64 pPlayerBet, Int16 pMoveType)
    {
        Player lMover = mRoom.mPlayers[pMoverIX];

        int lSidepotIx = mPot.mSidePotIndex;
        MpSidePot lSidePot = mPot.mSidePots[lSidepotIx];

        bool lPlrsAdjusted = false;
        if (pMoveType == TPBetType.TPBT_BET || pMoveType == TPBetType.TPBT_BOOTAMT)//Bet, Boot
        {
            if (lMover.mCashGame <= 0)
            {
                bool lValidReset = true;

                int lLastBettingPlrIx = mGameState.mLastBettingPlrIx;
                // A previous bettor is needed to compare against. Without one, or when it is the
                // mover, the bet is added normally.
                if (lLastBettingPlrIx < 0 || lLastBettingPlrIx == pMoverIX)
                {
                    GenLog.LogError("{0}: UpdateSidepot(): Error: Previous Player {1} is invalid. (current player: {2})", GetType().FullName, lLastBettingPlrIx, pMoverIX);
                    lValidReset = false;
                }

                Player lPrevBetPlr = lValidReset == true ? mRoom.mPlayers[lLastBettingPlrIx] : null;

                if (lValidReset == true && lPrevBetPlr.mLastBet > pPlayerBet)
                {
                    bool lCreateNSReset = false;

                    UInt64 lMoneyBeyond = (UInt64)(lPrevBetPlr.mLastBet - pPlayerBet);

                    Int64 lPotAccu = -1;
                    
                    // When the current pot cannot give up the whole difference, the difference is
                    // still split off as long as the old pot stays positive after the short bet.
                    // The old pot is then set directly to its total plus the bet minus the
                    // difference. Example: pot 10, difference 15, bet 25 give a new pot of 15 and
                    // an old pot of 20.
                    if(lSidePot.mPotAccuMinusRake > lMoneyBeyond)
                    {
                        lCreateNSReset = true;
                    }
                    else
                    {
                        lPotAccu = (Int64)lSidePot.mPotAccuMinusRake + (pPlayerBet - (Int64)lMoneyBeyond);

                        if (lPotAccu > 0)
                        {
                            lCreateNSReset = true;
                        }
                    }

                    if (lCreateNSReset == true)
                    {
                        MpSidePot lNewSidePot = CreateAndAddNewSidePot(ref mPot);
                        lNewSidePot.mPlrs.Add(lLastBettingPlrIx);
                        lNewSidePot.mPotAccuMinusRake += lMoneyBeyond;
                        lNewSidePot.mTotalPotAcc += lMoneyBeyond;

                        mPot.mSidePots[mPot.mSidePotIndex] = lNewSidePot;

                        if (lSidePot.mPotAccuMinusRake > lMoneyBeyond)
                        {
                            lSidePot.mPotAccuMinusRake -= lMoneyBeyond;
                            lSidePot.mTotalPotAcc -= lMoneyBeyond;
                        }
                        else
                        {
                            lPlrsAdjusted = true;
                            lPotAccu = (Int64)lSidePot.mPotAccuMinusRake + (pPlayerBet - (Int64)lMoneyBeyond);
                            lSidePot.mPotAccuMinusRake = (UInt64)lPotAccu;
                            lPotAccu = (Int64)lSidePot.mTotalPotAcc + (pPlayerBet - (Int64)lMoneyBeyond);
                            lSidePot.mTotalPotAcc = (UInt64)lPotAccu;
                        }
                    }
                }
            }
        }

        // In the normal case the whole bet goes into the current side pot.
        if (lPlrsAdjusted == false)
        {
            lSidePot.mPotAccuMinusRake += (UInt64)pPlayerBet;
            lSidePot.mTotalPotAcc += (UInt64)pPlayerBet;
        }
        
        		
		// A seat is listed at most once per side pot, however many bets it makes.
		bool lNotFound = true;
        
        foreach (int lPIx in lSidePot.mPlrs)
        {
            if (lPIx == pMoverIX)
            {
                lNotFound = false;
                break;
            }
        }
        if(lNotFound == true)
        {
            lSidePot.mPlrs.Add(pMoverIX);
        }

        // Written back at the index it was read from, which stays right even when a new side pot
        // became current above.
        mPot.mSidePots[lSidepotIx] = lSidePot;
        mGameState.mLastBettingPlrIx = pMoverIX;        

    }

	/// <summary>
	/// Accepts the dealer's variant only while selection is pending. A value outside GT30_Royal to
	/// GT38_FoldingJokers becomes GT30_Royal. The dealer gets a stats entry for the variant if
	/// missing, the timeout count is raised or reset, and one more pick is counted.
	/// </summary>
	public virtual void PickVariation(int pVarID, bool pTimedOut)
	{
		if (mState != MpGamePlayState.MPGPS_WaitGameSelection)
		{
			return;
		}

		MPGameTypes lGameType = (MPGameTypes)pVarID;
		if (lGameType < MPGameTypes.GT30_Royal || lGameType > MPGameTypes.GT38_FoldingJokers)
		{
			GenLog.Log("{0}: PickVariation(): Called With INVALID VALUE {1}", GetType().FullName, pVarID);
			lGameType = MPGameTypes.GT30_Royal;
		}

		GenLog.Log("{0}: PickVariation(): Called With {1}, Picking {2}, Timed out: {3}", GetType().FullName, pVarID, lGameType, pTimedOut);

		//Finally
		mGameType = lGameType;
		mState = MpGamePlayState.MPGPS_GameVariationPicked;


        Player lPlr = mRoom.mPlayers[mGameState.mDealerIx];
        
        if (lPlr.mGameStats.ContainsKey((short)mGameType) == false)
        {
	        lPlr.mGameStats.Add((short)mGameType, new PlayerGameTypeStats());
        }
        
        if(pTimedOut == false)
        {
            lPlr.mTimeOuts = 0;
        }
        else
        {
            lPlr.mTimeOuts++;
        }
        
        lPlr.mGameStats[(short)mGameType].mChosen++;
        
	}


    /// <summary>
    /// Betting is over when every Playing seat that is neither folded nor all in has acted this
    /// round. A seat whose last recorded action is only the boot, or nothing since the round reset,
    /// has not.
    /// </summary>
    private bool IsBettingFinished()
    {
        foreach (Player lPlayer in mRoom.mPlayers)
        {
            if (lPlayer.mIsInitialized == true && lPlayer.mStateInGame == MpPlayerStateInRoom.MPPSR_Playing)
            {
                if(lPlayer.mBlindStatus == MpPlayerBlindStatus.MPPBS_AllIn || lPlayer.mBlindStatus == MpPlayerBlindStatus.MPPBS_Folded)//4 all in, 5 Folded
                {
                    continue;
                }

                if (lPlayer.mBettype == TPBetType.TPBT_NONE || lPlayer.mBettype == TPBetType.TPBT_BOOTAMT)//Nothing, Boot
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// A game ends when fewer than two active players remain, the pot reached the room limit, the
    /// seen-round count hit its limit, or any unfolded player chose show. The seen-round limit
    /// applies only in rooms with seen-round mode 0 or more. It is the variant's own in Folding
    /// Jokers and the room's otherwise. With two-player special mode other than 0, it applies only
    /// with more than two active players.
    /// </summary>
    private bool IsGameFinished()
    {
        //Check Count
        if (mGameState.mActivePlayerNum < 2)
        {
            return true;
        }

        //Check PotMax
        if (mRoom.mPotMax > 0)
        {
            if (mGameState.mTotalPotCash >= mRoom.mPotMax)
            {
                return true;
            }
        }

        //Check MaxRounds
        if(mRoomConfig.mSeenRoundMode >= 0)
        {
	        if(mGameType == MPGameTypes.GT38_FoldingJokers)
	        {
		        if (mGameState.mSeenRoundsCounter >= mConfig.mSeenRoundsMax)
		        {
			        return true;
		        }
	        }
	        else if (mGameState.mActivePlayerNum > 2 || mRoomConfig.mTwoPlrSpecialMode == 0)
	        {
		        if (mGameState.mSeenRoundsCounter >= mRoomConfig.mTpMaxSeenRounds)
		        {
			        return true;
		        }
	        }
        }

        //Check For Show
        foreach (Player lPlayer in mRoom.mPlayers)
        {
            if (lPlayer.mIsInitialized == true && lPlayer.mStateInGame == MpPlayerStateInRoom.MPPSR_Playing)
            {
	            if (lPlayer.mBlindStatus == MpPlayerBlindStatus.MPPBS_Folded)//Folded
	            {
		            continue;
	            }
                if (lPlayer.mBettype == TPBetType.TPBT_SHOW)//Show
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion
    /// <summary>
    /// Recounts the player numbers from the Playing seats and sets both orbit lengths to the active
    /// count, so a fold or all-in shortens the next orbit.
    /// </summary>
    protected void CollectPlayerStats()
    {
	    mGameState.mActivePlayerNum			= 0;
        mGameState.mFoldedPlayerNum			= 0;
        mGameState.mAllInPlayerNum			= 0;
        mGameState.mPotContenders           = 0;
        mGameState.mSeenPlayers				= 0;
        foreach (Player lPlayer in mRoom.mPlayers)
        {
            if (lPlayer.mIsInitialized == false || lPlayer.mStateInGame != MpPlayerStateInRoom.MPPSR_Playing)
            {
                continue;
            }

            if (lPlayer.mBlindStatus == MpPlayerBlindStatus.MPPBS_Folded)//5 folded
            {
                mGameState.mFoldedPlayerNum++;
            }
            else if (lPlayer.mBlindStatus == MpPlayerBlindStatus.MPPBS_AllIn)//4 all in
            {
                mGameState.mAllInPlayerNum += 1;
                mGameState.mPotContenders += 1;
            }
            else
            {
                if (lPlayer.mSeenStatus == TPPlayerStatus.TPBT_SEEN)
                {
                    mGameState.mSeenPlayers++;
                }
                mGameState.mActivePlayerNum += 1;
                mGameState.mPotContenders += 1;
            }
        }

        mGameState.mBlindBettingNumPlrs = mGameState.mActivePlayerNum;
        mGameState.mSeenRoundsNumPlrs = mGameState.mActivePlayerNum;
    }

    /// <summary>
    /// Copies each seat's pot contribution into the rake record and totals them. A total that
    /// differs from the pot is logged, and any exception from that check is logged rather than
    /// passed on.
    /// </summary>
    protected void CalcMatchedBets()
    {
        for(int lIx = 0; lIx < mRake.mPlrRakes.Length; lIx++)
        {
            mRake.mPlrRakes[lIx] = 0;
            mRake.mPlayerMatchedBets[lIx] = 0;
            mRake.mPlayerPotWins[lIx] = 0;
        }	

        if (mGameState.mBettingRound < 1)
        {
            mRake.mPreflop = 0;
        }
        else
        {
            mRake.mPreflop = 0;
        }

        for (int lPotPlrIx = 0; lPotPlrIx < mPot.mPlayerBets.Length; lPotPlrIx++)
        {
            if (mPot.mPlayerBets[lPotPlrIx] <= 0)
            {
                continue;
            }
            //Can be folded
            mRake.mPlayerMatchedBets[lPotPlrIx] = mPot.mPlayerBets[lPotPlrIx];
            mRake.mPlayerIDs[lPotPlrIx] = mPot.mPlayerIDs[lPotPlrIx];
            mRake.mTotalMatched += mRake.mPlayerMatchedBets[lPotPlrIx];
        }
        
        
        try
        {
            GenLog.Assert(mRake.mTotalMatched == (Int64)mGameState.mTotalPotCash, "mRake.mTotalMatched ({0}) == mGameState.mTotalPotCash ({1})", mRake.mTotalMatched, mGameState.mTotalPotCash);
        }
        catch (Exception e)
        {
            GenLog.LogError("{0}: CalcMatchedBets(): Error: {1}", GetType().FullName, e.Message);
        }
    }

    #region GameEnd
    /// <summary>
    /// Settles the game. A lone contender takes the whole pot minus rake. Otherwise side pots are
    /// raked and every contender's hand is scored by the variant's evaluator. Each side pot goes to
    /// its best eligible hand or is shared by equal scores, and Royal adds royalties. Winners are
    /// queued, credited and counted in the stats.
    /// </summary>
    private void HandleGameEndTeenPatti()
    {
        mGameState.mWinners.Clear();

        mRake.mGameType = (short)mGameType;
        mRake.mRakePercent = mRoom.mRoomRake * 100;
        mRake.mRakeMax = mRoom.mRakeMax;
        MpTeenPattiJSONData lGameData = new MpTeenPattiJSONData();
        lGameData.mMaxPotLimit = (Int64)mRoom.mPotMax;
        lGameData.mMaxPlrBetLimit = mRoomConfig.mTPBetRaiseLimit;
        
        mRake.mGameSpecificData = lGameData;

		PokerEvalResult lEvalResult = new PokerEvalResult();

        int lLastPlrIx = -1;

		//deal with contention
		if (mRoom.mRoomRake > -1)
		{
			mRakeFraction = mRoom.mRoomRake;//Example: 0.04
		}
		else
		{
			mRakeFraction = 0.04;
		}

		bool lOnePlrForPot = false;
		if (mGameState.mBettingRound < 3)
		{
			lOnePlrForPot = true;
		}

        //Find Out Whether there are more than 1 player or not
        
        int lCounter = 0;
        // Counts the contenders and remembers the highest such seat, which is the winner when it
        // is the only one.
        for (int ir = 0; ir < mRoom.mPlayers.Length; ++ir)
        {
            if (PlayerIsAPotContender(ir) == true)
            {
                lCounter++;
                lLastPlrIx = ir;
            }
        }

        // With nobody left in the pot, nothing is paid and no stats are updated.
        if (lCounter <= 0)
        {
            GenLog.LogWarning("{0}: HandleGameEndTeenPatti(): aCounter: [{1}], No Winners!", GetType().FullName, lCounter);
            CollectPlayerStats();
            return;
        }

        if (lCounter == 1)
        {
		    lOnePlrForPot = true;
        }
        else
        {
            lOnePlrForPot = false;
        }
        
        CalcMatchedBets();


        GenLog.Assert(mGameState.mTotalPotCash != 0, "mGameState.mTotalPotCash > 0");//Divide by 0 check
        if (lOnePlrForPot == true)
        {
            GenLog.Log("HandleGameEndTeenPatti(): Only one player standing.");
            Int64 lCutOut = 0;
            // Pots of 10 or less are not raked. Otherwise the rake is the ceiling of pot times
            // fraction, capped by the room maximum. A pot of 1000 at 0.04 gives 40, and with a cap
            // of 25 the winner receives 975.
            if (mGameState.mTotalPotCash > 10)
            {
                mRake.mPlayerPotWins[lLastPlrIx] = mRake.mTotalMatched;

                if (mGameState.mBettingRound >= 0)
                {
                    lCutOut = (long)Math.Ceiling(mRake.mTotalMatched * mRakeFraction);
                    mRake.mTotalRakeUncap = lCutOut;
                    if (mRoom.mRakeMax >= 0 && lCutOut > mRoom.mRakeMax)
                    {
                        lCutOut = mRoom.mRakeMax;
                    }
                }

                mGameState.mTotalPotCash -= (ulong)lCutOut;

                mRake.mTotalRake = lCutOut;
                mRake.mPlrRakes[lLastPlrIx] = lCutOut;
            }
            GenLog.Log("TeenPatti: Winner: {2}, Winning CASH {0}, RAKE {1}\n", mGameState.mTotalPotCash, lCutOut, mRoom.mPlayers[lLastPlrIx].mPlayerID);
            
			// A placeholder result of type Folded, score 100 and a one-element card array stands
			// for a win without a showdown.
			lEvalResult.mHandType = TPHandRanks.Folded;//Win
			lEvalResult.mHandScore = 100;
			lEvalResult.mBestHand = new MpPlayingCard[1];
            
            MpPotWinner lWinner = new MpPotWinner();
            
			lWinner.mIx = (short)lLastPlrIx;
			lWinner.mWinnings = (Int64)mGameState.mTotalPotCash;
			lWinner.mHand = lEvalResult;
            lWinner.mJokers = null;

            lWinner.mJokerSubs = null;
            mGameState.mWinners.Enqueue(lWinner);
        }
        else
        {
            CalculateSidePotRake();
            
            bool lAscending = true;

            // Muflis ranks low scores first, so the comparisons below are reversed for it.
            if (mGameType == MPGameTypes.GT31_Muflis)
            {
                lAscending = false;
            }

            // Pot-value jokers on the table are flattened into mJokers for the evaluator.
            if(mConfig.mDealJokersOnPotValue == true)
            {
                foreach (MpPlayingCard[] lSet in mGameState.mCommunityCards)
                {
                    mGameState.mJokers.AddRange(lSet);
                }
            }

            MpJokerData lJokerData = GenTeenPattiEval.GenerateJokers(mGameState.mJokers, mGameType);
            lJokerData.mPlrJokerSubs = new List<int[]>();

            // -1 marks a seat that used no joker, and each seat starts with a substitution triple
            // of -1 values.
            lJokerData.mPlrJokerIx = new Int16[mPot.mPlayerBets.Length];
            for (int lPlrIx = 0; lPlrIx < lJokerData.mPlrJokerIx.Length; lPlrIx++)
            {
                lJokerData.mPlrJokerIx[lPlrIx] = -1;
                lJokerData.mPlrJokerSubs.Add(new int[3] { -1, -1, -1 });
            }

            // Plain three-card scoring for Royal and Muflis, and for joker variants that ended
            // before any joker was dealt.
            if (mGameType == MPGameTypes.GT30_Royal || mGameType == MPGameTypes.GT31_Muflis
                || (mGameType == MPGameTypes.GT32_Fix_Alter && mGameState.mJokers.Count == 0) || (mGameType == MPGameTypes.GT35_LittiJoker && mGameState.mJokers.Count == 0)
                || (mGameType == MPGameTypes.GT37_FixedJoker && mGameState.mJokers.Count == 0))//Cannot Evaluate Pot Joker size if there is No Joker
	        {
                for (int ir = 0; ir < mPot.mPlayerBets.Length; ++ir)
                {
                    if (PlayerIsAPotContender(ir) == true)
                    {
                        Player lPlr = mRoom.mPlayers[ir];
	                    mPot.mResults[ir][0] = GenTeenPattiEval.Eval3(lPlr.mCards);

			            GenLog.Log("HandleGameEndTeenPatti(): Evaluated {0}, Handscore: {1}, Type: {2}", ir, mPot.mResults[ir][0].mHandScore, TPHandRanks.ToString(mPot.mResults[ir][0].mHandType));
                    }
                }
	        }
	        else if (mGameType == MPGameTypes.GT34_1Discard)
	        {
                for (int ir = 0; ir < mPot.mPlayerBets.Length; ++ir)
                {
                    if (PlayerIsAPotContender(ir) == true)
                    {
                        Player lPlr = mRoom.mPlayers[ir];
	                    mPot.mResults[ir][0] = GenTeenPattiEval.EvalCombi3(lPlr.mCards, lAscending);
                    }
                }
	        }
	        else if (mGameType == MPGameTypes.GT33_1Assume)
	        {
                for (int ir = 0; ir < mPot.mPlayerBets.Length; ++ir)
                {
                    if (PlayerIsAPotContender(ir) == true)
                    {
                        Player lPlr = mRoom.mPlayers[ir];
                        mPot.mResults[ir][0] = GenTeenPattiEval.Eval2(lPlr.mCards, lAscending).mResult;
                    }
                }
	        }
	        else if (mGameType == MPGameTypes.GT32_Fix_Alter || mGameType == MPGameTypes.GT35_LittiJoker || mGameType == MPGameTypes.GT37_FixedJoker || mGameType == MPGameTypes.GT38_FoldingJokers)
	        {
                for (int ir = 0; ir < mPot.mPlayerBets.Length; ++ir)
                {
                    if (PlayerIsAPotContender(ir) == true)
                    {
                        Player lPlr = mRoom.mPlayers[ir];
                        // The joker evaluator also reports which joker set and which substitutions
                        // the hand used; both are kept per seat for the result message.
                        GenTeenPattiEval.TpWinnerData lWinner = GenTeenPattiEval.Eval3WithJokers(lPlr.mCards, lJokerData.mJokers, lAscending);

                        mPot.mResults[ir][0] = lWinner.mResult;
                        lJokerData.mPlrJokerIx[ir] = (short)lWinner.mJokerIx;
                        lJokerData.mPlrJokerSubs[ir] = lWinner.mHandData.mMatchedHands;
                    }
                }
	        }
	        else if (mGameType == MPGameTypes.GT36_CloseTo)
	        {
                for (int ir = 0; ir < mPot.mPlayerBets.Length; ++ir)
                {
                    if (PlayerIsAPotContender(ir) == true)
                    {
                        Player lPlr = mRoom.mPlayers[ir];

                        GenTeenPattiEval.TpWinnerData lWinner = GenTeenPattiEval.EvalCloseTo(mConfig.mCloseTo, lPlr.mCards, lAscending);

                        mPot.mResults[ir][0] = lWinner.mResult;
                        lJokerData.mPlrJokerSubs[ir] = lWinner.mHandData.mMatchedHands;
                    }
                }
	        }

            List<int> lWinPlrIx = new List<int>();
            lWinPlrIx.Capacity = mPot.mPlayerBets.Length;

            int lSidePotIx = 0;

            // For each side pot, start from its first listed contender and keep the best score in
            // the variant's direction. Then collect every listed seat with that exact score as
            // joint winners. A side pot with no contender left pays nobody.
            foreach (MpSidePot lSidePot in mPot.mSidePots)
            {
                lLastPlrIx = -1;
                for (int lPIx = 0; lPIx < lSidePot.mPlrs.Count; lPIx++)
                {
                    int lPIx2 = lSidePot.mPlrs[lPIx];
                    if (PlayerIsAPotContender(lPIx2) == true)
                    {

                        lLastPlrIx = lPIx2;
                        break;
                    }
                }

                for (int lPIx = 0; lPIx < lSidePot.mPlrs.Count; lPIx++)
                {
                    int lPIx2 = lSidePot.mPlrs[lPIx];
                    if (PlayerIsAPotContender(lPIx2) == true)
                    {
                        if (lAscending == true)
                        {
                            if (mPot.mResults[lPIx2][0].mHandScore > mPot.mResults[lLastPlrIx][0].mHandScore)
                            {
                                lLastPlrIx = lPIx2;
                            }
                        }
                        else
                        {
                            if (mPot.mResults[lPIx2][0].mHandScore < mPot.mResults[lLastPlrIx][0].mHandScore)
                            {
                                lLastPlrIx = lPIx2;
                            }
                        }
                    }
                }

                if (lLastPlrIx >= 0)
                {
                    UInt64 lWinScore = mPot.mResults[lLastPlrIx][0].mHandScore;
                    lWinPlrIx.Clear();

                    //Lets Look for all hands which can share this pot equally
                    for (int lPIx = 0; lPIx < lSidePot.mPlrs.Count; lPIx++)
                    {
                        int lPIx2 = lSidePot.mPlrs[lPIx];
                        if (mPot.mResults[lPIx2][0].mHandScore == lWinScore)
                        {
                            lWinPlrIx.Add(lPIx2);
                        }
                    }


					// With exactly two tied winners, the player whose last action was show gives
					// up the pot to the other. If seats 2 and 5 tie and seat 5 called show, seat 2
					// takes it all.
					if (lWinPlrIx.Count == 2)
					{

						int lWIx1 = lWinPlrIx[0];
						int lWIx2 = lWinPlrIx[1];


						if (mRoom.mPlayers[lWIx1].mBettype == TPBetType.TPBT_SHOW)
						{
							lWinPlrIx.RemoveAt(0);
						}
						else if (mRoom.mPlayers[lWIx2].mBettype == TPBetType.TPBT_SHOW)
						{
							lWinPlrIx.RemoveAt(1);
						}
					}


                    // Shares are whole numbers: 101 split between two winners gives 50 each.
                    UInt64 lDevdSPWinnings = lSidePot.mPotAccuMinusRake / (UInt64)lWinPlrIx.Count;
                    Int64 lDevdSPRakeOnlyForCounter = lSidePot.mPotRake / lWinPlrIx.Count;


                    GenLog.Log("HandleGameEndTeenPatti(): Sidepot: {0}, aSidePot.mPotAccuMinusRake: {1}, aSidePot.mPotRake: {2}", lSidePotIx, lSidePot.mPotAccuMinusRake, lSidePot.mPotRake);

                    foreach (int lPIx in lWinPlrIx)
                    {
                        GenLog.Log("HandleGameEndTeenPatti(): Winner: Ix: {0} ({1}), HandType: {2}, Winnings: {3}, Rakeforall: {4}", lPIx, mRoom.mPlayers[lPIx].mDisplayName, TPHandRanks.ToString(mPot.mResults[lPIx][0].mHandType), lDevdSPWinnings, lDevdSPRakeOnlyForCounter);

                        MpPotWinner lWinner = new MpPotWinner();
                        lWinner.mIx = (short)lPIx;
                        lWinner.mWinnings = (Int64)lDevdSPWinnings;
                        lWinner.mHand = mPot.mResults[lPIx][0];
                        lWinner.mJokers = null;

                        lWinner.mJokerSubs = null;
                        // A winner who used a joker gets that joker's cards, looked up through the
                        // evaluator's index lists into mJokers, and the substitutions made.
                        if(lJokerData.mPlrJokerIx[lPIx] > -1)
                        {
                            short[] lCards = lJokerData.mJokerCardIx[lJokerData.mPlrJokerIx[lPIx]];
                            List<MpPlayingCard> lUniqCards = new List<MpPlayingCard>();
                            foreach (short lC in lCards)
                            {
                                lUniqCards.Add(mGameState.mJokers[lC]);
                            }
                            if(lUniqCards.Count > 0)
                            {
                                lWinner.mJokers = lUniqCards.ToArray();
                            }
                            
                            lWinner.mJokerSubs = lJokerData.mPlrJokerSubs[lPIx];
                        }
                        else if (mGameType == MPGameTypes.GT36_CloseTo)
                        {
                            lWinner.mJokerSubs = lJokerData.mPlrJokerSubs[lPIx];
                        }

                        // The rake record keeps each winner's share of the side pot before rake.
                        mRake.mPlayerPotWins[lPIx] += (Int64)(lSidePot.mTotalPotAcc / (UInt64)lWinPlrIx.Count);

                        // A side pot with a single listed seat was not raked, so no rake is booked
                        // for it. Its hand is marked UnmatchedBet so UpdatePlayerPlayStats ignores
                        // it.
                        if(lSidePot.mPlrs.Count > 1)
                        {
                            mRake.mPlrRakes[lPIx] += lDevdSPRakeOnlyForCounter;
                        }
                        else
                        {
                            lWinner.mHand.mHandType = TPHandRanks.UnmatchedBet;//Null Hand
                        }
                        
                        mGameState.mWinners.Enqueue(lWinner);
                    }
                }
                lSidePotIx++;
            }

            // Royalties are computed from the queue just built, so they follow every side-pot
            // award.
            if (mGameType == MPGameTypes.GT30_Royal)
            {
                CalcAndSendRoyalties();
            }
        }
        // Credits run before stats. By then the queue also holds any royalties, whose amounts
        // CalcAndSendRoyalties took from folded players.
        UpdatePlayerWinnings();
        UpdatePlayerPlayStats();
    }
    #endregion
    #region Player Manupulation
	/// <summary>
	/// Charges royalties for every queued Three of a Kind award. Each folded Playing player pays
	/// the minimum bet times a factor chosen by the rank of the first best-hand card, or all their
	/// game cash if that is less. The total paid becomes a Royalties award for the winner, and a
	/// separate rake record is sent.
	/// </summary>
	private void CalcAndSendRoyalties()
	{

		List<MpPotWinner> lRoyalWinnerList = new List<MpPotWinner>();

        MpRake lRake = new MpRake();
        lRake.mPlayerMatchedBets = new Int64[mRoom.mPlayers.Length];
        lRake.mPlayerIDs = new string[mRoom.mPlayers.Length];
        lRake.mPlrRakes = new Int64[mRoom.mPlayers.Length];
        lRake.mPlayerPotWins = new Int64[mRoom.mPlayers.Length];
        lRake.mTotalRake = 0;
        lRake.mTotalMatched = 0;
        lRake.mPreflop = 0;
        lRake.mGameType = (short)mGameType;

        MpTeenPattiJSONData lJSON;
        lJSON.mMaxPotLimit = mRoomConfig.mPotMax;
        lJSON.mMaxPlrBetLimit = mRoomConfig.mTPBetRaiseLimit;
        lRake.mGameSpecificData = lJSON;
        
        
        
        // New awards are gathered in a list and queued after this loop, because adding to a Queue
        // while enumerating it throws InvalidOperationException.
        foreach (MpPotWinner lWinner in mGameState.mWinners)
        {
            if(lWinner.mHand.mHandType != TPHandRanks.ThreeOfAKind)//Three Of A Kind
            {
                continue;
            }

            // A first card of value 0 uses mTpRoyaltyAX, and values 10 and above use
            // mTpRoyaltyJToKX; a factor of 0 means no royalty. With a minimum bet of 10 and a
            // factor of 5 the charge is 50, so a folded player holding 30 pays 30.
            Int64 lWinFactor = mRoomConfig.mTpRoyalty2To10X;
            if(lWinner.mHand.mBestHand[0].mVal == 0)
            {
                lWinFactor = mRoomConfig.mTpRoyaltyAX;
            }
            else if(lWinner.mHand.mBestHand[0].mVal >= 10)//J is 10
            {
                lWinFactor = mRoomConfig.mTpRoyaltyJToKX;
            }
            
            if(lWinFactor == 0)
            {
                continue;
            }
            
            
            Int64 lRoyaltyAmount = mRoomConfig.mMinBet * lWinFactor;
            Int64 lTotalDebit = 0;
            for (int lM = 0; lM < mRoom.mPlayers.Length; lM++)
            {
                Player lPlr = mRoom.mPlayers[lM];
                if (lPlr.mIsInitialized == false || lPlr.mStateInGame != MpPlayerStateInRoom.MPPSR_Playing)
                {
                    continue;
                }
                
                
                if (lPlr.mBlindStatus == MpPlayerBlindStatus.MPPBS_Folded)//Folded
                {
                    lRake.mPlayerIDs[lM] = lPlr.mPlayerID;
                    
                    Int64 lAmt = lRoyaltyAmount;
                    if (lPlr.mCashGame > lRoyaltyAmount)
                    {
                        lTotalDebit += lAmt;
                        lPlr.mCashGame -= lAmt;
                    }
                    else
                    {
                        lAmt = lPlr.mCashGame;
                        lTotalDebit += lAmt;
                        lPlr.mCashGame = 0;
                    }

                    lRake.mPlayerMatchedBets[lM] += lAmt;
                    lRake.mTotalMatched += lAmt;
                }
            }
            

            if (lTotalDebit > 0)
            {
                PokerEvalResult lEvalResult = new PokerEvalResult();
                lEvalResult.mHandType = TPHandRanks.Royalties;
                lEvalResult.mHandScore = 100;
                lEvalResult.mBestHand = lWinner.mHand.mBestHand;

                MpPotWinner lRoyalWinner = new MpPotWinner();
                lRoyalWinner.mIx = lWinner.mIx;
                lRoyalWinner.mWinnings = lTotalDebit;
                lRoyalWinner.mHand = lEvalResult;
                lRoyalWinner.mJokers = null;

                lRoyalWinner.mJokerSubs = null;

                lRoyalWinnerList.Add(lRoyalWinner);

                lRake.mPlayerPotWins[lWinner.mIx] += lTotalDebit;
                lRake.mPlayerIDs[lWinner.mIx] = mRoom.mPlayers[lWinner.mIx].mPlayerID;
            }
        }
        
        
        if (lRoyalWinnerList.Count > 0)
        {
            foreach (MpPotWinner lWinner in lRoyalWinnerList)
            {
                mGameState.mWinners.Enqueue(lWinner);
            }
            
            object[] lData = new object[2];
            lData[0] = lRake;
            lData[1] = true;
            mMessageSender(MPEventID.MsgServerUpdateRakeStats, lData);
        }
	}
    
    /// <summary>
    /// Rakes every side pot with more than one listed seat. A first pass sums the uncapped rake. If
    /// it exceeds the room cap, the rate is lowered to cap divided by the raked pots' total, and a
    /// second pass applies it. Example at 0.04 with pots of 600 and 400: 24 plus 16 is 40, so a cap
    /// of 20 gives a rate of 0.02 and rakes of 12 and 8.
    /// </summary>
    protected void CalculateSidePotRake()
    {
        mEffectiveRakePercent = mRakeFraction;

        if (mGameState.mTotalPotCash > 10)
        {
            // The side pots should add up to the pot total; a difference is only logged.
            Int64 lDiff = (Int64)mGameState.mTotalPotCash;
            foreach (MpSidePot lSidePot in mPot.mSidePots)
            {
                lDiff -= (Int64)lSidePot.mTotalPotAcc;
            }

            if (lDiff != 0)
            {
                GenLog.LogError("CalculateSidePotRake(): Error: Pot Cash {0} Inconsistency: {1}", mGameState.mTotalPotCash, lDiff);
                foreach (MpSidePot lSidePot in mPot.mSidePots)
                {
                    NetGameUtil.DumpToString(lSidePot);
                }
            }




            UInt64 lRakedPotsAcc = 0;
            UInt64 lsumRake = 0;
            if (mGameState.mBettingRound >= 0)
            {
                for (int i = 0; i < mPot.mSidePots.Count; i++)
                {
                    if (mPot.mSidePots[i].mPlrs.Count <= 1)
                    {
                        continue;
                    }
                    lsumRake = (UInt64)Math.Ceiling(mPot.mSidePots[i].mPotAccuMinusRake * mEffectiveRakePercent);
                    lRakedPotsAcc += mPot.mSidePots[i].mTotalPotAcc;
                    mRake.mTotalRake += (Int64)lsumRake;
                }
                mRake.mTotalRakeUncap = mRake.mTotalRake;
                if (mRoom.mRakeMax >= 0 && mRake.mTotalRake > mRoom.mRakeMax)
                {
                    mEffectiveRakePercent = (double)mRoom.mRakeMax / (double)lRakedPotsAcc;
                }
                mRake.mTotalRake = 0;

                for (int i = 0; i < mPot.mSidePots.Count; i++)
                {
                    if (mPot.mSidePots[i].mPlrs.Count <= 1)
                    {
                        continue;
                    }
                    MpSidePot lSidePot = mPot.mSidePots[i];
                    lsumRake = (UInt64)Math.Ceiling(lSidePot.mPotAccuMinusRake * mEffectiveRakePercent);
                    lSidePot.mPotAccuMinusRake -= lsumRake;
                    lSidePot.mPotRake = (Int64)lsumRake;

                    mRake.mTotalRake += (Int64)lsumRake;
                    mPot.mSidePots[i] = lSidePot;
                }
            }
        }

        for (int i = 0; i < mPot.mSidePots.Count; i++)
        {
            GenLog.Log("mPotAccuMinusRake: {0}, Pot Rake {1}\n", mPot.mSidePots[i].mPotAccuMinusRake, mPot.mSidePots[i].mPotRake);
        }
    }

    /// <summary>
    /// Books a dealer tip as rake at 100 percent, with the tipper as the only contributor and
    /// nothing won back. A non-positive tip or an unknown player returns an empty record.
    /// </summary>
    private MpRake CreateRakeDataForPlayerTipToDealer(string pTippingPlayerID, Int64 pTip)
    {
        MpRake lData = new MpRake();

        if (pTip <= 0)
        {
            return lData;
        }


        Player lTippingPlayer = GetPlayer(pTippingPlayerID);
        if (lTippingPlayer == null)
        {
            return lData;
        }

        lData.mPlayerMatchedBets = new Int64[mRoom.mPlayers.Length];
        lData.mPlayerIDs = new string[mRoom.mPlayers.Length];
        lData.mPlrRakes = new Int64[mRoom.mPlayers.Length];
        lData.mPlayerPotWins = new Int64[mRoom.mPlayers.Length];

        lData.mPreflop = 0;
        lData.mGameType = (short)mGameType;
        MpTeenPattiJSONData lJSON;
        lJSON.mMaxPotLimit = mRoomConfig.mPotMax;
        lJSON.mMaxPlrBetLimit = mRoomConfig.mTPBetRaiseLimit;
        lData.mGameSpecificData = lJSON;


        for(int lM = 0; lM < mRoom.mPlayers.Length; lM++)
        {
            lData.mPlayerMatchedBets[lM] = 0;
            lData.mPlrRakes[lM] = 0;
            lData.mPlayerPotWins[lM] = 0;
        }
        
        lData.mPlayerIDs[lTippingPlayer.mIx] = pTippingPlayerID;

        lData.mPlayerMatchedBets[lTippingPlayer.mIx] = pTip;
        lData.mPlayerPotWins[lTippingPlayer.mIx] = 0;
        
        lData.mTotalMatched = pTip;
        lData.mRakePercent = 100;
        lData.mTotalRake = pTip;
        lData.mRakeMax = pTip * 2;
        lData.mTotalRakeUncap = pTip;
        return lData;
    }


    /// <summary>
    /// Adds each queued award to the winner's game cash and winnings, so a seat with several awards
    /// receives their sum.
    /// </summary>
    protected void UpdatePlayerWinnings()
    {
        if (mGameState.mWinners.Count > 0)
        {
            foreach (MpPotWinner lWinner in mGameState.mWinners)
            {

                Player lPlr = mRoom.mPlayers[lWinner.mIx];

                lPlr.mCashGame += lWinner.mWinnings;
                lPlr.mWinAccu += lWinner.mWinnings;

            }
        }
    }

    /// <summary>
    /// Adjusts the game after a seat was emptied. While a move is awaited, a departing mover's
    /// timer drops to almost zero so the next Update resolves the turn. If another player left and
    /// that ends the game, the table goes to checking and the mover is asked to show. In Folding
    /// Jokers the seen orbit restarts and the leaver's copied cards become the jokers. A dealer
    /// leaving during selection is announced.
    /// </summary>
    private void HandlePlayerQuit(int pIx)
    {
        if (mState == MpGamePlayState.MPGPS_WaitPlrMove)
        {
            bool lUpdateRoundCounter = false;

            if (pIx == mMoverIx)
            {
                lUpdateRoundCounter = true;
                if (mMoveTimer > 0.001f)
	            {
                    mMoveTimer = 0.001f;
	            }
            }
            else
            {
                bool lGameFinished = IsGameFinished();
                if (lGameFinished == true)
                {
                    mState = MpGamePlayState.MPGPS_CheckBettingRoundEnded;//Game will be finished in next iteration of update, after executing whatever that is required
                    mMessageSender(MPEventID.MsgSendShowCardRequest, mMoverIx);
                }
                else
                {
                    lUpdateRoundCounter = true;
                }
            }

            if(lUpdateRoundCounter == true)
            {
	            if (mGameType == MPGameTypes.GT38_FoldingJokers)
	            {
		            ResetSeenCounter(mGameType, pIx);
		            GenerateFoldingJokers(mGameState.mLastPlayerToQuitCopy, pIx);
	            }
            }
        }
        else if (mState == MpGamePlayState.MPGPS_WaitGameSelection)
        {
            //Let All Other Players Know to not wait for this User to pick the game..
            if (pIx == mGameState.mDealerIx)
            {
                mMessageSender(MPEventID.MsgServerVaryingCardGame, mGameState.mDealerIx);
            }
        }
    }



    /// <summary>
    /// Updates per-variant stats for each Playing seat. It counts a win and adds the profit when
    /// the game's winnings exceed the bets, otherwise a loss, and a game played either way. Awards
    /// not marked UnmatchedBet may then set a new best hand. Bets of 200 and winnings of 350 count
    /// as a win of 150.
    /// </summary>
    protected void UpdatePlayerPlayStats()
    {
        foreach (Player lPlr in mRoom.mPlayers)
        {
            if (lPlr.mIsInitialized == false || lPlr.mStateInGame != MpPlayerStateInRoom.MPPSR_Playing)
            {
                continue;
            }

			PlayerGameTypeStats lPlrStats = lPlr.mGameStats[(short)mGameType];

            if (lPlr.mWinAccu > lPlr.mBetAccu)
            {
                lPlrStats.mWins++;

                Int64 lWinningsBeatAmount = lPlr.mWinAccu - lPlr.mBetAccu;
                if(lPlrStats.mBiggestCashWin < lWinningsBeatAmount)
                {
                    lPlrStats.mBiggestCashWin = lWinningsBeatAmount;
                }

                lPlrStats.mTotalWinnings += (UInt64)lWinningsBeatAmount;
                lPlr.mCashWinLoss = lWinningsBeatAmount;
            }
            else
            {
                lPlrStats.mLosses++;
            }
            lPlrStats.mPlayed++;
        }

        if (mGameState.mWinners.Count > 0)
        {
            foreach (MpPotWinner lWinner in mGameState.mWinners)
            {
                Player lPlr = mRoom.mPlayers[lWinner.mIx];
                
                if (lPlr.mIsInitialized == false || lPlr.mStateInGame != MpPlayerStateInRoom.MPPSR_Playing || lWinner.mHand.mHandType == TPHandRanks.UnmatchedBet)//Null Hand
                {
                    continue;
                }
            	
				PlayerGameTypeStats lPlrStats = lPlr.mGameStats[(short)mGameType];

                if (lPlrStats.mBestHandScore < lWinner.mHand.mHandScore)
                {
                    lPlrStats.mBestHandScore = lWinner.mHand.mHandScore;
                    lPlrStats.mBestHandType = lWinner.mHand.mHandType;
                }
            }
        }
    }
    /// <summary>
    /// Takes the cards a player chose to drop during a drop phase. The count must equal the cards
    /// due and leave at least one card in hand. Matching hand cards go to the dropped pile and the
    /// rest stay in order; requested cards not in the hand are ignored.
    /// </summary>
    public void HandleCardDrop(string pPlayerID, short[] pCardSuite, short[] pCardRank)
    {
        if (mState != MpGamePlayState.MPGPS_WaitCardDrop)
        {
            return;
        }
        if (pCardSuite == null || pCardRank == null)
        {
            GenLog.LogError(string.Format("{0}: HandleCardDrop(): Null Arguments: (pCardSuite or pCardRank)", GetType().FullName));
            return;
        }
        if (pCardSuite.Length != pCardRank.Length || pCardSuite.Length == 0 || pCardSuite.Length != mGameState.mNumCardsToDrop)
        {
            GenLog.LogError(string.Format("{0}: HandleCardDrop(): Invalid Arguments: (pCardSuite or pCardRank)", GetType().FullName));
            return;
        }


        Player lPlrCardHolder = null;
        for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
        {
            if (pPlayerID == mRoom.mPlayers[lIx].mPlayerID)
            {
                lPlrCardHolder = mRoom.mPlayers[lIx];
                break;
            }
        }
        if (lPlrCardHolder == null)
        {
            GenLog.LogError(string.Format("{0}: HandleCardDrop(): No player with ID {1}!", GetType().FullName, pPlayerID));
            return;
        }
        
        if (pCardSuite.Length >= lPlrCardHolder.mCards.Length)
        {
            GenLog.LogError(string.Format("{0}: HandleCardDrop(): Attempting to drop too many ({1}) cards!", GetType().FullName, pCardSuite.Length));
            return;
        }

        GenLog.Log(string.Format("{0}: HandleCardDrop(): Cards Player: {1}", GetType().FullName, NetGameUtil.DumpToString(lPlrCardHolder.mCards)));
        GenLog.Log(string.Format("{0}: HandleCardDrop(): Cards To Drop: {1}", GetType().FullName, NetGameUtil.DumpToString(pCardSuite, pCardRank)));

        List<MpPlayingCard> lNewHandCards = new List<MpPlayingCard>();

        List<MpPlayingCard> lNewDropHandCards = new List<MpPlayingCard>();
        if (lPlrCardHolder.mDroppedCards != null)
        {
            lNewDropHandCards.AddRange(lPlrCardHolder.mDroppedCards);
        }

        for (int lCurCrd = 0; lCurCrd < lPlrCardHolder.mCards.Length; lCurCrd++)
        {
            for (int lReqCrd = 0; lReqCrd < pCardSuite.Length; lReqCrd++)
            {
                if (lPlrCardHolder.mCards[lCurCrd].mSuite == pCardSuite[lReqCrd] && lPlrCardHolder.mCards[lCurCrd].mVal == pCardRank[lReqCrd])
                {
                    lNewDropHandCards.Add(lPlrCardHolder.mCards[lCurCrd]);
                    // Marking the hand card with suit -1 lets the check below tell dropped cards
                    // from kept ones.
                    lPlrCardHolder.mCards[lCurCrd].mSuite = -1;
                    break;
                }
            }
            if (lPlrCardHolder.mCards[lCurCrd].mSuite == -1)
            {
                continue;
            }
            lNewHandCards.Add(lPlrCardHolder.mCards[lCurCrd]);
        }
        lPlrCardHolder.mCards = lNewHandCards.ToArray();

        lPlrCardHolder.mDroppedCards = lNewDropHandCards.ToArray();
        GenLog.Log(string.Format("{0}: HandleCardDrop(): New Cards Player: {1}", GetType().FullName, NetGameUtil.DumpToString(lPlrCardHolder.mCards)));
        GenLog.Log(string.Format("{0}: HandleCardDrop(): Cards Dropped: {1}", GetType().FullName, NetGameUtil.DumpToString(lPlrCardHolder.mDroppedCards)));
    }

    /// <summary>
    /// Drops cards for every contender who has not yet dropped the total due, taking the first
    /// mNumCardsToDrop cards of the hand. A hand of 4 with one drop due keeps its last 3 cards.
    /// </summary>
    protected void AutoCardDrop()
    {
        GenLog.Log(string.Format("{0}: AutoCardDrop()!", GetType().FullName));
        List<MpPlayingCard> lNewHandCards = new List<MpPlayingCard>();

        List<MpPlayingCard> lNewDropHandCards = new List<MpPlayingCard>();



        for (int lPlIx = 0; lPlIx < mRoom.mPlayers.Length; lPlIx++)
		{
            if (PlayerIsAPotContender(lPlIx) == false)
            {
                continue;
            }
            Player lPlr = mRoom.mPlayers[lPlIx];
            if (lPlr.mDroppedCards != null && lPlr.mDroppedCards.Length == mGameState.mTotalCardsToDrop)
            {
                continue;
            }

			lNewHandCards.Clear();
			lNewDropHandCards.Clear();
			if (lPlr.mDroppedCards != null)
			{
				lNewDropHandCards.AddRange(lPlr.mDroppedCards);
			}

			int lCurCrd = 0;
			for (lCurCrd = 0; lCurCrd < mGameState.mNumCardsToDrop; lCurCrd++)
			{
				lNewDropHandCards.Add(lPlr.mCards[lCurCrd]);
			}
			for (; lCurCrd < lPlr.mCards.Length; lCurCrd++)
			{
				lNewHandCards.Add(lPlr.mCards[lCurCrd]);
			}
			lPlr.mCards = lNewHandCards.ToArray();

			lPlr.mDroppedCards = lNewDropHandCards.ToArray();
		}
    }

    /// <summary>
    /// Moves pCashValue from a player's bankroll into game cash and sets auto-refill from
    /// pAutoRebuy, which must be 0 or 1. It acts only on an occupied seat that is refilling or has
    /// mConfigFlag set, and only when the bankroll covers the amount; otherwise it logs and stops.
    /// </summary>
    public void RefillPlayerCash(string pPlayerID, long pCashValue, short pAutoRebuy)
    {
        GenLog.Assert((pPlayerID != null), "{0}.RefillPlayerCash(): pPlayerID != null", GetType().FullName);
        GenLog.Assert(((pAutoRebuy == 1) || (pAutoRebuy == 0)), "{0}.RefillPlayerCash(): (pAutoRebuy ({1}) == 1 || pAutoRebuy == 0)", GetType().FullName, pAutoRebuy);
        if (String.IsNullOrEmpty(pPlayerID) || ((pAutoRebuy != 1) && (pAutoRebuy != 0)))
        {
            return;
        }

        for (int lPlayerCounter = 0; lPlayerCounter < mRoom.mPlayers.Length; lPlayerCounter++)
        {
            if (mRoom.mPlayers[lPlayerCounter].mPlayerID == pPlayerID)
            {
                Player lPlr = mRoom.mPlayers[lPlayerCounter];
                if (lPlr.mIsInitialized == false)
                {
                    GenLog.LogError("{0}.RefillPlayerCash(): Error: Player {1} is uninitialized", GetType().FullName, pPlayerID);
                    break;
                }
                if ((lPlr.mStateInGame != MpPlayerStateInRoom.MPPSR_ObserverRefilling//Refilling Cash
                    && lPlr.mConfigFlag == 0))
                {
                    GenLog.LogError("{0}.RefillPlayerCash(): aPlr.mStateInGame ({1}) != MpPlayerStateInRoom.MPPSR_ObserverRefilling ({2})", GetType().FullName, lPlr.mStateInGame, MpPlayerStateInRoom.MPPSR_ObserverRefilling);
                    break;
                }
                if (lPlr.mCashTotal < pCashValue)
                {
                    GenLog.LogError("{0}.RefillPlayerCash(): aPlr.mCashTotal ({1}) < pCashValue ({2})", GetType().FullName, lPlr.mCashTotal, pCashValue);
                    break;
                }

                lPlr.mCashGame = lPlr.mCashGame + pCashValue;
                lPlr.mCashTotal -= pCashValue;

                lPlr.mAutoRefill = Convert.ToBoolean(pAutoRebuy);
                break;
            }
        }
    }

    /// <summary>
    /// Takes the boot from every movable seat into the pot and side pot. The pot total is set to
    /// the boots' sum and the stake to twice the boot, so 4 players and a boot of 10 give a pot of
    /// 40 and mLastRaiseRound 20. A seat left without cash goes all in.
    /// </summary>
    void CollectBootAmount()
    {
        UInt64 lBootTotal = 0;
        for (int lPIx = 0; lPIx < mRoom.mPlayers.Length; lPIx++)
        {
            if (PlayerAllowedMove(lPIx) == true)
            {
                lBootTotal += (UInt64)mRoom.mBootAmt;
                Player lPlr = mRoom.mPlayers[lPIx];
                lPlr.mBetAccu += mRoom.mBootAmt;
                lPlr.mCashGame -= mRoom.mBootAmt;
                lPlr.mBettype = TPBetType.TPBT_BOOTAMT;//Boot
                lPlr.mLastBet = mRoom.mBootAmt;

                mPot.mPlayerBets[lPIx] = mRoom.mBootAmt;
                mPot.mPlayerIDs[lPIx] = lPlr.mPlayerID;

                if (lPlr.mCashGame <= 0)
                {
                    lPlr.mBlindStatus = MpPlayerBlindStatus.MPPBS_AllIn;//All in
                }

                // Called after the boot is deducted, so UpdateSidepot can see a seat the boot left
                // without cash.
                UpdateSidepot(lPIx, mRoom.mBootAmt, TPBetType.TPBT_BOOTAMT);
            }
        }
        if (lBootTotal > 0)
        {
            mGameState.mTotalPotCash = lBootTotal;
            mGameState.mLastRaiseRound = mRoom.mBootAmt * 2;
        }
        else
        {
            GenLog.LogWarning("{0}, Boot Amount is less then 0", GetType().FullName);
        }

    }
    #endregion
    #endregion

    /// <summary>
    /// Handles named requests from clients. Each kind checks its own sender and state, and payloads
    /// are cast to the expected shape, so a wrong shape throws.
    /// </summary>
    public void PlayerRequest(string pPlayerID, string pRequestType, object pData)
    {
        if (pRequestType == "SideShow")
        {
            // Only the current mover may ask, and only while the table waits for that move; the
            // target is the previous movable seat.
            if (mState != MpGamePlayState.MPGPS_WaitPlrMove || pPlayerID != mRoom.mPlayers[mMoverIx].mPlayerID)
            {
                return;
            }
            mState = MpGamePlayState.MPGPS_RequestSideShow;
            mGameState.mSideShowTarget = PreviousValidPlayer(mMoverIx);

            string[] lArgs = new string[1];
            lArgs[0] = mRoom.mPlayers[mMoverIx].mDisplayName;

            // Every occupied seat except the target is told about the request.
            List<int> lIxL = new List<int>();
            for (int lIx = 0; lIx < mRoom.mPlayers.Length; lIx++)
            {
                if (lIx != mGameState.mSideShowTarget && mRoom.mPlayers[lIx].mIsInitialized == true)
                {
                    lIxL.Add(lIx);
                }
            }
            MpokerMsg.ServerSendsMessageString lMsg = new MpokerMsg.ServerSendsMessageString();
            lMsg.mArgs = lArgs;
            lMsg.mMessage = "UI.TeenPatti.SideShowRequested";
            lMsg.mStatusCode = 2;
            lMsg.mTimer = 5.0f;

            List<object> lParam = new List<object>();
            lParam.Add(lIxL.ToArray());
            lParam.Add(lMsg);

            mMessageSender(MPEventID.MsgServerSendTextMessageToClients, lParam);

            mMessageSender(MPEventID.MsgServerVaryingCardGame, -1);//Display Side Show Message
        }
        else if (pRequestType == "SeeCards")
        {
            GenLog.Log("{0}, Player Requested see cards ", GetType().FullName);
            GenLog.Assert(pData is int);

            // pData must box the seat index as an int; that seat becomes seen at once.
            int lPlrIx = (int)pData;
            mRoom.mPlayers[lPlrIx].mSeenStatus = TPPlayerStatus.TPBT_SEEN;

            mMessageSender(MPEventID.MsgServerPlayerChangedSeenStatus, lPlrIx);
        }
        else if(pRequestType == "SideShowResult")
        {
            // Only the target may answer, and only while the answer is awaited. The initiator and
            // target are taken again from the mover's position.
            if (mState != MpGamePlayState.MPGPS_WaitSideShowResponse || pPlayerID != mRoom.mPlayers[mGameState.mSideShowTarget].mPlayerID)
            {
                return;
            }
            int lSideShowResult = (int)pData;
            mGameState.mSideShowInitiator = mMoverIx;
            mGameState.mSideShowTarget = PreviousValidPlayer(mMoverIx);

            Player lSSInitator = mRoom.mPlayers[mGameState.mSideShowInitiator];
            Player lSSTarget = mRoom.mPlayers[mGameState.mSideShowTarget];

            // A result of 1 accepts: both seats are sent in a show-cards event, and the hands are
            // compared after 5 seconds. Any other value declines, and the initiator just pays the
            // seen minimum.
            if (lSideShowResult == 1)//Accept
            {
                short[] lSideShowPlrs = new short[]{lSSInitator.mIx, lSSTarget.mIx};
                object[] lParam = new object[2];
                lParam[0] = lSideShowPlrs;
                lParam[1] = lSideShowPlrs;
                mMessageSender(MPEventID.MsgServerShowCards, lParam);
                mState = MpGamePlayState.MPGPS_CardShowSideShowPlrs;
                mStateTimer = 5.0f;
            }
            else
            {
                SendTextToPlayers("UI.SideshowDecline", -1, null, 5.0f, 0);
                HandleMove(TPBetType.TPBT_BET, mAllowedMoves.mMinimumRaiseSeen, mMoverIx, false);
                mState = MpGamePlayState.MPGPS_CheckBettingRoundEnded;
            }
        }
        else if(pRequestType == "ClientSendsGameOptions")
        {
            GenLog.Log("{0}, Client {1} Sent Game Options", GetType().FullName, pPlayerID);
            // Only the dealer may send options, and only while they are awaited. The first element
            // is a short array whose first value is the game type.
            if (mState != MpGamePlayState.MPGPS_WaitVariationOptions || pPlayerID != mRoom.mPlayers[mGameState.mDealerIx].mPlayerID)
            {
                return;
            }
            object[] lOptions = (object[])pData;
            
            short[] lOption = (short[])lOptions[0];
            HandlePlayerSendsGameVariationOptions(lOption[0], lOptions);
        }
        else if(pRequestType == "ClientSendsTipsDealer")
        {
            // The tip amount is the first value of the long array in the third element. It is
            // clamped between 0 and the player's game cash, and only a positive tip produces a
            // rake record.
            object[] lTipData = (object[])pData;
            long[] lAmt = (long[])lTipData[2];
            
            GenLog.Log("{0}, Client {1} Tips Dealer {2} ", GetType().FullName, pPlayerID, lAmt[0]);
            Player lPlayer = GetPlayer(pPlayerID);
            if (lPlayer == null)
            {
                GenLog.LogError("{0}, Tipping player with ID {1} not in the room!", GetType().FullName, pPlayerID);
                return;
            }
            Int64 lActualTipAmt = lAmt[0];
            
            if (lActualTipAmt > lPlayer.mCashGame)
            {
                lActualTipAmt = lPlayer.mCashGame;
            }
            if (lActualTipAmt < 0)
            {
                lActualTipAmt = 0;
            }
            lPlayer.mCashGame -= lActualTipAmt;

            
            object[] lTipResult = new object[3] { lPlayer.mPlayerID, lPlayer.mIx, lActualTipAmt};
            mMessageSender(MPEventID.MsgServerSendTipDealerResult, lTipResult);
            mMessageSender(MPEventID.MsgServerWaitBeforeDeal, (int)lPlayer.mIx);

            
            if (lActualTipAmt <= 0)
            {
                return;//No Tip, No Rake Data
            }
            MpRake lRakeData = CreateRakeDataForPlayerTipToDealer(lPlayer.mPlayerID, lActualTipAmt);
            object[] lData2 = new object[2];
            lData2[0] = lRakeData;
            lData2[1] = false;
            mMessageSender(MPEventID.MsgServerUpdateRakeStats, lData2);
        }
    }

	/// <summary>
	/// Settles an accepted side show. Both hands are scored with the variant's evaluator, the loser
	/// folds, and the initiator pays the seen minimum win or lose. Returns the losing player.
	/// </summary>
	private Player HandleSideShow(Player pMover, Player pTarget)
	{
		Int64 lBet = mAllowedMoves.mMinimumRaiseSeen;

		mGameState.mLastIx = mMoverIx;

		PokerEvalResult[] lHandRes = new PokerEvalResult[2];

		bool lAscending = true;

		if (mGameType == MPGameTypes.GT31_Muflis)
		{
			lAscending = false;
		}
        try
        {
            if (mGameType == MPGameTypes.GT30_Royal || mGameType == MPGameTypes.GT31_Muflis)
            {
                lHandRes[0] = GenTeenPattiEval.Eval3(pMover.mCards);
                lHandRes[1] = GenTeenPattiEval.Eval3(pTarget.mCards);
            }
            else if (mGameType == MPGameTypes.GT34_1Discard)
            {
                lHandRes[0] = GenTeenPattiEval.EvalCombi3(pMover.mCards, lAscending);
                lHandRes[1] = GenTeenPattiEval.EvalCombi3(pTarget.mCards, lAscending);
            }
            else if (mGameType == MPGameTypes.GT32_Fix_Alter || mGameType == MPGameTypes.GT35_LittiJoker || mGameType == MPGameTypes.GT37_FixedJoker || mGameType == MPGameTypes.GT38_FoldingJokers)
            {
                List<MpPlayingCard> lCnCrd = new List<MpPlayingCard>();
                foreach (MpPlayingCard[] lSet in mGameState.mCommunityCards)
                {
                    lCnCrd.AddRange(lSet);
                }

                MpJokerData lJokerData = GenTeenPattiEval.GenerateJokers(lCnCrd, mGameType);
                lHandRes[0] = GenTeenPattiEval.Eval3WithJokers(pMover.mCards, lJokerData.mJokers, lAscending).mResult;
                lHandRes[1] = GenTeenPattiEval.Eval3WithJokers(pTarget.mCards, lJokerData.mJokers, lAscending).mResult;
            }
            else if (mGameType == MPGameTypes.GT33_1Assume)//the second param is not applicable, but passed anyway to keep function signature uniformity
            {
                lHandRes[0] = GenTeenPattiEval.Eval2(pMover.mCards, lAscending).mResult;
                lHandRes[1] = GenTeenPattiEval.Eval2(pTarget.mCards, lAscending).mResult;
            }
            else if (mGameType == MPGameTypes.GT36_CloseTo)
            {
                lHandRes[0] = GenTeenPattiEval.EvalCloseTo(mConfig.mCloseTo, pMover.mCards, lAscending).mResult;
                lHandRes[1] = GenTeenPattiEval.EvalCloseTo(mConfig.mCloseTo, pTarget.mCards, lAscending).mResult;
            }
        }
        catch (Exception e)
        {
            GenLog.LogError("HandleSideShow(): {0}\n{1}", e.Message, e.StackTrace);
        }

        Player lLosingPlayer = null;
        // Ties go against the initiator. In normal ranking the mover loses when not strictly
        // higher, and in Muflis when not strictly lower.
        if ((lAscending == true && lHandRes[0].mHandScore <= lHandRes[1].mHandScore) || (lAscending == false && lHandRes[0].mHandScore >= lHandRes[1].mHandScore))
        {
            pMover.mBlindStatus = MpPlayerBlindStatus.MPPBS_Folded;
            lLosingPlayer = pMover;
        }
        else
        {
            pTarget.mBlindStatus = MpPlayerBlindStatus.MPPBS_Folded;
            lLosingPlayer = pTarget;
        }


        // The initiator's bet goes into the pot whether they won or lost.
        pMover.mLastBet = lBet;

        pMover.mBettype = TPBetType.TPBT_BET;//Bet
        pMover.mCashGame -= lBet;
        pMover.mBetAccu += lBet;

        mPot.mPlayerBets[mMoverIx] += lBet;
        mPot.mPlayerIDs[mMoverIx] = pMover.mPlayerID;
        mGameState.mTotalPotCash += (UInt64)lBet;

        lLosingPlayer.mBettype = TPBetType.TPBT_PACK;//Fold
        mGameState.mBets[mMoverIx].Add(new PlayerBetData(lBet, TPBetType.TPBT_BET));


        UpdateSidepot(mMoverIx, lBet, pMover.mBettype);

        // The initiator is marked all in only after winning; a losing initiator stays folded.
        if (pMover.mCashGame <= 0 && (pMover.mPlayerID != lLosingPlayer.mPlayerID))
        {
            pMover.mBlindStatus = MpPlayerBlindStatus.MPPBS_AllIn;
        }
        if (lLosingPlayer.mPlayerID != pMover.mPlayerID)
        {
            mMessageSender(MPEventID.MsgServerShowLooserFromSideShow, lLosingPlayer.mPlayerID);
        }

        return lLosingPlayer;
    }

    /// <summary>
    /// Applies variant options and always ends in ReceivedVariationOptions. An int payload, used by
    /// timeouts and fixed rooms, selects defaults. Otherwise the payload is an object array. Its
    /// first element is a short array with the show-at-show flag at index 1, and its second an int
    /// array for Close-To. Its third is a long array of pot thresholds, or the Folding Jokers round
    /// limit.
    /// </summary>
    private void HandlePlayerSendsGameVariationOptions(short pGameType, object pGameOptions)
    {
	    if(pGameType == (short)MPGameTypes.GT32_Fix_Alter
		    ||  pGameType == (short)MPGameTypes.GT35_LittiJoker
		    ||  pGameType == (short)MPGameTypes.GT37_FixedJoker
		    ||  pGameType == (short)MPGameTypes.GT38_FoldingJokers)
	    {
            if(pGameOptions is int)
            {
			    Int64 lPotVal = mRoomConfig.mPotMax;
			    if (lPotVal <= 0)
			    {
				    lPotVal = 4000;
			    }

				// Default thresholds are a quarter and a half of the pot limit, so a limit of 4000
				// gives 1000 and 2000.
				mConfig.mJokerSeeds = pGameType == (short)MPGameTypes.GT35_LittiJoker ? 1 : 2;//Litti Deals One
				mConfig.mSeenRoundsMax = 3;//Folding Jokers: The Chooser's Default
				mConfig.mFixAlterCardsShowAtShow = false;
				mConfig.mComnCardShowPotVal = new long[2] { lPotVal / 4, lPotVal / 2 };
            }
            else
            {
                object[] lOptions = (object[])pGameOptions;
                
			    short[] lShortOptions = (short[])lOptions[0];
			    long[] lLongOptions = (long[])lOptions[2];



				mConfig.mFixAlterCardsShowAtShow = lShortOptions[1] == 1 ? true : false;
				mConfig.mComnCardShowPotVal = new long[2];
				// The number of thresholds sent sets the joker count.
				mConfig.mJokerSeeds = lLongOptions.Length;

			    if (pGameType == (short)MPGameTypes.GT32_Fix_Alter)
			    {
				    // Fix Alter stores its two thresholds in rising order, so the lower one
				    // releases the first joker.
				    if (lLongOptions[1] > lLongOptions[0])
				    {
					    mConfig.mComnCardShowPotVal[0] = lLongOptions[0];
					    mConfig.mComnCardShowPotVal[1] = lLongOptions[1];
				    }
				    else
				    {
					    mConfig.mComnCardShowPotVal[0] = lLongOptions[1];
					    mConfig.mComnCardShowPotVal[1] = lLongOptions[0];
				    }
			    }
			    else if (pGameType == (short)MPGameTypes.GT35_LittiJoker)
			    {
				    // Litti Joker has one threshold, copied to both slots.
				    mConfig.mComnCardShowPotVal[0] = lLongOptions[0];
				    mConfig.mComnCardShowPotVal[1] = lLongOptions[0];
			    }
			    else if (pGameType == (short)MPGameTypes.GT37_FixedJoker)
			    {
				    mConfig.mComnCardShowPotVal = new long[mConfig.mJokerSeeds];
				    // Fixed Joker sorts the thresholds ascending, one per joker, so {3000, 1000,
				    // 2000} becomes {1000, 2000, 3000}.
				    Array.Sort(lLongOptions);
				    int lDupCount = 0;
				    for (int i = 0; i < mConfig.mComnCardShowPotVal.Length; i++)
				    {
					    mConfig.mComnCardShowPotVal[i] = lLongOptions[lDupCount];

					    if (lDupCount < mConfig.mJokerSeeds - 1)
					    {
						    lDupCount++;
					    }
				    }
			    }
			    else if (pGameType == (short)MPGameTypes.GT38_FoldingJokers)
			    {
				    // Folding Jokers ignores thresholds; its first long option is the seen-round
				    // limit.
				    mConfig.mJokerSeeds = 3;
				    mConfig.mComnCardShowPotVal[0] = 0;
				    mConfig.mComnCardShowPotVal[1] = 0;

				    mConfig.mSeenRoundsMax = (short)lLongOptions[0];
			    }
            }
            string lDbg = string.Empty;
			for (int i = 0; i < mConfig.mComnCardShowPotVal.Length; i++)
			{
				lDbg += string.Format("Card{0} Show pot: [{1}] ", i + 1, mConfig.mComnCardShowPotVal[i]);
			}
			

			GenLog.Log("{0}: HandlePlayerSendsGameVariationOptions(): Game: {1}, ShowCardsAtShow: {2}, {3}", GetType().FullName, pGameType, mConfig.mFixAlterCardsShowAtShow, lDbg);
	    }

        if(pGameType == (short)MPGameTypes.GT36_CloseTo)
        {
            if(pGameOptions is int)
            {
		        // Without options the Close-To target is 777.
		        mConfig.mCloseTo = 777;
            }
            else
            {
                object[] lOptions = (object[])pGameOptions;
                int[] lIntOptions = (int[])lOptions[1];

                mConfig.mCloseTo = lIntOptions[0];
            }
        }



        mState = MpGamePlayState.MPGPS_ReceivedVariationOptions;
    }

    /// <summary>
    /// Runs once per resolved move. In blind play it counts the blind orbit, and ends blind play
    /// once every movable player has moved while seen, restarting the seen orbit at the last seen
    /// mover. In seen play it counts the seen orbit and, on reaching the last round, names the
    /// player who will move last. Clients get fresh stats whenever a counter changed.
    /// </summary>
    private void UpdateMiscCountersPerMove()
    {
	    bool lChanged = false;
        if(mGameState.mBlindRounds == true)
        {
            if (mRoomConfig.mTpBlindRoundMode >= 0)
            {
                // Each move takes one from the orbit. At zero the orbit count rises, and the
                // counter refills from the active count that CollectPlayerStats just set.
                mGameState.mBlindBettingPlrLeftCntr--;
                if (mGameState.mBlindBettingPlrLeftCntr <= 0)
                {
                    mGameState.mBlindBettingRoundsCounter++;
                    mGameState.mBlindBettingPlrLeftCntr = mGameState.mBlindBettingNumPlrs;
                    lChanged = true;
                }
            }

            bool lCounterUpdateReq = false;

            for (int i = 0; i < mRoom.mPlayers.Length; i++)
            {
                if (PlayerAllowedMove(i) == true && mGameState.mPlayerMovedAfterSeen[i] == false)
                {
                    lCounterUpdateReq = true;
                    break;
                }
            }

            if (lCounterUpdateReq == false)
            {
                //Turning Off Blind Round 'cause All "active" players are Seen
                SwitchPlayersToSeen(true);
                mGameState.mBlindRounds = false;
                lChanged = true;

                // The seen orbit restarts at the last seen mover with the moves left one below the
                // orbit length, in rooms with seen-round mode 0 or more.
                ResetRoundCounters(mGameState.mLastSeenMover, -1, 0);
            }
        }
        else
        {
            if (mRoomConfig.mSeenRoundMode < 0)
            {
                return;
            }

            if (mRoomConfig.mSeenRoundMode >= 0)
            {
                mGameState.mSeenRoundsPlrLeftCntr--;
                if (mGameState.mSeenRoundsPlrLeftCntr <= 0)
                {
                    mGameState.mSeenRoundsCounter++;
                    mGameState.mSeenRoundsPlrLeftCntr = mGameState.mSeenRoundsNumPlrs;
                    lChanged = true;
                }
            }

            // The last-round check runs when a counter changed or while the warning has not yet
            // been given.
            if (lChanged == true || mGameState.mMsgGameEndGiven == false)
            {
                bool lLastRound = false;
                if (mGameType == MPGameTypes.GT38_FoldingJokers)
                {
                    if (mGameState.mSeenRoundsCounter == mConfig.mSeenRoundsMax - 1)
                    {
                        lLastRound = true;
                    }
                }
                else if (mGameState.mActivePlayerNum > 2 || mRoomConfig.mTwoPlrSpecialMode == 0)
                {
                    if (mGameState.mSeenRoundsCounter == mRoomConfig.mTpMaxSeenRounds - 1)
                    {
                        lLastRound = true;
                    }
                }

                if (lLastRound == true)
                {
                    mGameState.mMsgGameEndGiven = true;
                    if (IsGameFinished() == false)
                    {
                        // The named player is the last of the orbit: the (n-1)-th movable seat
                        // after the orbit's start.
                        int lPlrIx = NthValidPlayer(mGameState.mSeenRoundsNumPlrs - 1, mGameState.mSeenRoundStartPlrIx);
                        string lPlrName = mRoom.mPlayers[lPlrIx].mDisplayName;
                        SendTextToPlayers("UI.Tp.GameWIllEndRound", -1, new string[] { lPlrName }, 4.0f, 2);
                    }
                }
            }
        }


        if(lChanged == true)
	    {
		    SendTpGameStats();
	    }
    }

    /// <summary>
    /// Counts one round per call in rooms with mode 0 for the current phase: seen rounds after
    /// blind play ends, blind rounds before.
    /// </summary>
    private void UpdateMiscCountersPerRound()
	{
		bool changed = false;
        if (mGameState.mBlindRounds == false)
        {
	        if (mRoomConfig.mSeenRoundMode == 0)
	        {
		        mGameState.mSeenRoundsCounter++;
                changed = true;
	        }
        }
		else if (mRoomConfig.mTpBlindRoundMode == 0)
		{
			mGameState.mBlindBettingRoundsCounter++;
			changed = true;
		}
		
		if (changed)
		{
			SendTpGameStats();
		}
	}
    /// <summary>
    /// Restarts counting in the current phase when the room mode for it is at least pRoundMode and
    /// the phase's limit is not yet reached. The round count returns to 0, the moves left become
    /// the orbit length plus pPlrLeftCounterAdjustment, and pPlayerIx becomes the orbit start.
    /// </summary>
    private void ResetRoundCounters(int pPlayerIx, int pPlrLeftCounterAdjustment, int pRoundMode)
    {
	    bool lChanged = false;
        if(mGameState.mBlindRounds == true)
        {
            if (mRoomConfig.mTpBlindRoundMode >= pRoundMode && mGameState.mBlindBettingRoundsCounter < mRoomConfig.mBlindRounds)
            {
                mGameState.mBlindBettingRoundsCounter = 0;
                mGameState.mBlindBettingPlrLeftCntr = mGameState.mBlindBettingNumPlrs + pPlrLeftCounterAdjustment;
                lChanged = true;
                mGameState.mBlindBettingLastPlrIx = pPlayerIx;
            }

        }
        else
        {
	        short lOverRideMax = mRoomConfig.mTpMaxSeenRounds;
	        if(mGameType == MPGameTypes.GT38_FoldingJokers)
	        {
		        lOverRideMax = mConfig.mSeenRoundsMax;
	        }


            if (mRoomConfig.mSeenRoundMode >= pRoundMode && mGameState.mSeenRoundsCounter < lOverRideMax)
            {
                mGameState.mSeenRoundsCounter = 0;
                mGameState.mSeenRoundsPlrLeftCntr = mGameState.mSeenRoundsNumPlrs + pPlrLeftCounterAdjustment;
                lChanged = true;
                mGameState.mSeenRoundStartPlrIx = pPlayerIx;
            }
        }

        if (lChanged == true)
        {
            SendTpGameStats();
        }
    }
    /// <summary>
    /// Reset Seen Counter When Player Folds
    /// </summary>
    private bool ResetSeenCounter(MPGameTypes pGameType, int pFoldedPlrIx)
    {
        // In Folding Jokers, a fold during seen play restarts the seen-round count from the seat
        // after the folder, as long as the limit is not yet reached. Returns whether anything
        // changed; during blind play it returns false at once.
        if(mGameState.mBlindRounds == true)
        {
	        return false;
        }

        GenLog.Log("{0}: ResetSeenCounter({1})", GetType().FullName, pGameType);

        bool lChanged = false;
        if (pGameType == MPGameTypes.GT38_FoldingJokers)
        {
            if (mGameState.mSeenRoundsCounter < mConfig.mSeenRoundsMax)
            {
                mGameState.mSeenRoundsCounter = 0;
                mGameState.mSeenRoundsPlrLeftCntr = mGameState.mSeenRoundsNumPlrs;
                lChanged = true;
                mGameState.mSeenRoundStartPlrIx = NextValidPlayer(pFoldedPlrIx);
            }
        }

        if (lChanged == true)
        {
            SendTpGameStats();
            return lChanged;
        }
        return lChanged;
    }


    /// <summary>
    /// Turns every blind movable player to seen, then notifies every occupied seat, adding an "all
    /// seen" text when requested. Exceptions from sending are logged per seat, so the remaining
    /// seats are still processed.
    /// </summary>
    private void SwitchPlayersToSeen(bool pSendTextMsg)
    {
        for (int i = 0; i < mRoom.mPlayers.Length; i++)
        {
            if (mRoom.mPlayers[i].mIsInitialized == true)
            {
                if (mRoom.mPlayers[i].mSeenStatus == TPPlayerStatus.TPBT_BLIND && PlayerAllowedMove(i) == true)
                {
                    mRoom.mPlayers[i].mSeenStatus = TPPlayerStatus.TPBT_SEEN;
                }

                try
                {
                    mMessageSender(MPEventID.MsgServerSwitchedToSeen, (short)i);
                    if(pSendTextMsg == false)
                    {
                        continue;
                    }

                    SendTextToPlayers("UI.AllSeen", (short)i, null, 3.0f, 0);
                }
                catch (Exception e)
                {
                    GenLog.LogError("Server: {0}: {1}\n{2}", GetType().FullName, e.Message, e.StackTrace);
                }
            }
        }
    }

    /// <summary>
    /// Sends round status as seven values: blind orbit count, seen orbit count and pot limit, then
    /// the seat and name of the blind orbit's last mover, then the seat and name of the seen
    /// orbit's last mover. The phase not in use has its count set to -1, and unknown seats stay -1
    /// with name "NA".
    /// </summary>
    private void SendTpGameStats()
    {
        object[] lParam = new object[] { mGameState.mBlindBettingRoundsCounter, mGameState.mSeenRoundsCounter, mRoomConfig.mPotMax, -1, "NA", -1, "NA" };
        if (mGameState.mBlindRounds == true)
        {
            lParam[1] = -1;
            if (mRoomConfig.mTpBlindRoundMode >= 0)
            {

                if (mGameState.mActivePlayerNum > 2 || mRoomConfig.mTwoPlrSpecialMode == 0 || mGameState.mSeenPlayers == 0)
                {
                    // An orbit of 3 starting at seat 1, with seats 1, 2 and 4 movable, ends at
                    // NthValidPlayer(2, 1), which is seat 4.
                    int lPlrIx = NthValidPlayer(mGameState.mBlindBettingNumPlrs - 1, mGameState.mBlindBettingLastPlrIx);
                    if (lPlrIx >= 0)
                    {
                        lParam[3] = lPlrIx;
                        lParam[4] = mRoom.mPlayers[lPlrIx].mDisplayName;
                    }
                }
            }
        }
        else
        {
            lParam[0] = -1;
            if (mRoomConfig.mSeenRoundMode >= 0 || mRoomConfig.mTpBlindRoundMode < 0)
            {
                if ( mGameState.mActivePlayerNum > 2 || mRoomConfig.mTwoPlrSpecialMode == 0)
                {
	                int lPlrIx = NthValidPlayer(mGameState.mSeenRoundsNumPlrs - 1, mGameState.mSeenRoundStartPlrIx);
	                if(lPlrIx >= 0)
	                {
		                lParam[5] = lPlrIx;
		                lParam[6] = mRoom.mPlayers[lPlrIx].mDisplayName;
	                }
                }
            }
        }



        mMessageSender(MPEventID.MsgServerChangeBettingRound, lParam);
    }

    /// <summary>
    /// Sends a text message with its arguments, display timer and status code to the clients. A
    /// null argument list is replaced by a single empty string.
    /// </summary>
    private void SendTextToPlayers(string pMessageTxt, short pPlayerIx, string[] pArgs = null, 
        float pTimer = 3.0f, short pStatusCode = 0)
    {
        MpokerMsg.ServerSendsMessageString lMsg = new MpokerMsg.ServerSendsMessageString();

        lMsg.mMessage = pMessageTxt;
        lMsg.mPlayerIx = pPlayerIx;
        lMsg.mStatusCode = pStatusCode;
        lMsg.mTimer = pTimer;

        lMsg.mArgs = pArgs;
        if (lMsg.mArgs == null)
        {
            lMsg.mArgs = new string[] { string.Empty };
        }

        mMessageSender(MPEventID.MsgServerSendTextMessageToClients, lMsg);
    }
}
