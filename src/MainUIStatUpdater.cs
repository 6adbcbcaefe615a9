/*
 * Fills the lobby header and the table buttons from server data. On start it registers for the
 * player data, room stats and room config replies, and asks the server for game data. OnDestroy
 * removes those registrations. Shortly after start, Update groups the table buttons of each
 * GameRooms entry by room size and then requests room stats. The first stats reply triggers a
 * single room config request. Both requests and both reply handlers walk the tables in one fixed
 * order (room, then sizes seven, two and five, then table), so reply arrays are matched to buttons
 * purely by position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections.Generic;


public class MainUIStatUpdater : MonoBehaviour
{
    /// <summary>
    /// Per-room-type lookup built by LoadPlayTables. Each dictionary is keyed by room size. For one
    /// key, the three arrays run in parallel, so index n in each of them refers to the same table.
    /// </summary>
    public struct RoomData
    {
        public short mRoomType;
        public Dictionary<int, GameObject[]> mRoomButtons;
        public Dictionary<int, Text[]> mRoomTexts;
        public Dictionary<int, RoomDataForMatch[]> mRoomData;
    }

    // All the components of the PLayer Data which need to be saved
    public GameObject ProfileButton;
    public GameObject TextRank;
    public GameObject TextARA;
    public GameObject TextMoney;
    public GameObject TextPlayersOnline;
    public GameObject TextFriendsOnline;
    public Text PlayerDisplayName;
    public GameObject[] GameRooms;
    /// <summary>
    /// Room type sent for each GameRooms entry, read at the same index in LoadPlayTables, so it
    /// needs at least as many entries as GameRooms.
    /// </summary>
    public short[] mRequestStatsOfRoomType;

    public GameObject LangObj;
    public MainUIProfileDlg mProfileDlgHandler;
    public Text[] RoomPlrsOnline;

    /// <summary>
    /// One entry per GameRooms item, in the same order. It stays unset until LoadPlayTables runs.
    /// </summary>
    private RoomData[] mRoomsOnServer;
    private LanguageManager mLangMan;
    private GameClient mClient;
    private MpEventManager mEventManager;
    /// <summary>
    /// Update keeps requesting room stats on its timer as long as this stays false.
    /// </summary>
    private bool mHasCalledServer;
    /// <summary>
    /// Makes sure the room config request goes out only once, after the first stats reply.
    /// </summary>
    private bool mHasRequestedForClientConfig;
    /// <summary>
    /// Counts seconds toward the next stats request. It is set negative after each request to
    /// lengthen the wait.
    /// </summary>
    private float mTimer;
    private bool mAreTablesLoaded;


    void Start()
    {
        mLangMan = null;

        GameObject MyNetworkingObj = GameObject.FindGameObjectWithTag("NetworkClient");
        mClient = MyNetworkingObj.GetComponent<GameClient>();
        GenLog.Assert(null != mClient);
        // ReceivedPlayerStats runs when the server answers SendPlayerData. The same method is
        // unregistered in OnDestroy.
        mClient.RegisterDelegate((short)OperationCode.SendPlayerData, ReceivedPlayerStats);
        // The header shows the server's chips and players online (152), also after a table.
        ClientMessageSender.SendIntMessage(NetworkMessageIDs.ClientRequestGameData, 0);

        mEventManager = GameObject.FindGameObjectWithTag("MpClientEventManager").GetComponent<MpEventManager>();
        GenLog.Assert(null != mEventManager);
        // Both room handlers read mRoomsOnServer, which LoadPlayTables fills.
        mEventManager.RegisterHandler((short)EventCode.SendRoomStats, ReceivedRoomStats);
        mEventManager.RegisterHandler((short)EventCode.RoomConfigReceived, RoomConfigReceived);
    }

    void OnDestroy()
    {
        // mClient or mEventManager can still be null here if Start did not get past its lookups.
        if (null != mClient)
        {
            mClient.UnRegisterDelegate((short)OperationCode.SendPlayerData, ReceivedPlayerStats);
        }

        if (mEventManager != null)
        {
            mEventManager.UnRegisterHandler((short)EventCode.SendRoomStats, ReceivedRoomStats);
            mEventManager.UnRegisterHandler((short)EventCode.RoomConfigReceived, RoomConfigReceived);
        }
    }


    void Update()
    {
        if (!mHasCalledServer)
        {
            mTimer += Time.deltaTime;
            // The first request fires once the timer passes 0.3 s. Resetting it to -1.7 below
            // means it must climb another 2.0 s before the next request (-1.7 + 2.0 = 0.3).
            if (mTimer > 0.3f)
            {
                if (!mAreTablesLoaded)
                {
                    // Tables are loaded only once. RequestRoomStats and RequestRoomConfig both
                    // assert that this has happened.
                    LoadPlayTables();
                    mAreTablesLoaded = true;
                }

                if (mRequestStatsOfRoomType != null)
                {
                    RequestRoomStats();
                }
                else
                {
                    GenLog.LogWarning("mRequestStatsOfRoomType is null, {0}", GetType());
                }

                mTimer = -1.7f;
            }
        }
    }

    private void LoadPlayTables()
    {
        mRoomsOnServer = new RoomData[GameRooms.Length];
        for (int i = 0; i < GameRooms.Length; i++)
        {
            MainUIRoomsHandler roomDataHandler = GameRooms[i].GetComponent<MainUIRoomsHandler>();
            GameObject[] pTmpTables = roomDataHandler.GetButtons();
            RoomDataForMatch[] pTmpRoomsData = roomDataHandler.GetRoomDataForMatch();

            // Counts tables per room size. There are twelve slots, so every mRoomSize must lie in
            // 0..11. The same array is reused below as a fill cursor for each size.
            int[] pCntFrPlayers = new int[12];
            foreach (RoomDataForMatch data in pTmpRoomsData)
            {
                pCntFrPlayers[data.mRoomSize]++;
            }

            mRoomsOnServer[i].mRoomType = mRequestStatsOfRoomType[i];
            mRoomsOnServer[i].mRoomData = new Dictionary<int, RoomDataForMatch[]>();
            mRoomsOnServer[i].mRoomButtons = new Dictionary<int, GameObject[]>();
            mRoomsOnServer[i].mRoomTexts = new Dictionary<int, Text[]>();
            // Allocates exact-size arrays for each size that occurs, then resets its count to 0.
            // Example: sizes [2, 5, 2] give counts[2] = 2 and counts[5] = 1, so size 2 gets arrays
            // of length 2 and size 5 gets arrays of length 1.
            for (int j = 0; j < pCntFrPlayers.Length; j++)
            {
                int counter = pCntFrPlayers[j];
                if (counter <= 0)
                    continue;
                mRoomsOnServer[i].mRoomData[j] = new RoomDataForMatch[counter];
                mRoomsOnServer[i].mRoomButtons[j] = new GameObject[counter];
                mRoomsOnServer[i].mRoomTexts[j] = new Text[counter];
                pCntFrPlayers[j] = 0;
            }

            // Places each table at the cursor for its size. With [2, 5, 2], tables 0 and 2 land at
            // slots 0 and 1 under key 2, and table 1 lands at slot 0 under key 5. Buttons and data
            // are paired by index k, so GetButtons and GetRoomDataForMatch must return them in the
            // same order, and every button needs a Text_Table_Size child.
            for (int k = 0; k < pTmpTables.Length; k++)
            {
                int pPlrCnt = pTmpRoomsData[k].mRoomSize;
                mRoomsOnServer[i].mRoomButtons[pPlrCnt][pCntFrPlayers[pPlrCnt]]
                    = pTmpTables[k];
                mRoomsOnServer[i].mRoomTexts[pPlrCnt][pCntFrPlayers[pPlrCnt]]
                    = pTmpTables[k].transform.Find("Text_Table_Size").GetComponent<Text>();
                mRoomsOnServer[i].mRoomData[pPlrCnt][pCntFrPlayers[pPlrCnt]] = pTmpRoomsData[k];
                pCntFrPlayers[pPlrCnt]++;
            }
        }
    }

    /// <summary>
    /// Refreshes the header from GenLocalDataCache. The language manager is fetched lazily on first
    /// use and then kept.
    /// </summary>
    public void UpdateDataDisplay()
    {
        // Update the profile image
        Image pProfileImageComponent = ProfileButton.GetComponent<Image>();
        pProfileImageComponent.overrideSprite = GenLocalDataCache.GetProfileImgSprite();

        PlayerData pPlayerData = GenLocalDataCache.GetPlayerData();
        GenericData pGenericData = GenLocalDataCache.GetGenericData();

        if (mLangMan == null)
        {
            LangLocalizationManager pLangMengHandler = LangObj.GetComponent<LangLocalizationManager>();
            mLangMan = pLangMengHandler.GetLangManager();
        }

        // Update all the components of the PlayerData which need to be saved
        if (pPlayerData.mPlayerName == null || pPlayerData.mPlayerName.Length == 0)
        {
            pPlayerData.mPlayerName = "UI.Player";
        }

        // A missing name becomes the key UI.Player. That key is replaced by its localized text
        // plus a number from 273 to 9998 (Random.Range excludes 9999) and saved, so the generated
        // name is kept on later calls.
        if (pPlayerData.mPlayerName.Equals("UI.Player"))
        {
            pPlayerData.mPlayerName = mLangMan.GetTextValue(pPlayerData.mPlayerName) + Random.Range(273, 9999);
            GenLocalDataCache.SaveLocalData();
        }

        PlayerDisplayName.text = pPlayerData.mPlayerName;

        // Rank text comes from a key built from the rank number; for example, rank 3 looks up
        // GAME.PlayerRank3. The localized string is also stored back on the player data.
        string pPlayerRankKey = "GAME.PlayerRank" + pPlayerData.mPlayerRank;
        pPlayerData.mPlayerRankStr = mLangMan.GetTextValue(pPlayerRankKey);
        TextRank.GetComponent<Text>().text = pPlayerData.mPlayerRankStr;

        TextARA.GetComponent<Text>().text = GenMiscHelpers.FormatMoney(pPlayerData.mPlayerCashAra, true, 1000000) + " " + mLangMan.GetTextValue("GAME.Ara");

        TextMoney.GetComponent<Text>().text = GenMiscHelpers.FormatMoney(pPlayerData.mPlayerCashDollars, true, 100000000) + " P Coins";

        TextPlayersOnline.GetComponent<Text>().text = pGenericData.mNumConcurrentPlayers + " " + mLangMan.GetTextValue("GAME.PlayersOnline");

        TextFriendsOnline.GetComponent<Text>().text = pGenericData.mNumFriendsOnline.ToString();
    }


    /// <summary>
    /// Flattens every known table into parallel lists in the fixed order of room, size (seven, two,
    /// five), then table. RoomConfigReceived relies on this order to match its reply arrays to
    /// buttons. Tables of any other size are not sent.
    /// </summary>
    private void RequestRoomConfig()
    {
        GenLog.Assert(mAreTablesLoaded, "mAreTablesLoaded");

        List<short> pRoomTypes = new List<short>();
        List<int> pBetLevels = new List<int>();
        List<short> pPlyrCount = new List<short>();
        List<short> pRoomIDs = new List<short>();
        List<string> pRoomPwds = new List<string>();

        for (int i = 0; i < mRoomsOnServer.Length; i++)
        {
            int[] pPlyrTotals = new int[] { MpRoomSizes.MPRS02_Seven, MpRoomSizes.MPRS01_Two, MpRoomSizes.MPRS01_Five };
            for (int p = 0; p < pPlyrTotals.Length; p++)
            {
                if (!mRoomsOnServer[i].mRoomData.ContainsKey(pPlyrTotals[p]))
                    continue;

                RoomDataForMatch[] rooms = mRoomsOnServer[i].mRoomData[pPlyrTotals[p]];
                for (int j = 0; j < rooms.Length; j++)
                {
                    pRoomTypes.Add(mRoomsOnServer[i].mRoomType);
                    pBetLevels.Add(rooms[j].mBetLevel);
                    pPlyrCount.Add((short)rooms[j].mRoomSize);
                    pRoomIDs.Add((short)rooms[j].mRoomID);
                    pRoomPwds.Add(rooms[j].mPassword);
                }
            }
        }

        // Each table's bet level is turned into its minimum bet through CalculateBetValues. Only
        // mBetMin is sent, one value per table, in list order.
        long[] pMinBets = new long[pBetLevels.Count];
        for (int i = 0; i < pBetLevels.Count; i++)
        {
            PlayParam pTableParam = GenLocalDataCache.CalculateBetValues(pBetLevels[i]);
            pMinBets[i] = pTableParam.mBetMin;
        }

        ClientMessageSender.RequestRoomConfig(pMinBets, pRoomTypes.ToArray(), pPlyrCount.ToArray(), pRoomIDs.ToArray(), pRoomPwds.ToArray());
    }

    private void RoomConfigReceived(ServerEvent pEvent)
    {
        byte[] pState = null;
        float[] pRakes = null;
        short[] pPlyrMax = null;
        short[] pBlindMins = null;
        ulong[] pPotMax = null;
        long[] pMaxBuyIns = null;
        short[] pBuyInMinXs = null;

        // Reply values are read by position in this order: state, rakes, rake max, blind min,
        // blind rounds (into pPlyrMax again, over the rake max), pot max, max buy-ins, min buy-in
        // multiple. A value that is missing stays null.
        System.Collections.IEnumerator serverEvtEnm = pEvent.mParams.GetEnumerator();
        if (serverEvtEnm.MoveNext())
        {
            pState = (byte[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pRakes = (float[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pPlyrMax = (short[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pBlindMins = (short[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pPlyrMax = (short[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pPotMax = (ulong[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pMaxBuyIns = (long[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pBuyInMinXs = (short[])serverEvtEnm.Current;
        }

        int pLength = pRakes.Length;
        if (pLength > 0)
        {
            pLength = pPlyrMax.Length;
        }

        pLength = pMaxBuyIns.Length;
        if (pPotMax.Length > pLength)
        {
            pLength = pPotMax.Length;
        }

        // Rebuilds the button list in the same room and size order used by RequestRoomConfig, so
        // index i of each reply array belongs to button i.
        var pAllTablesButtns = new List<GameObject>();
        for (int i = 0; i < mRoomsOnServer.Length; i++)
        {
            if (mRoomsOnServer[i].mRoomData.ContainsKey(MpRoomSizes.MPRS02_Seven))
                pAllTablesButtns.AddRange(mRoomsOnServer[i].mRoomButtons[MpRoomSizes.MPRS02_Seven]);
            if (mRoomsOnServer[i].mRoomData.ContainsKey(MpRoomSizes.MPRS01_Two))
                pAllTablesButtns.AddRange(mRoomsOnServer[i].mRoomButtons[MpRoomSizes.MPRS01_Two]);
            if (mRoomsOnServer[i].mRoomData.ContainsKey(MpRoomSizes.MPRS01_Five))
                pAllTablesButtns.AddRange(mRoomsOnServer[i].mRoomButtons[MpRoomSizes.MPRS01_Five]);
        }


        if (pState != null)
        {
            // If the state count differs from the button count, no button is changed, so values
            // are never written to the wrong tables.
            if (pState.Length == pAllTablesButtns.Count)
            {
                for (int i = 0; i < pAllTablesButtns.Count; i++)
                {
                    CanvasGroup pTableCtrl = pAllTablesButtns[i].GetComponent<CanvasGroup>();
                    // A state of 0 hides the table and blocks clicks. Any other value shows the
                    // table and makes it clickable.
                    if (pState[i] == 0)
                    {
                        pTableCtrl.interactable = false;
                        pTableCtrl.alpha = 0.0f;
                    }
                    else
                    {
                        pTableCtrl.interactable = true;
                        pTableCtrl.alpha = 1.0f;
                    }

                    // The label shows the minimum buy-in (blind min times the min buy-in multiple),
                    // then the blind min, for example 6 and 50 give "300::6". A long is used so the
                    // product cannot overflow.
                    long pMinBuyIn = (long)pBlindMins[i] * (long)pBuyInMinXs[i];
                    pAllTablesButtns[i].transform.Find("Text_Table_Size").GetComponent<Text>().text = string.Format("{0}::{1}", pMinBuyIn, pBlindMins[i]);
                }
            }
        }
        else
        {
            GenLog.LogWarning("RoomConfigReceived(): TableState is null");
        }
    }

    /// <summary>
    /// Sends the same tables in the same order as RequestRoomConfig, but only bet levels, room
    /// types and player counts. Room IDs and passwords are not part of this request.
    /// </summary>
    private void RequestRoomStats()
    {
        GenLog.Assert(mAreTablesLoaded, "mAreTablesLoaded");

        List<short> pRoomTypes = new List<short>();
        List<long> pBetLevels = new List<long>();
        List<short> pPlyrCount = new List<short>();
        List<short> pRoomIDs = new List<short>();
        List<string> pRoomPwds = new List<string>();

        for (int i = 0; i < mRoomsOnServer.Length; i++)
        {
            int[] pPlyrTotals = new int[] { MpRoomSizes.MPRS02_Seven, MpRoomSizes.MPRS01_Two, MpRoomSizes.MPRS01_Five };
            for(int p = 0; p < pPlyrTotals.Length; p++)
            {
                if (!mRoomsOnServer[i].mRoomData.ContainsKey(pPlyrTotals[p]))
                    continue;

                RoomDataForMatch[] rooms = mRoomsOnServer[i].mRoomData[pPlyrTotals[p]];
                for (int j = 0; j < rooms.Length; j++)
                {
                    pRoomTypes.Add(mRoomsOnServer[i].mRoomType);
                    pBetLevels.Add(rooms[j].mBetLevel);
                    pPlyrCount.Add((short)rooms[j].mRoomSize);
                    pRoomIDs.Add((short)rooms[j].mRoomID);
                    pRoomPwds.Add(rooms[j].mPassword);
                }
            }
        }

        ClientMessageSender.RequestRoomStats(pBetLevels.ToArray(), pRoomTypes.ToArray(), pPlyrCount.ToArray());
    }

    private void ReceivedRoomStats(ServerEvent pEvent)
    {
        short[] pRoomType = null;
        short[] pPlyrMax = null;
        short[] pPlyrInRoom = null;
        short[] pNumRoomInfo = null;
        short[] pBetLvl = null;
        

        System.Collections.IEnumerator serverEvtEnm = pEvent.mParams.GetEnumerator();
        // Stats replies are read by position in this order: players in room, max players, room
        // type, bet level, number of rooms. The labels below print the first two as "(in room/max)".
        if (serverEvtEnm.MoveNext())
        {
            pPlyrInRoom = (short[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pPlyrMax = (short[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pRoomType = (short[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pBetLvl = (short[])serverEvtEnm.Current;
        }
        if (serverEvtEnm.MoveNext())
        {
            pNumRoomInfo = (short[])serverEvtEnm.Current;
        }

        // Room IDs are gathered alongside the buttons, in the same order, so each stats row can be
        // sorted into a player bucket below.
        var pAllTablesButtns = new List<GameObject>();
        var pAllTablesRoomIds = new List<int>();
        for (int i = 0; i < mRoomsOnServer.Length; i++)
        {
            int[] pPlyrTotals = new int[] { MpRoomSizes.MPRS02_Seven, MpRoomSizes.MPRS01_Two, MpRoomSizes.MPRS01_Five };
            for (int p = 0; p < pPlyrTotals.Length; p++)
            {
                if (!mRoomsOnServer[i].mRoomData.ContainsKey(pPlyrTotals[p]))
                    continue;

                pAllTablesButtns.AddRange(mRoomsOnServer[i].mRoomButtons[pPlyrTotals[p]]);
                RoomDataForMatch[] rooms = mRoomsOnServer[i].mRoomData[pPlyrTotals[p]];
                int[] roomids = new int[rooms.Length];
                for (int j = 0; j < rooms.Length; j++)
                {
                    roomids[j] = rooms[j].mRoomID;
                }
                pAllTablesRoomIds.AddRange(roomids);
            }
        }
        // Player totals per bucket. Bucket 0 holds Texas Holdem tables with room ID 0, bucket 1
        // holds Texas Holdem tables with any other ID, and bucket 2 holds every other room type.
        int[] pPlrsOnline = new int[3];


        if (pBetLvl != null)
        {
            // Values are written only when the bet level count matches the button count, so index i
            // lines up with the 7, 2, 5 ordering built above.
            if (pBetLvl.Length == pAllTablesButtns.Count)
            {
                for (int i = 0; i < pAllTablesButtns.Count; ++i)
                {
                    GameObject pButton = pAllTablesButtns[i];
                    pButton.transform.Find("Text_Players").GetComponent<Text>().text = string.Format("({0}/{1})", pPlyrInRoom[i], pPlyrMax[i]);
                    pButton.transform.Find("Text_ActiveRooms").GetComponent<Text>().text = string.Format("{0}: {1}", "Rooms", pNumRoomInfo[i]);
                    // For example, a Texas Holdem row with room ID 0 and 4 players in the room
                    // adds 4 to bucket 0. A row of another room type with 4 players adds 4 to
                    // bucket 2.
                    if (pRoomType[i] == MpRoomTypes.MPRT01_TexasHoldem)
                    {
                        if(pAllTablesRoomIds[i] == 0)
                        {
                            pPlrsOnline[0] += pPlyrInRoom[i];
                        }
                        else
                        {
                            pPlrsOnline[1] += pPlyrInRoom[i];
                        }
                    }
                    else
                    {
                        pPlrsOnline[2] += pPlyrInRoom[i];
                    }
                }
            }
        }
        else
        {
            GenLog.LogWarning("ReceivedRoomStats(): mBetLvl is null");
        }

        int Ttl = 0;
        // Each RoomPlrsOnline label shows one bucket. There are three buckets, so it must hold at
        // most three labels. The labels are refreshed even when the reply was skipped above, and
        // then show 0.
        for (int i = 0; i < RoomPlrsOnline.Length; i++)
        {
            Ttl += pPlrsOnline[i];
            RoomPlrsOnline[i].text = string.Format("{0}: {1}", mLangMan.GetTextValue("UI.Players"), pPlrsOnline[i]);
        }

        // The config request waits for the first stats reply, which can only follow a stats
        // request made after the tables were loaded. Later stats replies do not send it again.
        if (!mHasRequestedForClientConfig)
        {
            RequestRoomConfig();
            mHasRequestedForClientConfig = true;
        }
    }

    // Code for Profile Button
    public void ReceivedPlayerStats(bool pSuccess)
    {
        // A failed reply leaves the header and the profile dialog unchanged.
        if (pSuccess)
        {
            GenLog.Log("{0}: Client Recieved Room Stats.", GetType().FullName);
            UpdateDataDisplay();
            mProfileDlgHandler.UpdateProfileDlgData();
        }
    }
}
