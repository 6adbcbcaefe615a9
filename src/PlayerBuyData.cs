/*
 * Maps a player's id, username, email and list of item ids to and from a row of text columns.
 * GetColumnTypes, GetList and ToSelf all use the same column order, mPlayerID, mUsername, mEmail,
 * mItemIds, and ToSelf reads the values by position in that order. The item ids go out as one
 * comma-separated string and are split back into ints when read.
 */
using System.Collections;
using System;
using UnityEngine;

public class PlayerBuyData
{
    public string mPlayerID;
    public string mUsername;
    public string mEmail;
    public int[] mItemIds;

    public string GetPrimaryKey()
    {
        return "mPlayerID";
    }

    public string GetTableName()
    {
        return "MpoPrlByuTableHuxx1k";
    }

    public void GetColumnTypes(IList pCols, IList pTypes, IList pSize)

    {
        pCols.Add("mPlayerID");
        pTypes.Add("TEXT");
        pSize.Add(8);

        pCols.Add("mUsername");
        pTypes.Add("TEXT");
        pSize.Add(16);

        pCols.Add("mEmail");
        pTypes.Add("TEXT");
        pSize.Add(32);

        pCols.Add("mItemIds");
        pTypes.Add("TEXT");
        pSize.Add(16);
    }

    public void GetList(IList pCols, IList pVals, bool pEverything)
    {
        if (pEverything) { pCols.Add("mPlayerID"); pVals.Add(mPlayerID); }
        
        if (mUsername != null && mUsername.Length > 0 || pEverything) { pCols.Add("mUsername"); pVals.Add(mUsername); }
        
        if (mEmail != null && mEmail.Length > 0 || pEverything) { pCols.Add("mEmail"); pVals.Add(mEmail); }

        if (mItemIds != null && mItemIds.Length > 0 || pEverything) { 
            pCols.Add("mItemIds");
            // Builds the joined text: ids {4, 7, 9} become "4, 7, 9". A null or empty array gives
            // an empty string, which a full write still sends.
            string rItemStr = (mItemIds != null && mItemIds.Length > 0) ? mItemIds[0].ToString() : string.Empty;
            for (int rI = 1; mItemIds != null && rI < mItemIds.Length; rI++) {
                rItemStr += ", " + mItemIds[rI].ToString();
            }
            pVals.Add(rItemStr);
        }
    }

    public void ToSelf(object[] pVals)
    {
        int rI = 0;
        mPlayerID = Convert.ToString(pVals[rI++]);
        mUsername = Convert.ToString(pVals[rI++]);
        mEmail = Convert.ToString(pVals[rI++]);
        string rItemStr = Convert.ToString(pVals[rI++]);
        // An empty column leaves mItemIds as it was, so no empty array is created.
        if (rItemStr.Length > 0)
        {
            int rJ = 0;
            string[] rItemList = rItemStr.Split(',');
            mItemIds = new int[rItemList.Length];
            foreach (string rItemId in rItemList)
            {
                mItemIds[rJ++] = NetGameUtil.ConvertToInt32(rItemId, 0);
            }
        }
    }
}
