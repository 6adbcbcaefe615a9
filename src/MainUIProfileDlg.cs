/*
 * Runs the player profile dialog: it fills the text fields from the cached PlayerData, shows and
 * hides the avatar and name sub-panels through Animator integers, and saves a new name. It also
 * handles logout, which clears the cached login and player identity, disconnects and loads the
 * logo scene. Password change sends a request once the two fields match, and the server's answer
 * arrives in PasswordChanged, registered in Start and removed in OnDestroy. UpdateProfileDlgData
 * fetches the language manager on its own first call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUIProfileDlg : MonoBehaviour
{
    public GameObject ProfileButton;
    public GameObject ProfileText;
    public GameObject IDText;
    public GameObject CashDollarsText;
    public GameObject RankText;
    public GameObject LocationText;
    public GameObject WinsText;
    public GameObject WinsPercentText;
    public GameObject GamesPlayedText;
    public GameObject BestHandText;
    public GameObject PlayerIDEntryText;
    public GameObject UIDialog;
    public GameObject AvatarChooseDialogueBox;
    public Canvas mCanvas;

    public GameObject	LangObj;
    public MainUIManager	MainUIManager;
    private SmartLocalization.LanguageManager		mLangMan;
    private GameClient		mClient;

    public GameObject PasswordChangeDlg;

    /// <summary>
    /// Last result from the server; it keeps an earlier value when a reply carries no parameter.
    /// </summary>
    private bool mHasPassChanged;

    private MpEventManager mEventManager;


    // Use this for initialization
    void Start()
    {
        mClient = GameObject.FindGameObjectWithTag("NetworkClient").GetComponent<GameClient>();
        GenLog.Assert(mClient != null, "mClient != null");

        mEventManager = GameObject.FindGameObjectWithTag("MpClientEventManager").GetComponent<MpEventManager>();
        GenLog.Assert(mEventManager != null);
        mEventManager.RegisterHandler((short)MpokerMsg.ServerMessageType.SERVER_SENDS_REQUEST_PLAYER_PASS_CHANGE, PasswordChanged);
    }

    private void OnDestroy()
    {
        if (mEventManager != null)
        {
            mEventManager.UnRegisterHandler((short)MpokerMsg.ServerMessageType.SERVER_SENDS_REQUEST_PLAYER_PASS_CHANGE, PasswordChanged);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnProfileImgClicked()
    {
        Animator aAnimator	= base.gameObject.GetComponent<Animator>();
        // Animator integers act as switches: 1 shows a sub-panel and 0 hides it, with one
        // parameter for the avatar chooser and one for the name entry.
        aAnimator.SetInteger("ShowProfileChooseDlg", 1);
    }

    public void OnProfileImgChooserClose()
    {
        Animator aAnimator	= base.gameObject.GetComponent<Animator>();
        aAnimator.SetInteger("ShowProfileChooseDlg", 0);
    }

    public void OnProfileTextEditClicked()
    {
        Animator aAnimator	= base.gameObject.GetComponent<Animator>();
        aAnimator.SetInteger("ShowProfileIDWrite", 1);
    }

    public void OnProfileTextEditClose()
    {
        Animator aAnimator	= base.gameObject.GetComponent<Animator>();
        aAnimator.SetInteger("ShowProfileIDWrite", 0);
    }

    /// <summary>
    /// Empty text or an unchanged name saves nothing; the edit panel closes either way.
    /// </summary>
    public void OnProfileNameOkClicked (GameObject pGobj)
    {
        string	aStrID	= PlayerIDEntryText.GetComponent<Text>().text;
        if (aStrID.Length > 0)
        {
            PlayerData aPlayerData	= GenLocalDataCache.GetPlayerData();
            if (aPlayerData.mPlayerName != aStrID)
            {
                aPlayerData.mPlayerName	= aStrID;
                GenLocalDataCache.SaveLocalData();
                ProfileText.GetComponent<Text>().text = aStrID;
            }
        }
        OnProfileTextEditClose();
    }

    public void OnMainMenuClicked()
    {
        GameClient.LoadGameScene("02Game_select");
    }

    public void UpdateProfileDlgData()
    {
        if( mLangMan == null)
        {
            LangLocalizationManager	aLangManager	= LangObj.GetComponent<LangLocalizationManager>();
            mLangMan								= aLangManager.GetLangManager();
        }
        PlayerData aPlayerData					= GenLocalDataCache.GetPlayerData();
        Image aProfileButton					= ProfileButton.GetComponent<Image>();
        aProfileButton.overrideSprite			= GenLocalDataCache.GetProfileImgSprite();
        string aStr								= aPlayerData.mPlayerName;
        // A stored name of "Game.Unknown" is a localization key; only the displayed text is
        // translated and the stored value stays the key.
        if (aStr == "Game.Unknown")
            aStr								= mLangMan.GetTextValue(aStr);
        // A new player's name and the rank, as the lobbies' header (MainUIStatUpdater) gives them.
        if (aStr == "UI.Player")
        {
            // The stored and displayed name both become the translated word plus a number from 273
            // to 9998 (the int upper bound is excluded). It is saved, so later calls see a normal
            // name and skip this branch.
            aStr = aPlayerData.mPlayerName		= mLangMan.GetTextValue(aStr) + Random.Range(273, 9999);
            GenLocalDataCache.SaveLocalData();
        }
        // The rank text is looked up by key with the rank number appended; for example, rank 3
        // reads "GAME.PlayerRank3".
        aPlayerData.mPlayerRankStr				= mLangMan.GetTextValue("GAME.PlayerRank" + aPlayerData.mPlayerRank);
        ProfileText.GetComponent<Text>().text	= aStr;
        IDText.GetComponent<Text>().text		= aPlayerData.mPlayerID;

        CashDollarsText.GetComponent<Text>().text = "$" + GenMiscHelpers.FormatMoney( aPlayerData.mPlayerCashDollars, true, 100000000);
        RankText.GetComponent<Text>().text		= aPlayerData.mPlayerRankStr;

        string	aLocation						= aPlayerData.mLocation;
        if (aLocation == "Game.Unknown")
            aLocation							= mLangMan.GetTextValue(aLocation);
        LocationText.GetComponent<Text>().text	= aLocation;
        WinsText.GetComponent<Text>().text		= aPlayerData.mPlayerWins.ToString();
        // 0 with no games; e.g. 3 wins out of 9 plays gives 33.3.
        WinsPercentText.GetComponent<Text>().text = (aPlayerData.mPlayerTotalPlays == 0 ? 0 : (aPlayerData.mPlayerWins*100f)/aPlayerData.mPlayerTotalPlays).ToString("0.#");
        GamesPlayedText.GetComponent<Text>().text = aPlayerData.mPlayerTotalPlays.ToString();
        BestHandText.GetComponent<Text>().text	= aPlayerData.mBestHand;
    }



    // Dialog Button press events
    public void OnButtonClick (int pButtonID)
    {
        if (pButtonID == 0)	// Logout
        {
            GenericData				aData					= GenLocalDataCache.GetGenericData();
            PlrAuthType aPrevLoginType = (PlrAuthType)aData.mPrevLoginType;
            if (aPrevLoginType == PlrAuthType.PlrAuthByToken)
            {
                GenLog.Log("{0}: Logging Out of guest account.", GetType().Name);
            }
            // The token, login type (-1) and login ID are cleared and saved before any disconnect
            // or scene change.
            aData.mAccessToken			= string.Empty;
            aData.mPrevLoginType		= -1;
            aData.mPrevLoginID			= string.Empty;
            GenLocalDataCache.SaveGenericData();

            PlayerData				aPlayerData							= GenLocalDataCache.GetPlayerData();
            // The player ID and profile image string are emptied, and the displayed sprite is
            // reset to profile_pics_0 before saving.
            aPlayerData.mPlayerID		= string.Empty;
            aPlayerData.mPlayerProfileImgStr	= string.Empty;
            GenLocalDataCache.SetPlayerProfileSprite("profile_pics_0");
            GenLocalDataCache.SaveLocalData();

            // After the UI input, the client disconnects, turns the disclaimer off, schedules a
            // reconnect in 2 seconds and loads the logo scene.
            MainUIManager.HandleInput(0);
            mClient.Disconnect();
            mClient.mShowDisclaimer				= false;
            mClient.ReconnectTryOnLoad(2.0f);
            GameClient.LoadGameScene("00Logo");
        }
        else if (pButtonID == 1)
        {
            // ID 1 fades the password dialog in, 2 fades the avatar chooser out, 3 submits the
            // password and 4 fades the password dialog out.
            PasswordChangeDlg.GetComponent<IcAlphaFader>().StartFadeAuto(0.0f, 1.0f, 0.3f);
        }
        else if (pButtonID == 2)
        {
            AvatarChooseDialogueBox.GetComponent<IcAlphaFader>().StartFadeAuto(1.0f, 0.0f, 0.2f);
        }
        else if (pButtonID == 3)
        {
            InputField aPasswordTextField = null;
            RectTransform aPasswordChangeDlgT = PasswordChangeDlg.GetComponent<RectTransform>();
            // These paths must match the child names inside the password dialog.
            GameObject aGObj = aPasswordChangeDlgT.Find ("Panel_Base/PwdInputField").gameObject;
            aPasswordTextField = aGObj.GetComponent<InputField>();
            // An empty first field does nothing and shows no message.
            if (!string.IsNullOrEmpty(aPasswordTextField.text))
            {
                GameObject aGObj2 = aPasswordChangeDlgT.Find ("Panel_Base/PwdConfirm").gameObject;
                InputField aPasswordTextField2 = aGObj2.GetComponent<InputField>();
                if (string.Equals (aPasswordTextField.text, aPasswordTextField2.text))
                {
                    ClientMessageSender.RequestPlayerPassChange(aPasswordTextField.text);
                    // Both fields are cleared only after a matched submit, so on a mismatch the
                    // typed text stays.
                    aPasswordTextField.text = string.Empty;
                    aPasswordTextField2.text = string.Empty;
                    PasswordChangeDlg.GetComponent<IcAlphaFader>().StartFadeAuto(1.0f, 0.0f, 0.2f);
                }
                else
                {
                    SpawnInfoDialog("Password text doesn't match");
                }
            }
        }
        else if (pButtonID == 4)
        {
            PasswordChangeDlg.GetComponent<IcAlphaFader>().StartFadeAuto(1.0f, 0.0f, 0.2f);
        }
    }

    void PasswordChanged (ServerEvent pEvent)
    {
        IEnumerator aParamEnum   = pEvent.mParams.GetEnumerator();
        if (aParamEnum.MoveNext())
        {
            // The parameter is read as a bool, with true meaning the change succeeded.
            mHasPassChanged = (bool)aParamEnum.Current;
        }

        // Each reply creates a new dialog, parented to mCanvas when it is set and placed on its
        // anchor by a zero anchoredPosition.
        GameObject aDialogObj	= Instantiate(UIDialog);
        if (mCanvas != null)
        {
            aDialogObj.transform.SetParent(mCanvas.transform);
        }

        if (mHasPassChanged)
        {
            if (aDialogObj != null)
            {
                aDialogObj.GetComponent<RectTransform>().anchoredPosition	= new Vector2(0.0f, 0.0f);
                UIPrefabInfoDialog	aDialogScript	= aDialogObj.GetComponent<UIPrefabInfoDialog>();
                aDialogScript.SetupText("Password Change Successful", false);
            }
        }
        else
        {
            if (aDialogObj != null)
            {
                aDialogObj.GetComponent<RectTransform>().anchoredPosition	= new Vector2(0.0f, 0.0f);
                UIPrefabInfoDialog	aDialogScript	= aDialogObj.GetComponent<UIPrefabInfoDialog>();
                aDialogScript.SetupText("Password Change Failed", false);
            }
        }
    }

    /// <summary>
    /// Builds the same centred info dialog as PasswordChanged with the given text; if mCanvas is
    /// null after the assert, the dialog is created without a parent.
    /// </summary>
    private void SpawnInfoDialog (string pDialogText)
    {
        GenLog.Assert(mCanvas != null, "mCanvas != null");

        GameObject aDialogObj = Instantiate(UIDialog);
        if (mCanvas != null)
        {
            aDialogObj.transform.SetParent(mCanvas.transform);
        }

        if (aDialogObj != null)
        {
            aDialogObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
            UIPrefabInfoDialog aDialogScript = aDialogObj.GetComponent<UIPrefabInfoDialog>();
            aDialogScript.SetupText(pDialogText, false);
        }
    }
}
