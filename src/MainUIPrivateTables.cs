/*
 * Drives the private-table panel. The OK button turns the chosen game type, room size and password
 * into a table-options request to the server. The SERVER_SENDS_TABLE_OPTIONS reply handler copies
 * the returned settings into mRoomConfig and mMatchData, then shows a not-found message, a
 * not-enough-cash message or the buy-in options dialog. Start registers that handler and OnDestroy
 * removes it. Update re-enables the OK button one second after a request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RoomConfigData = RoomConfig.RoomConfigData;
using static MpokerMsg;


public class MainUIPrivateTables : MonoBehaviour
{
    public GameObject	PanelPrivateTableChooser;
    public GameObject	TableOptionsSimple;
    public GameObject	LangObject;
    public GameObject	InfoDialogPrefab;
    public GameObject	CanvasObj;
    public GameObject	UIManagerTP;

    public Dropdown 	GameType;
    public Dropdown		RoomSize;
    public InputField 	Password;
    public Button		OkButton;

    /// <summary>
    /// OnButtonClick compares its int with these: 0 opens the panel, 1 closes it and 2 sends the
    /// request.
    /// </summary>
    private enum ButtonIDs
    {
        BID_PrivateTable,
        BID_PrivateTableClose,
        BID_PrivateTableOK
    }

    

    /// <summary>
    /// Match settings filled in on OK and completed by the server reply; they are also passed to
    /// the local cache and, for Teen Patti, to the Teen Patti manager.
    /// </summary>
    private RoomDataForMatch 	mMatchData;
    private RoomConfigData		mRoomConfig	= new RoomConfigData ();
    private MpEventManager 		mEventManager;
    private SmartLocalization.LanguageManager		mLangManager;
    /// <summary>
    /// Seconds left before OK is re-enabled; it is positive only after a request.
    /// </summary>
    private float aOkButtonTimer;

	// Use this for initialization
	void Start () 
    {
        mEventManager = GameObject.FindGameObjectWithTag("MpClientEventManager").GetComponent<MpEventManager>();
        if (mEventManager != null)
        {
            mEventManager.RegisterHandler((short)ServerMessageType.SERVER_SENDS_TABLE_OPTIONS, OnPrivateTableOptionsReceived);
        }
        mLangManager	= LangObject.GetComponent<LangLocalizationManager>().GetLangManager();
	}

    void OnDestroy()
    {
        if (mEventManager != null)
        {
            mEventManager.UnRegisterHandler((short)ServerMessageType.SERVER_SENDS_TABLE_OPTIONS, OnPrivateTableOptionsReceived);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if( aOkButtonTimer > 0.0f )
        {
            aOkButtonTimer -= Time.deltaTime;
            if( aOkButtonTimer <= 0.0f )
            {
                OkButton.interactable	= true;
            }
        }
    }

    /// <summary>
    /// Both Texas Hold'em and Teen Patti variants set up the options panel and fade it from its
    /// current alpha to 1 over 0.3 s. Only Teen Patti also hands mMatchData to the Teen Patti
    /// manager. Any other room type shows nothing.
    /// </summary>
    private void ShowTableBuyInOptionsDialog (RoomConfigData pRoomConfig, long pBuyInMax)
    {
        MainUITableOptionSimple aOptions = TableOptionsSimple.GetComponent<MainUITableOptionSimple>();
        if (NetGameUtil.IsTexasHoldemVariants ((short)mMatchData.mRoomType))
        {
            aOptions.Setup ((short)mMatchData.mRoomType, pBuyInMax, pRoomConfig);
            CanvasGroup aOptionsMenuCG	= TableOptionsSimple.GetComponent<CanvasGroup>();
            IcAlphaFader aFader		= TableOptionsSimple.GetComponent<IcAlphaFader>();
            aFader.StartFadeAuto(aOptionsMenuCG.alpha, 1.0f, 0.3f);
        }
        else if (NetGameUtil.IsTeenPattiVariants ((short)mMatchData.mRoomType))
        {
            aOptions.Setup ((short)mMatchData.mRoomType, pBuyInMax, pRoomConfig);
            CanvasGroup aOptionsMenuCG	= TableOptionsSimple.GetComponent<CanvasGroup>();
            IcAlphaFader aFader		= TableOptionsSimple.GetComponent<IcAlphaFader>();
            aFader.StartFadeAuto(aOptionsMenuCG.alpha, 1.0f, 0.3f);

            MainUIManagerTP aManager = UIManagerTP.GetComponent<MainUIManagerTP>();
            aManager.SetRoomDataForMatch (96, mMatchData);
        }
    }

    public void ShowInfoDialog (string pStringID, float pDialogTimer)
    {
        GameObject aDialogObj = Instantiate(InfoDialogPrefab, CanvasObj.transform.position, Quaternion.identity);
        // Parented with its world position kept, so the dialog stays where the canvas position
        // placed it.
        aDialogObj.transform.SetParent(CanvasObj.transform, true);

        UIPrefabInfoDialog aDialogKillScript = aDialogObj.GetComponent<UIPrefabInfoDialog>();
        aDialogKillScript.SetupText (pStringID, false);

        // With a timer of zero or less, no AutoKill is set up.
        if (pDialogTimer > 0.0f)
        {
            aDialogKillScript.AutoKill(pDialogTimer);
        }
    }

    public void OnButtonClick (int pButtonID)
    {
        if (pButtonID == (int) ButtonIDs.BID_PrivateTable)
        {
            OkButton.interactable = true;
            PanelPrivateTableChooser.GetComponent<IcAlphaFader>().StartFadeAuto(0.0f, 1.0f, 0.3f);
        }
        else if (pButtonID == (int) ButtonIDs.BID_PrivateTableClose)
        {
            PanelPrivateTableChooser.GetComponent<IcAlphaFader>().StartFadeAuto(1.0f, 0.0f, 0.2f);
        }
        else if (pButtonID == (int) ButtonIDs.BID_PrivateTableOK)
        {
            // OK stays disabled for one second after a send, so a quick second click cannot issue
            // a second request; a failure reply re-enables it at once.
            OkButton.interactable   = false;
            aOkButtonTimer          = 1.0f;
            // Bet level stays -1 until the server reply supplies the real one.
            mMatchData.mBetLevel	= -1;
            mMatchData.mRoomID		= MpRoomIDs.ID_PRIVATE;
            // The dropdown index picks from the array: RoomSize 0 is seven seats and 1 is two;
            // GameType 0 is Royal Teen Patti and 1 is Variation Teen Patti.
            mMatchData.mRoomSize	= new int[] { MpRoomSizes.MPRS02_Seven, MpRoomSizes.MPRS01_Two }[RoomSize.value];
            mMatchData.mRoomType	= new int[] { MpRoomTypes.MPRT10_RoyalTeenPatti, MpRoomTypes.MPRT30_VariationTeenPatti }[GameType.value];
            mMatchData.mPassword	= Password.text;
            ClientMessageSender.RequestTableOptionsPrivate ((short)mMatchData.mRoomType, (short)mMatchData.mRoomSize, (short)mMatchData.mRoomID, mMatchData.mPassword);
        }
    }

    private void OnPrivateTableOptionsReceived(ServerEvent pEvent)
    {
        ServerSendsTableOptions aTableOptions = null;
        // Only the first parameter is read, as the table options object.
        IEnumerator aParamEnum = pEvent.mParams.GetEnumerator ();
        if (aParamEnum.MoveNext ()) {
            aTableOptions = (ServerSendsTableOptions)aParamEnum.Current;
        }

        // This handler treats a blind-round count of 99 as a failed lookup: nothing is copied and
        // OK is re-enabled immediately.
        if (aTableOptions.mBlindRounds == 99)
        {
            ShowInfoDialog(pStringID:"Failed to find a private table. Please check your settings and password.", pDialogTimer:8.0f);
            OkButton.interactable = true;
            return;
        }

        mRoomConfig.mRake 					= aTableOptions.mRake;
        mRoomConfig.mRakeMax				= aTableOptions.mRakeMax;
        mRoomConfig.mSeenRoundMode			= aTableOptions.mSeenRoundMode;
        // The server's max-chaal value becomes the room's bet-raise limit.
        mRoomConfig.mTPBetRaiseLimit		= aTableOptions.mTPMaxChaal;
        mRoomConfig.mTpBlindRoundMode		= aTableOptions.mTpBlindRoundMode;
        mRoomConfig.mTpMaxSeenRounds		= aTableOptions.mTpMaxSeenRounds;
        mRoomConfig.mPotMax					= aTableOptions.mPotMax;
        mRoomConfig.mMinBuyInX				= aTableOptions.mMinBuyInX;
        mRoomConfig.mMinBet					= aTableOptions.mMinBet;
        mRoomConfig.mBuyMaxMode				= aTableOptions.mBuyMaxMode;
        mRoomConfig.mBlindRounds			= aTableOptions.mBlindRounds;
        mRoomConfig.mBetLevel				= aTableOptions.mBetLevel;
        mMatchData.mBetLevel	            = aTableOptions.mBetLevel;

        NetGameUtil.DumpToString(mRoomConfig);

        // Bet settings and match parameters are cached before the funds check, so they are stored
        // even when the player cannot afford the table.
        GenLocalDataCache.UpdateBetSettings((short)mMatchData.mRoomType, mRoomConfig.mMinBet, mMatchData.mBetLevel, mMatchData.mRoomSize);
        GenLocalDataCache.UpdatePlayParam(mMatchData);

        PlayerData aPlayerData = GenLocalDataCache.GetPlayerData();
        // For example, a min bet of 50 with MinBuyInX 20 needs 1000 chips, compared against the
        // sum of both cash balances.
        long aMinBYchips = mRoomConfig.mMinBet * mRoomConfig.mMinBuyInX;
        if( aMinBYchips <= (aPlayerData.mPlayerCashAra + aPlayerData.mPlayerCashDollars ))
        {
            ShowTableBuyInOptionsDialog (mRoomConfig, aTableOptions.mBuyInMax);
        }
        else
        {
            // The localized format string receives the required chip amount as its argument.
            string	aInfoText	= string.Format(mLangManager.GetTextValue("UI.Info.NeedCashToBuyIn"), aMinBYchips);
            ShowInfoDialog(aInfoText, 5.0f);
        }
    }
}
