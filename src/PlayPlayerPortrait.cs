using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Portrait of the local player: held cards, cash, turn timer with glow, spinning portrait, a chat
/// bubble that closes after a timer or two taps, and a profile picture loaded from a URL.
/// </summary>
public class PlayPlayerPortrait : MonoBehaviour
{
  //--| Public Data Members |---------------------------------------------------
  [NonSerialized] public Vector3 mPosTexas;
  [NonSerialized] public Vector3 mPosOFCP;

	public Sprite CardBack;
	public Sprite TransparentSprite;

	public GameObject[] CardsHeld;
	public Text CashText;
	public Button Portrait;

	public GameObject Timer;
  public IcAlphaFader PortraitGlow;

  //--| Private Data Members |--------------------------------------------------
  private Image[] mCardImgs;
  /// <summary>
  /// One animator per CardsHeld entry, same index as mCardImgs; the "CardState" integer picks off,
  /// show, dim or win.
  /// </summary>
  private Animator[] mCardAnimators;
  private MpPlayingCard[] mCards;
  /// <summary>
  /// Count of cards dealt to this portrait; ShowCards animates only the first mCardNum slots, so it
  /// must never exceed CardsHeld.Length.
  /// </summary>
  private int mCardNum;
  private Image mMoveImg;
  private float mTotalMoveTime;
  private float mMoveTimer;
  private bool mIsMoving;

  //--| Speech bubble |--
  public GameObject ChatPrefab; // Specify in inspector
  /// <summary>
  /// Anchored position of the bubble relative to this portrait, applied before the bubble is
  /// reparented.
  /// </summary>
  public Vector2 ChatOffset; // Do not specify in inspector
  public float ChatLocalScaleY;

  private Animator mChatAnimator;
  private Text mChatText;
  private bool mIsShowingChat;
  private float mChatShowTimer;
  /// <summary>
  /// Taps seen while a bubble is up; the second tap closes it.
  /// </summary>
  private int mChatTapCount;

  //--| Profile picture |--
  private string mProfilePicURL;

  //--| Stuff for number changers |--
  private IcNumberChanger mNumberChanger;

  //--| Dealer button |---
  public GameObject DealerButton;

  //--| Public Methods |--------------------------------------------------------
  void Start()
	{
    mNumberChanger = gameObject.GetComponent<IcNumberChanger>();
    GenLog.Assert(mNumberChanger != null ? true : false, "mNumberChanger != null");

    mCardNum = 0;

    GenLog.Assert(CardsHeld.Length > 0);
    mCardImgs = new Image[CardsHeld.Length];
    mCardAnimators = new Animator[CardsHeld.Length];

    mCards = null;

    for (int i = 0; i < CardsHeld.Length; i++)
    {
      mCardImgs[i] = CardsHeld[i].GetComponent<Image>();
      mCardAnimators[i] = CardsHeld[i].GetComponent<Animator>();
    }

    mMoveImg = Timer.GetComponent<Image>();
    GenLog.Assert(mMoveImg != null);
    mTotalMoveTime = 0.0f;
    mMoveTimer = 0.0f;
    mIsMoving = false;

    mChatAnimator = null;
    mChatText = null;
    mIsShowingChat = false;
    mChatShowTimer = 0.0f;
    mChatTapCount = 0;

    mProfilePicURL = String.Empty;
  }

