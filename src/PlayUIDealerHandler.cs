/*
 * Drives the dealer figure with three things: a short sprite animation, a queue of timed card
 * deals and a chat bubble thanking the player for a tip. DealCards fills the queue with two
 * entries per target. Update counts each entry down, deals it through DealACard when it expires
 * and restarts the dealer animation for every card. SetTipTimer arms a delay, after which Update
 * shows a random localized thank-you in ChatPanel that closes after five seconds or on a screen
 * tap. All timers run on Time.deltaTime in Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayUIDealerHandler : MonoBehaviour
{
    /// <summary>
    /// One pending deal: the seconds until it fires, the object the card flies to, and whether it
    /// has been dealt.
    /// </summary>
    private struct CardDealData
    {
        public float mCountDown;
        public GameObject mTarget;
        public bool mCardIsDealt;
    };

    public Vector2 CardStartOffset;
    public GameObject CardPrefab;
    public float AnimateTimer;

    public Sprite[] AnimSprites;

    public GameObject ChatPanel;
    public Text      ChatText;
    public Vector2   TipOffset;
    public LangLocalizationManager LanguageManager;

    /// <summary>
    /// Deal queue with pending entries kept ahead of dealt ones; null when nothing waits.
    /// </summary>
    private CardDealData[] mCarDealData;
    /// <summary>
    /// World position where dealt cards appear: this object's position plus CardStartOffset, fixed
    /// in Start.
    /// </summary>
    private Vector3        mStartPos;

    private bool           mIsAnimating;
    private int            mImgIx;
    private float          mAnimTimer;
    private Image          mImg;

    private float          mTipTimer;

    private bool           mIsShowingChat;
    private float          mChatShowTimer;

    private void Start()
    {
        mCarDealData = null;
        mStartPos    = transform.position;
        mStartPos    = mStartPos + new Vector3(CardStartOffset.x, CardStartOffset.y, 0.0f);

        mImgIx       = 0;
        mAnimTimer   = 0.0f;
        mIsAnimating = false;

        mTipTimer      = 0.0f;

        mIsShowingChat = false;
        mChatShowTimer = 0.0f;

        mImg         = gameObject.GetComponent<Image>();
        GenLog.Assert(mImg != null);
    }

    private void Update()
    {
        if (mIsAnimating)
        {
            // Steps to the next sprite every AnimateTimer seconds; after the last sprite it
            // returns to the first and stops.
            mAnimTimer -= Time.deltaTime;
            if (mAnimTimer <= 0.0f)
            {
                mImgIx++;
                if (mImgIx >= AnimSprites.Length)
                {
                    mImgIx       = 0;
                    mAnimTimer   = 0.0f;
                    mIsAnimating = false;
                    mImg.sprite  = AnimSprites[0];
                }
                else
                {
                    mAnimTimer  = AnimateTimer;
                    mImg.sprite = AnimSprites[mImgIx];
                }
            }
        }

        if (mCarDealData != null)
        {
            // Finds the last pending entry by scanning from the end.
            int finalIx = (mCarDealData.Length - 1);
            for (; (finalIx >= 0)&&(mCarDealData[finalIx].mCardIsDealt == true); finalIx--);

            if (finalIx < 0)
            {   // If nobody is waiting to be dealt - dont process any more.
                mCarDealData = null;
            }
            else
            {
                for (int i = 0; i < mCarDealData.Length; i++)
                {
                    // Dealt entries are always swapped behind all pending ones, so the first dealt
                    // entry ends the pending block.
                    if (mCarDealData[i].mCardIsDealt == true)
                    {   // We are now waiting for animation, if any, anyway.
                        break;
                    }
                    else
                    {
                        mCarDealData[i].mCountDown -= Time.deltaTime;
                        if (mCarDealData[i].mCountDown <= 0.0f)
                        {
                            DealACard(ref mCarDealData[i]);
                            mCarDealData[i].mCardIsDealt = true;

                            // Each deal restarts the dealer animation counter, even if an earlier
                            // run has not finished.
                            mImgIx       = 0;
                            mIsAnimating = true;
                            mAnimTimer   = AnimateTimer;

                            // After the swap, index i holds a pending entry that is not counted
                            // down again this frame. finalIx moves back past the dealt entry, so a
                            // later hit in the same frame swaps with the last pending one.
                            if (i < finalIx)
                            {
                                CardDealData holdCarDealData = mCarDealData[finalIx];
                                mCarDealData[finalIx]        = mCarDealData[i];
                                mCarDealData[i]              = holdCarDealData;
                            }
                            finalIx--;
                        }
                    }
                }
            }
        }

        if (mIsShowingChat)
        {
            mChatShowTimer -= Time.deltaTime;
            // The bubble closes when its time is up, or at once on a screen tap.
            if ((mChatShowTimer <= 0.0f)||(GenMiscHelpers.ScreenTap() == true))
            {
                mIsShowingChat     = false;
                mChatShowTimer     = 0.0f;
                ChatPanel.GetComponent<Animator>().SetInteger("Animstate", 0);
            }
        }

        if (mTipTimer > 0.0f)
        {
            mTipTimer -= Time.deltaTime;
            if (mTipTimer <= 0.0f)
            {
                // Random.Range with int bounds excludes the upper one, so one of six keys ending
                // in 0 to 5 is used.
                int suffix            = Random.Range(0, 6);
                string dlrResponseStr = string.Format("Game.DealerTipThanks{0}", suffix);

                ChatText.text = LanguageManager.GetLangManager().GetTextValue(dlrResponseStr);
                ChatPanel.GetComponent<Animator>().SetInteger("Animstate", 1);
                mIsShowingChat     = true;
                mChatShowTimer     = 5.0f;
            }
        }
    }

    private void DealACard(ref CardDealData pCardDealData)
    {
        GenLog.Assert(pCardDealData.mTarget != null);
        // The card starts at mStartPos, and SetParent with true keeps that world position. It then
        // flies from there to the target's anchored origin in 0.6 seconds and is destroyed 0.05
        // seconds after arriving.
        GameObject cardObj = Instantiate(CardPrefab, this.mStartPos, Quaternion.identity);
        cardObj.transform.SetParent(pCardDealData.mTarget.transform, true);
        cardObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        RectTransform rt = cardObj.GetComponent<RectTransform>();

        float timeVal = 0.6f;
        IcObjectMoverTransform om = cardObj.AddComponent<IcObjectMoverTransform>();
        om.StartMove(rt.anchoredPosition, new Vector2(0.0f, 0.0f), timeVal, IcObjectMoverTransform.MovementMode.MM_Deccel);

        Destroy(cardObj, timeVal + 0.05f);
    }

    public void DealCards(List<GameObject> pCards)
    {
        // An empty list is reported by the assert and then ignored.
        GenLog.Assert(pCards.Count > 0);
        if (pCards.Count == 0)
            return;

        float spacingTimer = 0.3f;

        float cdTimer = spacingTimer;
        
        // Replaces any running queue with two cards per target, dealt in turn 0.3 seconds apart:
        // with targets A, B, C the entries fire from 0.3 to 1.8 seconds as A, B, C, A, B, C.
        mCarDealData = new CardDealData[pCards.Count * 2];
        for (int i = 0; i < pCards.Count; i++)
        {
            mCarDealData[i].mCardIsDealt = false;
            mCarDealData[i].mCountDown   = cdTimer + (spacingTimer * i);
            mCarDealData[i].mTarget      = pCards[i];
            mCarDealData[i+pCards.Count].mCardIsDealt = false;
            mCarDealData[i + pCards.Count].mCountDown = cdTimer + (spacingTimer * (i+pCards.Count));
            mCarDealData[i + pCards.Count].mTarget    = pCards[i];
        }
    }

    public Vector2 GetTipPos()
    {
        // Converts the world position with no camera, then adds TipOffset.
        Vector2 currentPosition = RectTransformUtility.WorldToScreenPoint(null, transform.position);

        return currentPosition + TipOffset;
    }

    public void SetTipTimer(float pTipTimer)
    {
        // A floor of 0.01 keeps the timer above zero, so Update still shows the thank-you when the
        // delay is zero or negative.
        if (pTipTimer < 0.01f)
            pTipTimer = 0.01f;
        mTipTimer = pTipTimer;
    }
}
