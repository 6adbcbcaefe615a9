/*
 * Runs the local player's turn at a betting table whose moves go out through SendMoveTexas.
 * StartMoveTimer takes the allowed moves for the turn and picks a mode and a label for each of the
 * three play buttons. It then shows the prompt, the move timer and the buttons. Button presses,
 * auto-play toggles and timer expiry all write one shared field, mSelectedAutoMove, which Update
 * reads each frame while mIsMoving is set. Update turns that mode into a move code, works out the
 * bet, sends the move and clears the turn state. StartMoveTimer must run before any press, because
 * presses read mMoveData and mPlayButtonMode.
 */
using UnityEngine;
using System;
using UnityEngine.Analytics;
using SmartLocalization;

public class PlayUIInteractionHandler : MonoBehaviour
{
    /// <summary>
    /// Move codes are compared against mMoveData.mAllowedMoves and sent with SendMoveTexas, and
    /// Update and StartMoveTimer match entries by these values.
    /// </summary>
    private const short MoveCheck = 1;
    private const short MoveCall = 2;
    private const short MoveBet = 3;
    private const short MoveFold = 6;

    public GameObject PlayUIObj;
    public PlayUIBetSlider BetSlider;
    public PlayUIPlayButtons PlaybuttonUI;
    public GameObject PlayerPanel;
    public PlayUIWinTextBig BigWinTextHandler;
    public LangLocalizationManager Localizer;
    public PlayUIPlayerProfileShort ShortProfileHandler;
    public PlayUIAutoPlayButtons AutoPlayHandler;
    public GameObject mRefillButton;

    /// <summary>
    /// Holds the allowed moves and bet limits for the current turn. StartMoveTimer sets it, and
    /// Update and OnPlayButtonPress read it, so it is null until the first turn starts.
    /// </summary>
    private MpAllowedMoveData mMoveData;
    [HideInInspector]
    public bool mRefillClicked = false;
    /// <summary>
    /// Maps a button mode (a PlayUIPlayButtons index) to the move code that is sent. The two all-in
    /// modes share the call and bet codes, so Update tells them apart by the mode itself.
    /// </summary>
    private short[] mMoveTranslateTable;
    private PlayUIInitUI mUIHandler;

    /// <summary>
    /// Holds one mode per on-screen slot: slot 0 is raise, bet or all-in, slot 1 is call, check or
    /// all-in, and slot 2 is fold. The slot index is the pMoveId passed to the button handlers, and
    /// StartMoveTimer rewrites all three each turn.
    /// </summary>
    public short[] mPlayButtonMode = { PlayUIPlayButtons.mIxRaise, PlayUIPlayButtons.mIxCall, PlayUIPlayButtons.mIxFold };

    /// <summary>
    /// The first press on a raise-mode button sets this and opens the bet slider, and the second
    /// press confirms. mRaiseButtonID remembers which slot's label was changed to Confirm so that
    /// it can be restored.
    /// </summary>
    private bool mRaiseButtonPressed;
    private int mRaiseButtonID;

    private bool mIsMoving;
    private float mMoveTimer;
    /// <summary>
    /// Button mode chosen for this turn, or -1 when none is chosen. Presses, auto-play and timeout
    /// write it, and Update consumes and resets it.
    /// </summary>
    private int mSelectedAutoMove = -1;
    private LanguageManager mLangManager;

    private void Start()
    {
        this.mUIHandler = this.PlayUIObj.GetComponent<PlayUIInitUI>();
        GenLog.Assert(this.mUIHandler != null);
        GenLog.Assert(this.PlaybuttonUI != null);

        this.mLangManager = Localizer.GetLangManager();

        this.mRaiseButtonPressed = false;
        this.mRaiseButtonID = -1;
        this.mIsMoving = false;
        this.mMoveTimer = 0.0f;
        // The refill button shows only while the settings' auto-refill toggle is on.
        this.mRefillButton.SetActive(GameClient.mInstance.mRefillButtonShow);

        // Sized 6 so that each mode index from 0 (raise) to 5 (fold) has an entry; modes 6 and up
        // have no entry here.
        this.mMoveTranslateTable = new short[6];
        this.mMoveTranslateTable[PlayUIPlayButtons.mIxCall] = MoveCall;
        this.mMoveTranslateTable[PlayUIPlayButtons.mIxCheck] = MoveCheck;
        this.mMoveTranslateTable[PlayUIPlayButtons.mIxFold] = MoveFold;
        this.mMoveTranslateTable[PlayUIPlayButtons.mIxRaise] = MoveBet;
        this.mMoveTranslateTable[PlayUIPlayButtons.mIxAllIn] = MoveCall;
        this.mMoveTranslateTable[PlayUIPlayButtons.mIxAllInRaise] = MoveBet;
    }

