/*
 * Runs a timed card picker: Show builds one button per offered card under CardsBase, and the
 * player fills as many slots as the selection count gives. Clicks go through OnClick, which
 * records chosen card indexes in mSelected and tints each button. The choice goes to
 * InteractionHandler.OnCardPick in one of two ways: from OnOk once every slot is filled, or from
 * Update when the countdown runs out. In the timeout case GetChosenCards fills any empty slots
 * itself, and Hide then plays the closing animation. Show must run before any click or OK, since
 * it creates the selection array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayUICardPickHandler : MonoBehaviour
{
    /// <summary>
    /// One button object per card from the last Show, in the same order as mCards, so a button
    /// index is also a card index.
    /// </summary>
    private GameObject[] mCardButtons;
    /// <summary>
    /// Highlight image taken from the child Image_Top of each button, switched on while that card
    /// is selected.
    /// </summary>
    private Image[] mCardButtonTop;

    public Image Timer;
    public Material GlowMaterial;
    public GameObject CardsBase;
    public GameObject CardsPrefab;
    public GameObject CommunityCardPrefab;
    public GameObject CommunityCardParent;
    public PlayUIInteractionHandler InteractionHandler;
    public GameObject InfoDialog;
    public GameObject CanvasObj;
    public LangLocalizationManager LangLocManager;

    private Animator mAnim;
    /// <summary>
    /// Seconds left and the full duration used to scale the Timer fill; mTimer above zero means the
    /// countdown is running.
    /// </summary>
    private float    mTimer;
    private float    mTotalTime;
    private MpPlayingCard[] mCards;
    /// <summary>
    /// Chosen card indexes, one slot per card to pick, with -1 marking an empty slot; in multi-pick
    /// mode mSelIx counts the filled slots, which are kept packed at the front.
    /// </summary>
    private int[]           mSelected;
    private int             mSelIx;

    private void Start()
    {
        GenLog.Assert(Timer != null);

        mAnim = gameObject.GetComponent<Animator>();
        GenLog.Assert(mAnim != null);

        mTimer     = 0.0f;
        mTotalTime = 0.0f;
    }

    private void Update()
    {
        if (mTimer > 0.0f)
        {
            mTimer -= Time.deltaTime;
            if (mTimer <= 0.0f)
            {   // Time is up.  Plent the card pick.
                mTimer = 0.0f;
                InteractionHandler.OnCardPick(GetChosenCards());
                Hide();
            }
            // This also runs on the timeout frame, so the fill ends at zero; mTotalTime is nonzero
            // here because Show sets it equal to the starting mTimer.
            Timer.fillAmount = mTimer / mTotalTime;
        }
    }

    private void Reset()
    {
        // Destroy only takes effect at the end of the frame, so the children are detached first to
        // take the old buttons out of the parent at once, before Show adds new ones.
        CardsBase.transform.DetachChildren();

        mCardButtonTop = null;
        if (mCardButtons != null)
        {
            foreach (var but in mCardButtons)
            {
                Destroy(but);
            }
        }

        foreach (Transform ct in CommunityCardParent.transform)
        {
            // Community cards are destroyed after 0.01 seconds and detached right away, for the
            // same reason.
            Destroy(ct.gameObject, 0.01f);
        }
        CommunityCardParent.transform.DetachChildren();

        mCards    = null;
        mSelected = null;
        mSelIx    = 0;

        mTimer     = 0.0f;
        mTotalTime = 0.0f;
    }

    private void ResetCard(int pIx)
    {
        Button curBut             = mCardButtons[pIx].GetComponent<Button>();
        curBut.image.color        = new Color32(255, 255, 255, 255);
        mCardButtonTop[pIx].enabled = false;
    }
    /// <summary>
    /// Marks a card as chosen with a gold tint and its top image; ResetCard undoes both with a
    /// white tint.
    /// </summary>
    private void SelectCard(int pIx)
    {
        Button curBut            = mCardButtons[pIx].GetComponent<Button>();
        curBut.image.color       = new Color32(255, 212, 99, 255);
        mCardButtonTop[pIx].enabled = true;
    }

    public void OnClick(int pIndex)
    {
        // Single pick: a click moves the selection from the old card to the new one, and clicking
        // the chosen card keeps it chosen.
        if (mSelected.Length == 1)
        {
            if (mSelected[0] >= 0)
            {
                ResetCard(mSelected[0]);
            }
            mSelected[0] = pIndex;
            SelectCard(pIndex);
        }
        else
        {
            // Multi pick: clicking a chosen card deselects it and shifts the later slots left,
            // e.g. [2,5,7] after clicking 2 becomes [5,7,-1] and mSelIx goes from 3 to 2.
            for (int i = 0; i < mSelected.Length; i++)
            {
                if (mSelected[i] == pIndex)
                {
                    ResetCard(mSelected[i]);
                    mSelected[i] = -1;
                    for (int j = (i+1); j < mSelected.Length; j++)
                    {
                        mSelected[i] = mSelected[j];
                        i++;
                    }
                    mSelected[i] = -1;
                    mSelIx--;
                    return;
                }
            }
            // A new card is added only while a slot is free; clicks beyond the limit are ignored.
            if (mSelIx < mSelected.Length)
            {
                mSelected[mSelIx++] = pIndex;
                SelectCard(pIndex);
            }
        }
    }

    /// <summary>
    /// Builds the reported cards in slot order. Each empty slot gets the lowest card index not yet
    /// chosen, written back into mSelected; e.g. 4 cards with slots [2,-1] gives [2,0]. A slot
    /// stays empty and is skipped only when every card is already taken.
    /// </summary>
    private MpPlayingCard[] GetChosenCards()
    {
        List<MpPlayingCard> cards = new List<MpPlayingCard>();
        for (int i = 0; i < mSelected.Length; i++)
        {
            if (mSelected[i] == -1)
            {   // Need to pick a field.
                for (int j = 0; j < mCards.Length; j++)
                {
                    int k;
                    for (k = 0; k < mSelected.Length; k++)
                    {
                        if (j == mSelected[k])
                            break;
                    }
                    if (k == mSelected.Length)
                    {   // Not in the list.
                        mSelected[i] = j;
                        break;
                    }
                }
            }
            if (mSelected[i] != -1)
            {
                cards.Add(mCards[mSelected[i]]);
            }
        }
        return cards.ToArray();
    }

    public void OnOk()
    {
        // Counts the empty slots; OK is refused until all are filled, and the count goes into the
        // localized message's format string.
        int noCards = 0;
        for (int i = 0; i < mSelected.Length; i++)
        {
            if (mSelected[i] == -1)
                noCards++;
        }
        if (noCards > 0)
        {
            string dialogText = LangLocManager.GetLangManager().GetTextValue("UI.PleaseSelectxxxCardsToDrop");
            ShowInfoDialog(string.Format(dialogText, noCards));
        }
        else
        {
            // Stopping the timer first keeps Update from reporting the pick a second time.
            mTimer = 0.0f;
            InteractionHandler.OnCardPick(GetChosenCards());
            Hide();
        }
    }

    /// <summary>
    /// Adds a face image for each card in every group under CommunityCardParent; the next Show
    /// removes them again through Reset.
    /// </summary>
    public void AddCommunityCards(List<MpPlayingCard[]> pCards)
    {
        if ((pCards == null)||(pCards.Count == 0))
            return;

        Vector3 baseScale = CommunityCardPrefab.transform.localScale;
        foreach (var cards in pCards)   {
            foreach (var card in cards)
            {
                GameObject cardObj  = Instantiate(CommunityCardPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
                cardObj.GetComponent<Image>().sprite = GenMiscHelpers.GetCardSprite(card, false);

                cardObj.transform.SetParent(CommunityCardParent.transform);
                // SetParent keeps the world transform, so the prefab's local scale is restored
                // after parenting.
                cardObj.transform.localScale = new Vector3(baseScale.x, baseScale.y, baseScale.z);
            }
        }
    }

    /// <summary>
    /// Starts a new pick: clears the last one, fills every slot with -1 and starts the countdown at
    /// pTimer seconds.
    /// </summary>
    public void Show(MpPlayingCard[] pCards, int pSelectionNum, float pTimer)
    {
        Reset();

        mCards    = pCards;
        mSelected = new int[pSelectionNum];
        for (int i = 0; i < mSelected.Length; i++)
        {
            mSelected[i] = -1;
        }

        List<GameObject> buttonList    = new List<GameObject>();
        List<Image>      buttonTopList = new List<Image>();

        mTimer     = pTimer;
        mTotalTime = pTimer;

        Vector3 baseScale = CardsPrefab.transform.localScale;
        for (int i = 0; i < pCards.Length; i++)
        {
            Sprite cardSprite  = GenMiscHelpers.GetCardSprite(pCards[i], false);
            GameObject cardObj = Instantiate(CardsPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
            cardObj.transform.SetParent(CardsBase.transform);
            cardObj.transform.localScale = new Vector3(baseScale.x, baseScale.y, baseScale.z);

            // Copied on each pass because the loop variable is shared by all closures; this way
            // each listener passes its own card index.
            int        buttonVal = i;
            Button but            = cardObj.GetComponent<Button>();
            but.image.overrideSprite = cardSprite;
            but.onClick.AddListener(delegate() { OnClick(buttonVal); });
            Image butTopImage = cardObj.transform.Find("Image_Top").gameObject.GetComponent<Image>();

            buttonList.Add(cardObj);
            buttonTopList.Add(butTopImage);
        }
        mCardButtons = buttonList.ToArray();
        mCardButtonTop = buttonTopList.ToArray();

        mAnim.SetBool("ShowCardChooser", true);
    }

    public void Hide()
    {
        mAnim.SetBool("ShowCardChooser", false);
    }

    /// <summary>
    /// Creates an info dialog under the canvas and passes the text on as given.
    /// </summary>
    public void ShowInfoDialog(string pStringID)
    {
        GameObject dlgObj    = Instantiate(InfoDialog, CanvasObj.transform.position, Quaternion.identity);
        dlgObj.transform.parent = CanvasObj.transform;

        UIPrefabInfoDialog dlg = dlgObj.GetComponent<UIPrefabInfoDialog>();
        dlg.SetupText(pStringID, false);
    }

}
