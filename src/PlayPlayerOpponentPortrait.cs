using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opponent seat: held cards, a centred row of final-hand cards, status and info text, seen/blind
/// eye, and a disconnect state that keeps the old portrait and status.
/// </summary>
public class PlayPlayerOpponentPortrait : MonoBehaviour
{
  //--| Public Data Members |---------------------------------------------------
  public GameObject[] CardsHeld;
  public GameObject[] CardsDisplay;
  public Text CashText;
  public Text StatusText;

  public Button Portrait;

  public GameObject Timer;

  //--| Information text |--
  public CanvasGroup InfoTextGrp;
  public Text InfoText;
  public IcAlphaFader PortraitGlow;

  //--| Private Data Members |--------------------------------------------------
  private float mInfoTextFadeTimer;
  /// <summary>
  /// Alpha change per second for the info text fade; positive fades in, negative fades out.
  /// </summary>
  private float mInfoTextFadeDAlpha;

  private Image mMoveImg;
  private float mTotalMoveTime;
  private float mMoveTimer;
  private bool mIsMoving;

  private Image[] mCardImgs;
  private Animator[] mCardAnimators;

  public bool m_MakeChildOfCanvas = false;
  public Canvas m_MainCanvas;

  // used for showing final hand in the end
  private int mNumCardsOnShow;
  private Image[] mCardImgsOnShow;
  private Animator[] mCardImgsOnShowAnimators;

  private MpPlayingCard[] mCurCards;

  //--| Speech bubbles |--
  public GameObject ChatPrefab; // Specify in inspector
  public Vector2 ChatOffset; // Do not specify in inspector
  public float ChatLocalScaleY;

  private Animator mChatAnimator;
  private Text mChatText;
  private bool mIsShowingChat;
  private float mChatShowTimer;

  //--| Profile picture |--
  private string mProfilePicURL;

  //--| Stuff for number changers |--
  private IcNumberChanger mNumberChanger;

  //--| Stuff for disconnect / reconnect status |--
  private string mPlayerStatusBackup = String.Empty;
  /// <summary>
  /// Portrait sprite and status saved on disconnect and put back on reconnect.
  /// </summary>
  private Sprite mProfileSpriteBackup;

  //--| Dealer button |---
  public GameObject DealerButton;

  //--| Blind status |--
  public Image BlindStatusImg;
  public Sprite BlindEyeClosed;
  public Sprite BlindEyeOpen;
  public Sprite DisconnectedSprite;

  //--| Public Methods |--------------------------------------------------------
  void Start()
  {
    mNumberChanger = gameObject.GetComponent<IcNumberChanger>();
    GenLog.Assert(mNumberChanger != null ? true : false, "mNumberChanger != null");

    // CardsDisplay may be empty; then the show arrays stay null and the final-hand methods can't
    // be used.
    GenLog.Assert(CardsHeld.Length > 0);
    mCardImgs = new Image[CardsHeld.Length];
    mCardAnimators = new Animator[CardsHeld.Length];
    for (int i = 0; i < CardsHeld.Length; i++)
    {
      mCardImgs[i] = CardsHeld[i].GetComponent<Image>();
      mCardAnimators[i] = CardsHeld[i].GetComponent<Animator>();
    }

    if (CardsDisplay != null && CardsDisplay.Length > 0)
    {
      mCardImgsOnShow = new Image[CardsDisplay.Length];
      mCardImgsOnShowAnimators = new Animator[CardsDisplay.Length];
      for (int i = 0; i < CardsDisplay.Length; i++)
      {
        mCardImgsOnShow[i] = CardsDisplay[i].GetComponent<Image>();
        mCardImgsOnShowAnimators[i] = CardsDisplay[i].GetComponent<Animator>();
      }
    }

    mNumCardsOnShow = 0;
    mCurCards = null;

    mMoveImg = Timer.GetComponent<Image>();
    GenLog.Assert(mMoveImg != null);

    mTotalMoveTime = 0.0f;
    mMoveTimer = 0.0f;
    mIsMoving = false;

    mInfoTextFadeTimer = 0.0f;
    mInfoTextFadeDAlpha = 0.0f;

    //--| Speech bubble |--
    mChatAnimator = null;
    mChatText = null;
    mIsShowingChat = false;
    mChatShowTimer = 0.0f;

    mProfilePicURL = String.Empty;
  }
	
