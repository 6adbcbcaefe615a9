/*
 * Plain data records: in-app purchase entries, the table settings a player asks for, and general
 * session and device details. Only PlayParam has logic, a range check of its settings.
 */
using UnityEngine;

public class InAppBuyData
{
    public string mPurchaseID;
    public string mInfo1;
    public string mInfo2;
    public string mCost;
}

public class PlayParam
{
    public short mRoomType;
    public long mBetMin;
    public long mBetMax;
    public long mBuyIn;
    public long mBuyInMin;
    public long mBuyInMax;
    public bool mShoudBuyInAtMax;
    public int mPlaySpeed;
    public int mPlayers;
    public bool mRestrictByDistance;
    public int mKmRadius;
    /// <summary>
    /// Stays null after construction; the constructor creates no array.
    /// </summary>
    public string[] mAllowedCountries;

    public PlayParam()
    {
        mRoomType = 0;
        mBetMin = 0;
        mBetMax = 0;
        mBuyInMax = 0;
        mBuyInMin = 0;
        mShoudBuyInAtMax = false;
        mPlaySpeed = 0;
        mPlayers = 0;
        mRestrictByDistance = false;
        mKmRadius = 0;
        mAllowedCountries = null;
    }


    /// <summary>
    /// Valid when players are 2 to 7, room type is 0 to 41, minimum bet is at least 1 and speed is
    /// 0 to 2; the bet maximum and buy-in values are not checked. Example: 8 players fails.
    /// </summary>
    public bool IsOk()
    {
        if ((mPlayers < 2) || (mPlayers > 7)
            || (mRoomType < MpRoomTypes.MPRT01_TexasHoldem) || (mRoomType >= MpRoomTypes.MPRT999_TotalGameTypes)
            || (mBetMin < 1)
            || (mPlaySpeed < MpPlayingSpeed.MPPS01_Normal) || (mPlaySpeed >= MpPlayingSpeed.MPPS99_TotalPlayingSpeeds)
            )
        {
            return false;
        }

        return true;
    }
}


public class GenericData
{
    public int mNumConcurrentPlayers;
    public int mNumFriendsOnline;
    public string mMachineUUID;
    public string mMachineInfo;
    public string mAccessToken;
    public int mPrevLoginType;
    public string mPrevLoginID;

    /// <summary>
    /// Starts as an empty list after construction.
    /// </summary>
    public System.Collections.Generic.List<InAppBuyData> mBuyDataList;

    public GenericData()
    {
        mNumConcurrentPlayers = 0;
        mNumFriendsOnline = 0;
        mMachineUUID = string.Empty;
        mMachineInfo = string.Empty;

        mAccessToken = string.Empty;
        mPrevLoginType = 0;
        mPrevLoginID = string.Empty;

        mBuyDataList = new System.Collections.Generic.List<InAppBuyData>();
    }

}