    void Update()
    {
        bool validAutoMove = false;

        // Selections become moves only while a turn is active.
        if (this.mIsMoving == true)
        {
            // Toggles are checked every frame against the allowed moves. The check toggle leaves
            // the previous selection alone when check is not allowed, while the check/call toggle
            // clears the selection first.
            if (this.AutoPlayHandler.HasMove() == true)
            {
                int toggledItem = this.AutoPlayHandler.GetMove();

                //Check / Call toggle
                if (toggledItem == PlayUIAutoPlayButtons.mIxCall)
                {
                    // Check is preferred over call, so it is picked when both are allowed. When
                    // neither is allowed, the selection stays -1 and the timer keeps running.
                    this.mSelectedAutoMove = -1;

                    bool hasCheck = false;
                    bool hasCall = false;

                    foreach (short move in this.mMoveData.mAllowedMoves)
                    {
                        if (move == MoveCheck)
                        {
                            hasCheck = true;
                        }
                        else if (move == MoveCall)
                        {
                            hasCall = true;
                        }
                    }

                    if (hasCheck == true)
                    {
                        this.mSelectedAutoMove = PlayUIPlayButtons.mIxCheck;
                    }
                    else if (hasCall == true)
                    {
                        this.mSelectedAutoMove = PlayUIPlayButtons.mIxCall;
                    }
                }
                //Check toggle
                else if (toggledItem == PlayUIAutoPlayButtons.mIxCheck)
                {
                    foreach (short move in this.mMoveData.mAllowedMoves)
                    {
                        if (move == MoveCheck)
                        {
                            this.mSelectedAutoMove = PlayUIPlayButtons.mIxCheck;
                            break;
                        }
                    }
                }
                //Check / Fold toggle
                else if (toggledItem == PlayUIAutoPlayButtons.mIxCheckFold)
                {
                    // Fold is the default and is replaced by check when check is allowed, so this
                    // toggle always yields a move.
                    this.mSelectedAutoMove = PlayUIPlayButtons.mIxFold;

                    foreach (short move in this.mMoveData.mAllowedMoves)
                    {
                        if (move == MoveCheck)
                        {
                            this.mSelectedAutoMove = PlayUIPlayButtons.mIxCheck;
                            break;
                        }
                    }
                }
            }
            if (this.mSelectedAutoMove == -1)
            {
                // The timer runs while no move is chosen, also when a toggle's move is not allowed.
                // When it expires, an open raise is turned into a call and anything else into a fold.
                this.mMoveTimer -= Time.deltaTime;
                if (this.mMoveTimer <= 0.0f)
                {
                    // An open slider means a raise was started. The slider is closed and the
                    // Confirm label restored before the call goes out with mCallBetValue.
                    if (this.mRaiseButtonPressed == true)
                    {
                        this.mSelectedAutoMove = PlayUIPlayButtons.mIxCall;
                        this.BetSlider.ToggleVisibility(false);
                        this.PlaybuttonUI.ChangeButtonLabel(this.mRaiseButtonID, null);
                    }
                    else
                    {
                        this.mSelectedAutoMove = PlayUIPlayButtons.mIxFold;
                    }

                }
            }

            if (this.mSelectedAutoMove > -1)
            {
                validAutoMove = true;
            }
        }

        if (validAutoMove == true)
        {
            // Example: a confirmed Raise press stored mode 0, which maps to MoveBet and takes the
            // slider value. An all-in on slot 1 stored mode 3, which maps to MoveCall and sends
            // the call value.
            short move = this.mMoveTranslateTable[this.mSelectedAutoMove];
            long betValue = 0;

            if (move == MoveCall)
            {
                betValue = this.mMoveData.mCallBetValue;
            }
            else if (move == MoveBet)
            {
                // An all-in raise bets exactly the minimum raise; StartMoveTimer picks this mode
                // when the cash left is no more than that minimum.
                if (this.mSelectedAutoMove == PlayUIPlayButtons.mIxAllInRaise)
                {
                    betValue = this.mMoveData.mMinimumRaise;
                }
                else
                {
                    betValue = this.BetSlider.GetBetValue();

                    // Edge case: the slider value is only the call value.
                    if (betValue < this.mMoveData.mMinimumRaise && betValue == this.mMoveData.mCallBetValue)
                    {
                        // Example: with a call of 50, a minimum raise of 100 and the slider at 50,
                        // the move goes out as a call of 50. The slider can rest on the call value
                        // when OnPlayButtonPress used it as the slider minimum.
                        move = MoveCall;
                    }
                }
            }

            // Check and fold send a zero bet, and the bet sound plays only for a positive amount.
            ClientMessageSender.SendMoveTexas(move, betValue);

            if (betValue > 0L)
            {
                this.mUIHandler.GetComponent<SfxPlayer>().PlaySfx("OnPlayerBet");
            }

            this.PlaybuttonUI.Disable(0.3f);
            this.PlayerPanel.GetComponent<PlayPlayerPortrait>().HideMoveTimer();
            this.BigWinTextHandler.HideText();
            // Clearing mIsMoving, the timer and the selection stops Update from sending again
            // until StartMoveTimer opens the next turn.
            this.mRaiseButtonPressed = false;

            this.mIsMoving = false;
            this.mMoveTimer = 0.0f;
            this.mSelectedAutoMove = -1;
        }
    }

