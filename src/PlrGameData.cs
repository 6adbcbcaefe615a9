/*
 * Holds a player's in-game money, win and loss totals, per-game-type stats, dates, buddy list and
 * two free text blobs, and converts them to and from a database row. GetColumnTypes declares 46
 * columns: 14 plain fields, then three for each game type 0 to 8 named Gtype{n}_mWon,
 * Gtype{n}_mLost and Gtype{n}_mChosen, then two dates, the buddies and the two text blobs. GetList
 * names each column it sends, but ToSelf reads by position, so ToSelf's order must match the
 * declared one. The constructor gives empty strings, zeros and an empty stats dictionary, so
 * GetList can run on a new object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Assertions;
using UnityEngine;

public class PlrGameData : IDBStorable
{
    /// <summary>
    /// Per-game-type counters kept in mGameStats. Only mWon, mLost and mChosen are stored;
    /// mRoomType has no column.
    /// </summary>
    [Serializable]
    public class PlrGameStats
    {
        public short mWon;
        // number of game won
        public short mLost;
        // number of game lost
        public int mChosen;
        // how many times the game was chosen 

        public short mRoomType;
    }


    public string mPlayerID;

    // amount to play with
    public long mChipsMoney;

    public long mAraMoney;


    public int mWins;

    public int mLosses;

    // general stats
    public int mTotalPlayed;

    public int mBestHandInt;
    public string mBestHand;
    public long mBiggestBet;
    public long mBiggestWin;

    public string mRatholeData;

    public string mRoomData;

    // all stats
    public Dictionary<short, PlrGameStats> mGameStats;

    // last daily money bonus given to player
    public DateTime mLastDailyBonusDateTime;

    /// <summary>
    /// Like mLastDailyBonusDateTime, this stays DateTime.MinValue until it is set, and partial
    /// writes skip it while it does.
    /// </summary>
    public DateTime mLastLoginDayTime;

    /// <summary>
    /// Null after construction. It stays null until ToSelf reads a non-empty buddy column or a
    /// caller sets it.
    /// </summary>
    public string[] mBuddyIds;

    public string name;

    public int subdealer_id;

    public string user_type;

    public string status;

    public PlrGameData()
    {
        mPlayerID = string.Empty;
        mChipsMoney = 0;
        mAraMoney = 0;
        mWins = 0;
        mLosses = 0;
        mTotalPlayed = 0;
        mBestHandInt = 0;
        mBestHand = string.Empty;
        mBiggestBet = 0;
        mBiggestWin = 0;
        mGameStats = new Dictionary<short, PlrGameStats>();

        name = string.Empty;
        // -1 marks a subdealer id not yet read or set; a full write sends it as "-1".
        subdealer_id = -1;
        user_type = string.Empty;
        status = string.Empty;
    }

    #region IDBStorable implementation


    public string GetTableName()
    {
        return "MpoPlrDataInGame2mxzz";
    }

    public string GetPrimaryKey()
    {
        return "mPlayerID";
    }

    public void GetColumnTypes(IList pCols, IList pTypes, IList pSize)
    {
        pCols.Add("name");
        pTypes.Add("VARCHAR");
        pSize.Add(255);

        pCols.Add("mPlayerID");
        pTypes.Add("VARCHAR");        pSize.Add(11);

        pCols.Add("subdealer_id");
        pTypes.Add("INT");
        pSize.Add(11);

        // mChipsMoney
        pCols.Add("mChipsMoney");
        pTypes.Add("BIGINT");         pSize.Add(20);

        pCols.Add("mAraMoney");
        pTypes.Add("INT");
        pSize.Add(11);

        pCols.Add("user_type");
        pTypes.Add("TEXT");
        pSize.Add(11);

        pCols.Add("status");
        pTypes.Add("TEXT");
        pSize.Add(11);

        // mWins
        pCols.Add("mWins");
        pTypes.Add("INTEGER");       pSize.Add(11);

        // mLosses
        pCols.Add("mLosses");
        pTypes.Add("INTEGER");       pSize.Add(11);

        // mTotalPlayed
        pCols.Add("mTotalPlayed");
        pTypes.Add("INTEGER");       pSize.Add(11);

        pCols.Add("mBestHandInt");
        pTypes.Add("INTEGER");       pSize.Add(11);

        pCols.Add("mBestHand");
        pTypes.Add("TEXT");       pSize.Add(11);

        pCols.Add("mBiggestBet");
        pTypes.Add("TEXT");       pSize.Add(11);

        pCols.Add("mBiggestWin");
        pTypes.Add("TEXT");       pSize.Add(11);

        // Game types 0 to 8 inclusive give nine groups of three columns, 27 in all. The loop in
        // ToSelf uses the same bounds and must change with this one.
        for (int rI = 0; rI <= 8; rI++)
        {
            string rPre = string.Format("Gtype{0}_", rI);
            // mWon
            pCols.Add(rPre + "mWon"); pTypes.Add("INTEGER");  pSize.Add(11);
            // mLost
            pCols.Add(rPre + "mLost"); pTypes.Add("INTEGER"); pSize.Add(11);
            // mChosen
            pCols.Add(rPre + "mChosen"); pTypes.Add("INTEGER"); pSize.Add(1);
        }

        // mLastDailyBonusDateTime
        pCols.Add("mLastDailyBonusDateTime");
        pTypes.Add("VARCHAR");       pSize.Add(40);

        pCols.Add("mLastLoginDayTime");
        pTypes.Add("VARCHAR");
        pSize.Add(40);

        pCols.Add("mBuddyIds");          pTypes.Add("BLOB");                                      pSize.Add(10);

        pCols.Add("mRatholeData");          pTypes.Add("MEDIUMTEXT");                                      pSize.Add(3);

        pCols.Add("mRoomData");          pTypes.Add("MEDIUMTEXT");                                      pSize.Add(3);

    }

    //! allow for storing only what needs to be stored and not all every time..
    public void GetList(IList pCols, IList pVals, bool pEverything)
    {
        // Partial writes send strings only when non-empty and counters only when positive. name,
        // user_type and status follow that rule, while mPlayerID and subdealer_id go out only on a
        // full write.
        if (!string.IsNullOrEmpty(name) || pEverything)
        {
            pCols.Add("name");
            pVals.Add(name);
        }
        
        if (pEverything)
        {
            pCols.Add("mPlayerID");
            pVals.Add(mPlayerID);
        }

        if (pEverything)
        {
            pCols.Add("subdealer_id");
            pVals.Add(subdealer_id.ToString());
        }

        // mChipsMoney
        pCols.Add("mChipsMoney");
        pVals.Add(mChipsMoney.ToString());

        // Always written too, so a balance that drops to zero is saved.
        pCols.Add("mAraMoney");
        pVals.Add(mAraMoney.ToString());

        if (!string.IsNullOrEmpty(user_type) || pEverything)
        {
            pCols.Add("user_type");
            pVals.Add(user_type);
        }

        if (!string.IsNullOrEmpty(status) || pEverything)
        {
            pCols.Add("status");
            pVals.Add(status);
        }

        // mWins
        if (mWins > 0 || pEverything) { pCols.Add("mWins"); pVals.Add(mWins.ToString()); }

        // mLosses
        if (mLosses > 0 || pEverything) { pCols.Add("mLosses"); pVals.Add(mLosses.ToString()); }

        // mTotalPlayed
        if (mTotalPlayed > 0 || pEverything) { pCols.Add("mTotalPlayed"); pVals.Add(mTotalPlayed.ToString()); }

        if (mBestHandInt > 0 || pEverything) { pCols.Add("mBestHandInt"); pVals.Add(mBestHandInt.ToString()); }

        if (mBestHand != null && mBestHand.Length > 0 || pEverything) { pCols.Add("mBestHand"); pVals.Add(mBestHand); }

        if (mBiggestBet > 0 || pEverything) { pCols.Add("mBiggestBet"); pVals.Add(mBiggestBet.ToString()); }

        if (mBiggestWin > 0 || pEverything) { pCols.Add("mBiggestWin"); pVals.Add(mBiggestWin.ToString()); }

        // Every dictionary entry is written whatever pEverything is: key 3 yields Gtype3_mWon,
        // Gtype3_mLost and Gtype3_mChosen. Game types with no entry are not written, so their
        // stored counters stay as they were.
        foreach(KeyValuePair<short, PlrGameStats> rKV in mGameStats)
        {
            string rPre = string.Format("Gtype{0}_", rKV.Key);
            // mWon
            pCols.Add(rPre + "mWon"); pVals.Add(rKV.Value.mWon.ToString());
            // mLost
            pCols.Add(rPre + "mLost"); pVals.Add(rKV.Value.mLost.ToString());
            // mChosen
            pCols.Add(rPre + "mChosen"); pVals.Add(rKV.Value.mChosen.ToString());
        }

        // mLastDailyBonusDateTime
        if (mLastDailyBonusDateTime > DateTime.MinValue || pEverything) { pCols.Add("mLastDailyBonusDateTime"); pVals.Add(mLastDailyBonusDateTime.ToString()); }

        // Both dates are written with the default ToString format. ToSelf reads them back with
        // Convert.ToDateTime, which parses with the current culture.
        if (mLastLoginDayTime > DateTime.MinValue || pEverything) { pCols.Add("mLastLoginDayTime"); pVals.Add(mLastLoginDayTime.ToString()); }

        // A null buddy list is never written, even on a full write; an empty one is, so removed
        // buddies stay removed. Ids are joined with ", " and are trimmed again when read back.
        if(mBuddyIds != null) { pCols.Add("mBuddyIds"); pVals.Add(string.Join(", ",mBuddyIds)); }

        // A null rathole string is skipped on partial writes. When it is sent but is null or
        // empty, the JSON of an empty RatholeData list from NetGameUtil.RatholeToJson is written
        // in its place.
        if (mRatholeData != null || pEverything) {
            pCols.Add("mRatholeData");

            if (string.IsNullOrEmpty(mRatholeData))
            {
                NetGameUtil.RatholeData data;

                data = new NetGameUtil.RatholeData();

                data.mBetLevel = 0;
                data.mCashGame = 0;
                data.mExitTime = DateTime.Now.ToString();
                data.mRoomType = 0;
                data.mTableSize = 0;

                List<NetGameUtil.RatholeData> defData = new List<NetGameUtil.RatholeData>();

                pVals.Add(NetGameUtil.RatholeToJson(defData));
            }
            else
            {
                pVals.Add(mRatholeData);
            }

            
        }

        // On a full write a null mRoomData is sent as null.
        if (mRoomData != null || pEverything) { pCols.Add("mRoomData"); pVals.Add(mRoomData); }

    }

    /// <summary>
    /// Reads values by position in GetColumnTypes order: 14 plain fields, 27 stats, two dates and
    /// the buddy column, then the rathole and room data only if values remain.
    /// </summary>
    public void ToSelf(object[] pVals)
    {
        int rCount = 0;

        name = Convert.ToString(pVals[rCount++]);
        mPlayerID = Convert.ToString(pVals[rCount++]);
        subdealer_id = NetGameUtil.ConvertToInt32(pVals[rCount++], 0);

        mChipsMoney = NetGameUtil.ConvertToInt64(pVals[rCount++], 0);
        mAraMoney = NetGameUtil.ConvertToInt64(pVals[rCount++], 0);

        user_type = Convert.ToString(pVals[rCount++]);
        status = Convert.ToString(pVals[rCount++]);

        mWins = NetGameUtil.ConvertToInt32(pVals[rCount++], 0);
        mLosses = NetGameUtil.ConvertToInt32(pVals[rCount++], 0);
        mTotalPlayed = NetGameUtil.ConvertToInt32(pVals[rCount++], 0);
        mBestHandInt = NetGameUtil.ConvertToInt32(pVals[rCount++], 0);
        mBestHand = Convert.ToString(pVals[rCount++]);
        mBiggestBet = NetGameUtil.ConvertToInt64(pVals[rCount++], 0);
        mBiggestWin = NetGameUtil.ConvertToInt64(pVals[rCount++], 0);

        for (int rI = 0; rI <= 8; rI++)
        {
            PlrGameStats rGS = new PlrGameStats();
            rGS.mWon = NetGameUtil.ConvertToInt16(pVals[rCount++], 0);
            rGS.mLost = NetGameUtil.ConvertToInt16(pVals[rCount++], 0);
            rGS.mChosen = NetGameUtil.ConvertToInt32(pVals[rCount++], 0);

            // Only game types with a nonzero sum get an entry: 0, 0, 0 for Gtype2 leaves key 2
            // absent, while 1, 0, 0 adds it.
            if (rGS.mWon + rGS.mLost + rGS.mChosen > 0)
                mGameStats[(short)rI] = rGS;
        }

        // A null or empty bonus time leaves the field as it was. Text that Convert.ToDateTime
        // cannot parse is logged and replaced by the current time.
        if (pVals[rCount] != null)
        {
            try
            {
                string rTimeStr = Convert.ToString(pVals[rCount]);
                if  (!string.IsNullOrEmpty(rTimeStr))
                {
                    mLastDailyBonusDateTime = Convert.ToDateTime(rTimeStr);
                }
            }
            catch
            {
                GenLog.LogWarning("Error Parsing mLastDailyBonusDateTime, Value Passed: {0}", Convert.ToString(pVals[rCount]));
                mLastDailyBonusDateTime = DateTime.Now;
            }
        }
        // The index moves on in every case, so a bad date never shifts the later columns.
        rCount++;

        // Unlike the bonus time, an unparsable login time is only logged, and the field keeps its
        // previous value.
        if (pVals[rCount] != null)
        {
            try
            {
                string rTimeStr = Convert.ToString(pVals[rCount]);
                if (!string.IsNullOrEmpty(rTimeStr))
                {
                    mLastLoginDayTime = Convert.ToDateTime(rTimeStr);
                }
            }
            catch
            {
                GenLog.LogWarning("Error Parsing mLastLoginDayTimes, Value Passed: {0}", Convert.ToString(pVals[rCount]));
            }

        }
        rCount++;

        // A null or empty buddy column leaves mBuddyIds unchanged.
        if (pVals[rCount] != null)
        {
            string rBudds = Convert.ToString(pVals[rCount]);
            if(!string.IsNullOrEmpty(rBudds))
            {
                mBuddyIds = rBudds.Split(',');
                for (int rI = 0; rI < mBuddyIds.Length; rI++)
                {
                    mBuddyIds[rI] = mBuddyIds[rI].Trim();
                }
            }
        }
        rCount++;

        // Rathole and room data are read only when at least one value remains after the buddy
        // column.
        if(rCount < pVals.Length)
        {
            mRatholeData = Convert.ToString(pVals[rCount++]);
            mRoomData = Convert.ToString(pVals[rCount++]);
        }
    }
    #endregion
}
