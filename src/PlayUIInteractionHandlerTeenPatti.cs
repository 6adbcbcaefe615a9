/*
 * Runs the local player's turn at the Teen Patti table. StartMoveTimerTeenPatti stores the allowed
 * moves and enables the five fixed slots: bet, see cards, sideshow, show and pack. Presses and
 * auto-play buttons set mMove, mCashMove, mSelectedAutoMove and mMoveIsMade, and on the next frame
 * Update sends the move with SendMoveTeenPatti and clears the turn. See cards and sideshow send
 * their own messages straight away instead, and SwitchPlayerToSeen replaces the blind bet limits
 * with the seen ones. The class also opens the dealer tip panel, sends tips and answers sideshow
 * requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using SmartLocalization;

public class PlayUIInteractionHandlerTeenPatti : MonoBehaviour
{
    public GameObject PlayUIObj;
    public PlayUIBetSlider BetSlider;
    public PlayUIPlayButtons PlaybuttonUI;
    public GameObject PlayerPanel;
    public PlayUIWinTextBig BigWinTextHandler;
    public LangLocalizationManager Localizer;
    public PlayUIPlayerProfileShort ShortProfileHandler;
    public GameObject mRefillButton;
    public GameObject mDealerTipUIObj;
    public PlayUIAutoPlayButtonsTP AutoPlayHandler;
    /// <summary>
    /// Limits for the current turn. Blind and seen limits both arrive, and mMinimumRaise and
    /// mMaxRaise are overwritten with the seen values once the player has seen the cards.
    /// </summary>
    public TPAllowedMoveData mMoveData;
    [HideInInspector]
    public bool mRefillClicked = false;
    private short[] mMoveTranslateTable;
    /// <summary>
    /// Set when a move is ready to send, and Update sends and clears it only while mIsMoving is
    /// true.
    /// </summary>
    private bool mMoveIsMade;

    /// <summary>
    /// A fixed mode per slot that is never changed here. mSelectedAutoMove holds the slot index
    /// itself, which mMoveTranslateTable maps to a move code.
    /// </summary>
    private short[] mPlayButtonMode = { PlayUIPlayButtons.mIxBet, PlayUIPlayButtons.mIxSeeCards, PlayUIPlayButtons.mIxSideshow, PlayUIPlayButtons.mIxShow, PlayUIPlayButtons.mIxFold };

    private PlayUIInitUI mUIHandler;

    public Toggle[] Toggles;

    private bool mRaiseButtonPressed;

    private bool mIsMoving;
    private float mMoveTimer;


    /// <summary>
    /// Move code and amount that Update sends; the code is -1 until the first move.
    /// </summary>
    private short mMove;

    private long mCashMove;
    private int mSelectedAutoMove = -1;
    private LanguageManager mLangManager;

    private void Start()
    {
        this.mUIHandler = this.PlayUIObj.GetComponent<PlayUIInitUI>();
        GenLog.Assert(this.mUIHandler != null);
        GenLog.Assert(this.PlaybuttonUI != null);

        this.mLangManager = Localizer.GetLangManager();

        this.mRaiseButtonPressed = false;

        this.mIsMoving = false;
        this.mMoveTimer = 0.0f;
        this.mMove = -1;
        // The refill button shows only while the settings' auto-refill toggle is on.
        this.mRefillButton.SetActive(GameClient.mInstance.mRefillButtonShow);

        // Slot index to server move code. Bet is 1, See Cards 5, Sideshow 2, Show 4 and Fold 3,
        // which matches the slot mapping in StartMoveTimerTeenPatti.
        this.mMoveTranslateTable = new short[5];
        this.mMoveTranslateTable[0] = TPBetType.TPBT_BET;
        this.mMoveTranslateTable[1] = TPBetType.TPBT_SEECARDS;
        this.mMoveTranslateTable[2] = TPBetType.TPBT_SIDESHOW;
        this.mMoveTranslateTable[3] = TPBetType.TPBT_SHOW;
        this.mMoveTranslateTable[4] = TPBetType.TPBT_PACK;
    }

    void Update()
    {
        if (this.mIsMoving == true)
        {
            // An auto-play button takes priority over a pressed slot in the same frame, and Reset
            // consumes it whether or not it produced a move.
            if (this.AutoPlayHandler.HasMove() == true)
            {
                int pressedAutoPlayButton = this.AutoPlayHandler.GetMove();

                if (pressedAutoPlayButton == PlayUIAutoPlayButtonsTP.mIxCall)
                {
                    // Call bets the current minimum, and only when that is positive; otherwise
                    // nothing is sent and the turn stays open.
                    if (mMoveData.mMinimumRaise > 0)
                    {
                        mMoveIsMade = true;
                        mCashMove = mMoveData.mMinimumRaise;
                        mMove = TPBetType.TPBT_BET;
                    }
                }
                else if (pressedAutoPlayButton == PlayUIAutoPlayButtonsTP.mIxFold)
                {
                    mMove = TPBetType.TPBT_PACK;
                    mMoveIsMade = true;
                    mCashMove = 0;
                }
                else if (pressedAutoPlayButton == PlayUIAutoPlayButtonsTP.mIxRaise)
                {
                    if (this.mMoveData.mMaxRaise > 0)
                    {
                        mMoveIsMade = true;

                        // Raise bets the maximum for the player's status. For any other status
                        // mCashMove keeps its earlier value, which StartMoveTimerTeenPatti clears
                        // to 0.
                        if (mMoveData.mPlayerStatus == TPPlayerStatus.TPBT_SEEN)
                        {
                            mCashMove = mMoveData.mMaxRaiseSeen;
                        }
                        else if (mMoveData.mPlayerStatus == TPPlayerStatus.TPBT_BLIND)
                        {
                            mCashMove = mMoveData.mMaxRaise;
                        }
                        mMove = TPBetType.TPBT_BET;
                    }
                }

                AutoPlayHandler.Reset();
            }
            else if (mSelectedAutoMove > -1)
            {
                // This also runs after a press that set mMoveIsMade, so the sent code always comes
                // from the slot. For a bet the slider is read again here, while for show the
                // amount set by the press is kept.
                mMove = this.mMoveTranslateTable[mSelectedAutoMove];
                if (this.mMove == TPBetType.TPBT_BET)
                {
                    this.mCashMove = this.BetSlider.GetBetValue();
                }
                this.mMoveIsMade = true;
            }

            if (mMoveIsMade == true)
            {
                ClientMessageSender.SendMoveTeenPatti(this.mMove, this.mCashMove);

                if (this.mCashMove > 0L)
                {
                    this.mUIHandler.GetComponent<SfxPlayer>().PlaySfx("OnPlayerBet");
                }

                this.PlayerPanel.GetComponent<PlayPlayerPortrait>().HideMoveTimer();
                // Clearing mIsMoving, mMoveIsMade and the slot stops Update from sending again
                // until the next turn starts.
                this.PlaybuttonUI.Disable(0.1f);
                this.BigWinTextHandler.HideText();
                this.mRaiseButtonPressed = false;

                this.mIsMoving = false;
                this.mMoveTimer = 0.0f;
                mMoveIsMade = false;
                this.mSelectedAutoMove = -1;
            }
        }
    }

    public void UpdateBetSliderValues(long pMinValue, long pMaxValue, long pIncr)
    {
        // The slider's value and its minimum both start at pMinValue.
        this.BetSlider.SetupSlider(pMinValue, pMinValue, pMaxValue, pIncr);
    }

    public void OnPlayButtonPress(int pMoveId)
    {
        this.mUIHandler.GetComponent<SfxPlayer>().PlaySfx("OnButtonClicked");

        // Bet takes two presses: the first opens the slider with the limits for the player's blind
        // or seen status, and the second confirms.
        if (this.mPlayButtonMode[pMoveId] == PlayUIPlayButtons.mIxBet)
        {
            if (this.mRaiseButtonPressed == false)
            {
                this.mRaiseButtonPressed = true;

                this.BetSlider.ToggleVisibility(true);

                // The step is 10 unless the range is narrower. Example: a minimum of 20 and a
                // maximum of 25 give a range of 5, so the step becomes 1.
                long incr = 10L;
                if (this.mMoveData.mPlayerStatus == TPPlayerStatus.TPBT_BLIND)
                {
                    if (this.mMoveData.mMaxRaise - this.mMoveData.mMinimumRaise < incr)
                    {
                        incr = 1;
                    }
                    this.BetSlider.SetupSlider(this.mMoveData.mMinimumRaise, this.mMoveData.mMinimumRaise, this.mMoveData.mMaxRaise, incr);
                }
                else if (this.mMoveData.mPlayerStatus == TPPlayerStatus.TPBT_SEEN)
                {
                    if (this.mMoveData.mMaxRaiseSeen - this.mMoveData.mMinimumRaiseSeen < incr)
                    {
                        incr = 1;
                    }
                    this.BetSlider.SetupSlider(this.mMoveData.mMinimumRaiseSeen, this.mMoveData.mMinimumRaiseSeen, this.mMoveData.mMaxRaiseSeen, incr);
                }

                this.PlaybuttonUI.ChangeButtonLabel(pMoveId, this.mLangManager.GetTextValue("UI.Confirm"));
            }
            else
            {
                this.BetSlider.ToggleVisibility(false);

                // Update maps slot 0 to the bet code and reads the slider again before sending.
                this.mSelectedAutoMove = pMoveId;
                this.mMoveIsMade = true;
                this.mCashMove = this.BetSlider.GetBetValue();
            }
        }
        else if (this.mPlayButtonMode[pMoveId] == PlayUIPlayButtons.mIxSeeCards)
        {
            // Only asks to see the cards; the turn stays open with the same move data.
            ClientMessageSender.SendIntMessage(NetworkMessageIDs.ClientSendsPlayerCardSeen, 1);
        }
        else if (this.mPlayButtonMode[pMoveId] == PlayUIPlayButtons.mIxSideshow)
        {
            // Sideshow ends the turn locally without SendMoveTeenPatti. In order, it switches to
            // the seen limits, hides the buttons and the timer, marks the cards as seen, then
            // requests the sideshow.
            this.mMoveData.mMinimumRaise = this.mMoveData.mMinimumRaiseSeen;
            this.mMoveData.mMaxRaise = this.mMoveData.mMaxRaiseSeen;
            this.mIsMoving = false;
            this.mRaiseButtonPressed = false;
            this.HidePlayUI();
            this.PlayerPanel.GetComponent<PlayPlayerPortrait>().HideMoveTimer();
            ClientMessageSender.SendIntMessage(NetworkMessageIDs.ClientSendsPlayerCardSeen, 1);
            ClientMessageSender.SendIntMessage(NetworkMessageIDs.ClientRequestsSideShow, 0);
        }
        else
        {
            if (this.mPlayButtonMode[pMoveId] == PlayUIPlayButtons.mIxShow)
            {
                // Show puts up the current minimum, which is the seen value after
                // SwitchPlayerToSeen or a sideshow press.
                this.mCashMove = this.mMoveData.mMinimumRaise;
                mSelectedAutoMove = pMoveId;
                this.mMoveIsMade = true;
            }
            else
            {
                // Fold closes any open slider, and Update maps the slot to the pack code.
                this.BetSlider.ToggleVisibility(false);
                this.mSelectedAutoMove = pMoveId;
                this.mMoveIsMade = true;
                
            }
        }
    }

    public void OnRefillClicked()
    {
        ClientMessageSender.SendPlayerConfig(1);

        if (this.mRefillButton != null)
        {
            CanvasGroup cg = this.mRefillButton.GetComponent<CanvasGroup>();
            cg.interactable = false;
            cg.alpha = 0.0f;
            cg.blocksRaycasts = false;

            this.mRefillClicked = true;
        }
    }

    /// <summary>
    /// Shows the bar at once through its CanvasGroup, without the fade in Enable. It then enables
    /// each slot whose move is allowed and disables every slot that no allowed move matched.
    /// </summary>
    public void StartMoveTimerTeenPatti(float pMoveTimer, TPAllowedMoveData pMoveData)
    {
        this.mIsMoving = true;
        this.mMoveTimer = pMoveTimer;
        this.mMoveData = pMoveData;
        // Clears any leftover bet amount from the previous turn; the chaal slider starts closed.
        this.mCashMove = 0L;
        this.mRaiseButtonPressed = false;

        GenLog.Assert(this.mMoveTimer > 0.0f);
        GenLog.Assert(this.mMoveData != null);

        this.PlaybuttonUI.GetComponent<CanvasGroup>().alpha = 1.0f;
        this.PlaybuttonUI.GetComponent<CanvasGroup>().blocksRaycasts = true;
        this.PlaybuttonUI.GetComponent<CanvasGroup>().interactable = true;
        PlayerPanel.GetComponent<PlayPlayerPortrait>().ShowMoveTimer(pMoveData.mMoveTime);

        // Slot ids still to disable. An entry set to -1 has been enabled, and a repeated move in
        // the list just enables the same slot again.
        int[] buttonIds = { 0, 1, 2, 3, 4 };

        foreach (short movId in pMoveData.mAllowedMoves)
        {
            if (movId == TPBetType.TPBT_BET)
            {
                // Resetting the label also replaces a Confirm label left by the last turn's bet
                // press.
                this.PlaybuttonUI.ChangeButtonLabel(0, this.mLangManager.GetTextValue("UI.TeenPatti.BetCAPS"));
                this.PlaybuttonUI.ButtonEnable(0, true);
                buttonIds[0] = -1;
                continue;
            }
            else if (movId == TPBetType.TPBT_SHOW)
            {
                this.PlaybuttonUI.ButtonEnable(3, true);
                buttonIds[3] = -1;
                continue;
            }
            else if (movId == TPBetType.TPBT_SIDESHOW)
            {
                this.PlaybuttonUI.ButtonEnable(2, true);
                buttonIds[2] = -1;
                continue;
            }
            else if (movId == TPBetType.TPBT_PACK)
            {
                this.PlaybuttonUI.ButtonEnable(4, true);
                buttonIds[4] = -1;
                continue;
            }
            else if (movId == TPBetType.TPBT_SEECARDS)
            {
                this.PlaybuttonUI.ButtonEnable(1, true);
                buttonIds[1] = -1;
                continue;
            }
        }

        foreach (int buttonId in buttonIds)
        {
            if (buttonId >= 0)
            {
                this.PlaybuttonUI.ButtonEnable(buttonId, false);
            }
        }

        this.PlayerPanel.GetComponent<PlayPlayerPortrait>().ShowMoveTimer(pMoveData.mMoveTime);
    }

    public void HidePlayUI()
    {
        this.PlaybuttonUI.Disable(0.3f);
        this.BetSlider.ToggleVisibility(false);
    }

    public void OnCardPick(MpPlayingCard[] pCards)
    {
        ClientMessageSender.SendCardPicks(pCards);
    }

    public void OnPlayerProfileClicked(int pID)
    {
    }

    public void OnAutoPlayToggleValueChanged(bool pValue)
    {
        this.mUIHandler.GetComponent<SfxPlayer>().PlaySfx("OnButtonClicked");
    }

    public void SwitchPlayerToSeen()
    {
        // Takes effect only during a turn; outside a turn mMoveData keeps its limits.
        if (this.mIsMoving == true)
        {
            //Switch to seen mode "minimum extra bet 10" or whatever the server dictates
            long incr = 10L;
            if (this.mMoveData.mMaxRaiseSeen - this.mMoveData.mMinimumRaiseSeen < incr)
            {
                incr = 1;
            }

            this.UpdateBetSliderValues(this.mMoveData.mMinimumRaiseSeen, this.mMoveData.mMaxRaiseSeen, incr);

            this.PlaybuttonUI.ButtonEnable(1, false); //Disable switch seen button as player is already in seen state

            //switch the boundary values
            //Bet slider and bet move handling run off of the currently active boundaries
            this.mMoveData.mMinimumRaise = this.mMoveData.mMinimumRaiseSeen;
            this.mMoveData.mMaxRaise = this.mMoveData.mMaxRaiseSeen;
        }
    }

    public void OnSideShowAcceptedOrDeclined(bool pAccepted)
    {
        if (pAccepted)
        {
            GenLog.Log("Sideshow Accepted");
            // Sends 1 to accept the sideshow and 0 to decline it.
            ClientMessageSender.SendIntMessage(NetworkMessageIDs.ClientSendsSideShowResult, 1);
        }
        else
        {
            GenLog.Log("Sideshow Declined");
            ClientMessageSender.SendIntMessage(NetworkMessageIDs.ClientSendsSideShowResult, 0);
        }
    }
    public void OnDealerClicked()
    {
            ServerPlayParam p = GenLocalDataCache.GetPlayParamServer();

            DealerTipHandler h = this.mDealerTipUIObj.GetComponent<DealerTipHandler>();
            // The tip on offer is the table's bet.
            h.Setup(p.mBet);
            h.Show();
    }
    public void OnPlayerTipsDealer()
    {
        DealerTipHandler h = this.mDealerTipUIObj.GetComponent<DealerTipHandler>();
        h.Hide();

        // The tip is read after the panel is hidden, logged as a Unity Analytics custom event with
        // its amount, then sent to the server.
        long tip = h.GetTip();
        String dealerTippedEventId = "DealerTipped";
        Dictionary<string, object> dealerTippedDict = new Dictionary<string, object>();
        dealerTippedDict["tipamount"] = tip;
        Analytics.CustomEvent(dealerTippedEventId, dealerTippedDict);
        ClientMessageSender.SendTipToDealer(tip);
    }
}
