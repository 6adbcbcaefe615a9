/*
 * Handles the table's menu buttons and the scene change after leaving a room. The exit, stand-up,
 * buy, gift and chat buttons set animator parameters. Choosing exit asks GameClient to leave and
 * arms mActionCounter. Update counts it down and, when it expires, loads a scene chosen from the
 * server game type, or from the locally chosen room type while that game type is still -1.
 * Screenshots are also taken here.
 */
using UnityEngine;

public class GameUIMain : MonoBehaviour
{
    GameClient mGameClient;

    // Use this for initialization
    void Start ()
    {
        mActionCounter = 0.0f;

        GameObject pGameClient = GameObject.FindGameObjectWithTag("NetworkClient");
        mGameClient = pGameClient.GetComponent<GameClient>();
        GenLog.Assert(mGameClient != null);

        mScreenshotCounter = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The countdown runs only while it is positive; zero means idle, so each arming loads a
        // scene once.
        if (mActionCounter > 0.0f)
        {
            mActionCounter -= Time.deltaTime;
            if (mActionCounter <= 0.0f)
            {
                mActionCounter = 0.0f;

                ServerPlayParam pServerPlayParam = GenLocalDataCache.GetPlayParamServer();
                short pGameType = pServerPlayParam.mGameType;

                // -1 is the value ServerPlayParam starts with, so a game type the server never set
                // falls back to the room type the player chose locally; a type that matches
                // neither variant goes to game select.
                if (pGameType == -1)
                {
                    short pRoomType = GenLocalDataCache.GetPlayParam().mRoomType;

                    if (NetGameUtil.IsTeenPattiVariants(pRoomType))
                    {
                        GameClient.LoadGameScene("05TeenPattiLobby");
                    }
                    else if (NetGameUtil.IsTexasHoldemVariants(pRoomType))
                    {
                        GameClient.LoadGameScene("03main_screen");
                    }
                    else
                    {
                        GameClient.LoadGameScene("02Game_select");
                    }
                }
                else
                { 
                    if (NetGameUtil.IsGameTypeTeenPattiVariants(pGameType))
                    {
                        GameClient.LoadGameScene("05TeenPattiLobby");
                    }
                    else if (NetGameUtil.IsGameTypeTexasVariants(pGameType))
                    {
                        GameClient.LoadGameScene("03main_screen");
                    }
                    else
                    {
                        GameClient.LoadGameScene("02Game_select");
                    }
                }
            }
        }
	}


    /// <summary>
    /// Codes: 1 opens the exit menu, 0 leaves the room, 2 stands up from the table and 3 only
    /// closes the menu; any other value does nothing.
    /// </summary>
    public void OnExitButtonClicked(int pTurnOn)
    {
        if (pTurnOn == 1)
        {
            ExitMenuObj.GetComponent<Animator>().SetInteger("ShowExitMenu", 1);
        }
        else if (pTurnOn == 0)
        {
            ExitMenuObj.GetComponent<Animator>().SetInteger("ShowExitMenu", 0);

            // Arms the delayed scene load; with a frame time above 0.01 s it fires on the first
            // Update after GameRoomExit.
            mActionCounter = 0.01f;
            mGameClient.GameRoomExit();
        }
        else if (pTurnOn == 2)
        {
            ExitMenuObj.GetComponent<Animator>().SetInteger("ShowExitMenu", 0);

            mGameClient.GameRoomStandUP();

            // After standing up, the button fades out over 0.3 s and is made non-interactive and
            // transparent to raycasts, so clicks pass through it.
            StandUpButton.GetComponent<IcAlphaFader>().StartFadeAuto(1.0f, 0.0f, 0.3f);
            CanvasGroup pGroup = StandUpButton.GetComponent<CanvasGroup>();
            pGroup.interactable = false;
            pGroup.blocksRaycasts = false;
        }
        else if (pTurnOn == 3)
        {
            ExitMenuObj.GetComponent<Animator>().SetInteger("ShowExitMenu", 0);
        }
    }


    public void OnBuyButtonClicked(bool pTurnOn)
    {
        // The else-if on false is simply the else branch, so any bool either shows or hides the
        // buy panel; the gift and chat handlers work the same way with their own parameters.
        if (pTurnOn)
        {
            Animator pAnim = BaseMenuObj.GetComponent<Animator>();
            pAnim.SetBool("ShowBuyObj", true);
        }
        else if (pTurnOn == false)
        {
            Animator pAnim = BaseMenuObj.GetComponent<Animator>();
            pAnim.SetBool("ShowBuyObj", false);
        }
    }

    public void OnGiftButtonClicked(bool pTurnOn)
    {
        if (pTurnOn)
        {
            Animator pAnim = BaseMenuObj.GetComponent<Animator>();
            pAnim.SetBool("ShowGiftPanel", true);
        }
        else if (pTurnOn == false)
        {
            Animator pAnim = BaseMenuObj.GetComponent<Animator>();
            pAnim.SetBool("ShowGiftPanel", false);
        }
    }

    public void OnChatButtonClicked(bool pTurnOn)
    {
        if (pTurnOn)
        {
            Animator pAnim = BaseMenuObj.GetComponent<Animator>();
            pAnim.SetBool("ShowChatPanel", true);
        }
        else if (pTurnOn == false)
        {
            Animator pAnim = BaseMenuObj.GetComponent<Animator>();
            pAnim.SetBool("ShowChatPanel", false);
        }
    }

    /// <summary>
    /// Same as choosing stand-up in the exit menu.
    /// </summary>
    public void OnStandUpFromTable()
    {
        OnExitButtonClicked(2);
    }

    public void SitOnTheTable()
    {
    }



    public void OnTakeScreenshot()
    {
        // The name is ScreenShotName, then a 14-digit yyyyMMddHHmmss timestamp, then the counter;
        // the counter starts at 0 and keeps two shots taken in the same second apart.
        string pFileName = ScreenShotName + string.Format("{0}{1}.png", System.DateTime.Now.ToString("yyyyMMddHHmmss"), mScreenshotCounter++);
        ScreenCapture.CaptureScreenshot(pFileName);

        SoundPlayer.PlaySfx("OnButtonClicked");
    }


    public GameObject ExitMenuObj;
    public GameObject BaseMenuObj;
    public GameObject StandUpButton;
    public string  ScreenShotName;

    public SfxPlayer SoundPlayer;

    private float mActionCounter;
    private int mScreenshotCounter;
}
