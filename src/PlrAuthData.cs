/*
 * Holds one player's login identities, account fields and online flag, and converts them to and
 * from a database row through the IDBStorable methods. GetColumnTypes declares seventeen columns,
 * GetList emits them in that same order, and ToSelf reads the values by position in that order. A
 * column added or moved in one method must therefore be moved in all three. GetList sends only
 * filled fields unless pEverything is set; then every column goes out, including the key
 * mPlayerID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// this is data related to Player Authentication
public class PlrAuthData : IDBStorable
{
    // unique string for each user
    public string mPlayerID;

    /// <summary>
    /// Stored in an INT column and read back with ConvertToInt16.
    /// </summary>
    public short mPlayerType;

    // if user login with email, to be saved here
    public string mEmail;

    // if user login with facebook, to be saved here
    public string mFBID;

    // if logged in with google id
    public string mGoogleID;

    // if logged in with machine uuid
    public string mMachineUUID;

    // if logged in with wechat id
    public string mWeChatID;

    public string mWeChatPwd;

    // if logged in with apps password
    public string mPasswordHash;

    // any free form data related to machine
    public string mMachineData;

    // date and time of last login
    public DateTime mLastLoginTime;

    // can be phone authorization token, may act as a login code
    public string mAuthToken;

    public string status;

    public string name;

    public int subdealer_id;

    public string user_type;
    // two values
    //  ---  No = 0,
    //  ---  Yes = 1,
    public short mIsOnline; // online / offline status

    public PlrAuthData()
    {
    }

    public override string ToString()
    {
        // The placeholder numbers refer to argument positions, not to their order in the text: {1}
        // is mPlayerID and {0} is mEmail. mIsOnline, name, subdealer_id and user_type are not
        // printed.
        return string.Format(
            "Player Auth Data: mPlayerID: {1}, mPlayerType: {11}, status: {12}, mEmail: {0}, mFBID: {2}, mGoogleID: {3}, mMachineUUID: {4}, mWeChatID: {5}, mWeChatPwd: {6}, mPasswordHash: {7}, mMachineData: {8}, mLastLoginTime: {9}, mAuthToken: {10} ",
            mEmail, mPlayerID, mFBID, mGoogleID, mMachineUUID, mWeChatID, mWeChatPwd, mPasswordHash, mMachineData,
            mLastLoginTime, mAuthToken, mPlayerType, status);
    }
    #region IDBStorable implementation

    public string GetTableName()
    {
        return "MpoPlayerAuthDataTable";
    }

    /// <summary>
    /// Rows are keyed by player id, which GetList sends only on a full write.
    /// </summary>
    public string GetPrimaryKey()
    {
        return "mPlayerID";
    }

    /// <summary>
    /// Each column adds one entry to each of the three lists, so index i of pCols, pTypes and pSize
    /// describes the same column. The size 40 for mLastLoginTime leaves room for the round-trip
    /// date text.
    /// </summary>
    public void GetColumnTypes(IList pCols, IList pTypes, IList pSize)
    {
        pCols.Add("subdealer_id");
        pTypes.Add("INT");
        pSize.Add(11);
        
        pCols.Add("name");
        pTypes.Add("varchar");
        pSize.Add(255);

        pCols.Add("mPlayerID");
        pTypes.Add("varchar");                                              pSize.Add(11);

        pCols.Add("status");
        pTypes.Add("varchar");
        pSize.Add(11);

        pCols.Add("user_type");
        pTypes.Add("varchar");
        pSize.Add(11);

        
        pCols.Add("mPlayerType");
        pTypes.Add("INT");                                                  pSize.Add(11);

        pCols.Add("mEmail");
        pTypes.Add("varchar");                                              pSize.Add(255);

        pCols.Add("mFBID");
        pTypes.Add("varchar");                                              pSize.Add(255);

        pCols.Add("mGoogleID");
        pTypes.Add("varchar");                                              pSize.Add(255);

        pCols.Add("mMachineUUID");
        pTypes.Add("varchar");                                              pSize.Add(255);

        pCols.Add("mWeChatID");
        pTypes.Add("varchar");                                              pSize.Add(255);

        pCols.Add("mWeChatPwd");
        pTypes.Add("varchar");                                              pSize.Add(255);

        pCols.Add("mPasswordHash");
        pTypes.Add("varchar");                                              pSize.Add(255);

        pCols.Add("mMachineData");
        pTypes.Add("varchar");                                              pSize.Add(255);

        pCols.Add("mLastLoginTime");
        pTypes.Add("VARCHAR");                                              pSize.Add(40);

        pCols.Add("mAuthToken");
        pTypes.Add("varchar");                                              pSize.Add(255);

        pCols.Add("mIsOnline");
        pTypes.Add("INT");                                                  pSize.Add(11);
    }

    /// <summary>
    /// Appends matching column names and values to pColumns and pVals. On a partial write, strings
    /// are sent only when non-empty; subdealer_id, mPlayerID and mPlayerType go out only on a full
    /// write. With pEverything every column is sent, null strings included.
    /// </summary>
    public void GetList(IList pColumns, IList pVals, bool pEverything)
    {
        if (pEverything)
        {
            pColumns.Add("subdealer_id");
            pVals.Add(subdealer_id.ToString());
        }

        if (name != null && name.Length > 0 || pEverything)
        {
            pColumns.Add("name");
            Debug.Log(name + "Get Name");
            pVals.Add(name);
        }

        // compulsory
        if (pEverything)
        {
            pColumns.Add("mPlayerID"); pVals.Add(mPlayerID);
        }

        if (status != null && status.Length > 0 || pEverything)
        {
            pColumns.Add("status");
            pVals.Add(status);
        }

        if (user_type != null && user_type.Length > 0 || pEverything)
        {
            pColumns.Add("user_type");
            pVals.Add(user_type);
        }

        // compulsory
        if (pEverything)
        {
            pColumns.Add("mPlayerType"); pVals.Add(mPlayerType.ToString());
        }

        if (mEmail != null && mEmail.Length > 0 || pEverything) { pColumns.Add("mEmail"); pVals.Add(mEmail); }

        if (mFBID != null && mFBID.Length > 0 || pEverything) { pColumns.Add("mFBID"); pVals.Add(mFBID); }

        if (mGoogleID != null && mGoogleID.Length > 0 || pEverything) { pColumns.Add("mGoogleID"); pVals.Add(mGoogleID); }

        if (mMachineUUID != null && mMachineUUID.Length > 0 || pEverything)
        {
            pColumns.Add("mMachineUUID"); pVals.Add(mMachineUUID);
        }

        if (mWeChatID != null && mWeChatID.Length > 0 || pEverything)
        {
            pColumns.Add("mWeChatID"); pVals.Add(mWeChatID);
        }

        if (mWeChatPwd != null && mWeChatPwd.Length > 0 || pEverything) { pColumns.Add("mWeChatPwd"); pVals.Add(mWeChatPwd); }

        if (mPasswordHash != null && mPasswordHash.Length > 0 || pEverything) { pColumns.Add("mPasswordHash"); pVals.Add(mPasswordHash); }

        if (mMachineData != null && mMachineData.Length > 0 || pEverything) { pColumns.Add("mMachineData"); pVals.Add(mMachineData); }

        // The round-trip form keeps the time of day and reads back in any culture.
        if (mLastLoginTime != DateTime.MinValue || pEverything) { pColumns.Add("mLastLoginTime"); pVals.Add(mLastLoginTime.ToString("o")); }

        if (mAuthToken != null && mAuthToken.Length > 0 || pEverything) { pColumns.Add("mAuthToken"); pVals.Add(mAuthToken); }

        // A partial write sends mIsOnline only when it is positive, so a change back to 0 is
        // stored only by a full write.
        if (pEverything || mIsOnline > 0) { pColumns.Add("mIsOnline"); pVals.Add(mIsOnline.ToString()); }
    }

    /// <summary>
    /// Fills the fields from a row whose values are in GetColumnTypes order. It needs all seventeen
    /// values, and an empty array returns with every field unchanged.
    /// </summary>
    public void ToSelf(object[] pVals)
    {
        GenLog.Assert(pVals != null);
        if (pVals.Length <= 0) return;

        int rCount = 0;

        // Text columns use Convert.ToString, which turns a null value into an empty string.
        subdealer_id = NetGameUtil.ConvertToInt32(pVals[rCount++], 0);
        name = Convert.ToString(pVals[rCount++]);
        mPlayerID = Convert.ToString(pVals[rCount++]);
        status = Convert.ToString(pVals[rCount++]);
        user_type = Convert.ToString(pVals[rCount++]);
        mPlayerType = NetGameUtil.ConvertToInt16(pVals[rCount++], 0);
        mEmail = Convert.ToString(pVals[rCount++]);
        mFBID = Convert.ToString(pVals[rCount++]);
        mGoogleID = Convert.ToString(pVals[rCount++]);
        mMachineUUID = Convert.ToString(pVals[rCount++]);
        mWeChatID = Convert.ToString(pVals[rCount++]);
        mWeChatPwd = Convert.ToString(pVals[rCount++]);
        mPasswordHash = Convert.ToString(pVals[rCount++]);
        mMachineData = Convert.ToString(pVals[rCount++]);
        // Today's date at midnight is the value kept when the stored login time is null.
        mLastLoginTime = DateTime.Now.Date;

        try
        {
            if(pVals[rCount] != null)
            {
                DateTime.TryParse(Convert.ToString(pVals[rCount]), out mLastLoginTime);
            }
        }
        catch(Exception rErr)
        {
            GenLog.LogWarning("Error in Loadin player last login Date and time", rErr.Message);
        }
        // The index advances even when the value was null or unreadable, so mAuthToken and
        // mIsOnline stay on their own positions.
        rCount++;

        mAuthToken = Convert.ToString(pVals[rCount++]);
        mIsOnline = NetGameUtil.ConvertToInt16(pVals[rCount++], 0);
    }
    #endregion

}
