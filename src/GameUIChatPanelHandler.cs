/*
 * Keeps the in-game chat log. The entry handlers queue typed or preset text, and the next Update
 * appends it locally in a color tag under the player's name before sending it to the server. Text
 * from others is appended as it arrives through ReceivedChatData.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIChatPanelHandler : MonoBehaviour
{
    public GameUIMain mGameUIMain;
    public LangLocalizationManager LangLocManagerObj;

    public Text ChatTextLog;

    // Use this for initialization
    void Start ()
    {
        mDoUpdateChatText = false;
        mSpeakerName = string.Empty;

        m_SBar = GetComponentInChildren<Scrollbar>();

        LangLocalizationManager pLangLocMan = LangLocManagerObj.GetComponent<LangLocalizationManager>();
        mLangManager = pLangLocMan.GetLangManager();

        mEventManager = GameObject.FindGameObjectWithTag("MpClientEventManager").GetComponent<MpEventManager>();
        GenLog.Assert(mEventManager != null);
    }

    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        // The flag is cleared before posting, so each queued message is appended and sent only
        // once.
        if (mDoUpdateChatText)
        {
            mDoUpdateChatText = false;
            UpdateChatText();
        }
    }


    private void UpdateChatText()
    {
        string pColorStartStr = string.Empty;
        string pColorEndStr = string.Empty;

        // Both entry handlers clear mSpeakerName, so local lines always take this branch and get
        // the color tag; the name falls back to the localized "UI.You" when no player data is
        // cached.
        if (mSpeakerName == string.Empty)
        {
            PlayerData pPlayerData = GenLocalDataCache.GetPlayerData();
            pColorStartStr = "<color=#feff99ff>";
            pColorEndStr = "</color>";

            if (pPlayerData != null)
            {
                mSpeakerName = pPlayerData.mPlayerName;
            }
            else
            {
                mSpeakerName = mLangManager.GetTextValue("UI.You");
            }
        }

        string pChatStr = mSpeakerName + ": " + mNewChatText;

        ChatTextLog.text = ChatTextLog.text + pColorStartStr + pChatStr + pColorEndStr + "\n";

        m_SBar.value = 0.0f;

        SendChatText(mNewChatText);
    }

    public void OnTextEnteredInEntry(GameObject pEntry)
    {
        mNewChatText = pEntry.GetComponent<InputField>().text;
        // Empty input queues nothing.
        if (mNewChatText.Length <= 0)
        {
            return;
        }

        mSpeakerName = string.Empty;
        pEntry.GetComponent<InputField>().text = string.Empty;

        mDoUpdateChatText = true;
    }

    public void OnReadyMadeChatButtonClick(string pChatID)
    {
        // The localized value, not the ID, is queued, so preset messages are sent already
        // translated into the local language.
        mNewChatText = mLangManager.GetTextValue(pChatID);
        mSpeakerName = string.Empty;

        mDoUpdateChatText = true;
    }


    private void SendChatText(string pText)
    {
        ClientMessageSender.SendTextMessage(NetworkMessageIDs.ClientSendsChatText, pText, -1.0f);
    }

    
    public void ReceivedChatData(string pChatText)
    {
        // Unlike local lines, no newline is added here, so any line break has to come with
        // pChatText.
        ChatTextLog.text = ChatTextLog.text + pChatText;
    }


    private bool mDoUpdateChatText;
    private SmartLocalization.LanguageManager mLangManager;
    private MpEventManager mEventManager;

    private string mAllChatText;
    private string mNewChatText;

    private string mSpeakerName;

    public Scrollbar m_SBar;
}