	void Update()
	{
    if (mIsMoving)
    {
      mMoveTimer -= Time.deltaTime;

      // Once time runs out the timer and glow fade out in 0.2 s.
      if (mMoveTimer <= 0.0f)
      {
        mMoveTimer = 0.0f;
        mIsMoving = false;
        IcAlphaFader fader = Timer.GetComponent<IcAlphaFader>();

        fader.StartFadeAuto(1.0f, 0.0f, 0.2f);
        
        PortraitGlow.StartFadeAuto(1.0f, 0.0f, 0.2f);
      }

      mMoveImg.fillAmount = mMoveTimer / mTotalMoveTime;
    }

    if (mNumberChanger.IsChanging())
    {
      mNumberChanger.FixedUpdate();
      mNumberChanger.Update();
     
      //--| Hooks ups the number changer to the portrait circle with the arrows ...
      RectTransform trans = Portrait.gameObject.GetComponent<RectTransform>();
      trans.eulerAngles = new Vector3(0.0f, mNumberChanger.GetVal(), 0.0f);
    }

    // The info text fades over 0.2 s at mInfoTextFadeDAlpha per second; the last frame can
    // overshoot 0 or 1 by one step.
    if (mInfoTextFadeTimer > 0.0f)
    {
      mInfoTextFadeTimer -= Time.deltaTime;
      InfoTextGrp.alpha += mInfoTextFadeDAlpha * Time.deltaTime;
    }

    //--| Remove speech bubble after timer or a tap
    if (mIsShowingChat)
    {
      mChatShowTimer -= Time.deltaTime;

      // Unlike the local portrait, one tap or the timer closes the bubble.
      if (mChatShowTimer <= 0.0f || GenMiscHelpers.ScreenTap())
      {
        mIsShowingChat = false;
        mChatShowTimer = 0.0f;
        mChatAnimator.SetInteger("Animstate", 0);
      }
    }
  }

  //--| Function to hide all the cards |--
  public void HideAll()
  {
    foreach (Animator animator in mCardAnimators)
    {
      animator.SetInteger("CardState", (int)IcAnimState.IC_ANIM_OFF);
    }

    // Clears the final-hand slots, not the held cards.
    foreach (GameObject cardObj in CardsDisplay)
    {
      cardObj.GetComponent<PlayUICard>().HideAll();
    }
  }

  //--| Function to dim all the cards |--
  public void DimAllCards()
  {
    foreach (Animator animator in mCardAnimators)
    {
      animator.SetInteger("CardState", (int)IcAnimState.IC_ANIM_DIM);
    }
  }

  //--| Function to show all the cards |--
  public void ShowCards()
  {
    for (int i = 0; i < mCardAnimators.Length; i++)
    {
      mCardAnimators[i].SetInteger("CardState", (int)IcAnimState.IC_ANIM_SHOW);
    }
  }

  public void SetCashText(string pCashText)
  {
    CashText.text = pCashText;
  }

  public void SetStatusText(string pStatusText)
  {
    StatusText.text = pStatusText;
  }

  //--| Function to show final cards |--
  public void ShowFinalHand()
  {
    // Centres the hand in the display row, e.g. 3 cards in 7 slots gives offset 2, slots 2 to 4.
    // More cards than slots gives 0.
    int displayOffset = (mCardImgsOnShow.Length - mNumCardsOnShow) / 2;
    if (displayOffset < 0)
      displayOffset = 0;

    // Caps the index so cards past the row's end are left out.
    for (int i = 0; i < mNumCardsOnShow && i < mCardImgsOnShow.Length - displayOffset; i++)
    {
      mCardImgsOnShowAnimators[displayOffset + i].SetInteger("CardState", (int)IcAnimState.IC_ANIM_SHOW);
    }
  }

