/*
 * Per-player game state for the current table. It starts with game type -1, no bet, observer
 * status and no cards, and IsOkInGame range-checks it.
 */
using UnityEngine;

public class ServerPlayParam
{
    public short mGameType;

    public short mPlayerBetType;
    public short mPlayerStateInRoom;

    public short mBlindStatus;

    public long mGameCash;
    public long mTotalCash;
    public long mBet;

    public MpPlayingCard[] mCards;

    public ServerPlayParam()
    {
        mGameType = -1;
        mPlayerBetType = MpBetType.MPBT_None;
        mPlayerStateInRoom = MpPlayerStateInRoom.MPPSR_Observer;

        mBlindStatus = MpPlayerBlindStatus.MPPBS_Normal;

        mGameCash = 0;
        mTotalCash = 0;
        mBet = 0;

        mCards = null;
    }


    /// <summary>
    /// Requires game type 0..17, bet type, blind status and room state below their Total counts,
    /// game cash and bet of at least 1, and total cash that is not negative; the constructor's
    /// values fail because game type -1 is out of range.
    /// </summary>
    public bool IsOkInGame()
    {
        if ((mGameType < 0) || (mGameType >= 18)
            || (mPlayerBetType < MpBetType.MPBT_None) || (mPlayerBetType >= MpBetType.MPBT_TotalBetTypes)
            || (mBlindStatus < MpPlayerBlindStatus.MPPBS_Normal) || (mBlindStatus >= MpPlayerBlindStatus.MPPBS_TotalBetStates)
            || (mPlayerStateInRoom < MpPlayerStateInRoom.MPPSR_Observer) || (mPlayerStateInRoom >= MpPlayerStateInRoom.MPPSR_TotalStates)
            || (mGameCash < 1)
            || (mTotalCash < 0)
            || (mBet < 1)
            )
        {
            return false;
        }

        return true;
    }
}
