/*
 * Profile, statistics and location of the local player, plus one PlayerBetSettings per room type.
 * Load and Save copy the scalar fields to and from PlayerPrefs under the given prefix followed by
 * "pd.", then hand each bet-settings entry its own index prefix. The constructor fills the
 * settings array, so both calls find an object in every slot.
 */
using UnityEngine;

public class PlayerData
{
    public int mPlayerRank;
    public string mPlayerRankStr;
    public int mPlayerWins;
    public int mPlayerLosses;
    public int mPlayerTotalPlays;

    public long mPlayerCashDollars;
    public long mPlayerCashAra;
    public long mPlayerHighestBest;
    public long mBiggestPotWin;

    public string mPlayerID;
    public string mPlayerEmail;
    public string mPlayerName;
    public string mPlayerProfileImgStr;
    public string mLocation;
    public string mBestHand;

    public float mLocLatIp;
    public float mLocLongIp;

    public PlayerBetSettings[] mPlayerBetSettings;

    public PlayerData()
    {
        // Sized by MPRT999_TotalGameTypes, so mPlayerBetSettings[roomType] exists for every room
        // type code 0..41; every slot gets an object so loading and saving meet no null entry
        // after construction.
        mPlayerBetSettings = new PlayerBetSettings[MpRoomTypes.MPRT999_TotalGameTypes];

        for (int i = 0; i < mPlayerBetSettings.Length; i++)
        {
            mPlayerBetSettings[i] = new PlayerBetSettings();
        }
    }

    public void LoadPlayerData(string pPrefix)
    {
        mPlayerRank         = PlayerPrefs.GetInt(pPrefix   + "pd.mPlayerRank", 0);
        mPlayerWins         = PlayerPrefs.GetInt(pPrefix   + "pd.mPlayerWins", 0);
        mPlayerLosses       = PlayerPrefs.GetInt(pPrefix   + "pd.mPlayerLosses", 0);
        mPlayerTotalPlays   = PlayerPrefs.GetInt(pPrefix   + "pd.mPlayerTotalPlays", 0);

        // The default uses the mPlayerRank just read, so a missing rank string becomes, for
        // example, "0".
        mPlayerRankStr      = PlayerPrefs.GetString(pPrefix + "pd.mPlayerRankStr", mPlayerRank.ToString());
        mPlayerID           = PlayerPrefs.GetString(pPrefix + "pd.mPlayerID", "000000000");
        // Without a default argument, PlayerPrefs returns an empty string for a missing key.
        mPlayerEmail        = PlayerPrefs.GetString(pPrefix + "pd.mPlayerEmail");
        mPlayerName         = PlayerPrefs.GetString(pPrefix + "pd.mPlayerName", "UI.Player");
        mPlayerProfileImgStr = PlayerPrefs.GetString(pPrefix + "pd.mPlayerProfileImgStr", "profile_pics_0");
        mLocation           = PlayerPrefs.GetString(pPrefix + "pd.mLocation", "Game.Unknown");
        mBestHand           = PlayerPrefs.GetString(pPrefix + "pd.mBestHand");

        // Missing coordinates read as 0.
        mLocLatIp           = PlayerPrefs.GetFloat(pPrefix + "pd.mLocLatIp");
        mLocLongIp          = PlayerPrefs.GetFloat(pPrefix + "pd.mLocLongIp");

        for (int i = 0;  i < mPlayerBetSettings.Length; i++)
        {
            // Each entry uses only its index as the prefix, so entry 3 reads "3.mBetRank"; pPrefix
            // does not reach these keys.
            mPlayerBetSettings[i].LoadPlayerBetSettings(string.Format("{0}.", i));
        }

        // Applied after loading, so after each LoadPlayerData entry 2 (MPRT02_FourCardOmaha) has a
        // table size of 3, whatever was stored.
        mPlayerBetSettings[2].mTableSize = 3;
    }


    public void SavePlayerData(string pPrefix)
    {
        PlayerPrefs.SetInt(pPrefix + "pd.mPlayerRank", mPlayerRank);
        PlayerPrefs.SetString(pPrefix + "pd.mPlayerRankStr", mPlayerRankStr);
        PlayerPrefs.SetInt(pPrefix + "pd.mPlayerWins", mPlayerWins);
        PlayerPrefs.SetInt(pPrefix + "pd.mPlayerLosses", mPlayerLosses);
        PlayerPrefs.SetInt(pPrefix + "pd.mPlayerTotalPlays", mPlayerTotalPlays);

        PlayerPrefs.SetString(pPrefix + "pd.mPlayerID", mPlayerID);
        PlayerPrefs.SetString(pPrefix + "pd.mPlayerEmail", mPlayerEmail);
        PlayerPrefs.SetString(pPrefix + "pd.mPlayerName", mPlayerName);
        PlayerPrefs.SetString(pPrefix + "pd.mPlayerProfileImgStr", mPlayerProfileImgStr);
        PlayerPrefs.SetString(pPrefix + "pd.mLocation", mLocation);
        PlayerPrefs.SetString(pPrefix + "pd.mBestHand", mBestHand);

        PlayerPrefs.SetFloat(pPrefix + "pd.mLocLatIp", mLocLatIp);
        PlayerPrefs.SetFloat(pPrefix + "pd.mLocLongIp", mLocLongIp);

        for (int i = 0; i < mPlayerBetSettings.Length; i++)
        {
            mPlayerBetSettings[i].SavePlayerBetSettings(string.Format("{0}.", i));
        }
    }

}