  //--| Function to reset final cards / hide cards |--
  public void HideFinalHand()
  {
    foreach (Animator animator in mCardImgsOnShowAnimators)
    {
      animator.SetInteger("CardState", (int)IcAnimState.IC_ANIM_OFF);
    }
  }

  //--| Function to set the hand cards that will be used later |--
  public void SetupHandCards(MpPlayingCard[] pCards, Sprite[] pCardSprite)
  {
    mCurCards = pCards;
    mNumCardsOnShow = pCardSprite.Length;

    int displayOffset = (mCardImgsOnShow.Length - pCardSprite.Length) / 2;
    if (displayOffset < 0)
      displayOffset = 0;

    for (int i = 0; i < pCardSprite.Length && i < mCardImgsOnShow.Length - displayOffset; i++)
    {
      mCardImgsOnShow[displayOffset + i].sprite = pCardSprite[i];
    }
  }

  //--| Function to show the move timer |--
  public void ShowMoveTimer(float pMoveTime)
  {
    mTotalMoveTime = pMoveTime;
    mMoveTimer = pMoveTime;
    mIsMoving = true;
    mMoveImg.fillAmount = mMoveTimer / mTotalMoveTime;
    IcAlphaFader fader = Timer.GetComponent<IcAlphaFader>();

    GenLog.Assert(fader != null);

    fader.StartFadeAuto(0.0f, 1.0f, 0.2f);
    
    PortraitGlow.StartFadeAuto(0.0f, 1.0f, 0.2f);

    // Start changing speed
    mNumberChanger.IcEndChange();
    mNumberChanger.SetupChange(0.0f, 360.0f, 1.5f, IcNumberChanger.IcNumberChangeMode.ICNCM_Linear);
  }

  //--| Function to hide the move timer |--
  public void HideMoveTimer()
  {
    mMoveTimer = 0.0f;
    mIsMoving = false;
    IcAlphaFader fader = Timer.GetComponent<IcAlphaFader>();
    fader.StartFadeAuto(1.0f, 0.0f, 0.2f);
    
    mMoveImg.fillAmount = 0.0f;

    PortraitGlow.StartFadeAuto(1.0f, 0.0f, 0.2f);
  }

  //--| Function to show an info text |--
  public void ShowInfoText(string pText)
  {
    if (pText == null || pText.Length == 0)
    {
      return;
    }

    InfoTextGrp.alpha = 0.0f;
    InfoText.text = pText;
    // 0.2 s fade from 0 to 1, so 5 alpha per second.
    mInfoTextFadeTimer = 0.2f;
    mInfoTextFadeDAlpha = 1.0f / mInfoTextFadeTimer;
  }

  //--| Function to hide info text |--
  public void HideInfoText()
  {
    // Already hidden; skips a fade that would run with zero change.
    if (InfoTextGrp.alpha <= 0.0001f)
    {
      return;
    }

    mInfoTextFadeTimer = 0.2f;
    // Fades from the current alpha, e.g. 0.6 over 0.2 s is -3 per second.
    mInfoTextFadeDAlpha = -InfoTextGrp.alpha / mInfoTextFadeTimer;
  }

