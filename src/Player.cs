/*
 * Holds one seat's identity, connection, cash, betting and card state as public fields that other
 * code reads and writes directly. Reset blanks most of that state so the instance can be reused,
 * and Clone makes a shallow copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : System.ICloneable
{
	public const short HUMANPLAYER = 0;
	public const short COMPUTERPLAYER = 1;

	public string mPlayerID = string.Empty;
	public short mIx = -1;
	public string mDisplayName = string.Empty;
	public short mPlayerType = -1;

	public short mStateInGame = -1;

	public bool mIsInitialized;

	public bool mConnected;
	public float mTimer = -1;
	
	public long mCashRefill;
	public long mCashGame;
	public long mCashTotal;
	public long mCashWinLoss;
	public long mCashLoan;

	public bool mAutoRefill = false;
	public bool mRefillMax = false;

	public short mBettype = MpBetType.MPBT_None;
	public short mBlindStatus = MpPlayerBlindStatus.MPPBS_Normal;
	public short mSeenStatus = TPPlayerStatus.TPBT_BLIND;

	public long mLastBet;				// Sum of bets of the last betting round.
	public long mBetAccu;				// Accumulated (gross) bets made during the current hand.
	public long mWinAccu;				// Gross winnings on last game.
	public bool mHasRaisedThisRound = false;

	public short mTimeOuts = 0;

	public int mConfigFlag = 0;

	public MpPlayingCard[] mCards;
	public MpPlayingCard[] mDroppedCards;

	public Dictionary<short, PlayerGameTypeStats> mGameStats;

	public Player()
	{
	}

	/// <summary>
	/// Blanks the identity, cash, betting and card fields. mGameStats is kept and emptied when
	/// present, or created when null, so it is never null after this call.
	/// </summary>
	public void Reset ()
	{
		mIsInitialized = false;
		mPlayerID = string.Empty;
		mDisplayName = string.Empty;
		mPlayerType = -1;
		mStateInGame = -1;

		mConnected = false;
		mTimer = -1;

		mCashRefill = 0;
		mCashGame = 0;
		mCashTotal = 0;
		mCashWinLoss = 0;
		mCashLoan = 0;

		mAutoRefill = false;
		mRefillMax = false;

		mBettype = MpBetType.MPBT_None;
		mBlindStatus = MpPlayerBlindStatus.MPPBS_Normal;

		mLastBet = 0;
		mBetAccu = 0;
		mWinAccu = 0;
		mHasRaisedThisRound = false;

		mTimeOuts = 0;

		mCards = null;

		mDroppedCards = null;

		if (mGameStats != null)
		{
			mGameStats.Clear ();
		}
		else
		{
			mGameStats = new Dictionary<short, PlayerGameTypeStats> ();
		}
	}

	/// <summary>
	/// MemberwiseClone copies fields shallowly, so the copy shares the mCards and mDroppedCards
	/// arrays and the mGameStats dictionary with the original.
	/// </summary>
	public object Clone()
	{
		return this.MemberwiseClone();
	}
}
