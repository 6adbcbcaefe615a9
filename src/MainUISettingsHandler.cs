using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings screen driven by a small state machine: button presses set a delay and a target state,
/// and Update applies the target once the delay ends, then sets the Animator's "NextState" integer
/// for the chosen panel.
/// </summary>
public class MainUISettingsHandler : MonoBehaviour
{
    public GameObject LangManagerObj;
    public GameObject CreditsScroller;
    public string HelpURL;
    public GameObject[] InterfaceHelp;
    public GameObject[] TexasHoldemHelp;
    public GameObject[] RankingCardHolders;
    public Toggle mRefillToggle;

    private SettingsState mCurState;                    // Current State for the UI
    private SettingsState mNextState;                   // The State the UI is transitioning to.
    private float mStateChangeTimer;                    // The Time the UI remains in Current State before transitioning to the 'mNextState'
    private Animator mAnimator;
    private HelpMode mHelpMode;
    private float mHelpTimer;
    private bool mAreCardsVisible;

    public GameObject InfoDialog;
    public GameObject CanvasObj;

    private enum HelpMode
    {
        InterfaceHelp,			// Show General Help (Just tells about the Available Tooltips)
        TexasHoldemHelp,		// General Game Help
        OmahaHelp,				// Could Show Specific game, but since the Ara lessons on site will pretty much go over all games, no need.
    }
    private enum SettingsState
    {
        StateNormal,			// Database Stats State
        StateCountDown,			// Transitioning to a New State, Pause for the time being
        StateNormalStart,		// Calling Script to Pause the Animation Controller
        StateCreditsStart,		// Show the Credits 
        StateCredits,			// Interactable State for Credits.
        StateHandRankingsStart,	// Start Animation for Hand Rankings and Load it 
        StateHandRankings,		// Main State for Hand Ranking (Maybe for a Easter Egg , Play a Bonus Texas Holdem Game on the go.)
        StateDisclaimerStart,	// Need for Safety
        StateDisclaimer,		// Sate for Disclaimer
        StateTermsOfUseStart,	// Set the Animation for TOU Window
        StateTermsOfUse,		// Set the Main State for TOU Window
        StateHelpStart,			// Set the Animation for Help/Tutorial (Window 0 By Default)
        StateHelpSetup,			// Set of Animations for Showing the Buttons to Switch Between Window. (Like a Tab)
        StateHelpNext,			// Wait before User changes tab.
        StateHelp,				// Set Controls for User
    }
    void Start()
    {
        mAnimator = gameObject.GetComponent<Animator>();
        mCurState = SettingsState.StateNormal;
        mNextState = mCurState;
        mStateChangeTimer = 0.0f;

        mHelpMode = HelpMode.InterfaceHelp;
        mHelpTimer = 0.0f;
    }

    void Update()
    {
        // Runs once, on the first frame, so every card in the hand ranking holders starts its
        // reveal animation before any panel is opened.
        if (!mAreCardsVisible)
        {
            MakeRankingCardsVisible();
            mAreCardsVisible = true;
        }

        // Sets the correct Transition before proceeding to update the State of the Settings GUI
        if (mCurState == SettingsState.StateCountDown)
        {
            // Counts down the delay set in OnButtonPress; mNextState takes effect only when it
            // reaches zero or below, so a press made during the countdown restarts it with a new
            // target.
            mStateChangeTimer -= Time.deltaTime;
            if (mStateChangeTimer <= 0.0f)
            {
                mCurState = mNextState;
            }
        }
        else if (mCurState == SettingsState.StateNormalStart)
        {
            // Animator "NextState" 0 is the normal panel; the other panel values used here are 1
            // for hand rankings, 2 for credits and 3 for terms of use and help.
            mCurState = SettingsState.StateNormal;
            mAnimator.SetInteger("NextState", 0);
        }
        else if (mCurState == SettingsState.StateDisclaimerStart)
        {
            // The disclaimer is a spawned dialog, not an animator panel, so "NextState" stays as
            // it was.
            SmartLocalization.LanguageManager lm = LangManagerObj.GetComponent<LangLocalizationManager>().GetLangManager();

            mCurState = SettingsState.StateDisclaimer;
            ShowInfoDialog(lm.GetTextValue("Legal.DisclaimerHeading"), lm.GetTextValue("Legal.DisclaimerData"), lm.GetTextValue("UI.Ok"));
        }
        else if (mCurState == SettingsState.StateCreditsStart)
        {
            // Set the Animation State to Show Credits Panel
            mCurState = SettingsState.StateCredits;
            mAnimator.SetInteger("NextState", 2);
            CreditsScroller.GetComponent<MainUISettingsCreditScroller>().ToggleScrolling(true);
        }
        else if (mCurState == SettingsState.StateHandRankingsStart)
        {
            // Set the Animation State to Show the Hand Rankings Panel
            mCurState = SettingsState.StateHandRankings;
            mAnimator.SetInteger("NextState", 1);
        }
        else if (mCurState == SettingsState.StateTermsOfUseStart)
        {
            // Set the Animation State to Show the Terms of Use Panel
            mCurState = SettingsState.StateTermsOfUse;
            mAnimator.SetInteger("NextState", 3);
        }
        else if (mCurState == SettingsState.StateHelpStart)
        {
            // Set the Animation State to Show the Help Panel
            mCurState = SettingsState.StateHelpNext;
            // Help uses the same animator value as terms of use; which help panel shows is chosen
            // by the tutorial animators after the 0.5 second wait below.
            mAnimator.SetInteger("NextState", 3);
            mHelpTimer = 0.5f;
        }
        else if (mCurState == SettingsState.StateHelpSetup)
        {
        }
        else if (mCurState == SettingsState.StateHelpNext)
        {
            mHelpTimer -= Time.deltaTime;
            if (mHelpTimer <= 0.0f)
            {
                // Set the Animation State to Show the Various Help Panels
                mCurState = SettingsState.StateHelp;
                // OmahaHelp has no panel array, so in that mode pTutPanels stays null and indexing
                // it throws.
                GameObject[] pTutPanels = null;
                if (mHelpMode == HelpMode.InterfaceHelp)
                {
                    pTutPanels = InterfaceHelp;
                }
                else if (mHelpMode == HelpMode.TexasHoldemHelp)
                {
                    pTutPanels = TexasHoldemHelp;
                }

                // Play Animation for Next Tutorial
                GameObject pNextTutPanel = null;
                // Element 0 of each help array is the parent whose "TutorialState" holds the
                // current page; page N is shown by panel N + 1, so page 0 maps to index 1.
                Animator pTutParentHandle = pTutPanels[0].GetComponent<Animator>();
                // With InterfaceHelp the page is capped at 2 and with TexasHoldemHelp at 4, so the
                // arrays need at least 4 and 6 elements for the highest page to be in range.
                int pTutState = pTutParentHandle.GetInteger("TutorialState") + 1;

                pNextTutPanel = pTutPanels[pTutState];

                Animator pTutHandle = pNextTutPanel.GetComponent<Animator>();
                pTutHandle.SetInteger("StartAnim", 1);

                // Clear the rest
                for (int i = 1; i < pTutPanels.Length; i++)
                {
                    if (i == pTutState)
                        continue;
                    Animator pTutClearHandle = pTutPanels[i].GetComponent<Animator>();
                    pTutClearHandle.SetInteger("StartAnim", 0);
                }
            }
        }
    }