  //--| Function to highlight winning cards |--
  public void HighlightWinningCards(MpPlayingCard[] pCardVec, int[] pReplacedByJokers)
  {
    // Nothing to mark before SetupHandCards.
    if (mCurCards == null)
      return;

    string typeName = GetType().Name + ": HighlightWinningCards()";
    if (pCardVec == null)
    {
      GenLog.LogError(string.Format("{0}: pCardVec is null!", typeName));
      return;
    }
    if( pCardVec.Length == 0 )
      GenLog.LogError(string.Format("{0}: pCardVec is empty!", typeName));

    int displayOffset = (mCardImgsOnShow.Length - mNumCardsOnShow) / 2;
    if (displayOffset < 0)
      displayOffset = 0;

    for (int i = 0; i < mCurCards.Length; i++)
    {
      bool found = false;
      foreach (MpPlayingCard card in pCardVec)
      {
        if (mCurCards[i].mSuite == card.mSuite && mCurCards[i].mVal == card.mVal)
        {
          // Display slot is displayOffset + i, so mCurCards must be no longer than
          // mNumCardsOnShow.
          mCardImgsOnShowAnimators[displayOffset + i].SetInteger("CardState", (int)IcAnimState.IC_ANIM_WIN);
          found = true;
          break;
        }
      }

      bool showRed = found == false;
      if (pReplacedByJokers != null && pReplacedByJokers.Length > i && pReplacedByJokers[i] > -1)
      {
        showRed = false;
      }

      if (showRed)
      {
        mCardImgsOnShowAnimators[displayOffset + i].SetInteger("CardState", (int)IcAnimState.IC_ANIM_DIM);
      }
    }

    if (pReplacedByJokers != null && pReplacedByJokers.Length > 0)
    {
      ShowJokerOverlay(pReplacedByJokers);
    }
  }

  //--| Function to add a speech bubble, always call before StartShowingChat |--
  public void AddSpeechBubble()
  {
    Vector3 chatScale = ChatPrefab.GetComponent<Transform>().localScale;
    Vector3 chatTextScale = ChatPrefab.GetComponent<Transform>().Find("Text_Chat").localScale;

    // The starting position is replaced by ChatOffset just below.
    GameObject chat = Instantiate(ChatPrefab, new Vector3(0, -30, 0), Quaternion.identity);
    chat.transform.SetParent (gameObject.transform, false);

    RectTransform trans = chat.GetComponent<RectTransform>();
    trans.anchoredPosition = ChatOffset;
    chat.transform.localScale = new Vector3(chatScale.x, chatScale.y * ChatLocalScaleY, chatScale.z);
    chat.transform.Find("Text_Chat").transform.localScale = new Vector3(chatTextScale.x, chatTextScale.y * ChatLocalScaleY, chatTextScale.z);

    // Optionally moved onto the main canvas, when one is set, 40 units lower and keeping its world
    // position.
    if (m_MakeChildOfCanvas == true)
    {
      if (m_MainCanvas != null)
      {
        chat.transform.position = new Vector3(chat.transform.position.x, chat.transform.position.y - 40.0f, chat.transform.position.z);
        chat.transform.SetParent( m_MainCanvas.transform, true);
      }
    }

    mChatAnimator = chat.GetComponent<Animator>();
    mChatText = chat.transform.Find("Text_Chat").gameObject.GetComponent<Text>();
  }

  //--| Function to set whether or not the player has seen the hole cards |--
  public void SetSeenStatus(bool pSeen)
  {
    if (pSeen == false)
    {
      BlindStatusImg.overrideSprite = BlindEyeClosed;
    }
    else
    {
      BlindStatusImg.overrideSprite = BlindEyeOpen;
    }
  }

  //--| Function to fade in/out blind status |--
  public void FadeBlindStatus(bool pFadeIn, float pTimer)
  {
    IcAlphaFader fader = BlindStatusImg.gameObject.GetComponent<IcAlphaFader>();

    if (fader == null)
    {
      return;
    }

    CanvasGroup grp = BlindStatusImg.gameObject.GetComponent<CanvasGroup>();

    // The 0.99 and 0.01 limits skip a fade already at its target.
    if (pFadeIn)
    {
      if (grp.alpha < 0.99f)
      {
        fader.StartFadeAuto(grp.alpha, 1.0f, pTimer);
      }
    }
    else
    {
      if (grp.alpha > 0.01f)
      {
        fader.StartFadeAuto(grp.alpha, 0.0f, pTimer);
      }
    }
  }

