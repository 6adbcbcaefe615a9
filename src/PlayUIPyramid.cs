/*
 * Drives three rows of community card slots that are filled and revealed one packet at a time.
 * Init collects each slot's Image and Animator. HideAll hides every slot and resets the packet
 * counter. Each AddCards call sets the sprites of the next row and records its cards, and
 * ShowCommunityCards reveals the row just added. At the end, HighlightWinningCards checks the
 * recorded cards against the winning set and lights or greys each slot through the CardState
 * animator integer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayUIPyramid : MonoBehaviour
{
    public GameObject[] Deal1;
    public GameObject[] Deal2;
    public GameObject[] Deal3;

    private Image[] mSprDeal1;
    private Image[] mSprDeal2;
    private Image[] mSprDeal3;

    private Animator[] mAnimatorDeal1;
    private Animator[] mAnimatorDeal2;
    private Animator[] mAnimatorDeal3;

    /// <summary>
    /// This is the index of the next packet to fill. It is -1 until Init and 0 after Init or
    /// HideAll. AddCards raises it only after storing a packet, so 3 means all three rows are
    /// filled.
    /// </summary>
    private int mState = -1;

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
    /// This has to run before HideAll, AddCards or ShowCommunityCards, because the Image and
    /// Animator arrays they read are created here. Each slot object is expected to carry both
    /// components.
    /// </summary>
    public void Init()
    {
        mState = 0; // 0 = DEAL1, 1 = DEAL2s, 2 = DEAL3

        //quick and dirty version... elements MUST match each other in XML file
        mSprDeal1 = new Image[ Deal1.Length ];
        mSprDeal2 = new Image[ Deal2.Length ];
        mSprDeal3 = new Image[ Deal3.Length ];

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

        // HighlightWinningCards treats row i of this list as the animators for entry i of
        // mDealtCards, so the order here must match the deal order.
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
        // mState is already one past the packet just added, so state 1 means the first packet is
        // in. Only this first reveal turns input back on for the canvas group that HideAll
        // disabled.
        if (mState == 1) // DEAL1
        {
            mCanvasGroup.interactable = true;
            mCanvasGroup.blocksRaycasts = true;

            foreach (Animator a in mAnimatorDeal1)
            {
                a.SetInteger("CardState", (int)MpCardState.communityShow);
            }        
        }

        else if (mState == 2) // DEAL2
        {
            foreach (Animator a in mAnimatorDeal2)
            {
                a.SetInteger("CardState", (int)MpCardState.communityShow);
            }
        }

        else if (mState == 3) // DEAL3
        {
            foreach (Animator a in mAnimatorDeal3)
            {
                a.SetInteger("CardState", (int)MpCardState.communityShow);
            }
        }
    }

    public void AddCards(MpPlayingCard[] pCards)
    {
        switch(mState)
        {
            // The first packet of a hand clears the previous hand's recorded cards. The new packet
            // is appended below, so after three calls the list holds the three packets in deal
            // order.
            case 0: // DEAL1
                SetCardSprites(mSprDeal1, pCards);
                mDealtCards.Clear();
                break;
            case 1: // DEAL2
                SetCardSprites(mSprDeal2, pCards);
                break;
            case 2: // DEAL3
                SetCardSprites(mSprDeal3, pCards);
                break;
            // A fourth call, or a call before Init (state -1), is logged and neither stores the
            // cards nor advances the state.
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
        // Card and slot counts are expected to match. If fewer cards arrive, the remaining slots
        // keep their old sprite: for example, 2 cards for 3 slots updates only slots 0 and 1.
        GenLog.Assert(pCardObjectsImg.Length == pCards.Length);

        if (pCardObjectsImg.Length == 0)
        {
            return;
        }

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

        if (pCardVec.Length == 0)
        {
            GenLog.LogError(string.Format("{0}: pCardVec is empty!", prefix));
        }

        int i;
        int j;
        // Each recorded card is looked up by suit and value in the winning set and is highlighted
        // on a match or greyed otherwise. For example, if the winners include only the second flop
        // card, flop slots 0 and 2 are greyed and slot 1 is highlighted. An empty winning set
        // greys everything. Slot j of row i must exist, which holds while packet and slot counts
        // match.
        for (i = 0; i < mDealtCards.Count; i++)
        {
            MpPlayingCard[] cards = mDealtCards[i];
            for (j = 0; j < cards.Length; j++)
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
}
