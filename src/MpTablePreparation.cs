/*
 * Defines the value types the table and match code share. These are hand-rank codes with their
 * text keys, cards that carry a bit mask, a 52-card deck with sequential and random dealing, and
 * plain holders for allowed moves, pot winners, jokers and a room selection. Init must run on a
 * deck before dealing. Each dealing method then returns cards until its own counter runs out, and
 * after that a card with suit and value -1 and no bits. RoomDataForMatch is the input of
 * GenLocalDataCache.UpdatePlayParam, which copies its fields into the stored bet settings.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MpPokerHandRank5
{
    public const short None = 23;
    public const short UnmatchedBet = 24;
    public const short Folded = 25;
    public const short HighCard = 26;
    public const short OnePair = 27;
    public const short TwoPair = 28;
    public const short ThreeOfAKind = 29;
    public const short Straight = 30;
    public const short Flush = 31;
    public const short FullHouse = 32;
    public const short Quads = 33;
    public const short StraightFlush = 34;
    public const short RoyalFlush = 35;

    /// <summary>
    /// Returns a text key rather than display text; any code outside 23 to 35 gives the
    /// invalid-value key.
    /// </summary>
    public static string ToString(short pHandType)
    {
        switch (pHandType)
        {
            case MpPokerHandRank5.None: return "Game.EmptyString";
            case MpPokerHandRank5.UnmatchedBet: return "Game.TexasHand000_UnmatchedBet";
            case MpPokerHandRank5.Folded: return "Game.TexasHand000_OthersFolded";
            case MpPokerHandRank5.HighCard: return "Game.TexasHand00_HighCard";
            case MpPokerHandRank5.OnePair: return "Game.TexasHand01_Pair";
            case MpPokerHandRank5.TwoPair: return "Game.TexasHand02_TwoPair";
            case MpPokerHandRank5.ThreeOfAKind: return "Game.TexasHand03_Three";
            case MpPokerHandRank5.Straight: return "Game.TexasHand04_Straight";
            case MpPokerHandRank5.Flush: return "Game.TexasHand05_Flush";
            case MpPokerHandRank5.FullHouse: return "Game.TexasHand06_FullHouse";
            case MpPokerHandRank5.Quads: return "Game.TexasHand07_FourOfKind";
            case MpPokerHandRank5.StraightFlush: return "Game.TexasHand08_StraightFlush";
            case MpPokerHandRank5.RoyalFlush: return "Game.TexasHand09_RoyalFlush";
           
        }
        return "Game.InvalidValue";
    }
};

//******************************************
public class MpCardShifts
{
    public MpCardShifts() {}
    /// <summary>
    /// RankShifts is indexed by card value 0 to 12 and SuiteShifts by suit 0 to 3; a card's mBits
    /// sets one bit taken from each table.
    /// </summary>
    static public short[] RankShifts = new short[] { 48, 0, 4, 8, 12, 16, 20, 24, 28, 32, 36, 40, 44 };
    static public short[] SuiteShifts = new short[] { 52, 55, 58, 61 };
}

//******************************************
public struct MpPlayingCard
{ 
    public short  mSuite;
    public short  mVal;
    public UInt64 mBits;
    
    public  MpPlayingCard(short pSuite, short pVal)
    {
        mSuite = pSuite;
        mVal   = pVal;
        // mBits holds one suit bit and one rank bit. Suit must be 0..3 and value 0..12, or the
        // array index throws; the deck's (-1, -1) end marker is therefore built without it.
        mBits  = ((UInt64) 1 << (int) MpCardShifts.SuiteShifts[pSuite]) | ((UInt64) 1 << (int) MpCardShifts.RankShifts[pVal]);
    }
    
    public void Set(short pSuite, short pVal)
    {
        mSuite = pSuite;
        mVal   = pVal;
        mBits  = ((UInt64) 1 << (int) MpCardShifts.SuiteShifts[pSuite]) | ((UInt64) 1 << (int) MpCardShifts.RankShifts[pVal]);
    }
    
    /// <summary>
    /// Recomputes mBits after mSuite or mVal were assigned directly.
    /// </summary>
    public void CalcBits()
    {
        mBits   = ((UInt64) 1 << (int) MpCardShifts.SuiteShifts[mSuite]) | ((UInt64) 1 << (int) MpCardShifts.RankShifts[mVal]);
    }
}

//**********************************
public struct MpPlayingCardDeck
{
    public MpPlayingCard[] mCards;
    
    /// <summary>
    /// mIx counts the cards GetNextCard has handed out, and mRandomIx is the last index of the
    /// undealt region used by GetNextCardRandom; the two counters are independent.
    /// </summary>
    int mIx;   //used for sequential access
    int mRandomIx;
    
    //need to set to 0 when initializing deck
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short    mShuffleCountValue;
    public short     mShuffleCount 
	{
        get { return mShuffleCountValue;  }
        set { mShuffleCountValue = value; } 
    }
    
    public void Init()
    {
        mIx = 0;
        mShuffleCount = 0;
        
        // An existing array is reused and overwritten in order, so Init also undoes any reordering
        // left by random dealing.
        if(mCards == null)
        {
            mCards = new MpPlayingCard[52];
        }
        
        // Filled suit by suit, so after Init a card's index is suit*13 + value; suit 2, value 5
        // sits at 31.
        int CardCount = 0;
        for (short SuiteIx = 0; SuiteIx <= 3 ; SuiteIx++)
        {
            for (short RankIx = 0; RankIx < 13 ; RankIx++)
            {
                mCards[CardCount++] = new MpPlayingCard(SuiteIx, RankIx);
            }    
        }    
        mRandomIx = mCards.Length - 1;    
    }
    
    /// <summary>
    /// Resets both counters without restoring the card order, so random dealing restarts from the
    /// order earlier random draws left behind.
    /// </summary>
    public void InitCardCounter()
    {
       mIx = 0;
       mRandomIx = mCards.Length - 1;
    }
    
    public MpPlayingCard GetNextCard() 
    {
        // Once 52 cards are dealt this returns the marker card -1, -1 (no bits).
        if(mIx >= 52)
        {
            return new MpPlayingCard { mSuite = -1, mVal = -1 };
        }
        return(mCards[mIx++]);
    }
    
    public MpPlayingCard GetNextCardRandom() 
    {
        if(mRandomIx < 0)
        {
            return new MpPlayingCard { mSuite = -1, mVal = -1 };
        }
        
        // Picks a card from the undealt region, which starts at index 0 and ends at mRandomIx.
        int Ix = UtilRNG.Rand(0, mRandomIx);
        
        // When the last undealt slot itself is picked, no swap is needed.
        if(Ix == mRandomIx)
        {
            mRandomIx--;
            return mCards[Ix]; 
        }  
            
        // The picked card is swapped into the last undealt slot and the region shrinks by one.
        // Dealt cards collect at the end of mCards, and none is dealt twice until a reset.
        MpPlayingCard tempC = mCards[Ix];
        mCards[Ix] = mCards[mRandomIx];
        mCards[mRandomIx] = tempC;
        
        mRandomIx--;
        
        return tempC;
    }
    
}

//**********************************
public class TPAllowedMoveData
{
	public TPAllowedMoveData() {}
    public float       		mMoveTime;
    public short 	   		mNumOpponents;
    public List<short> 		mAllowedMoves = new List<short>();
    public long 	   		mGameCashLeft = -1;

                                            //set both to same value for fixed increment
    public long 	   		mRaiseIncrement = -1;
    public long 	   		mRaiseIncrementSeen = -1;
    public long 	   		mMinimumRaiseSeen = -1;
    public long 	   		mMaxRaiseSeen = -1;
    public long        		mMinimumRaise = -1;
    public long        		mMaxRaise = -1;
    public short			mPlayerStatus = -1; //see MPCallBetType in MpMatchTypes
};

//**********************************
public class MpAllowedMoveData
{
	public MpAllowedMoveData() {}
    public float       	mMoveTime;
    public short 	   	mNumOpponents;
    public List<short> 	mAllowedMoves = new List<short>();
    public long 	   	mGameCashLeft = -1;
    
                                            //set both to same value for fixed increment
    public long 	   	mRaiseIncrement = -1;
    public long        	mMinimumRaise   = -1;
    public long 	   	mCallBetValue   = -1;
    public long        	mMaxRaise       = -1;
}

//**********************************
public class MpPotWinner
{
    public MpPotWinner() {}
    public short             mIx;          //Table Server Player Index
    public long              mWinnings;    //for Wild Poker and Wild Texas
    public int[]             mJokerSubs;
    public MpPlayingCard[]   mJokers;
    public PokerEvalResult   mHand;
};

//**********************************
public class  MpJokerData
{
    public MpJokerData() {}
    public List<short[]>          mJokerCardIx;
    public List<MpPlayingCard[]>  mJokers;
    public short[]                mPlrJokerIx;   //just in case it's different
    public List<int[]>            mPlrJokerSubs; //each jokeri has different subs
};

//**********************************
public class  MpPanelIDs
{
    public MpPanelIDs() {}
    
    public const short   InfoSingleLineSmall = 0;
};

//**********************************
public struct RoomDataForMatch
{
    public int     mBetLevel;
    public int     mRoomSize;
    public int     mRoomType;
    public int     mRoomID;
    public string  mPassword;
    
    /// <summary>
    /// Argument order is bet level, room size, room type, room ID, password;
    /// UpdatePlayParam(RoomDataForMatch) copies all five into the stored bet settings.
    /// </summary>
    public RoomDataForMatch(int pBetLevel, int pRoomSize, int pRoomType, int pRoomID, string pRoomPassword)
    {
        mBetLevel = pBetLevel;
        mRoomSize = pRoomSize;
        mRoomType = pRoomType;
        mRoomID   = pRoomID;
        mPassword = pRoomPassword;
    }
}