    /// <summary>
    /// Spawns the dialog at the canvas position and parents it to the canvas so it renders inside
    /// the UI; each call makes a new dialog.
    /// </summary>
    public void ShowInfoDialog(string pHeaderString, string pContentString, string pButtonText)
    {
        GameObject Dlg = (GameObject)Instantiate(InfoDialog, CanvasObj.transform.position, Quaternion.identity);
        Dlg.transform.SetParent(CanvasObj.transform);
        UIAcceptDialog Handler = Dlg.GetComponent<UIAcceptDialog>();
        Handler.SetupText(pHeaderString, pContentString, pButtonText);
    }

    public void UpdateData()
    {
    }


    public void OnButtonPress(int pButtonID)
    {
        // Reset and back both return to the normal state; Reset waits 0.2 seconds and the other
        // panels wait 0.3.
        if (pButtonID == (int)ButtonId.Reset)
        {
            mStateChangeTimer = 0.2f;
            mCurState = SettingsState.StateCountDown;
            mNextState = SettingsState.StateNormalStart;
        }
        else if (pButtonID == (int)ButtonId.HandRankings)
        {
            mStateChangeTimer = 0.3f;
            mCurState = SettingsState.StateCountDown;
            mNextState = SettingsState.StateHandRankingsStart;
        }
        else if (pButtonID == (int)ButtonId.Credits)
        {
            mStateChangeTimer = 0.3f;
            mStateChangeTimer = 0.3f;
            mCurState = SettingsState.StateCountDown;
            mNextState = SettingsState.StateCreditsStart;
        }
        else if (pButtonID == (int)ButtonId.TermsOfUse)
        {
            mStateChangeTimer = 0.3f;
            mCurState = SettingsState.StateCountDown;
            mNextState = SettingsState.StateTermsOfUseStart;
        }
        else if (pButtonID == (int)ButtonId.HelpInterface)
        {
            mStateChangeTimer = 0.3f;
            mCurState = SettingsState.StateCountDown;
            mNextState = SettingsState.StateHelpStart;

            // Clears every help page and sets both tutorials to page 0 before switching mode, so
            // reopening help always starts at the first page.
            ResetAnims();

            mHelpMode = HelpMode.InterfaceHelp;
            // Only the chosen help parent stays visible; the other is hidden through its alpha
            // only, not by turning it off.
            InterfaceHelp[0].GetComponent<CanvasGroup>().alpha = 1.0f;
            TexasHoldemHelp[0].GetComponent<CanvasGroup>().alpha = 0.0f;
        }
        else if (pButtonID == (int)ButtonId.HelpGames)
        {
            mStateChangeTimer = 0.3f;
            mCurState = SettingsState.StateCountDown;
            mNextState = SettingsState.StateHelpStart;

            ResetAnims();

            mHelpMode = HelpMode.TexasHoldemHelp;
            TexasHoldemHelp[0].GetComponent<CanvasGroup>().alpha = 1.0f;
            InterfaceHelp[0].GetComponent<CanvasGroup>().alpha = 0.0f;
        }
        else if (pButtonID == (int)ButtonId.HelpNext)
        {
            // Show Next Help Panel
            GameObject[] pTutPanels = null;
            // The highest page index: 2 for the interface tutorial, 4 for the game tutorial. Next
            // stops there and does not wrap around.
            int pTutMax = 4;
            if (mHelpMode == HelpMode.InterfaceHelp)
            {
                pTutMax = 2;
                pTutPanels = InterfaceHelp;
            }
            else if (mHelpMode == HelpMode.TexasHoldemHelp)
            {
                pTutPanels = TexasHoldemHelp;
            }

            Animator pTutFirstHandle = pTutPanels[0].GetComponent<Animator>();
            int pTutState = pTutFirstHandle.GetInteger("TutorialState");
            if (pTutState < pTutMax)
                pTutState++;
            pTutFirstHandle.SetInteger("TutorialState", pTutState);

            // Skips the countdown and goes straight into the 0.5 second wait, so the page
            // animators see the new "TutorialState" before the panels switch.
            mCurState = SettingsState.StateHelpNext;
            mHelpTimer = 0.5f;
        }
        else if (pButtonID == (int)ButtonId.HelpPrev)
        {
            // Show Prev Help Panel
            GameObject[] pTutPanels = null;
            if (mHelpMode == HelpMode.InterfaceHelp)
            {
                pTutPanels = InterfaceHelp;
            }
            else if (mHelpMode == HelpMode.TexasHoldemHelp)
            {
                pTutPanels = TexasHoldemHelp;
            }

            Animator pTutFirstHandle = pTutPanels[0].GetComponent<Animator>();
            int pTutState = pTutFirstHandle.GetInteger("TutorialState");
            // Prev stops at page 0 and does not wrap around.
            if (pTutState > 0)
                pTutState--;
            pTutFirstHandle.SetInteger("TutorialState", pTutState);

            mCurState = SettingsState.StateHelpNext;
            mHelpTimer = 0.5f;
        }
        else if (pButtonID == (int)ButtonId.BackToMainUI)
        {
            mStateChangeTimer = 0.3f;
            mCurState = SettingsState.StateCountDown;
            mNextState = SettingsState.StateNormalStart;
        }
        else if (pButtonID == (int)ButtonId.Disclaimer)
        {
            mStateChangeTimer = 0.3f;
            mCurState = SettingsState.StateCountDown;
            mNextState = SettingsState.StateDisclaimerStart;
        }
        else if (pButtonID == (int)ButtonId.AutoRefill)
        {
            // Reads the toggle's state after it changes; whether the refill button shows goes to
            // the client object and to the PlayerPrefs key that SetupAutoRefill reads.
            GameObject MyNetworkingObj = GameObject.FindGameObjectWithTag("NetworkClient");
            GameClient pClient = MyNetworkingObj.GetComponent<GameClient>();

            GenLog.Assert(pClient != null);
            if (mRefillToggle != null)
            {
                pClient.mRefillButtonShow = mRefillToggle.isOn;
                PlayerPrefs.SetInt("PlayerAutoRefill", mRefillToggle.isOn ? 1 : 0);
            }
        }
    }


