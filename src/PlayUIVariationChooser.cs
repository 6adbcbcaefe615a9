/*
 * Timed picker for the game variation. AskUserForChoice rebuilds a scrollable list of toggle
 * items, one per variation ID, starts a countdown and shows the panel. Update drains the countdown
 * into the timer image's fill; when time runs out, it hides the panel and reports the first
 * offered variation. OnOkClicked instead reports the first toggled item, sends an analytics event
 * with that variation's localized name, and stops the countdown. mOptions and mOptionIds share
 * indices, so item i stands for variation mOptionIds[i].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.Analytics;

public class PlayUIVariationChooser : MonoBehaviour
{
    public GameObject     ListItemPrefab;
    public GameObject     ItemListObj;
    public GameObject     LocalizationObj;
    public ToggleGroup    AllToggleGroup;
    public Scrollbar      ListScrollBar;
    public Image          TimerImage;
    public PlayUIInteractionHandler UIInteractionHandler;

    private Animator mAnimator;
    private LanguageManager  mLangManager;
    private List<GameObject> mOptions;
    private short[] mOptionIds;
    /// <summary>
    /// mTimer counts down in seconds from mTotalTime, and zero means no countdown is running.
    /// </summary>
    private float mTotalTime;
    private float mTimer;

    private void Start()
    {
        mAnimator = gameObject.GetComponent<Animator>();
        mLangManager = LocalizationObj.GetComponent<LangLocalizationManager>().GetLangManager();
        mOptions = new List<GameObject>();
        mOptionIds = null;
    }

    private void Update()
    {
        if (mTimer > 0.0f)
        {
            mTimer -= Time.deltaTime;
            // The fill is the fraction of time left: with 10 seconds total and 4 left, it is 0.4.
            TimerImage.fillAmount = mTimer/mTotalTime;
            if (mTimer <= 0.0f)
            {
                TimerImage.fillAmount = 0.0f;
                mTimer = 0.0f;
                mAnimator.SetBool("ShowPanel", false);
                // On timeout, the first offered variation is picked on the player's behalf.
                UIInteractionHandler.OnVariationPick(mOptionIds[0]);
            }
        }
    }

    public void AskUserForChoice(short[] pPokerVariants, float pTimer)
    {
        GenLog.Assert(pTimer > 0.0f);
        GenLog.Assert(pPokerVariants != null);
        // Null or empty input returns before anything changes, so any earlier list and countdown
        // stay in place.
        if (pPokerVariants == null || pPokerVariants.Length == 0)
        {
            GenLog.Log(string.Format("{0}: AskUserForChoice(): pPokerVariants is null or zero length!",
                       this.GetType().Name));
            return;
        }

        GenLog.Log("Client: MOVEPICKTIME: " + pTimer.ToString());

        mTimer = pTimer;
        mTotalTime = pTimer;
        TimerImage.fillAmount = 1f;

        if (mOptions.Count > 0)
        {
            foreach (GameObject g in mOptions)
            {
                Destroy(g);
            }
        }

        mOptions.Clear();
        mOptionIds = pPokerVariants;
        Vector3 pos = ItemListObj.transform.position;
        Vector3 scale = ItemListObj.transform.localScale;

        // Every child of the container is removed, not only the tracked items, so the new items
        // are laid out in an empty list.
        foreach (Transform child in ItemListObj.transform)
        {
            Destroy(child.gameObject);
        }

        float listHeight = 0.0f;
        for (int i = 0; i < pPokerVariants.Length; i++)
        {
            string variationString = mLangManager.GetTextValue(NetGameUtil.GetGameVariationStringID(pPokerVariants[i]));
            string variationInfo = mLangManager.GetTextValue(NetGameUtil.GetGameVariationString(pPokerVariants[i]));

            GameObject item = Instantiate(ListItemPrefab, pos, Quaternion.identity);
            item.transform.SetParent(ItemListObj.transform, true);
            item.transform.localScale = new Vector3(scale.x,scale.y,scale.z);
            PlayUIVariationInfoPanel itemInfo = item.GetComponent<PlayUIVariationInfoPanel>();

            mOptions.Add(item);
            itemInfo.VariationText.text = variationString;
            itemInfo.VariationInfoDisplayText = variationInfo;
            itemInfo.PositionParent = gameObject;

            Toggle itemStatus = item.GetComponent<Toggle>();
            itemStatus.group = AllToggleGroup;
            itemStatus.onValueChanged.AddListener(itemInfo.ToggleState);


            RectTransform transf = item.GetComponent<RectTransform>();
            // Items stack downward by their own height: with 40-unit items, item 2 sits at y =
            // -80.
            transf.anchoredPosition = new Vector2(0.0f, -transf.rect.height * i);

            listHeight += transf.rect.height;
            itemInfo.ButtonInfoText.GetComponent<LangObjectNamer>().LangObj = LocalizationObj;
        }

        // The scrollbar gets at least one step per item.
        if (pPokerVariants.Length > ListScrollBar.numberOfSteps)
        {
            ListScrollBar.numberOfSteps = pPokerVariants.Length;
        }

        RectTransform listRect = ItemListObj.GetComponent<RectTransform>();
        // The container only grows to fit the summed item heights; it is never shrunk for a
        // shorter list.
        if (listHeight > listRect.rect.height)
        {
            listRect.sizeDelta = new Vector2(listRect.rect.width, listHeight);
        }
        mAnimator.SetBool("ShowPanel", true);
    }

    public void OnOkClicked()
    {
        // The first toggled item wins. If none is on, nothing is reported and the countdown keeps
        // running.
        for (int i = 0; i < mOptions.Count; i++)
        {
            if (mOptions[i].GetComponent<Toggle>().isOn)
            {
                mAnimator.SetBool("ShowPanel", false);
                UIInteractionHandler.OnVariationPick(mOptionIds[i]);

                string variation = mLangManager.GetTextValue(NetGameUtil.GetGameVariationStringID(mOptionIds[i]));
                string eventName = "VariationSelected";
                Dictionary<string, object> eventParams = new Dictionary<string, object>();
                eventParams.Add("variationname", variation);
                Analytics.CustomEvent(eventName, eventParams);

                // Zeroing the timer stops Update from also reporting the timeout pick.
                mTimer = 0.0f;
                return;
            }
        }
    }
}
