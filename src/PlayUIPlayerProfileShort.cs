using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Panel with a short profile of one player, filled in asynchronously from the server's short
/// player info message, and with a button to send that player a friend request.
/// </summary>
public class PlayUIPlayerProfileShort : MonoBehaviour
{
    // These are links that are allocated in the Unity Editor, and setup at design time.
    public Sprite    DefaultPlayerSprite;
    public Image     PlayerProfileImg;
    public Text      PlayerID;
    public Text      PlayerName;
    public Text      PlayerMoney;
    public Text      PlayerRank;
    public Text[]    PlayerStats;
    public GameObject LocalizationObj;
    public GameObject AddFriendButton;

    // Private variables.
    private Animator mAnim;
    private MpEventManager mEventManager;
    private LanguageManager mLangManager;

    // stored info to send  when Add Friend button is clicked
    private string mThePlayerID = string.Empty;
    private int mOwnPlayerIndex = -1;

    private void Start()
    {
        mAnim = gameObject.GetComponent<Animator>();
        // Needs an object tagged "MpClientEventManager" in the scene; without it Start throws and
        // no profile message is handled.
        mEventManager = GameObject.FindGameObjectWithTag("MpClientEventManager").GetComponent<MpEventManager>();
        mEventManager.RegisterHandler((int)MpoMesageType.message_htow_short_player_info, OnHandleMessages);
        mLangManager = LocalizationObj.GetComponent<LangLocalizationManager>().GetLangManager();
    }

    void OnDestroy()
    {
        // Must match the registration in Start so the destroyed panel no longer receives messages.
        mEventManager.UnRegisterHandler((int)MpoMesageType.message_htow_short_player_info, OnHandleMessages);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void Init()
    {
        // Resets every field to the localized loading text so stale data from a previous player is
        // not shown while the new request is pending.
        string loadingStr = mLangManager.GetTextValue("UI.Loading");
        mThePlayerID = string.Empty;
        PlayerProfileImg.overrideSprite = DefaultPlayerSprite;
        PlayerName.text = loadingStr;
        PlayerMoney.text = loadingStr;
        PlayerRank.text = loadingStr;
        foreach (Text t in PlayerStats)
        {
            t.text = loadingStr;
        }
    }

    public void OnButtonClick(int pButtonID)
    {
        //close this small panel
        if(pButtonID == 0)
        {
            Hide();
        }

        //send a friend request
        else if(pButtonID == 1) // add friend button
        {
            //its garbage if the player ID is null
            if (string.IsNullOrEmpty(mThePlayerID))
            {
                // mThePlayerID is only set once a profile reply arrives, so a click before that
                // sends nothing.
                return;
            }

            //send the player ID to the server
            MpokerMsg.GenStringVec sndMsg = new MpokerMsg.GenStringVec();
            sndMsg.mStrVec = new string[1];
            sndMsg.mStrVec[0] = mThePlayerID;
            // The status code goes out as -1 on every friend request.
            sndMsg.mStatusCode = -1;
            sndMsg.mMsgNumber = ClientMessageSender.GetNextMessageIndex();
            sndMsg.mToken = ClientMessageSender.mSessionToken;
            ClientMessageSender.SendMessageUnReliable((int)MpoMesageType.message_wtoh_adding_friend, sndMsg,
                                                       sndMsg.mMsgNumber, true);
        }
    }

    public void Show()
    {
        mAnim.SetBool("ShowPanel", true);
    }

    public void Hide()
    {
        mAnim.SetBool("ShowPanel", false);
    }

    public void OnShowDialog(int pPlayerID)
    {
        // Order matters: clear the old data and show the panel before the request goes out, so the
        // reply always lands on a reset panel.
        Init();
        Show();
        ClientMessageSender.RequestPlayerInfo(pPlayerID);
    }

    private void OnHandleMessages(ServerEvent pEvent)
    {
        // The params are read in a fixed order: int[], long[], float[], string[], short[].
        // Reordering the reads breaks the casts.
        IEnumerator portEnum = pEvent.mParams.GetEnumerator();
        // data stuff for pPlayerShortInfoReqPort
        //message_htow_short_player_info
        if (pEvent.mID == (int)MpoMesageType.message_htow_short_player_info)
        {
            // Any array the message lacks stays null, and the indexing below then throws.
            short[] ci = null;
            int[] si = null;
            string[] ss = null;
            long[] sl = null;
            float[] ssf = null;
            if (portEnum.MoveNext())
            {
                si = (int[])portEnum.Current;
            }
            if (portEnum.MoveNext())
            {
                sl = (long[])portEnum.Current;
            }
            if (portEnum.MoveNext())
            {
                ssf = (float[])portEnum.Current;
            }
            if (portEnum.MoveNext())
            {
                ss = (string[])portEnum.Current;
            }
            if (portEnum.MoveNext())
            {
                ci = (short[])portEnum.Current;
            }

            // update the UI with received info
            PlayerName.text = ss[0];
            // sl[0] is the money shown, formatted with a threshold argument of 1000000.
            PlayerMoney.text = GenMiscHelpers.FormatMoney(sl[0], true, 1000000);
            // Also stores the ID so that a later Add Friend click sends it to the server.
            PlayerID.text = mThePlayerID = ss[1];
            int thePlayerRankIndex = si[0];
            // Rank index is capped at 6, so a rank of 9 reads the "GAME.PlayerRank6" key.
            if(thePlayerRankIndex > 6) thePlayerRankIndex = 6; //no more than Superhero
            PlayerRank.text = mLangManager.GetTextValue("GAME.PlayerRank" + thePlayerRankIndex.ToString());
            PlayerStats[0].text = si[1].ToString(); // handsplayed
            PlayerStats[1].text = si[2].ToString(); // handswon
            // The ratio comes as a fraction, 0.4567 shows as "45.7".
            PlayerStats[2].text = (ssf[0] * 100).ToString("F1"); // winning ratio
            PlayerStats[3].text = sl[1].ToString();               // net chips won
            PlayerStats[4].text = ci[0] < 0 ? "" : mLangManager.GetTextValue(NetGameUtil.GetGameVariationStringID((int)ci[0])); // favorite variation is int8, -1 none
            PlayerStats[4].resizeTextForBestFit = true;
            // mOwnPlayerIndex stays -1 in this class, so this test only matches a seat index of
            // -1.
            int thePlayerIndexOnTable = si[3];
            // if the player is our own player, uncheck the 'Add Friend' button
            if (thePlayerIndexOnTable == mOwnPlayerIndex)
            {
                //this is our player so removing the add friend button
                AddFriendButton.SetActive(false);
                // Alpha is set together with the active flag, so the button's look follows the
                // active state in both branches.
                AddFriendButton.GetComponent<CanvasGroup>().alpha = 0f;
            }
            else
            {
                //this is a other player so enabling the add friend button
                AddFriendButton.SetActive(true);
                AddFriendButton.GetComponent<CanvasGroup>().alpha = 1f;
            }
        }
    }
}