    private void ResetAnims()
    {
        for (int i = 1; i < TexasHoldemHelp.Length; i++)
        {
            TexasHoldemHelp[i].GetComponent<Animator>().SetInteger("StartAnim", 0);
        }

        for (int i = 1; i < InterfaceHelp.Length; i++)
        {
            InterfaceHelp[i].GetComponent<Animator>().SetInteger("StartAnim", 0);
        }

        InterfaceHelp[0].GetComponent<Animator>().SetInteger("TutorialState", 0);
        TexasHoldemHelp[0].GetComponent<Animator>().SetInteger("TutorialState", 0);
    }

    private void MakeRankingCardsVisible()
    {
        for (int i = 0; i < RankingCardHolders.Length; i++)
        {
            Transform pCardsHolder = RankingCardHolders[i].GetComponent<Transform>();
            foreach (Transform child in pCardsHolder)
            {
                child.gameObject.GetComponent<Animator>().SetInteger("CardState", 1);
            }
        }
    }

    void SetupAutoRefill()
    {
        // A missing key gives -1, and both -1 and 0 mean off; any other stored value turns the
        // toggle on.
        int pRefillState = PlayerPrefs.GetInt("PlayerAutoRefill", -1);
        GameObject MyNetworkingObj = GameObject.FindGameObjectWithTag("NetworkClient");
        GameClient pClient = MyNetworkingObj.GetComponent<GameClient>();

        if (mRefillToggle != null)
        {
            if (pRefillState == -1 || pRefillState == 0)
            {
                mRefillToggle.isOn = false;
            }
            else
            {
                mRefillToggle.isOn = true;
            }
        }

        if (pClient != null && mRefillToggle != null)
        {
            pClient.mRefillButtonShow = mRefillToggle.isOn;
        }
    }
}
