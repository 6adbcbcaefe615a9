/*
 * Fills a scrolling friends list with rows, one at a time. UpdateData clears the rows and
 * schedules a random number of made-up entries. Update then creates one entry every 0.1 to 0.3
 * seconds through AddItemRandom and appends it to the pending queue mPalsList. On a separate
 * 0.1-second tick, Update takes the front of that queue, and AddPokerPalData turns it into a
 * prefab row under the container, stacking rows by mScrollItemCounter and growing the container
 * and scrollbar to fit. Start must run first, since it creates the queue and reads the localized
 * status strings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUIPokerPalsHandler : MonoBehaviour
{
    public GameObject PokerPalsContainer;
    public GameObject PokerPalsScrollbar;
    public GameObject PrefabPals;
    public GameObject LangManagerObj;

    /// <summary>
    /// Seconds since a row was last taken from the queue; reset to zero at each tick past 0.1.
    /// </summary>
    private float mAddTimer;
    /// <summary>
    /// Pending entries, first in, first out: AddItemRandom appends at the end and AddPokerPalData
    /// removes index 0.
    /// </summary>
    private List<PersonData> mPalsList;
    private int mItemHeight;
    private SmartLocalization.LanguageManager mLangManager;
    private string mOnlineStr;
    private string mOfflineStr;
    private string mPlayingStr;
    /// <summary>
    /// Rows placed since the last UpdateData; it sets the next row's vertical offset and the
    /// scrollbar step count.
    /// </summary>
    private int mScrollItemCounter;

    /// <summary>
    /// Made-up entries still to generate, and the seconds left until the next one.
    /// </summary>
    private int mTmpItems;
    private float mTmpItemAddCounter;


    // Use this for initialization
    void Start()
    {
        mAddTimer = 0.0f;
        mPalsList = new List<PersonData>();
        mItemHeight = 100;
        mLangManager = LangManagerObj.GetComponent<LangLocalizationManager>().GetLangManager();

        mOnlineStr = mLangManager.GetTextValue("Game.Online");
        mOfflineStr = mLangManager.GetTextValue("Game.Offline");
        mPlayingStr = mLangManager.GetTextValue("Game.Playing");

        mScrollItemCounter = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // At most one row appears per 0.1-second tick, so a batch of 30 queued entries takes about
        // 3 seconds to show.
        mAddTimer += Time.deltaTime;
        if (mAddTimer > 0.1f)
        {
            mAddTimer = 0.0f;
            if (mPalsList.Count > 0)
            {
                AddPokerPalData();
            }
        }

        // Generation runs on its own random 0.1 to 0.3 second timer, separate from the display
        // tick above.
        if (mTmpItems > 0)
        {
            mTmpItemAddCounter -= Time.deltaTime;
            if (mTmpItemAddCounter <= 0.0f)
            {
                --mTmpItems;
                mTmpItemAddCounter = Random.Range(0.1f, 0.3f);
                AddItemRandom();
            }
        }
    }

    public void UpdateData()
    {
        foreach (Transform child in PokerPalsContainer.transform)
        {
            // Unity's Destroy takes effect at the end of the frame, so the old rows are still
            // children until then.
            GameObject.Destroy(child.gameObject);
        }

        // Integer Random.Range excludes its upper bound, so 1 to 49 entries are scheduled.
        mTmpItems = Random.Range(1, 50);
        mTmpItemAddCounter = Random.Range(0.1f, 0.3f);
        // The next row goes back to the top offset; entries already in mPalsList are kept and
        // still shown after the reset.
        mScrollItemCounter = 0;
    }

    private void AddPokerPalData()
    {
        if (mPalsList.Count > 0)
        {
            PersonData person = mPalsList[0];
            mPalsList.RemoveAt(0);

            GameObject pals = Instantiate(PrefabPals, PokerPalsContainer.transform.position, Quaternion.identity);
            Transform[] transforms = pals.GetComponentsInChildren<Transform>();

            float aScrollerOffset = 50.0f;
            // Row n is placed at y = 50 - n * 100, so the first row sits at 50, the second at -50
            // and the third at -150.
            pals.transform.position = new Vector3(0.0f, aScrollerOffset - (mScrollItemCounter * mItemHeight), PokerPalsContainer.transform.position.z);

            // With worldPositionStays false, the coordinates set above become the row's local
            // offset inside the container.
            pals.transform.SetParent(PokerPalsContainer.transform, false);
            pals.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            ++mScrollItemCounter;

            foreach (Transform aChild in transforms)
            {
                GameObject aItem = aChild.gameObject;
                if (aItem.name == "Text_Info")
                {
                    // mOnline 1 shows the online text, 2 shows the playing text, and any other
                    // value shows offline.
                    string aInfoTxt = mOfflineStr;
                    if (person.mOnline == 1)
                    {
                        aInfoTxt = mOnlineStr;
                    }
                    else if (person.mOnline == 2)
                    {
                        aInfoTxt = mPlayingStr;
                    }
                    aItem.GetComponent<Text>().text = aInfoTxt;
                }
                else if (aItem.name == "Image_Profile")
                {
                    aItem.GetComponentInChildren<Image>().overrideSprite = person.mProfileImg;
                }
            }

            MainUIItemGeneric aGenObj = pals.GetComponent<MainUIItemGeneric>();
            aGenObj.mTargetID = person.mID;


            LangObjectNamer[] aNamers = pals.GetComponentsInChildren<LangObjectNamer>();
            foreach (LangObjectNamer aNamer in aNamers)
                aNamer.LangObj = LangManagerObj;


            Scrollbar aScrollerBar = PokerPalsScrollbar.GetComponent<Scrollbar>();
            // Once the row count reaches the step count, the steps become count + 1 and the
            // container is raised to 100 * (count + 1) if it is shorter; for example, after the
            // fifth row it must be at least 600 tall.
            if (mScrollItemCounter >= aScrollerBar.numberOfSteps)
            {
                aScrollerBar.numberOfSteps = mScrollItemCounter + 1;
                RectTransform aContainerTransform = PokerPalsContainer.GetComponent<RectTransform>();
                Rect aRect = aContainerTransform.rect;
                if (aRect.height < mItemHeight * (mScrollItemCounter + 1))
                {
                    aContainerTransform.sizeDelta = new Vector2(aRect.width, mItemHeight * (mScrollItemCounter + 1));
                }

            }
        }
    }



    void AddItemRandom()
    {
        PersonData aPersonData = new PersonData();
        // IDs and names are drawn at random, so two entries can share them.
        aPersonData.mID = "FB" + Random.Range(10, 9000).ToString();
        aPersonData.mName = "NiceFellow" + Random.Range(9001, 12000);
        aPersonData.mOnline = Random.Range(0, 3);

        // Every sprite under profile_pics is loaded on each call, and one is picked at random.
        Sprite[] aSprites = Resources.LoadAll<Sprite>("profile_pics");
        aPersonData.mProfileImg = aSprites[Random.Range(0, aSprites.Length)];
        mPalsList.Add(aPersonData);
    }
}