    public void OnPlayButtonPress(int pMoveId)
    {
        this.mUIHandler.GetComponent<SfxPlayer>().PlaySfx("OnButtonClicked");

        // The mode of the pressed slot decides the action. Only the plain raise mode uses the
        // two-step slider flow, and every other mode, the all-ins included, is selected at once.
        if (this.mPlayButtonMode[pMoveId] == PlayUIPlayButtons.mIxRaise)
        {
            if (this.mRaiseButtonPressed == false)
            {
                this.mRaiseButtonPressed = true;
                this.mRaiseButtonID = pMoveId;

                this.BetSlider.ToggleVisibility(true);

                // When slot 1 shows Check but a call amount exists, the slider starts at the call
                // value with the given increment, so the player can also just call from it.
                // Otherwise it spans the minimum to the maximum raise.
                if (this.mPlayButtonMode[PlayUIPlayButtons.mIxCall] == PlayUIPlayButtons.mIxCheck &&
                   this.mMoveData.mCallBetValue > 0)
                {
                    this.BetSlider.SetupSlider(this.mMoveData.mCallBetValue, this.mMoveData.mMinimumRaise, this.mMoveData.mMaxRaise, this.mMoveData.mRaiseIncrement);
                }
                else
                {
                    // The increment is a thousandth of the raise range, and at least 1. Example: a
                    // minimum of 200 and a maximum of 5200 give 5, while 200 and 600 give 0, which
                    // is raised to 1.
                    long incr = (this.mMoveData.mMaxRaise - this.mMoveData.mMinimumRaise) / 1000L;
                    if (incr < 1)
                    {
                        incr = 1;
                    }
                    this.BetSlider.SetupSlider(this.mMoveData.mMinimumRaise, this.mMoveData.mMinimumRaise, this.mMoveData.mMaxRaise, incr);
                }

                this.PlaybuttonUI.ChangeButtonLabel(pMoveId, this.mLangManager.GetTextValue("UI.Confirm"));
            }
            else
            {
                // The second press confirms. Update reads the stored mode on the next frame and
                // takes the slider value.
                this.BetSlider.ToggleVisibility(false);
                this.mSelectedAutoMove = this.mPlayButtonMode[pMoveId];
                this.PlaybuttonUI.ChangeButtonLabel(pMoveId, null);
                this.mRaiseButtonID = -1;
            }
        }
        else
        {
            // Pressing another button while the slider is open closes it and restores the raise
            // label. mRaiseButtonPressed stays set until Update sends the move.
            this.mSelectedAutoMove = this.mPlayButtonMode[pMoveId];
            if (this.mRaiseButtonPressed == true)
            {
                this.BetSlider.ToggleVisibility(false);
                this.PlaybuttonUI.ChangeButtonLabel(this.mRaiseButtonID, null);
            }
        }
    }