  //--| Function to start showing a chat |--
  public void StartShowingChat(string pChatText, float pTimer)
  {
    if (mChatAnimator == null)
    {
      AddSpeechBubble();
    }

    mIsShowingChat = true;
    mChatShowTimer = pTimer;
    mChatText.text = pChatText;
    mChatAnimator.SetInteger("Animstate", 1);
  }

  //--| Function to set connected status |--
  public void SetConnectedStatus(bool pIsConnected, float pNewTimer, string pNewStatusText)
  {
    if (pIsConnected == true)
    {
      Portrait.image.overrideSprite = mProfileSpriteBackup;
      StatusText.text = mPlayerStatusBackup;
    }
    else
    {
      mProfileSpriteBackup = Portrait.image.overrideSprite;
      Portrait.image.overrideSprite = DisconnectedSprite;
      mPlayerStatusBackup = StatusText.text;
      StatusText.text = pNewStatusText;

      // The timer runs on, so the disconnected player gets a fresh pNewTimer count.
      if (mIsMoving == true)
      {
        mMoveTimer = pNewTimer;
        mTotalMoveTime = pNewTimer;
      }
    }
  }

  //--| Function to show joker overlays |--
  public void ShowJokerOverlay(int[] pActiveCards)
  {
    if (pActiveCards == null)
    {
      return;
    }

    // Jokers use the same centring as the final hand, so pActiveCards index 0 is the first shown
    // card.
    int displayOffset = (mCardImgsOnShow.Length - mNumCardsOnShow) / 2;
    if (displayOffset < 0)
      displayOffset = 0;

    //--| Physical cards are all 5, the rest cards are all -1, so here needs no special process
    //--| for Ultimate Texas, since the number of cards is 0 for UTP except river.
    for (int i = 0; i + displayOffset < CardsDisplay.Length && i < pActiveCards.Length; i++)
    {
      if (pActiveCards[i] == -1)
        continue;

      CardsDisplay[i + displayOffset].GetComponent<PlayUICard>().ShowJokerOverlay();
    }
  }

  //--| Function to show numbers |--
  public void ShowNumbers(int[] pNumbers)
  {
    if (pNumbers == null || pNumbers.Length == 0)
    {
      return;
    }

    int displayOffset = (mCardImgsOnShow.Length - mNumCardsOnShow) / 2;
    if (displayOffset < 0)
      displayOffset = 0;

    //--| Physical cards are all 5, the rest cards are all -1, so here needs no special process
    //--| for Ultimate Texas, since the number of cards is 0 for UTP except river.
    for (int i = 0; i + displayOffset < CardsDisplay.Length && i < pNumbers.Length; i++)
    {
      if (pNumbers[i] == -1)
        continue;

      CardsDisplay[i + displayOffset].GetComponent<PlayUICard>().ShowText(pNumbers[i].ToString());
    }
  }

  //--| Function to update the profile pic using a supplied URL (from facebook) |--
  public void UpdateProfilePicFromURL(string pURL)
  {
    GenLog.Assert(pURL != null && pURL.Length > 0, "pURL != null && pURL.Length > 0");
    GenLog.Log("{0}: UpdateProfilePicFromURL(): URL: {1}", GetType().Name, pURL);
    mProfilePicURL = pURL;
    StartCoroutine("UpdateProfilePicInBackground");
  }

  //--| Function to update the profile pic in the background |--
  private IEnumerator UpdateProfilePicInBackground()
  {
    // Downloads fresh each time, as the local portrait does.
    WWW www = new WWW(mProfilePicURL);

    yield return www;

    if (www.error != null && www.error.Length > 0)
    {
      GenLog.LogError("{0}: UpdateProfilePicInBackground(): {1}", GetType().Name, www.error);
      www.Dispose();
      yield break;
    }

    // Read once, as each read makes a new texture; pivot is the centre and 1 pixel per unit.
    Texture2D aTexture = www.texture;
    www.Dispose();
    Portrait.image.overrideSprite = Sprite.Create(aTexture, new Rect(0, 0, aTexture.width, aTexture.height), new Vector2(0.5f, 0.5f), 1f);
  }
}
