/*
 * Drives three rows of community card slots through a hand. Init collects each slot's Image and
 * Animator, and HideAll hides them and resets the packet counter. AddCards fills the next row's
 * sprites and records its cards, ShowCommunityCards reveals the row just filled, and
 * HighlightWinningCards lights the winning cards and greys the rest. ShowCardBacks can place card
 * backs in the slots before the real cards arrive. A packet may hold fewer or more cards than its
 * row has slots, so the loops are bounded by both counts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayUITexasHoldemUI : MonoBehaviour
{
    public GameObject[] Deal1;
    public GameObject[] Deal2;
    public GameObject[] Deal3;
    /// <summary>
    /// ShowCardBacks puts this sprite on slots before the real card faces are known.
    /// </summary>
    public Sprite CardBack;

    private Image[] mSprDeal1;
    private Image[] mSprDeal2;
    private Image[] mSprDeal3;

    private Animator[] mAnimatorDeal1;
    private Animator[] mAnimatorDeal2;
    private Animator[] mAnimatorDeal3;

    /// <summary>
    /// This is the next packet to fill. It is -1 before Init, 0 after Init or HideAll, and
    /// afterwards one past the last added packet, up to 3.
    /// </summary>
    private int mState = -1;

    /// <summary>
    /// These are the cards of each added packet in deal order, and entry i pairs with row i of
    /// mAnimatorList.
    /// </summary>
    private List<MpPlayingCard[]> mDealtCards;
    private List<Animator[]> mAnimatorList;

    private CanvasGroup mCanvasGroup;

    private void Start()
    {
        mDealtCards = new List<MpPlayingCard[]>();
        mDealtCards.Capacity = 3;
        mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
    }

    private void Update()
    {
    }

    /// <summary>
    /// This must run before the other methods, which read the Image and Animator arrays created
    /// here. Each slot object is expected to carry both components.
    /// </summary>
    public void Init()
    {
        mState = 0; // 0 = DEAL1, 1 = DEAL2s, 2 = DEAL3

        //quick and dirty version... elements MUST match each other in XML file
        mSprDeal1 = new Image[ Deal1.Length ];
        mSprDeal2 = new Image[ Deal2.Length ];
        mSprDeal3 = new Image[ Deal3.Length];

        mAnimatorDeal1 = new Animator[ Deal1.Length ];
        mAnimatorDeal2 = new Animator[ Deal2.Length ];
        mAnimatorDeal3 = new Animator[ Deal3.Length ];

        for (int i = 0; i < Deal1.Length; i++)
        {
            mSprDeal1[i] = Deal1[i].GetComponent<Image>();
            mAnimatorDeal1[i] = Deal1[i].GetComponent<Animator>();
        }

        for (int i = 0; i < Deal2.Length; i++)
        {
            mSprDeal2[i] = Deal2[i].GetComponent<Image>();
            mAnimatorDeal2[i] = Deal2[i].GetComponent<Animator>();
        }

        for (int i = 0; i < Deal3.Length; i++)
        {
            mSprDeal3[i] = Deal3[i].GetComponent<Image>();
            mAnimatorDeal3[i] = Deal3[i].GetComponent<Animator>();
        }

        mAnimatorList = new List<Animator[]>();
        mAnimatorList.Add(mAnimatorDeal1);
        mAnimatorList.Add(mAnimatorDeal2);
        mAnimatorList.Add(mAnimatorDeal3);
    }

    public void HideAll()
    {
        mState = 0; // 0 = DEAL1, 1 = DEAL2s, 2 = DEAL3

        foreach (Animator a in mAnimatorDeal1)
        {
            a.SetInteger("CardState", (int)MpCardState.hide);
        }

        foreach (Animator a in mAnimatorDeal2)
        {
            a.SetInteger("CardState", (int)MpCardState.hide);
        }

        foreach (Animator a in mAnimatorDeal3)
        {
            a.SetInteger("CardState", (int)MpCardState.hide);
        }

        mCanvasGroup.interactable = false;
        mCanvasGroup.blocksRaycasts = false;
    }

    public void ShowCommunityCards()
    {
        // State 1 means the first packet has been added. This reveal also turns input back on for
        // the canvas group that HideAll disabled.
        if (mState == 1) // DEAL1
        {
            mCanvasGroup.interactable = true;
            mCanvasGroup.blocksRaycasts = true;

            // Only as many slots as the packet has cards are revealed: a 3-card packet in a 5-slot
            // row shows slots 0 to 2 and leaves slots 3 and 4 hidden. If no packet was recorded,
            // the count check skips the reveal.
            if (mDealtCards.Count >= 1)
            {
                int len = mDealtCards[0].Length;
                int count = 0;
                foreach (Animator a in mAnimatorDeal1)
                {
                    if (count < len)
                    {
                        a.SetInteger("CardState", (int)MpCardState.communityShow);
                    }
                    count++;
                }
            }
        }

        else if (mState == 2) // DEAL2
        {
            if (mDealtCards.Count >= 2)
            {
                int len = mDealtCards[1].Length;
                int count = 0;
                foreach (Animator a in mAnimatorDeal2)
                {
                    if (count < len)
                    {
                        a.SetInteger("CardState", (int)MpCardState.communityShow);
                    }
                    count++;
                }
            }
        }

        else if (mState == 3) // DEAL3
        {
            if (mDealtCards.Count >= 3)
            {
                int len = mDealtCards[2].Length;
                int count = 0;
                foreach (Animator a in mAnimatorDeal3)
                {
                    if (count < len)
                    {
                        a.SetInteger("CardState", (int)MpCardState.communityShow);
                    }
                    count++;
                }
            }
        }
    }

    public void AddCards(MpPlayingCard[] pCards)
    {
        switch(mState)
        {
            // The first packet of a hand drops the previous hand's cards before this packet is
            // appended below.
            case 0: // DEAL1
                mDealtCards.Clear();
                SetCardSprites(mSprDeal1, pCards);
                break;
            case 1: // DEAL2
                SetCardSprites(mSprDeal2, pCards);
                break;
            case 2: // DEAL3
                SetCardSprites(mSprDeal3, pCards);
                break;
            // A call past the third packet, or before Init, is logged and changes nothing.
            default:
                GenLog.LogError(this.GetType().Name + ": AddCards(): Unexpected State: [" + mState + "]");
                return;
        }

        mDealtCards.Add(pCards);
        mState++;
    }

    private void SetCardSprites(Image[] pCardObjectsImg, MpPlayingCard[] pCards)
    {
        GenLog.Assert(pCardObjectsImg != null);
        GenLog.Assert(pCards != null);
        // For a royal flush the card list can be longer than the card objects;
        // the extra cards are ignored.

        if (pCardObjectsImg.Length == 0)
        {
            return;
        }

        // Cards fill slots from index 0. With fewer cards than slots the remaining slots keep
        // their old sprite, and surplus cards are never read.
        int i = 0;
        foreach (Image C in pCardObjectsImg)
        {
            if (i < pCards.Length)
            {
                C.sprite = GenMiscHelpers.GetCardSprite(pCards[i++], false);
            }
        }
    }

    public void HighlightWinningCards(MpPlayingCard[] pCardVec)
    {
        string prefix = this.GetType().Name + ": HighlightWinningCards()";

        if (pCardVec == null)
        {
            GenLog.LogError(string.Format("{0}: pCardVec is null!", prefix));
            return;
        }

        // An empty winning set is only logged, and every dealt card is then greyed below.
        if (pCardVec.Length == 0)
        {
            GenLog.LogError(string.Format("{0}: pCardVec is empty!", prefix));
        }

        int i;
        int j;
        for (i = 0; i < mDealtCards.Count; i++)
        {
            MpPlayingCard[] cards = mDealtCards[i];
            // The loop is bounded by both the packet size and the row size, so surplus cards in a
            // packet are skipped. A card is highlighted if its suit and value appear in the
            // winning set and greyed otherwise.
            for (j = 0; j < cards.Length && j < mAnimatorList[i].Length; j++)
            {
                bool foundCard = false;
                foreach (MpPlayingCard c in pCardVec)
                {
                    if (cards[j].mSuite == c.mSuite && cards[j].mVal == c.mVal)
                    {
                        mAnimatorList[i][j].SetInteger("CardState", (int)MpCardState.highlight);
                        foundCard = true;
                        break;
                    }
                }

                if (!foundCard)
                {
                    mAnimatorList[i][j].SetInteger("CardState", (int)MpCardState.greyed1);
                }
            }
        }
    }

    // show the initial dealing phase. this is a courtesy thing and is not authorative
    public void ShowCardBacks(short[] pCardBacks)
    {
        // list up the images per deal packet
        List<Image[]> dealImages = new List<Image[]>();
        dealImages.Add(mSprDeal1);
        dealImages.Add(mSprDeal2);
        dealImages.Add(mSprDeal3);

        // list up the animators per deal packet
        List<Animator[]> dealAnimators = new List<Animator[]>();
        dealAnimators.Add(mAnimatorDeal1);
        dealAnimators.Add(mAnimatorDeal2);
        dealAnimators.Add(mAnimatorDeal3);

        // pCardBacks[i] is the number of backs to show in row i. For example, {3, 1, 1} places and
        // reveals backs on the first three slots of row 0 and the first slot of rows 1 and 2.
        // Counts beyond a row's length, or beyond three rows, are cut off, and mState and
        // mDealtCards are left unchanged.
        for (int i = 0; i < pCardBacks.Length && i < dealImages.Count; i++)
        {
            Image[] images = dealImages[i];
            Animator[] animators = dealAnimators[i];
            for (int j = 0; j < pCardBacks[i] && j < images.Length; j++)
            {
                images[j].sprite = CardBack;
                animators[j].SetInteger("CardState", (int)MpCardState.communityShow);
            }
        }
    }
}
