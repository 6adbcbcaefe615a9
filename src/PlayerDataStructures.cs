/*
 * Plain data holders: PlayerGameTypeStats is a serializable set of per-room-type counts and best
 * or biggest values, and PlrMsgData pairs a player ID string with a player type code.
 */
using System;

[System.Serializable]
public class PlayerGameTypeStats
{
    public short mRoomType;
    public short mWins;
    public short mLosses;
    public short mPlayed;
    public short mChosen;
    public short mBestHandType;
    public long mBiggestBet;
    public long mBiggestCashWin;
    public ulong mTotalWinnings;
    public ulong mBestHandScore;
}

public struct PlrMsgData
{
    public string mPlayerID;
    public short mPlayerType;

    public PlrMsgData(string pPlayerID, short pPlayerType)
    {
        mPlayerID = pPlayerID;
        mPlayerType = pPlayerType;
    }
}