    /// <summary>
    /// The refill request is sent even when no button is assigned. The button is then hidden
    /// through its CanvasGroup rather than deactivated, so it needs a CanvasGroup, and the public
    /// mRefillClicked records the click.
    /// </summary>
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
    /// Maps a slot to its mode as a normal press does, but without the sound or the slider steps.
    /// Update acts on the selection only during a turn.
    /// </summary>
    public void OnAutoPlayerMove(int pMoveId)
    {
        this.mSelectedAutoMove = this.mPlayButtonMode[pMoveId];
    }

    /// <summary>
    /// Starts a turn. It stores the timer and the move data, then rebuilds the slot modes, labels
    /// and enable flags from the allowed moves before showing them.
    /// </summary>
    public void StartMoveTimer(float pMoveTimer, MpAllowedMoveData pMoveData)
    {
        this.mIsMoving = true;
        this.mMoveTimer = pMoveTimer;
        this.mMoveData = pMoveData;

        GenLog.Assert(this.mMoveTimer > 0.0f);
        GenLog.Assert(this.mMoveData != null);

        bool hasRaise = false;
        bool hasCall = false;
        bool hasCheck = false;


        foreach (short move in pMoveData.mAllowedMoves)
        {
            if (move == MoveCheck)
            {
                hasCheck = true;
            }
            else if (move == MoveBet)
            {
                hasRaise = true;
            }
            else if (move == MoveCall)
            {
                hasCall = true;
            }
        }

        // Restores the default raise, call and fold modes so that last turn's check or all-in
        // modes don't carry over.
        this.mPlayButtonMode[PlayUIPlayButtons.mIxRaise] = PlayUIPlayButtons.mIxRaise;
        this.mPlayButtonMode[PlayUIPlayButtons.mIxCall] = PlayUIPlayButtons.mIxCall;
        this.mPlayButtonMode[PlayUIPlayButtons.mIxCheck] = PlayUIPlayButtons.mIxFold;

        // Fold (slot 2) is always enabled, and slots 0 and 1 only when a matching move is allowed.
        // Only slots 0 and 1 receive new labels.
        bool[] enable = { false, false, true };
        string[] label = { " ", " " };

        string radId = "UI.Raise";
        string callId = "UI.Call";
        // checkID is the same format key in both branches, and its text receives the call label as
        // {0} and the raise label as {1}.
        string checkID = "UI.CheckOrCall";
        String callLabelStr = String.Empty;
        String raiseLabelStr = String.Empty;

        if (hasCheck == true)
        {
            radId = "UI.Bet";
            callId = "UI.Check";
            checkID = "UI.CheckOrCall";

            this.mPlayButtonMode[PlayUIPlayButtons.mIxCall] = PlayUIPlayButtons.mIxCheck;

            label[1] = this.mLangManager.GetTextValue(callId);
            label[0] = this.mLangManager.GetTextValue(radId);
            enable[1] = true;


            // When check and call are both allowed, slot 0 becomes an all-in for the call amount
            // if the cash left can't exceed the call. Otherwise it becomes a plain call when
            // raising isn't allowed.
            if (hasCall == true)
            {
                enable[0] = true;

                if (pMoveData.mGameCashLeft <= pMoveData.mCallBetValue)
                {
                    radId = "UI.AllIn";

                    this.mPlayButtonMode[PlayUIPlayButtons.mIxRaise] = PlayUIPlayButtons.mIxAllIn;
                    label[0] = this.mLangManager.GetTextValue(radId) + " $" + GenMiscHelpers.FormatMoney(pMoveData.mCallBetValue, true, 1000);
                }
                else
                {
                    if (hasRaise == false)
                    {
                        this.mPlayButtonMode[PlayUIPlayButtons.mIxRaise] = PlayUIPlayButtons.mIxCall;
                    }
                }
            }


            if (hasRaise == true)
            {
                GenLog.Assert(pMoveData.mCallBetValue < pMoveData.mGameCashLeft, "pMoveData.mCallBetValue < pMoveData.mGameCashLeft");
                GenLog.Assert(pMoveData.mMinimumRaise <= pMoveData.mGameCashLeft, "pMoveData.mMinimumRaise <= pMoveData.mGameCashLeft");

                enable[0] = true;

                // Example: with 300 cash left and a minimum raise of 300, slot 0 becomes an all-in
                // raise labelled with 300, which Update sends as a bet of mMinimumRaise.
                if (pMoveData.mGameCashLeft <= pMoveData.mMinimumRaise)
                {
                    radId = "UI.AllIn";

                    this.mPlayButtonMode[PlayUIPlayButtons.mIxRaise] = PlayUIPlayButtons.mIxAllInRaise;
                    label[0] = this.mLangManager.GetTextValue(radId) + " $" + GenMiscHelpers.FormatMoney(pMoveData.mMinimumRaise, true, 1000);
                }
            }

             // Read after the branches so that the prompt uses the final ids, including any switch
             // to all-in.
             callLabelStr = this.mLangManager.GetTextValue(callId);
             raiseLabelStr = this.mLangManager.GetTextValue(radId);
        }
        else
        {
            label[0] = this.mLangManager.GetTextValue(radId);
            label[1] = this.mLangManager.GetTextValue(callId);

            if (hasCall == true)
            {
                enable[1] = true;

                // Example: with 100 cash left and a call of 150, slot 1 becomes an all-in for the
                // call amount, and the prompt ids switch to Fold and All In.
                if (pMoveData.mGameCashLeft <= pMoveData.mCallBetValue)
                {
                    callId = "UI.Fold";

                    radId = "UI.AllIn";
                    this.mPlayButtonMode[PlayUIPlayButtons.mIxCall] = PlayUIPlayButtons.mIxAllIn;
                    label[1] = this.mLangManager.GetTextValue("UI.AllIn") + " $" + GenMiscHelpers.FormatMoney(pMoveData.mCallBetValue, true, 1000);
                }
                else
                {
                    label[1] = this.mLangManager.GetTextValue(callId) + " $" + GenMiscHelpers.FormatMoney(pMoveData.mCallBetValue, true, 1000);
                }

            }

            if (hasRaise == true)
            {
                GenLog.Assert(pMoveData.mCallBetValue < pMoveData.mGameCashLeft, "pMoveData.mCallBetValue < pMoveData.mGameCashLeft");
                GenLog.Assert(pMoveData.mMinimumRaise <= pMoveData.mGameCashLeft, "pMoveData.mMinimumRaise <= pMoveData.mGameCashLeft");

                enable[0] = true;

                if (pMoveData.mGameCashLeft <= pMoveData.mMinimumRaise)
                {
                    radId = "UI.AllIn";
                    this.mPlayButtonMode[PlayUIPlayButtons.mIxRaise] = PlayUIPlayButtons.mIxAllInRaise;
                    label[0] = this.mLangManager.GetTextValue(radId) + " $" + GenMiscHelpers.FormatMoney(pMoveData.mMinimumRaise, true, 1000);
                }
            }

             callLabelStr = this.mLangManager.GetTextValue(callId);
             raiseLabelStr = this.mLangManager.GetTextValue(radId);
        }




        // The prompt stays up for mMoveTime, while the countdown in Update runs from pMoveTimer.
        this.BigWinTextHandler.ShowWinText(String.Format(this.mLangManager.GetTextValue(checkID), callLabelStr, raiseLabelStr), String.Empty, pMoveData.mMoveTime, 0.1f);

        // Fades the bar in over 0.3 seconds and applies the labels and the per-slot enable flags.
        this.PlaybuttonUI.Enable(0.3f, enable, this.mPlayButtonMode, label);
        this.PlayerPanel.GetComponent<PlayPlayerPortrait>().ShowMoveTimer(pMoveData.mMoveTime);
    }

    /// <summary>
    /// Closes the buttons and the slider but leaves the turn state untouched, so Update can still
    /// send a move for an active turn.
    /// </summary>
    public void HidePlayUI()
    {
        this.PlaybuttonUI.Disable(0.3f);
        this.BetSlider.ToggleVisibility(false);
    }

    /// <summary>
    /// Forwards the picked cards to the server unchanged.
    /// </summary>
    public void OnCardPick(MpPlayingCard[] pCards)
    {
        ClientMessageSender.SendCardPicks(pCards);
    }

    public void OnVariationPick(short pVarID)
    {
        ClientMessageSender.SendIntMessage(NetworkMessageIDs.ClientSendsVariationPick, pVarID);
    }

    public void OnPlayerProfileClicked(int pID)
    {
    }

    public void OnProfileGiftButtonClicked(int pID)
    {
    }

    /// <summary>
    /// Plays only the click sound.
    /// </summary>
    public void OnAutoPlayToggleValueChanged(bool pValue)
    {
        this.mUIHandler.GetComponent<SfxPlayer>().PlaySfx("OnButtonClicked");
    }

    public void OnDealerClicked()
    {
    }
    public void OnPlayerTipsDealer()
    {
    }
}