	/// <summary>
	/// Counts down the turn timer, drives the portrait spin and closes the chat bubble.
	/// </summary>
	void Update()
	{
    if (mIsMoving)
    {
      mMoveTimer -= Time.deltaTime;

      // Clamp to zero so fillAmount never goes negative, then fade the timer and glow out once.
      if (mMoveTimer <= 0.0f)
      {
        mMoveTimer = 0.0f;
        mIsMoving = false;
        IcAlphaFader fader = Timer.GetComponent<IcAlphaFader>();

        fader.StartFadeAuto(1.0f, 0.0f, 0.2f);

        PortraitGlow.StartFadeAuto(1.0f, 0.0f, 0.2f);
      }

      // fillAmount runs from 1 to 0, e.g. 3 s left of 12 gives 0.25; mTotalMoveTime of zero gives
      // NaN.
      mMoveImg.fillAmount = mMoveTimer / mTotalMoveTime;
    }

    if (mNumberChanger.IsChanging())
    {
      // The number changer is ticked here, not by itself, so the spin only advances while this
      // portrait is active.
      mNumberChanger.FixedUpdate();
      mNumberChanger.Update();

      //--| Hooks ups the number changer to the portrait circle with the arrows ...

      RectTransform trans = Portrait.gameObject.GetComponent<RectTransform>();
      // The changer goes 0 to 360 in 1.5 s, so the portrait turns one full time around Y.
      trans.eulerAngles = new Vector3(0.0f, mNumberChanger.GetVal(), 0.0f);
    }

    //--| Remove speech bubble after timer or 2 taps
    if (mIsShowingChat)
    {
      mChatShowTimer -= Time.deltaTime;

      if (mChatShowTimer <= 0.0f)
      {
        mChatTapCount = 0;
        mIsShowingChat = false;
        mChatShowTimer = 0.0f;
        mChatAnimator.SetInteger("Animstate", 0);
        // Returning here skips the tap check, so a tap on the frame the bubble expires is not
        // counted for the next bubble.
        return;
      }

      if (GenMiscHelpers.ScreenTap())
      {
        mChatTapCount++;
      }

      // The first tap only counts; the bubble closes on the second.
      if (mChatTapCount > 1)
      {
        mChatTapCount = 0;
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

    foreach (GameObject cardObj in CardsHeld)
    {
      cardObj.GetComponent<PlayUICard>().HideAll();
    }

    // Resetting the count and hand makes ShowCards do nothing until new cards arrive.
    mCardNum = 0;
    mCards = null;
  }

  //--| Function to dim all the cards |--
  public void DimAllCards()
  {
    foreach (Animator animator in mCardAnimators)
    {
      animator.SetInteger("CardState", (int)IcAnimState.IC_ANIM_DIM);
    }

    // Dimming also forgets the hand, so RemoveCards and HighlightWinningCards need AddCards again
    // before use.
    mCardNum = 0;
    mCards = null;
  }

  //--| Function to show all the cards |--
  public void ShowCards()
  {
    for (int i = 0; i < mCardNum; i++)
    {
      mCardAnimators[i].SetInteger("CardState", (int)IcAnimState.IC_ANIM_SHOW);
    }
  }

  //--| Function to add the cards to the portrait, only one time call |--
	public void AddCards(MpPlayingCard[] pCards)
	{
		// Null pCards makes every slot transparent and leaves mCards and mCardNum as they were.
		SetCardSprites(mCardImgs, pCards);
	}

	public void SetCashText(string pCashText)
	{
    CashText.text = pCashText;
  }

  //--| Private Methods |-------------------------------------------------------
  private void SetCardSprites(Image[] pCardObjectsImg, MpPlayingCard[] pCards)
  {
    GenLog.Assert(!(pCardObjectsImg == null));

    if (pCardObjectsImg.Length == 0)
    {
      return;
    }

    if (pCards == null)
    {
      foreach (Image cardObjImg in pCardObjectsImg)
      {
        cardObjImg.sprite = TransparentSprite;
      }

      return;
    }

    // Keeps the array itself, so RemoveCards later writes into the caller's array.
    mCards = pCards;

    int cardIndex = 0;
    foreach (Image cardObjImg in pCardObjectsImg)
    {
      if (cardIndex < pCards.Length)
      {
        cardObjImg.sprite = GenMiscHelpers.GetCardSprite(pCards[cardIndex], false);
        cardIndex++;
      }
      else
      {
        cardObjImg.sprite = TransparentSprite;
      }
    }

    mCardNum = pCards.Length;
  }

  //--| Function to remove cards from the portrait |--
  public void RemoveCards(MpPlayingCard[] pCards)
  {
    if (pCards == null || pCards.Length == 0)
    {
      return;
    }

    // Index of the last live card; it shrinks by one per removal, so a later search skips slots
    // already freed.
    int physical_cards = mCards.Length - 1;
    for (int i = 0; i < pCards.Length; i ++)
    {
      for (int j = 0; j <= physical_cards; ++ j)
      {
        if (mCards[j].mSuite == pCards[i].mSuite && mCards[j].mVal == pCards[i].mVal)
        {
          // the card has been found and it's state will be exchanged with everyone behind it,
          // after the cards are exchanged, the last will disappear.
          for (int k = j; k + 1 <= physical_cards; k ++)
          {
            mCardImgs[k].sprite = GenMiscHelpers.GetCardSprite(mCards[k + 1], false);
            // e.g. removing the 2nd of [A,B,C] gives sprites [A,C] with slot 3 turned off.
            mCards[k] = mCards[k + 1];


            int cardAnimState = mCardAnimators[k + 1].GetInteger("CardState");
            if (cardAnimState == (int)IcAnimState.IC_ANIM_WIN ||
                cardAnimState == (int)IcAnimState.IC_ANIM_SHOW)
            {
              mCardAnimators[k].SetInteger("CardState", cardAnimState);
            }
          }

          mCardAnimators[physical_cards].SetInteger("CardState", (int)IcAnimState.IC_ANIM_OFF);

          physical_cards --;
          break;
        }
      }
    }

    // Trims to the live cards so mCards.Length and mCardNum match what is on screen.
    List<MpPlayingCard> cardsCopy = new List<MpPlayingCard>();
    for (int j = 0; j <= physical_cards; ++ j)
    {
      cardsCopy.Add(mCards[j]);
    }

    mCards = cardsCopy.ToArray();

    mCardNum = mCards.Length;
  }

  //--| Function to set the card sprites to the card back |--
  public void SetCardSpritesToCardBack(int pNum)
  {
    if (mCardImgs == null || mCardImgs.Length == 0)
    {
      return;
    }

    foreach(Image cardObjImg in mCardImgs)
    {
      cardObjImg.sprite = CardBack;
    }

    mCardNum = pNum;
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
    IcAlphaFader fader= Timer.GetComponent<IcAlphaFader>();
    fader.StartFadeAuto(1.0f, 0.0f, 0.2f);
    mMoveImg.fillAmount = 0.0f;

    PortraitGlow.StartFadeAuto(1.0f, 0.0f, 0.2f);
  }

  //--| Function to highlight winning cards |--
  public void HighlightWinningCards(MpPlayingCard[] pCardVec)
  {
    string typeName = GetType().Name + ": HighlightWinningCards()";
    // Null and empty only log; a null pCardVec ends here, and an empty one sets every card to
    // show.
    if( pCardVec == null )
    {
      GenLog.LogError(string.Format("{0}: pCardVec is null!", typeName));
      return;
    }
    if( pCardVec.Length == 0 )
      GenLog.LogError(string.Format("{0}: pCardVec is empty!", typeName));

    for (int i = 0; i < mCards.Length; i++)
    {
      bool found = false;
      foreach (MpPlayingCard card in pCardVec)
      {
        if (mCards[i].mSuite == card.mSuite && mCards[i].mVal == card.mVal)
        {
          mCardAnimators[i].SetInteger("CardState", (int)IcAnimState.IC_ANIM_WIN);
          found = true;
          break;
        }
      }

      if (!found)
      {
        mCardAnimators[i].SetInteger("CardState", (int)IcAnimState.IC_ANIM_SHOW);
      }
    }
  }

  //--| Function to add a speech bubble, always call before StartShowingChat |--
  public void AddSpeechBubble()
  {
    Vector3 chatScale = ChatPrefab.GetComponent<Transform>().localScale;
    Vector3 chatTextScale = ChatPrefab.GetComponent<Transform>().Find("Text_Chat").localScale;

    GameObject chat = Instantiate(ChatPrefab, new Vector3(0,0,0), Quaternion.identity);
    chat.transform.SetParent (gameObject.transform, false);

    RectTransform trans = chat.GetComponent<RectTransform>();
    trans.anchoredPosition = ChatOffset;
    // Scales the prefab's Y by ChatLocalScaleY and leaves X and Z, for both the bubble and its
    // text.
    chat.transform.localScale = new Vector3(chatScale.x,chatScale.y*ChatLocalScaleY,chatScale.z);
    chat.transform.Find("Text_Chat").transform.localScale = new Vector3(chatTextScale.x,chatTextScale.y*ChatLocalScaleY,chatTextScale.z);

    //--| Parent the chat so it will move in unity's 2D UI coord sys ...
    chat.transform.SetParent(gameObject.transform.parent, true);


    mChatAnimator = chat.GetComponent<Animator>();
    mChatText = chat.transform.Find("Text_Chat").gameObject.GetComponent<Text>();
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
    mChatTapCount = 0;
    // Restarts the timer and tap count, so a new message gets the full pTimer.
    mChatText.text = pChatText;
    mChatAnimator.SetInteger("Animstate", 1);
  }

  //--| Function to show joker overlays |--
  public void ShowJokerOverlay(int[] pActiveCards)
  {
    // Entries of -1 are skipped; others get a joker overlay in the matching CardsHeld slot.
    if (pActiveCards == null || pActiveCards.Length == 0)
    {
      return;
    }

    //--| Physical cards are all 5, the rest cards are all -1, so here needs no special process
    //--| for Ultimate Texas, since the number of cards is 0 for UTP except river.
    for (int i = 0; i < CardsHeld.Length && i < pActiveCards.Length; i++)
    {
      if (pActiveCards[i] == -1)
        continue;

      CardsHeld[i].GetComponent<PlayUICard>().ShowJokerOverlay();
    }
  }

  //--| Function to show numbers |--
  public void ShowNumbers(int[] pNumbers)
  {
    if (pNumbers == null || pNumbers.Length == 0)
    {
      return;
    }

    //--| Physical cards are all 5, the rest cards are all -1, so here needs no special process
    //--| for Ultimate Texas, since the number of cards is 0 for UTP except river.
    for (int i = 0; i < CardsHeld.Length && i < pNumbers.Length; i++)
    {
      if (pNumbers[i] == -1)
        continue;

      CardsHeld[i].GetComponent<PlayUICard>().ShowText(pNumbers[i].ToString());
    }
  }

  //--| Function to update the profile pic using a supplied URL (from facebook) |--
  public void UpdateProfilePicFromURL(string pURL)
  {
    // An empty URL only trips the assert; the download is started anyway.
    GenLog.Assert(pURL != null && pURL.Length > 0, "pURL != null && pURL.Length > 0");
    GenLog.LogError("{0}: UpdateProfilePicFromURL(): URL: {1}", GetType().Name, pURL);
    mProfilePicURL = pURL;
    // Started by name so it can be found by the same string.
    StartCoroutine("UpdateProfilePicInBackground");
  }

  //--| Function to update the profile pic in the background |--
  private IEnumerator UpdateProfilePicInBackground()
  {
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
