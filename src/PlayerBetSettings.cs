/*
 * Per-game bet and table preferences kept in PlayerPrefs. Load reads each field under a
 * caller-supplied key prefix and falls back to MpDefaults or fixed values. Save writes the fields
 * back under the same names, so the two calls need the same prefix for values to round-trip.
 */
using UnityEngine;

public class PlayerBetSettings
{
    public int mBetRank;
    public long mBetMin;
    public int mBuyInMax;
    public int mAutoRefill;
    public int mPlaySpeed;
    public int mTableSize;
    public int mDoFilterDistance;
    public int mDistanceIndex;
    public long mBuyIN; 
    public int mRoomType;
    public int mRoomID;
    public string mPassword;

    /// <summary>
    /// Fields stay at zero or null until LoadPlayerBetSettings runs.
    /// </summary>
    public PlayerBetSettings()
    {}
    
    public void LoadPlayerBetSettings(string pPrefix)
    {
        mBetRank       = PlayerPrefs.GetInt(pPrefix + "mBetRank", MpDefaults.BetRank);
        mBetMin        = PlayerPrefs.GetInt(pPrefix + "mBetMin", (int)MpDefaults.BetMin);
        mBuyInMax      = PlayerPrefs.GetInt(pPrefix + "mBuyInMax", 1);
        mAutoRefill    = PlayerPrefs.GetInt(pPrefix + "mAutoRefill", 1);
        mPlaySpeed     = PlayerPrefs.GetInt(pPrefix + "mPlaySpeed", MpDefaults.PlaySpeed);
        // Falls back to MpDefaults.TableSize, which is 5.
        mTableSize     = PlayerPrefs.GetInt(pPrefix + "mTableSize", MpDefaults.TableSize);

        mDoFilterDistance = PlayerPrefs.GetInt(pPrefix + "mDoFilterDistance", 0);
        mDistanceIndex = PlayerPrefs.GetInt(pPrefix + "mDistanceIndex", 0);

        // Must follow the mBuyInMax read: a missing buy-in falls back to the value just loaded,
        // for example 1 when neither key exists.
        mBuyIN         = PlayerPrefs.GetInt(pPrefix + "mBuyIn", mBuyInMax);        

        // Falls back to code 1, MPRT01_TexasCrazyPineApple, not to 0.
        mRoomType = PlayerPrefs.GetInt(pPrefix + "mRoomType", MpRoomTypes.MPRT01_TexasCrazyPineApple);
        mRoomID = PlayerPrefs.GetInt(pPrefix + "mRoomID", 0);
        // Read as a string pref; a missing password gets a fixed default string.
        mPassword = PlayerPrefs.GetString(pPrefix + "mPassword", "abcd");
    }

    public void SavePlayerBetSettings(string pPrefix)
    {
        PlayerPrefs.SetInt(pPrefix + "mBetRank",  mBetRank);
        PlayerPrefs.SetInt(pPrefix + "mBetMin",   (int)mBetMin);
        PlayerPrefs.SetInt(pPrefix + "mBuyInMax", mBuyInMax);
        PlayerPrefs.SetInt(pPrefix + "mAutoRefill", mAutoRefill);
        PlayerPrefs.SetInt(pPrefix + "mPlaySpeed", mPlaySpeed);
        PlayerPrefs.SetInt(pPrefix + "mTableSize", mTableSize);

        PlayerPrefs.SetInt(pPrefix + "mDoFilterDistance", mDoFilterDistance);
        PlayerPrefs.SetInt(pPrefix + "mDistanceIndex", mDistanceIndex);

        PlayerPrefs.SetInt(pPrefix + "mBuyIn",    (int)mBuyIN);

        PlayerPrefs.SetInt(pPrefix + "mRoomType", mRoomType);
        PlayerPrefs.SetInt(pPrefix + "mRoomID", mRoomID);
        PlayerPrefs.SetString(pPrefix + "mPassword", mPassword);

    }

}
