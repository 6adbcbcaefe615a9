using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// This class reads the room configurations that are stored as JSON.
/// </summary>
public static class RoomConfig
{
    [Serializable]
    public class RoomConfigDataToJson
    {
        public RoomConfig.RoomConfigData[] RakeData;
    }

    // each RakeData is mapped to a table
    [Serializable]
    public struct RoomConfigData
    {
        public float mRake;
        public long mRakeMax;
        public byte mBetLevel;

        public short mTableState;
        public long mPotMax;
        public short mBlindRounds;

        public long mMinBet;
        public long mTPBetRaiseLimit;

        public short mTpBlindRoundMode;
        public short mTpMaxSeenRounds;
        public short mSeenRoundMode;
        public short mMinBuyInX;
        public short mTwoPlrSpecialMode;

        public short mTpRoyalty2To10X;
        public short mTpRoyaltyJToKX;
        public short mTpRoyaltyAX;

        public string mBuyMaxMode;
        public string mPassword;
        public int mRoomID;
        /// <summary>
        /// Only mRake comes from the argument; every other field gets a fixed default, so the "no
        /// match" result has rake -1 and room id -1.
        /// </summary>
        public RoomConfigData(int pRake)
        {
            mRake = pRake;
            mRakeMax = -1;

            mBetLevel = 0;

            mTableState = 0;
            mPotMax = 0;
            mBlindRounds = 99;

            mMinBet = 0;
            mTPBetRaiseLimit = 0;

            mTpBlindRoundMode = 0;
            mTpMaxSeenRounds = 0;
            mSeenRoundMode = 0;
            mMinBuyInX = 0;
            mTwoPlrSpecialMode = 0;

            mTpRoyalty2To10X = 10;
            mTpRoyaltyJToKX = 10;
            mTpRoyaltyAX = 10;

            mBuyMaxMode = "100";
            // "abcd" is the wildcard password that the lookups below accept for any caller
            // password.
            mPassword = "abcd";
            mRoomID = -1;
        }
    }
    

    /// <summary>
    /// Finds the room configuration matching the bet level (-1 matches any),
    /// the room id (-1 on either side matches any) and the password
    /// ("abcd" in the configuration matches any).
    /// Returns a default configuration when nothing matches.
    /// </summary>
    /// <param name="pString"></param>
    /// <param name="pBetLevel"></param>
    /// <param name="pRoomID"></param>
    /// <param name="pPassword"></param>
    /// <returns></returns>
    public static RoomConfigData GetRoomConfigBetLevel(string pString, int pBetLevel, int pRoomID, string pPassword)
    {
        // An empty, null or unparsable string gives an empty list, so the lookup falls through to
        // the default result.
        List<RoomConfigData> rRakeArray = FromJsonToArray(pString);

        // The first entry in JSON order that matches wins, so more specific rooms must be listed
        // before wildcard ones.
        foreach (RoomConfigData rRakeData in rRakeArray)
        {
            // mBetLevel is a byte, so it can never equal -1 itself; only the caller can ask for
            // "any level".
            if ((rRakeData.mBetLevel == pBetLevel || pBetLevel == -1))
            {
                if (pRoomID == -1 
                    || rRakeData.mRoomID == -1 
                    || pRoomID == rRakeData.mRoomID)
                {
                    if (pPassword == rRakeData.mPassword || rRakeData.mPassword == "abcd")
                    {
                        return rRakeData;
                    }

                }
            }
        }


        // Callers can recognise this default by its mRake of -1.
        return new RoomConfigData(-1);
    }

    /// <summary>
    /// Finds the room configuration matching the minimum bet,
    /// the room id (-1 on either side matches any) and the password
    /// ("abcd" in the configuration matches any).
    /// Returns a default configuration when nothing matches.
    /// </summary>
    /// <param name="pString"></param>
    /// <param name="pBet"></param>
    /// <param name="pRoomID"></param>
    /// <param name="pPassword"></param>
    /// <returns></returns>
    public static RoomConfigData GetRoomConfig(string pString, long pBet, int pRoomID, string pPassword)
    {
        List<RoomConfigData> rRakeData = FromJsonToArray(pString);
        
        foreach (RoomConfigData rCRakeD in rRakeData)
        {
            // The bet must equal mMinBet exactly; there is no range match and no "any" value.
            if (rCRakeD.mMinBet == pBet)
            {
                if (pRoomID == -1 
                    || rCRakeD.mRoomID == -1 
                    || pRoomID == rCRakeD.mRoomID)
                {
                    if (pPassword == rCRakeD.mPassword || rCRakeD.mPassword == "abcd") {
                        return rCRakeD;
                    }  
                }
            }
        }

        return new RoomConfigData(-1);
    }

    /// <summary>
    /// Reads the array under the "RakeData" key; a failure logs the error and returns whatever
    /// entries were already added.
    /// </summary>
    private static List<RoomConfigData> FromJsonToArray(string pString)
    {
        List<RoomConfigData> rData = new List<RoomConfigData>();
        if (!string.IsNullOrEmpty(pString))
        {
            try
            {
                RoomConfigDataToJson rJs = JsonUtility.FromJson<RoomConfigDataToJson>(pString);
                // A JSON object without "RakeData" leaves the array null, and the exception is
                // caught below.
                for (int rI = 0; rI < rJs.RakeData.Length; rI++)
                {
                    rData.Add(rJs.RakeData[rI]);
                }
            }
            catch (Exception rErr)
            {
                GenLog.LogError("Error while converting Json string to Rake Data : ", rErr.Message);
            }
        }
        return rData;
    }

    // for testing
    private static string RakeToJson(List<RoomConfigData> pRData)
    {

        if (pRData != null)
        {
            RoomConfigDataToJson rJs = new RoomConfigDataToJson();

            rJs.RakeData = pRData.ToArray();
            return JsonUtility.ToJson(rJs, true);
        }

        // With a null list, a single sample entry is serialised on its own, without the RakeData
        // wrapper.
        RoomConfigData rData = new RoomConfigData();
        rData.mRake = 5;
        rData.mRakeMax = 1000;
        rData.mBetLevel = 2;
        rData.mMinBet = 20;
        rData.mBlindRounds = 3;
        rData.mPotMax = 2000;

        return JsonUtility.ToJson(rData, true);
    }
}
