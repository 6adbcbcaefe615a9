/*
 * Static helpers for the poker game's player and table logic. They build player IDs, salted
 * password hashes, tokens and auth records from client login messages, and turn stored statistics
 * into reply messages. Card helpers shuffle decks and parallel suit/rank arrays in place, build
 * combinations and permutations, and format cards, hands, pots and configs as log strings.
 * PlrUpdateGameData folds a player's per-game counters into PlrGameData and round-trips its
 * rathole and per-room records through JsonUtility, using the JsonTo…, …ToJson and Add…Data
 * helpers further down. Room and game-type codes are classified and mapped by numeric range
 * checks.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// Utilities for Game logic in MPoker
/// </summary>
public static class NetGameUtil
{
    /// <summary>
    /// Playerids.
    /// </summary>
    public static string PlayerIDCreate(string pString, string pSalt)
    {
        // The ID is the leading eight characters of GenMiscHelpers.Md5 of pString, so the same
        // email or third-party ID yields the same player ID on every login.
        return GenMiscHelpers.Md5(pString).Substring(0, 8);
    }

    /// <summary>
    /// PBKDF2 iteration count for new hashes; it is written into each stored record, so records
    /// made with another count still verify in PasswordHashCheck.
    /// </summary>
    const int PasswordHashIterations = 100000;

    /// <summary>
    /// A password's hash: PBKDF2 (SHA-256) with a random salt of its own, stored as
    /// "pbkdf2$iterations$salt$hash" (Base64).
    /// </summary>
    public static string PasswordHashCreate(string pPassword)
    {
        // A fresh 16-byte salt per call means hashing the same password twice gives different
        // records; a null password is hashed as the empty string.
        byte[] aSalt = RandomNumberGenerator.GetBytes(16);
        byte[] aHash = Rfc2898DeriveBytes.Pbkdf2(pPassword ?? string.Empty, aSalt, PasswordHashIterations, HashAlgorithmName.SHA256, 32);
        // Base64 never contains '$', so the record always splits into exactly four parts, e.g.
        // pbkdf2$100000$ followed by a 24-character salt, '$' and a 44-character hash.
        return string.Format("pbkdf2${0}${1}${2}", PasswordHashIterations, Convert.ToBase64String(aSalt), Convert.ToBase64String(aHash));
    }

    /// <summary>
    /// True when the password gives the stored hash; a stored hash of another form is the older
    /// unsalted MD5.
    /// </summary>
    public static bool PasswordHashCheck(string pPassword, string pStoredHash)
    {
        // A null stored hash becomes empty and takes the MD5 branch; anything that is not four
        // '$'-separated parts led by pbkdf2 is treated as the older format.
        string[] aParts = (pStoredHash ?? string.Empty).Split('$');
        if (aParts.Length != 4 || aParts[0] != "pbkdf2")
        {
            // Older records are the Md5 helper's string of the bare password, compared by plain
            // string equality.
            return pStoredHash == GenMiscHelpers.Md5(pPassword);
        }
        // Salt and iteration count come from the record itself; a non-numeric count or invalid
        // Base64 in a pbkdf2 record throws FormatException instead of returning false.
        byte[] aHash = Rfc2898DeriveBytes.Pbkdf2(pPassword ?? string.Empty, Convert.FromBase64String(aParts[2]), int.Parse(aParts[1]), HashAlgorithmName.SHA256, 32);
        // FixedTimeEquals compares every byte regardless of where the first mismatch is, and
        // returns false when the stored hash is not 32 bytes long.
        return CryptographicOperations.FixedTimeEquals(aHash, Convert.FromBase64String(aParts[3]));
    }

    /// <summary>
    /// Token create.
    /// </summary>
    public static string TokenCreate(PlrAuthData pAuthData, string pSalt)
    {
        // The token hashes player ID, machine UUID, salt and the local time-of-day string, so
        // identical inputs give the same token only when the formatted time also matches.
        return GenMiscHelpers.Md5(pAuthData.mPlayerID + pAuthData.mMachineUUID + pSalt + System.DateTime.Now.ToLongTimeString());
    }

    /// <summary>
    /// Creates PlrAuthData from net messages
    /// </summary>
    /// <returns>The auth data create.</returns>
    /// <param name="pAuthMsg">P auth message.</param>
    /// <param name="pUserIDSalt">P user identifier salt.</param>
    public static PlrAuthData PlrAuthDataCreate(MpokerMsg.ClientAuthInfoEmailPWD pAuthMsg, string pUserIDSalt)
    {
        // Each call runs PasswordHashCreate, so the stored hash gets a new random salt even for a
        // password seen before; the player ID derives from the email.
        PlrAuthData aAuthData = new PlrAuthData
        {
            mPlayerID = PlayerIDCreate(pAuthMsg.mEmail, pUserIDSalt),
            mPlayerType = Player.HUMANPLAYER,
            mEmail = pAuthMsg.mEmail,
            mPasswordHash = PasswordHashCreate(pAuthMsg.mPassword),
            mMachineUUID = pAuthMsg.mMachineUUID,
            mMachineData = pAuthMsg.mMachineInfo,
            mLastLoginTime = System.DateTime.Now,
			status = "active"
        };

        return aAuthData;
    }

    /// <summary>
    /// Creates PlrAuthData from net messages
    /// </summary>
    /// <returns>The auth data create.</returns>
    /// <param name="pAuthMsg">P auth message.</param>
    /// <param name="pUserIDSalt">P user identifier salt.</param>
    public static PlrAuthData PlrAuthDataCreate(MpokerMsg.ClientAuthInfoID pAuthMsg, string pUserIDSalt)
    {
        // The message's numeric type is cast straight to PlrAuthType; a value outside the enum
        // simply matches none of the branches below.
        PlrAuthType pAuthType = (PlrAuthType) pAuthMsg.mThirdPartyIDType;

        if (pAuthType == PlrAuthType.PlrAuthByToken)
        {
            // Token logins get no new record here, so callers must handle the null.
            return null;
        }

        PlrAuthData aAuthData = new PlrAuthData();

        // The player ID is derived from the third-party ID whatever its type, so the same ID
        // string maps to the same player across types.
        aAuthData.mPlayerID = PlayerIDCreate(pAuthMsg.mThirdPartyID, pUserIDSalt);
        aAuthData.mPlayerType = Player.HUMANPLAYER;
        aAuthData.mMachineUUID = pAuthMsg.mMachineUUID;
        aAuthData.mMachineData = pAuthMsg.mMachineInfo;
        aAuthData.mLastLoginTime = System.DateTime.Now;
		aAuthData.status = "active";

        // Only one identity field is filled, chosen by type; any other type leaves all three unset
        // and keeps just the derived player ID.
        if (pAuthType == PlrAuthType.PlrAuthByFBID)
        {
            aAuthData.mFBID = pAuthMsg.mThirdPartyID;
        }
        else if (pAuthType == PlrAuthType.PlrAuthByName)
        {
            aAuthData.name = pAuthMsg.mThirdPartyID;
        }
        else if (pAuthType == PlrAuthType.PlrAuthByWeChatID)
        {
            aAuthData.mWeChatID = pAuthMsg.mThirdPartyID;
        }

        return aAuthData;
    }

    public static string DumpToString(PlrAuthData pPlayerAuthData)
    {
        // Placeholders are not in argument order: {11}, the player type, is printed second, right
        // after the ID.
        return string.Format("\nPlayer Auth Data:"
           + "\n\t ID {0},"
           + "\n\t Player Type: {11},"
           + "\n\t Email {1},"
           + "\n\t Pwd {2},"
           + "\n\t Authtoken {3},"
           + "\n\t FB ID: {4},"
           + "\n\t Google ID: {5},"
           + "\n\t WeChat ID: {6},"
           + "\n\t Wechat PWD: {7},"
           + "\n\t Last Login: {8},"
           + "\n\t Machine UUID: {9},"
           + "\n\t Machine Data: {10}\n",
           pPlayerAuthData.mPlayerID,
           pPlayerAuthData.mEmail,
           pPlayerAuthData.mPasswordHash,
           pPlayerAuthData.mAuthToken,
           pPlayerAuthData.mFBID,
           pPlayerAuthData.mGoogleID,
           pPlayerAuthData.mWeChatID,
           pPlayerAuthData.mWeChatPwd,
           pPlayerAuthData.mLastLoginTime,
           pPlayerAuthData.mMachineUUID,
           pPlayerAuthData.mMachineData,
           pPlayerAuthData.mPlayerType);
    }

    public static string DumpToString(PokerEvalResult pResult)
    {
        // {2} is the score and {1} the card list, so the printed order differs from the argument
        // order.
        return string.Format("Hand Type: {0}, Score {2}, Cards{1}",
            MpPokerHandRank5.ToString(pResult.mHandType),
            DumpToString(pResult.mBestHand),
            pResult.mHandScore);
    }

    public static string DumpToString(MpSidePot pSidePot)
    {
        // Every player index is followed by ", ", so players 0 and 3 print as "[ 0, 3, ]".
        string whom = "[ ";
        foreach (int i in pSidePot.mPlrs)
        {
            whom += i.ToString() + ", ";
        }

        whom += "]";

        return string.Format("NumPlayers: {4}, mTotalPotAcc: {0}, mPotAccuMinusRake: {1}, mPotRake: {2}, Players {3}",
            pSidePot.mTotalPotAcc,
            pSidePot.mPotAccuMinusRake,
            pSidePot.mPotRake,
            whom, pSidePot.mPlrs.Count);
    }

    public static string DumpToString(MpokerMsg.ClientRequestsRoom pRequest)
    {
        return string.Format("RoomType: {0}, Bet Rank: {1}, BuyIn: {2}, TableSize: {3}, Player Name: {4}, Autorebuy {5}, Play Speed {6}, Msg No. {7}"
            , pRequest.mRoomType, pRequest.mBetRank, pRequest.mBuyInSelected, pRequest.mTableSize, pRequest.mName, pRequest.mAutoReBuy, pRequest.mPlaySpeed, pRequest.mMsgNumber);
    }

    public static string DumpToString(RoomConfig.RoomConfigData pRconfig)
    {
        return string.Format("RoomConfig: BetLevel: {0}, MinBet: {1}, RoomID {2}, Password [{3}], BlindRoundType {4}, Seen Round Type {5}"
            , pRconfig.mBetLevel, pRconfig.mMinBet, pRconfig.mRoomID, pRconfig.mPassword, pRconfig.mTpBlindRoundMode, pRconfig.mSeenRoundMode);
    }

    public static string DumpToString(MpPlayingCard pCard)
    {
        // mSuite must be 0 to 3 and mVal 0 to 13 to index the tables below; other values throw
        // IndexOutOfRangeException.
        return mSuites[pCard.mSuite] + " " + mRanks[pCard.mVal];
    }

    /// <summary>
    /// Indexed by MpPlayingCard.mSuite; the order of these four labels fixes how each suit code
    /// prints.
    /// </summary>
    public static string[] mSuites = new string[] { "<>", "SP", "CL", "<3" };
    /// <summary>
    /// Indexed by MpPlayingCard.mVal: 0 prints "A", 9 prints "10", and 13, the last entry, prints
    /// "Jkr".
    /// </summary>
    public static string[] mRanks = new string[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "Jkr" };

    public static PlrGameData PlrGameDataCreate(string pPlayerID)
    {
        PlrGameData pGameData = new PlrGameData();
        pGameData.mPlayerID = pPlayerID;
        // A new player starts with no chips and MpDefaults.StartingCash in mAraMoney.
        pGameData.mChipsMoney = 0;
        pGameData.mAraMoney = MpDefaults.StartingCash;
        pGameData.mWins = 0;
        pGameData.mLosses = 0;
        pGameData.mTotalPlayed = 0;
        pGameData.mBestHand = string.Empty;
        pGameData.mBiggestBet = 0;
        // Date plus TimeOfDay rebuilds the current local time, so both timestamps start at
        // creation time.
        pGameData.mLastDailyBonusDateTime = System.DateTime.Now.Date.Add(System.DateTime.Now.TimeOfDay);
        pGameData.mLastLoginDayTime = System.DateTime.Now.Date.Add(System.DateTime.Now.TimeOfDay);
        // mBuddyIds starts null rather than empty, so readers must check for null.
        pGameData.mBuddyIds = null;

        return pGameData;
    }

    /// <summary>
    /// Copies the stored stats into a full game-data reply; the online player count is not part of
    /// PlrGameData and comes from the caller.
    /// </summary>
    public static MpokerMsg.ServerSendClientGameDataFull CreateGameDataMessage(PlrGameData pGameStats, int pNumPlayersOnline)
    {
        MpokerMsg.ServerSendClientGameDataFull pGameDataMsg = new MpokerMsg.ServerSendClientGameDataFull();
        pGameDataMsg.mPlayerID = pGameStats.mPlayerID;
        pGameDataMsg.mChipsMoney = pGameStats.mChipsMoney;
        pGameDataMsg.mAraMoney = pGameStats.mAraMoney;
        pGameDataMsg.mPlayerWins = pGameStats.mWins;
        pGameDataMsg.mPlayerLosses = pGameStats.mLosses;
        pGameDataMsg.mPlayerTotalPlays = pGameStats.mTotalPlayed;
        pGameDataMsg.mBiggestBet = pGameStats.mBiggestBet;
        pGameDataMsg.mBestHand = pGameStats.mBestHand;
        pGameDataMsg.mNumOnlinePlayers = pNumPlayersOnline;
        return pGameDataMsg;
    }

    public static short ConvertToInt16(object value, short pDefaultValue)
    {
        // Null and DBNull, the value for an empty database column, both give the default; any
        // other value goes to Convert and can throw, e.g. 40000 overflows Int16 with
        // OverflowException.
        if (value == null || value is DBNull)
        {
            return pDefaultValue;
        }
        else
        {
            return Convert.ToInt16(value);
        }
    }

    /// <summary>
    /// Same null/DBNull rule as ConvertToInt16, with the Int32 range.
    /// </summary>
    public static int ConvertToInt32(object value, int pDefaultValue)
    {
        if (value == null || value is DBNull)
        {
            return pDefaultValue;
        }
        else
        {
            return Convert.ToInt32(value);
        }
    }

    /// <summary>
    /// Same null/DBNull rule, with the Int64 range.
    /// </summary>
    public static long ConvertToInt64(object value, long pDefaultValue)
    {
        if (value == null || value is DBNull)
        {
            return pDefaultValue;
        }
        else
        {
            return Convert.ToInt64(value);
        }
    }

    public static MpPlayingCard[] ConvertToMpPlayingCard(short[] pSuite, short[] pRank)
    {
        // Suit and rank arrays are parallel: element i of each forms card i.
        GenLog.Assert((pSuite.Length == pRank.Length), "pSuite.Length == pRank.Length");

        // Sized by pRank but filled up to pSuite's length, so the two lengths must match as the
        // assert demands.
        MpPlayingCard[] resultCards = new MpPlayingCard[pRank.Length];

        for (int i = 0; i < pSuite.Length; i++)
        {
            resultCards[i] = new MpPlayingCard(pSuite[i], pRank[i]);
        }

        return resultCards;
    }

    /// <summary>
    /// Shuffles the deck using Unity's random generator.
    /// </summary>
    /// <param name="pDeck"></param>
    public static void ShuffleBad(MpPlayingCardDeck pDeck)
    {
        // Fisher–Yates from the last card down: Random.Range's integer upper bound is exclusive,
        // so i + 1 lets card i swap with any position 0..i, including itself.
        for (int i = pDeck.mCards.Length - 1; i > 0; i--)
        {
            int rnd = UnityEngine.Random.Range(0, i + 1);

            MpPlayingCard temp = pDeck.mCards[i];
            pDeck.mCards[i] = pDeck.mCards[rnd];
            pDeck.mCards[rnd] = temp;
        }

        // The shuffle counter on the deck goes up once per full pass.
        pDeck.mShuffleCount++;
    }

    /// <summary>
    /// Shuffles the deck using the secure random generator.
    /// </summary>
    /// <param name="pDeck"></param>
    public static void Shuffle(MpPlayingCardDeck pDeck)
    {
        // Same backward Fisher–Yates pass as ShuffleBad, with the swap index taken from
        // UtilRNG.RandSecure(0, i).
        for (int i = pDeck.mCards.Length - 1; i > 0; i--)
        {
            UInt32 rnd = UtilRNG.RandSecure(0, i);

            MpPlayingCard temp = pDeck.mCards[i];
            pDeck.mCards[i] = pDeck.mCards[rnd];
            pDeck.mCards[rnd] = temp;
        }

        pDeck.mShuffleCount++;
    }

    /// <summary>
    /// Shuffles pArray in place and returns a copy of its first pNum elements, so the caller's
    /// array order changes as a side effect.
    /// </summary>
    public static int[] PickRandomly(int[] pArray, int pNum)
    {
        // A zero count, null or empty input gives null, not an empty array; pNum must not exceed
        // pArray.Length or the copy loop runs past the end.
        if (pNum == 0 || pArray == null || pArray.Length == 0)
        {
            return null;
        }

        for (int i = pArray.Length - 1; i > 0; i--)
        {
            UInt32 rnd = UtilRNG.RandSecure(0, i);

            int temp = pArray[i];
            pArray[i] = pArray[rnd];
            pArray[rnd] = temp;
        }

        int[] resultArray = new int[pNum];
        for (int i = 0; i < resultArray.Length; i++)
        {
            resultArray[i] = pArray[i];
        }

        return resultArray;
    }

    /// <summary>
    /// Shuffles the suites and ranks.
    /// </summary>
    /// <param name="pSuites">P suites.</param>
    /// <param name="pRanks">P ranks.</param>
    public static void Shuffle(short[] pSuites, short[] pRanks)
    {
        // Null, empty or mismatched arrays are left untouched with no error.
        if (pSuites == null || pSuites.Length <= 0
            || pRanks == null || pRanks.Length <= 0
            || pSuites.Length != pRanks.Length)
        {
            return;
        }

        // Both arrays get the same swap at each step, so suit i and rank i stay paired as one
        // card.
        for (int i = pSuites.Length - 1; i > 0; i--)
        {
            UInt32 rnd = UtilRNG.RandSecure(0, i);

            short suite = pSuites[i];
            pSuites[i] = pSuites[rnd];
            pSuites[rnd] = suite;

            // The suit temporary is reused to hold the rank being swapped.
            suite = pRanks[i];
            pRanks[i] = pRanks[rnd];
            pRanks[rnd] = suite;
        }
    }

    /// <summary>
    /// Prints each card as DumpToString(MpPlayingCard) does, joined with ", " and including a
    /// trailing separator.
    /// </summary>
    public static string DumpToString(MpPlayingCard[] pHand)
    {
        string whom = "[ ";
        for (int i = 0; i < pHand.Length; i++)
        {
            whom += mSuites[pHand[i].mSuite] + " " + mRanks[pHand[i].mVal] + ", ";
        }

        whom += "]";
        return whom;
    }

    public static string DumpToString(short[] pSuite, short[] pVal)
    {
        GenLog.Assert((pSuite.Length == pVal.Length));

        string whom = "[ ";

        // Stops at the shorter array, so a length mismatch that gets past the assert prints only
        // the paired cards.
        for (int i = 0; i < pSuite.Length && i < pVal.Length; i++)
        {
            whom += mSuites[pSuite[i]] + " " + mRanks[pVal[i]] + ", ";
        }

        whom += "]";

        return whom;
    }

    /// <summary>
    /// Recursion for Getting Combinations.
    /// </summary>
    private static void GetNextCombination(MpPlayingCard[] pCards, int pStart, int pEnd, int[] pIndexes, System.Collections.Generic.List<MpPlayingCard[]> pOutPut)
    {
        // pEnd counts picks still to make; at zero pIndexes holds a complete set of positions and
        // is copied out as cards.
        if (pEnd == 0)
        {
            MpPlayingCard[] aCards = new MpPlayingCard[pIndexes.Length];
            int i = 0;
            foreach (var item in pIndexes)
            {
                aCards[i++] = pCards[item];
            }

            pOutPut.Add(aCards);
        }
        else
        {
            // The bound leaves room for the remaining pEnd - 1 picks after j; choosing 2 of 4
            // cards lets j run 0..2 and yields (0,1),(0,2),(0,3),(1,2),(1,3),(2,3).
            for (int j = pStart; j < pCards.Length - (pEnd - 1); j++)
            {
                // pIndexes.Length - pEnd is the slot being filled: slot 0 first, then each deeper
                // call fills the next slot with a larger index.
                pIndexes[pIndexes.Length - pEnd] = j;
                GetNextCombination(pCards, j + 1, pEnd - 1, pIndexes, pOutPut);
            }
        }
    }

    /// <summary>
    /// Returns every unordered pCombination-card subset of pCards in index order; the index array
    /// is shared scratch space, so each result array is built fresh before being stored.
    /// </summary>
    public static List<MpPlayingCard[]> GetCombinations(MpPlayingCard[] pCards, int pCombination)
    {
        List<MpPlayingCard[]> outPut = new List<MpPlayingCard[]>();
        int[] indexArray = new int[pCombination];
        GetNextCombination(pCards, 0, pCombination, indexArray, outPut);
        return outPut;
    }

    /// <summary>
    /// Gets the combinations.
    /// </summary>
    /// <returns>The combinations.</returns>
    /// <param name="pCards">In the format list of ( list of (array of cards).</param>
    public static List<MpPlayingCard[]> GetCombinations(List<List<MpPlayingCard[]>> pCards)
    {
        // Capacity sums the size of each group's first option, and totalCount is the product of
        // the group sizes: groups of 2 and 3 options give 6 results. Every group needs at least
        // one option for item[0].
        int noOfCards = 0;
        int totalCount = 1;
        foreach (var item in pCards)
        {
            noOfCards += item[0].Length;
            totalCount *= item.Count;
        }

        int[] limit = new int[pCards.Count];
        int[] count = new int[pCards.Count];

        for (int i = 0; i < count.Length; i++)
        {
            count[i] = 0;
            limit[i] = pCards[i].Count;
        }

        List<MpPlayingCard[]> outPut = new List<MpPlayingCard[]>();

        System.Collections.Generic.List<MpPlayingCard> inPut = new System.Collections.Generic.List<MpPlayingCard>();
        inPut.Capacity = noOfCards;

        // Counts down the product so exactly one result is made for each choice of one option from
        // every group.
        for (; totalCount > 0; totalCount--)
        {
            inPut.Clear();
            for (int j = 0; j < pCards.Count; j++)
            {
                // Concatenates the chosen option from each group in group order; ToArray below
                // copies it, so clearing inPut does not affect stored results.
                inPut.AddRange(pCards[j][count[j]]);
            }

            outPut.Add(inPut.ToArray());

            //Counters
            count[count.Length - 1] += 1;
            // count works like an odometer: the last group advances first and overflow carries
            // left, so with sizes 2 and 3 the picks run (0,0),(0,1),(0,2),(1,0),(1,1),(1,2).
            for (int i = count.Length - 1; i > 0; i--)
            {
                if (count[i] >= limit[i])
                {
                    count[i] = 0;
                    count[i - 1] += 1;
                }
            }
        }

        return outPut;
    }
    
    /// <summary>
    /// Returns every ordered triple taken from three different positions, n·(n−1)·(n−2) in all: 4
    /// inputs give 24, fewer than 3 give an empty list. Equal values at different positions produce
    /// repeated triples.
    /// </summary>
    public static List<int[]> GetPermutations3(int[] pInput)
    {
        List<int[]> outPut = new List<int[]>();

        int[] interArray = new int[3];

        for (int i = 0; i < pInput.Length; i++)
        {
            interArray[0] = pInput[i];

            for (int j = 0; j < pInput.Length; j++)
            {
                if (j == i)
                {
                    continue;
                }

                interArray[1] = pInput[j];

                for (int k = 0; k < pInput.Length; k++)
                {
                    if (k == i || k == j)
                    {
                        continue;
                    }

                    interArray[2] = pInput[k];

                    // interArray is reused across iterations, so each triple is copied before
                    // being stored.
                    int[] temp = new int[interArray.Length];
                    interArray.CopyTo(temp, 0);
                    outPut.Add(temp);
                }
            }
        }

        return outPut;
    }

    /// <summary>
    /// Builds a key from the number, e.g. 3 gives "Game.Variant3"; the enum overload casts to int
    /// and so returns the same key.
    /// </summary>
    public static string GetGameVariationStringID(int pGameVariation)
    {
        return string.Format("Game.Variant{0}", pGameVariation);
    }

    public static string GetGameVariationStringID(MPGameTypes pGameVariation)
    {
        return string.Format("Game.Variant{0}", (int)pGameVariation);
    }

    public static string GetGameVariationString(int pGameVariation)
    {
        return string.Format("Game.VariantInfo{0}", pGameVariation);
    }

    public static string GetGameVariationInfoShort(int pGameVariation)
    {
        return string.Format("Game.VariantInfoShort{0}", pGameVariation);
    }

    #region jsonparsing
    /// <summary>
    /// JsonUtility cannot serialize a bare array or list at top level, so these structs wrap the
    /// arrays stored as JSON in PlrGameData.
    /// </summary>
    [Serializable]
    public struct PlayerStatsDataToJson
    {
        public PlrGameData.PlrGameStats[] mPlayerStatsDataArr;
    }

    [Serializable]
    public struct RatholeData
    {
        public short mRoomType;
        public int mTableSize;
        public short mBetLevel;
        public long mCashGame;
        /// <summary>
        /// Held as text because JsonUtility does not serialize DateTime; it is written with
        /// DateTime.Now.ToString(), so its format follows the current culture.
        /// </summary>
        public string mExitTime;
    }

    [Serializable]
    public struct RatholeDataToJson
    {
        public RatholeData[] mRatholeDataArr;
    }
    #endregion jsonparsing
    public static void PlrUpdateGameData(Player pPlr, PlrGameData pGameData, Room pRoom = null)
    {
        // Chips = bank + table cash − loan: 1000 banked, 200 at the table and a 50 loan store
        // 1150.
        pGameData.mChipsMoney = pPlr.mCashTotal + pPlr.mCashGame - pPlr.mCashLoan;

        foreach (var stats in pPlr.mGameStats)
        {
            PlrGameData.PlrGameStats pPlrGameStats = null;
            // Only game types below GT30_Royal get a stats record; higher keys are never added,
            // and their null lookup result goes unused because the block below checks the same
            // bound.
            if(!pGameData.mGameStats.ContainsKey(stats.Key) && stats.Key < (short)MPGameTypes.GT30_Royal)
            {
                pGameData.mGameStats.Add(stats.Key, new PlrGameData.PlrGameStats());
            }

            pGameData.mGameStats.TryGetValue(stats.Key, out pPlrGameStats);

            // Runs once per stats entry, but AddRatholeData replaces the record with the same bet
            // level, room type and table size, so repeats overwrite one record.
            if (pRoom != null)
            {
                //Update Rathole data
                pGameData.mLastLoginDayTime = System.DateTime.Now;
                RatholeData ratholeUserCash = new RatholeData();
                ratholeUserCash.mBetLevel = pRoom.mBetLevel;
                ratholeUserCash.mCashGame = pPlr.mCashGame;
                ratholeUserCash.mExitTime = System.DateTime.Now.ToString();
                ratholeUserCash.mRoomType = pRoom.mRoomType;
                ratholeUserCash.mTableSize = pRoom.mRoomSize;

                List<RatholeData> ratholesListJson = new List<RatholeData>();
                // The rathole list is decoded from mRatholeData, updated and serialized back on
                // every pass.
                ratholesListJson = JsonToRathole(pGameData.mRatholeData);
                AddRatholeData(ratholesListJson, ratholeUserCash);
                pGameData.mRatholeData = RatholeToJson(ratholesListJson);
            }

            if (stats.Key < (short)MPGameTypes.GT30_Royal)
            {
                // Lifetime per-game totals and the overall wins, losses and plays all grow by the
                // counts gathered since the last save.
                pPlrGameStats.mWon += stats.Value.mWins;
                pPlrGameStats.mLost += stats.Value.mLosses;
                pPlrGameStats.mChosen += stats.Value.mChosen;
                PlrGameData.PlrGameStats pNewPlrGameStats = new PlrGameData.PlrGameStats();
                pGameData.mWins += stats.Value.mWins;
                pGameData.mLosses += stats.Value.mLosses;
                pGameData.mTotalPlayed += stats.Value.mPlayed;
                // Saved after each hand and on leave: only what came since the last save is added.
                stats.Value.mWins = stats.Value.mLosses = stats.Value.mPlayed = stats.Value.mChosen = 0;
                pNewPlrGameStats.mWon = pPlrGameStats.mWon;
                pNewPlrGameStats.mLost = pPlrGameStats.mLost;
                pNewPlrGameStats.mChosen = pPlrGameStats.mChosen;
                // Per-room records are keyed by room type alone; with no room the record goes
                // under room type 0.
                pNewPlrGameStats.mRoomType = pRoom == null ? (short)0 : pRoom.mRoomType;

                List<PlrGameData.PlrGameStats> statsListJson = new List<PlrGameData.PlrGameStats>();
                // mRoomData is decoded, the matching room-type record replaced or appended, and
                // re-encoded.
                statsListJson = JsonToTeenPattiData(pGameData.mRoomData);
                AddRoomData(statsListJson, pNewPlrGameStats);
                pGameData.mRoomData = RoomDataToJson(statsListJson);

                // Biggest bet, best hand type and biggest win only ever rise here, and the
                // player's own values are not zeroed with the counters above.
                if (stats.Value.mBiggestBet > pGameData.mBiggestBet)
                {
                    pGameData.mBiggestBet = stats.Value.mBiggestBet;
                }

                if (pGameData.mBestHandInt < stats.Value.mBestHandType)
                {
                    pGameData.mBestHandInt = stats.Value.mBestHandType;
                }

                if (stats.Value.mBiggestCashWin > pGameData.mBiggestWin)
                {
                    pGameData.mBiggestWin = stats.Value.mBiggestCashWin;
                }
            }
        }
    }

    #region jsonconvertion

    /// <summary>
    /// Json to rathole.
    /// </summary>
    /// <returns>The to rathole.</returns>
    /// <param name="pJsonData">P json data.</param>
    public static List<RatholeData> JsonToRathole(string pJsonData)
    {
        // Null or empty JSON gives an empty list.
        List<RatholeData> ratholeListJson = new List<RatholeData>();
        RatholeDataToJson ratholeDataListObj = new RatholeDataToJson();

        if (!string.IsNullOrEmpty(pJsonData))
        {
            try
            {
                ratholeDataListObj = JsonUtility.FromJson<RatholeDataToJson>(pJsonData);

                // Records are copied out of the parsed wrapper's array into a list so callers can
                // replace and append entries.
                for (int i = 0; i < ratholeDataListObj.mRatholeDataArr.Length; i++)
                {
                    ratholeListJson.Add(ratholeDataListObj.mRatholeDataArr[i]);
                }
            }
            catch (Exception e)
            {
                GenLog.LogError("Error while converting Json string to Rathole : {0}, JSON String: {1}", e.Message, pJsonData);
                // On any parse failure the returned list holds one default record, with zero
                // fields and a null mExitTime.
                ratholeListJson.Add(new RatholeData());
            }
        }

        return ratholeListJson;
    }

    /// <summary>
    /// Rathole to json.
    /// </summary>
    /// <returns>The to json.</returns>
    /// <param name="pRData">P r data.</param>
    public static string RatholeToJson(List<RatholeData> pRData)
    {
        // The list is wrapped and pretty-printed; a null list instead yields one bare RatholeData
        // object, not the wrapper, stamped with the current time.
        if (pRData != null)
        {
            return JsonUtility.ToJson(new RatholeDataToJson()
            {
                mRatholeDataArr = pRData.ToArray()
            }, true);
        }

        return JsonUtility.ToJson(new RatholeData()
        {
            mBetLevel = 0,
            mCashGame = 0,
            mExitTime = System.DateTime.Now.ToString(),
            mRoomType = 0,
            mTableSize = 0
        }, true);
    }

    /// <summary>
    /// Adds the rathole data.
    /// </summary>
    /// <param name="pRatholeList">P rathole list.</param>
    /// <param name="pData">Rathole data.</param>
    public static void AddRatholeData(List<RatholeData> pRatholeList, RatholeData pData)
    {
        if (pRatholeList == null)
        {
            pRatholeList = new List<RatholeData>();
        }

        try
        {
            if (pRatholeList.Count > 0)
            {
                for (int i = 0; i < pRatholeList.Count; i++)
                {
                    // A record matches only when bet level, room type and table size all agree;
                    // the first match is replaced and the method returns, otherwise the new record
                    // is appended. Both append branches end the same way.
                    if (pRatholeList[i].mBetLevel == pData.mBetLevel)
                    {
                        if (pRatholeList[i].mRoomType == pData.mRoomType)
                        {
                            if (pRatholeList[i].mTableSize == pData.mTableSize)
                            {
                                pRatholeList[i] = pData;
                                return;
                            }
                        }
                    }
                }

                pRatholeList.Add(pData);
            }
            else
            {
                pRatholeList.Add(pData);
            }
        }
        catch (Exception e)
        {
            GenLog.LogError("NetGameUtil: AddRatholeData(): Error: {0}\n{1}", e.Message, e.StackTrace);
        }
    }

    /// <summary>
    /// Json to room data.
    /// </summary>
    /// <returns>The room data list.</returns>
    /// <param name="pJsonData">P json data.</param>
    public static List<PlrGameData.PlrGameStats> JsonToTeenPattiData(string pJsonData)
    {
        List<PlrGameData.PlrGameStats> GameStatsListJson = new List<PlrGameData.PlrGameStats>();
        PlayerStatsDataToJson GameStatsDataListObj = new PlayerStatsDataToJson();

        if (!string.IsNullOrEmpty(pJsonData))
        {
            try
            {
                // If parsing throws, the error is logged and the list is returned empty; unlike
                // JsonToRathole, no default record is added.
                GameStatsDataListObj = JsonUtility.FromJson<PlayerStatsDataToJson>(pJsonData);

                for (int i = 0; i < GameStatsDataListObj.mPlayerStatsDataArr.Length; i++)
                {
                    GameStatsListJson.Add(GameStatsDataListObj.mPlayerStatsDataArr[i]);
                }
            }
            catch (Exception e)
            {
                GenLog.LogError("Error while converting Json string to Room Data : {0}, JSON String: {1}", e.Message, pJsonData);
            }
        }

        return GameStatsListJson;
    }

    /// <summary>
    /// Room data to json.
    /// </summary>
    /// <returns>The json string.</returns>
    /// <param name="pTPData">Room data list.</param>
    public static string RoomDataToJson(List<PlrGameData.PlrGameStats> pTPData)
    {
        // A null list yields a single PlayerGameTypeStats object rather than the
        // PlayerStatsDataToJson wrapper that JsonToTeenPattiData reads.
        if (pTPData != null)
        {
            return JsonUtility.ToJson(new PlayerStatsDataToJson()
            {
                mPlayerStatsDataArr = pTPData.ToArray()
            }, true);
        }

        return JsonUtility.ToJson(new PlayerGameTypeStats()
        {
            mChosen = 0,
            mLosses = 0,
            mRoomType = 0,
            mWins = 0
        }, true);
    }

    /// <summary>
    /// Adds the Room data.
    /// </summary>
    /// <param name="pRoomDataList">Room data list.</param>
    /// <param name="pData">Room data.</param>
    public static void AddRoomData(List<PlrGameData.PlrGameStats> pRoomDataList, PlrGameData.PlrGameStats pData)
    {
        try
        {
            if (pRoomDataList.Count > 0)
            {
                for (int i = 0; i < pRoomDataList.Count; i++)
                {
                    // Records are matched on mRoomType alone; the first match is replaced,
                    // otherwise the new record is appended.
                    if (pRoomDataList[i].mRoomType == pData.mRoomType)
                    {
                        pRoomDataList[i] = pData;
                        return;
                    }
                }

                pRoomDataList.Add(pData);
            }
            else
            {
                pRoomDataList.Add(pData);
            }
        }
        catch (Exception e)
        {
            GenLog.LogError("Netgame Util, Error in Searching Room Table Data ", e.Message);
            if (pRoomDataList == null)
            {
                pRoomDataList = new List<PlrGameData.PlrGameStats>();
                pRoomDataList.Add(pData);
            }
            GenLog.Log("Current Room Data added in list");
        }
    }
    #endregion jsonconvertion

    #region GameType/Variant  Check in single if else block

    public static bool IsGameTypeTexasVariants(short pGameType)
    {
        // Inclusive range from GT01_Texas_Holdem to GT30_Royal.
        if (pGameType >= (short)MPGameTypes.GT01_Texas_Holdem && pGameType <= (short)MPGameTypes.GT30_Royal)
        {
            return true;
        }

        return false;
    }

    public static bool IsGameTypeTeenPattiVariants(short pGameType)
    {
        // Inclusive range from GT30_Royal to GT38_FoldingJokers.
        if (pGameType >= (short)MPGameTypes.GT30_Royal && pGameType <= (short)MPGameTypes.GT38_FoldingJokers)
        {
            return true;
        }

        return false;
    }

    public static bool IsTeenPattiVariants(short pRoomType)
    {
        // Room codes are compared numerically, so every code from MPRT10_RoyalTeenPatti to
        // MPRT30_VariationTeenPatti inclusive counts, not only the named ones.
        if (pRoomType >= MpRoomTypes.MPRT10_RoyalTeenPatti && pRoomType <= MpRoomTypes.MPRT30_VariationTeenPatti)
        {
            return true;
        }

        return false;
    }

    public static bool IsTexasHoldemVariants(short pRoomType)
    {
        // An explicit list of room codes rather than a range, so a new Hold'em-style room type
        // must be added here to count.
        if (pRoomType == MpRoomTypes.MPRT01_TexasHoldem 
            || pRoomType == MpRoomTypes.MPRT02_FourCardOmaha 
            || pRoomType == MpRoomTypes.MPRT030_MoreIrish
            || pRoomType == MpRoomTypes.MPRT03_OmahaHiLo
            || pRoomType == MpRoomTypes.MPRT04_KingsPlay
            || pRoomType == MpRoomTypes.MPRT05_StepPyramid
            || pRoomType == MpRoomTypes.MPRT06_Variation_Poker
            || pRoomType == MpRoomTypes.MPRT01_TexasCrazyPineApple)
        {
            return true;
        }

        return false;
    }

    public static bool IsOFCPVariants(short pRoomType)
    {
        if (pRoomType == MpRoomTypes.MPRT07_OFCP)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Branches are tested in order, each relying on the earlier ones failing: codes below
    /// MPRT06_Variation_Poker pass through unchanged, MPRT06 maps to Texas Hold'em, codes up to
    /// MPRT07_OFCP map onto OFCP game types by their offset from MPRT07, codes up to
    /// MPRT18_FoldingJokers map to GT30_Royal plus their offset from MPRT10_RoyalTeenPatti,
    /// MPRT30_VariationTeenPatti maps to GT30_Royal, and anything else returns 0.
    /// </summary>
    public static int RoomtypeToGameVariant(short pRoomType)
    {
        if (pRoomType < MpRoomTypes.MPRT06_Variation_Poker)
        {
            return pRoomType;
        }
        else if (pRoomType == MpRoomTypes.MPRT06_Variation_Poker)
        {
            return (short)MPGameTypes.GT01_Texas_Holdem;
        }
        else if (pRoomType < MpRoomTypes.MPRT07_OFCP)
        {
            return (short)(MPGameTypes.GT20_OFCP + (pRoomType - MpRoomTypes.MPRT07_OFCP));
        }
        else if (pRoomType == MpRoomTypes.MPRT07_OFCP)
        {
            return (short)MPGameTypes.GT20_OFCP;
        }
        else if (pRoomType <= MpRoomTypes.MPRT18_FoldingJokers)
        {
            return (short)(MPGameTypes.GT30_Royal + (pRoomType - MpRoomTypes.MPRT10_RoyalTeenPatti));
        }
        else if (pRoomType == MpRoomTypes.MPRT30_VariationTeenPatti)
        {
            return (short)MPGameTypes.GT30_Royal;
        }

        return 0;
    }

    #endregion
}
