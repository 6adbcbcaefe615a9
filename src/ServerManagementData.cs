/*
 * Stores three rake setting strings for one room type as a database row keyed by mRoomType, so
 * there is one row per room type. The strings are passed through as stored and are not parsed
 * here. GetList names its columns and skips empty strings, while ToSelf reads mRoomType and the
 * three strings by position in GetColumnTypes order.
 */
using System.Collections;
using UnityEngine.Assertions;
using System;

public class ServerManagementData : IDBStorable
{
    // for different RoomType keep the
    // rake settings different.

    public int mRoomType;
    public string mRake2Plr;
    public string mRake5Plr;
    public string mRake7Plr;

    public ServerManagementData()
    {

    }

    #region IDBStorable implementation

    public string GetTableName()
    {
        return "MpoServerOwnData2mxzz";
    }

    public string GetPrimaryKey()
    {
        return "mRoomType";
    }

    public void GetColumnTypes(IList pCols, IList pTypes, IList pSize)
    {
        pCols.Add("mRoomType"); pTypes.Add("INTEGER"); pSize.Add(6);

        pCols.Add("mRake2Plr"); pTypes.Add("MEDIUMTEXT"); pSize.Add(3);

        pCols.Add("mRake5Plr"); pTypes.Add("MEDIUMTEXT"); pSize.Add(3);

        pCols.Add("mRake7Plr"); pTypes.Add("MEDIUMTEXT"); pSize.Add(3);
    }

    /// <summary>
    /// mRoomType, the key, is written on a full write only; empty rake strings are skipped even on a
    /// full write, so empty values cannot overwrite stored ones.
    /// </summary>
    public void GetList(IList pCols, IList pVals, bool pEverything)
    {
        if (pEverything)
        {
            pCols.Add("mRoomType");
            pVals.Add(mRoomType.ToString());
        }

        // A rake string is added only if it is non-empty, so on a full write pCols and pVals may
        // hold just the key.
        if (mRake2Plr != null || pEverything)
        {
            if (!string.IsNullOrEmpty(mRake2Plr))
            {
                pCols.Add("mRake2Plr");
                pVals.Add(mRake2Plr);
            }
        }

        if (mRake5Plr != null || pEverything)
        {
            if (!string.IsNullOrEmpty(mRake5Plr))
            {
                pCols.Add("mRake5Plr");
                pVals.Add(mRake5Plr);
            }
        }

        if (mRake7Plr != null || pEverything)
        {
            if (!string.IsNullOrEmpty(mRake7Plr))
            {
                pCols.Add("mRake7Plr");
                pVals.Add(mRake7Plr);
            }
        }
    }

    /// <summary>
    /// Needs four values in the order mRoomType, mRake2Plr, mRake5Plr, mRake7Plr. Null rake values
    /// become empty strings through Convert.ToString.
    /// </summary>
    public void ToSelf(object[] pVals)
    {
        int rI = 0;
        // Read through ConvertToInt16, so the int field is filled from a short conversion.
        mRoomType = NetGameUtil.ConvertToInt16(pVals[rI++], 0);
        mRake2Plr = Convert.ToString(pVals[rI++]);
        mRake5Plr = Convert.ToString(pVals[rI++]);
        mRake7Plr = Convert.ToString(pVals[rI++]);
    }
    #endregion

}
