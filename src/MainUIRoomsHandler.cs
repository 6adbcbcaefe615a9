/*
 * Builds one button per RoomDataForMatch in a vertical list and routes presses to MainUIManagerTP.
 * SetupButtons copies the room data and records each room's bet level and size in arrays indexed
 * like the buttons. It also sizes the container to fit and labels each button with computed buy-in
 * and bet values. OnButtonPress looks up the room by button index, sends an analytics event and
 * reports the selection with ButtonPrefix.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Sets up and handles the room button presses
public class MainUIRoomsHandler : MonoBehaviour
{
    public string RoomType;
    public int ButtonPrefix;
    public GameObject MainUIManagerObj;
    public GameObject ButtonPanelPrefab;
    public GameObject ButtonPanelContainer;

    /// <summary>
    /// Buttons, bet levels, room sizes and room data share one index; the getters return these
    /// arrays themselves.
    /// </summary>
    public GameObject[] mRoomButtons;
    private int[] mButtonToBetLevelMap;
    private int[] mButtonToRoomSizeMap;
    private RoomDataForMatch[] mRoomData;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public GameObject[] GetButtons()
    {
        return mRoomButtons;
    }
    public int[] GetBetLevels()
    {
        return mButtonToBetLevelMap;
    }
    public int[] GetRoomSizes()
    {
        return mButtonToRoomSizeMap;
    }

    public RoomDataForMatch[] GetRoomDataForMatch()
    {
        return mRoomData;
    }

    public void SetupButtons(RoomDataForMatch[] pRoomData)
    {
        mButtonToBetLevelMap                = new int[pRoomData.Length];
        mButtonToRoomSizeMap                = new int[pRoomData.Length];
        mRoomButtons                        = new GameObject[pRoomData.Length];
        mRoomData                           = new RoomDataForMatch[pRoomData.Length];
        // The elements are copied into a new array, so replacing entries in the caller's array
        // later does not change mRoomData.
        pRoomData.CopyTo(mRoomData, 0);

        // Each button sits 74 units below the previous one, and the container is 74 units tall per
        // room; for example, 5 rooms give a height of 370 with buttons at 0, -74, -148, -222 and
        // -296.
        float	aButtonDelta	= -74.0f;
        float	aContainerDelta	= -aButtonDelta * mButtonToBetLevelMap.Length;

        RectTransform aContainerT = ButtonPanelContainer.GetComponent<RectTransform>();

        aContainerT.sizeDelta = new Vector2(aContainerT.sizeDelta.x, aContainerDelta);
        float aPosY = 0.0f;
        for (int i = 0; i < mButtonToBetLevelMap.Length; i++)
        {
            mButtonToBetLevelMap[i] = pRoomData[i].mBetLevel;
            mButtonToRoomSizeMap[i] = pRoomData[i].mRoomSize;

            GameObject aButtonObj                   = Instantiate(ButtonPanelPrefab, ButtonPanelContainer.transform.position, Quaternion.identity);
            aButtonObj.transform.SetParent(ButtonPanelContainer.transform);
            mRoomButtons[i]							= aButtonObj;


            RectTransform aRTransform               = aButtonObj.GetComponent<RectTransform>();
            aRTransform.anchoredPosition            = new Vector2(0.0f, aPosY);
            Vector2 aDimensions                     = aRTransform.sizeDelta;
            aRTransform.sizeDelta                   = new Vector2(2.0f, aDimensions.y);


            // A fresh copy of the loop index per iteration, so each listener keeps its own row
            // number instead of the loop's final value.
            int aLocalAI			                = i;
            Button aButton = aButtonObj.GetComponent<Button>();
            aButton.onClick.AddListener(delegate { OnButtonPress(aLocalAI); });

            PlayParam aParam        = GenLocalDataCache.CalculateBetValues(pRoomData[i].mBetLevel);
            Text aText              = aButtonObj.transform.Find("Text_Table_Size").GetComponent<Text>();
            // The label reads "buyIn::bet", for example "1000::20".
            aText.text              = string.Format("{0}::{1}", aParam.mBuyInMin, aParam.mBetMin);
            aPosY += aButtonDelta;
        }
    }

    // Callback from the room button
    public void OnButtonPress(int pButton)
    {
        string GA_Text = string.Empty;

        // Only "Texas" and "TeenPatti" act; any other RoomType ignores the press.
        if (RoomType == "Texas")
        {
            // The pressed row's room, of this list's room type.
            MainUIManagerObj.GetComponent<MainUIManagerTP>().OnPlayerSelectedRoom(mRoomData[pButton], ButtonPrefix);

            string aEventtTag = "ModeSelected";
            Dictionary<string,object> aMetrics = new Dictionary<string, object>();
            aMetrics.Add("roomtype", RoomType);
            UnityEngine.Analytics.Analytics.CustomEvent(aEventtTag, aMetrics);


        }
        else if (RoomType == "TeenPatti")
        {
            // Temp to create different analytics events
            if (ButtonPrefix == 0)
            {
                // Prefixes 0, 1 and 2 name the analytics event; any other prefix sends the event
                // with an empty name.
                GA_Text = "Royal";
            }
            else if (ButtonPrefix == 1)
            {
                GA_Text = "Open";
            }
            else if (ButtonPrefix == 2)
            {
                GA_Text = "Variations";
            }
            string aEventtTag = GA_Text;
            Dictionary<string,object> aMetrics = new Dictionary<string, object>();
            // Records the pressed row index as "betsettings".
            aMetrics.Add("betsettings", pButton);
            UnityEngine.Analytics.Analytics.CustomEvent(aEventtTag, aMetrics);

            // For Teen Patti the analytics event is sent before the selection; for Texas it is
            // sent after.
            MainUIManagerObj.GetComponent<MainUIManagerTP>().OnPlayerSelectedRoom(mRoomData[pButton], ButtonPrefix);
        }
    }
}
