/*
 * Drives a two-tab table settings dialog that picks a bet level, a maximum buy-in flag, auto
 * refill, play speed, table size and a distance filter with the countries it covers.
 * LoadTableSettings copies the cached settings for a room type into a private settings object,
 * returns to the standard tab and pushes the values into controls found by path under this
 * transform. DownloadSettingsFromDialog reads them back, and SaveTableSettings writes them to the
 * cache and saves it. Slider and button handlers update the labels as the user edits, and Start
 * must run first to create the settings object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SmartLocalization;

public class MainUITableOptions: MonoBehaviour
{
	public GameObject LanguageManagerObj;

	/// <summary>
	/// Tab roots, indexed by TabIDs; each needs a CanvasGroup, which ActivateTab uses to show and
	/// hide it.
	/// </summary>
	public GameObject[] mTabs;
	public Toggle AutoRefillToggle;

	// Temp vars
	private short mTableType;
	private PlayerBetSettings mTableSettings;
	/// <summary>
	/// Index of the visible tab. It starts at 0, so the scene has to show tab 0 at first, because
	/// ActivateTab(0) returns at once while 0 is current.
	/// </summary>
	private int mCurTab;
    private LanguageManager mLangManager;

	public enum TabIDs : int
	{
		StdSettings = 0,
		AdvSettings = 1,
	};

	void Start()
	{
		// Init vars
		mTableType = 0;
		mCurTab = 0;
		mTableSettings = new PlayerBetSettings();

        // Get lang manager
        mLangManager = LanguageManagerObj.GetComponent<LangLocalizationManager>().GetLangManager();
	}

	// Update is called once per frame
	void Update () {
	}

	public void SetTableType(short pTable)
	{
		mTableType = pTable;
	}

	public void ActivateTab(int pTab)
	{
		// Selecting the current tab does nothing, so no CanvasGroup is touched.
		if (mCurTab == pTab)
		{
			return ;
		}

		if ((pTab < 0) || (pTab >= mTabs.Length))
		{
			Debug.LogError(ToString()+": ActivateTab(): Invalid Tab: "+pTab);
			return ;
		}

		// De-activate current Tab
		CanvasGroup curCanvasGroup = mTabs[mCurTab].GetComponent<CanvasGroup>();
		CanvasGroup newCanvasGroup = mTabs[pTab].GetComponent<CanvasGroup>();
		// Hiding sets alpha to zero and turns off raycasts and interaction, so the hidden tab
		// stays active but cannot receive input.
		curCanvasGroup.alpha = 0;
		curCanvasGroup.blocksRaycasts = false;
		curCanvasGroup.interactable = false;
		
		// activate tab
		newCanvasGroup.alpha = 1;
		newCanvasGroup.blocksRaycasts = true;
		newCanvasGroup.interactable = true;
		
		mCurTab = pTab;
	}

	public void LoadTableSettings(short pTableType)
	{
		// Get the data
		PlayerData LocalPlayerData = GenLocalDataCache.GetPlayerData();

		// What settings do we load?
		int settingsIndex = MpRoomTypes.GetMatchSettingsIndex(pTableType);

		// The room type is stored so that SaveTableSettings writes back to the same entry.
		mTableType = pTableType;

		// Load the standard settings for the selected table
		{
			// This field-by-field copy goes into the dialog's own object, so changes stay out of
			// the cache until SaveTableSettings.
			PlayerBetSettings playerBetSettings = LocalPlayerData.mPlayerBetSettings[settingsIndex];

			mTableSettings.mBetRank = playerBetSettings.mBetRank;
			mTableSettings.mBetMin = playerBetSettings.mBetMin;
			mTableSettings.mBuyInMax = playerBetSettings.mBuyInMax;
			mTableSettings.mAutoRefill = playerBetSettings.mAutoRefill;
			mTableSettings.mDoFilterDistance = playerBetSettings.mDoFilterDistance;
			mTableSettings.mDistanceIndex = playerBetSettings.mDistanceIndex;
			mTableSettings.mPlaySpeed = playerBetSettings.mPlaySpeed;
			mTableSettings.mTableSize = playerBetSettings.mTableSize;
		}

		// Loading always returns the dialog to the standard tab.
		ActivateTab((int)TabIDs.StdSettings);

		UploadSettingsDataToDialog();
	}

	public void SaveTableSettings()
	{
		DownloadSettingsFromDialog();

		// Save  
		// Get the data
		PlayerData LocalPlayerData = GenLocalDataCache.GetPlayerData();

		// What settings do we save?
		int settingsIndex = MpRoomTypes.GetMatchSettingsIndex(mTableType);

		// Save them to the local cache
		PlayerBetSettings playerBetSettings = LocalPlayerData.mPlayerBetSettings[settingsIndex];
		// Only these eight fields are written; other fields in the cache entry keep their values.
		playerBetSettings.mBetRank = mTableSettings.mBetRank;
		playerBetSettings.mBetMin = mTableSettings.mBetMin;
		playerBetSettings.mBuyInMax = mTableSettings.mBuyInMax;
		playerBetSettings.mAutoRefill = mTableSettings.mAutoRefill;
		playerBetSettings.mDoFilterDistance = mTableSettings.mDoFilterDistance;
		playerBetSettings.mDistanceIndex = mTableSettings.mDistanceIndex;
		playerBetSettings.mPlaySpeed = mTableSettings.mPlaySpeed;
		playerBetSettings.mTableSize = mTableSettings.mTableSize;

		// Update how we play
		GenLocalDataCache.UpdatePlayParam(mTableType);

		GenLocalDataCache.SaveLocalData();
	}

	// Pass settings (MpRoomTypes.cs) to the dialog
	private void UploadSettingsDataToDialog()
	{
		// Get relevant data
		PlayParam          localPlayParam       = GenLocalDataCache.CalculateBetValues(mTableSettings.mBetRank);

		// Buying details
		string buyingLimitStr;
		// Shown as "min/max", for the loaded rank that the slider shows.
		buyingLimitStr = GenMiscHelpers.FormatMoney(localPlayParam.mBetMin, true, 9999);
		buyingLimitStr += "/" + GenMiscHelpers.FormatMoney(localPlayParam.mBetMax, true, 9999);
		transform.Find("Panel_Normal/Text_Bets/Text_BetVal").GetComponent<Text>().text = buyingLimitStr;

		// Max Buy In
		buyingLimitStr = GenMiscHelpers.FormatMoney(localPlayParam.mBuyInMin, true, 9999);
		buyingLimitStr += "/"+GenMiscHelpers.FormatMoney(localPlayParam.mBuyInMax, true, 9999);
		transform.Find("Panel_Normal/Text_Bets/Text_BuyIn/Text_BetVal").GetComponent<Text>().text = buyingLimitStr;
		
		// take as much as poss
		transform.Find("Panel_Normal/Toggle_BuyInMax").GetComponent<Toggle>().isOn = System.Convert.ToBoolean(mTableSettings.mBuyInMax);

		// std settings
		Slider BetSlider       = transform.Find("Panel_Normal/Slider_Bets").GetComponent<Slider>();
		// Bet ranks run from 0 to one less than the number of bet levels, for example 0 to 9 for
		// ten levels.
		BetSlider.maxValue = GenLocalDataCache.GetBetLevelNumber()-1;
		BetSlider.minValue = 0;
		BetSlider.value    = mTableSettings.mBetRank;
        // Speed 2, for example, looks up the key "Game.Playspeed2".
        string langStr = "Game.Playspeed" + mTableSettings.mPlaySpeed.ToString();
        buyingLimitStr = mLangManager.GetTextValue(langStr); ;
		transform.Find("Panel_Normal/Panel_PlaySpeed/Btn_PlaySpeed/Txt_Speed").GetComponent<Text>().text = buyingLimitStr;
		transform.Find("Panel_Normal/Panel_PlaySpeed/Btn_PlaySpeed").GetComponent<Button>().interactable = false;
		
		Button playerBtn = transform.Find("Panel_Normal/Panel_PlayerNum/Btn_PlayerNum").GetComponent<Button>();
		// special, as seats are actually automatically allocated
		if (mTableType == MpRoomTypes.MPRT06_Variation_Poker)
		{
			playerBtn.interactable = false;
		}
		else
		{
			playerBtn.interactable = false;
		}
		buyingLimitStr = mTableSettings.mTableSize.ToString();
		transform.Find("Panel_Normal/Panel_PlayerNum/Btn_PlayerNum/Txt_PlayerNum").GetComponent<Text>().text = buyingLimitStr;
		AutoRefillToggle.isOn = (mTableSettings.mAutoRefill == 0 ? false : true);

		// adv settings
		transform.Find("Panel_Advanced/Toggle_Distance").GetComponent<Toggle>().isOn  = System.Convert.ToBoolean(mTableSettings.mDoFilterDistance);
		Slider distSlider = transform.Find("Panel_Advanced/Slider_Dist").GetComponent<Slider>();
		// The range goes first, so the value is not clamped against an older one.
		distSlider.minValue = 0;
		distSlider.maxValue = GenLocalDataCache.GetNoTotalDistances()-1;
		distSlider.value = mTableSettings.mDistanceIndex;
		buyingLimitStr = GenLocalDataCache.GetDistanceFromIndex(mTableSettings.mDistanceIndex).ToString()+" KM";
		transform.Find("Panel_Advanced/Toggle_Distance/Text_Dist").GetComponent<Text>().text = buyingLimitStr;

		// This runs after the distance toggle is set, so the distance slider's interactable state
		// matches it.
		OnToogleButtonToggled(1);

		// Work our the country string
		PlayerData localPlayerData  = GenLocalDataCache.GetPlayerData();
		Text       countryText      = transform.Find("Panel_Advanced/Panel_CountryText/PanelTextContainer/Text_Countries").GetComponent<Text>();
		List<string> countryList    = GenLocalDataCache.GetCountriesInRange(mTableSettings.mDistanceIndex);
		string     countryStr       = localPlayerData.mLocation;
		// If no country list is returned, the player's stored location is shown instead.
		if (countryList != null)
		{
			countryStr              = string.Join(" ", countryList.ToArray());
		}

		// if location is not set, then it's unknown
		if (countryStr.Contains("Game.Unknown"))
		{
			countryStr = mLangManager.GetTextValue(countryStr);
		}

		countryText.text = countryStr;
	}

	/// <summary>
	/// Play speed and table size are not read here, because their button handlers already keep them
	/// in mTableSettings.
	/// </summary>
	public void DownloadSettingsFromDialog()
	{
		mTableSettings.mBuyInMax        = System.Convert.ToInt32(transform.Find("Panel_Normal/Toggle_BuyInMax").GetComponent<Toggle>().isOn);

		// defaults
		Slider BetSlider                = transform.Find("Panel_Normal/Slider_Bets").GetComponent<Slider>();
		mTableSettings.mBetRank         = (int)BetSlider.value;
		mTableSettings.mAutoRefill      = AutoRefillToggle.isOn ? 1 : 0;

		// adv Settings
		mTableSettings.mDoFilterDistance = System.Convert.ToInt32(transform.Find("Panel_Advanced/Toggle_Distance").GetComponent<Toggle>().isOn);
		Slider distSlider                 = transform.Find("Panel_Advanced/Slider_Dist").GetComponent<Slider>();
		mTableSettings.mDistanceIndex     = (int)distSlider.value;
	}

	// This is a long button label - we cycle through the play speeds
	public void OnPlaySpeedButtonPressed()
	{
		// Speed counts upward and wraps to 0 past the maximum; with a maximum of 2 it goes 0, 1,
		// 2, 0.
		mTableSettings.mPlaySpeed++;
		if (mTableSettings.mPlaySpeed > GenLocalDataCache.GetMaxPlaySpeed())
		{
			mTableSettings.mPlaySpeed = 0;	
		}
		string tempStr = "Game.Playspeed"+mTableSettings.mPlaySpeed.ToString();
        string langStr = mLangManager.GetTextValue(tempStr);
		transform.Find("Panel_Normal/Panel_PlaySpeed/Btn_PlaySpeed/Txt_Speed").GetComponent<Text>().text = langStr;
	}

	// This is a 2x button - toggling between 1 and 2
	public void OnPlayerNumberButtonPressed()
	{
		// Size steps by two and wraps to the minimum past the maximum; with a minimum of 2 and a
		// maximum of 6 it goes 2, 4, 6, 2.
		mTableSettings.mTableSize += 2;
		if (mTableSettings.mTableSize > GenLocalDataCache.GetMaxPlayers())
		{
			mTableSettings.mTableSize = GenLocalDataCache.GetMinPlayers();
		}
		string tempStr = mTableSettings.mTableSize.ToString();
		transform.Find("Panel_Normal/Panel_PlayerNum/Btn_PlayerNum/Txt_PlayerNum").GetComponent<Text>().text = tempStr;
	}

	public void OnBettingScrollbarChanged() 
	{
		Slider BetSlider           = transform.Find("Panel_Normal/Slider_Bets").GetComponent<Slider>();
		// The rank is read before the range is reset, and the labels are then rebuilt from the bet
		// values for that rank.
		mTableSettings.mBetRank    = (int)BetSlider.value;
		BetSlider.maxValue         = GenLocalDataCache.GetBetLevelNumber()-1;
		BetSlider.minValue         = 0;
		PlayParam bettingValues = GenLocalDataCache.CalculateBetValues(mTableSettings.mBetRank);
		string buyingLimitStr = GenMiscHelpers.FormatMoney(bettingValues.mBetMin, true, 9999);
		buyingLimitStr += "/"+GenMiscHelpers.FormatMoney(bettingValues.mBetMax, true, 9999);
		transform.Find("Panel_Normal/Text_Bets/Text_BetVal").GetComponent<Text>().text = buyingLimitStr;

		// Max Buy In
		buyingLimitStr = GenMiscHelpers.FormatMoney(bettingValues.mBuyInMin, true, 9999);
		buyingLimitStr += "/"+GenMiscHelpers.FormatMoney(bettingValues.mBuyInMax, true, 9999);
		transform.Find("Panel_Normal/Text_Bets/Text_BuyIn/Text_BetVal").GetComponent<Text>().text = buyingLimitStr;
	}

	// Called when the distance slider has moved
	public void OnDistanceScrollbarChanged() 
	{
		Slider distSlider                 = transform.Find("Panel_Advanced/Slider_Dist").GetComponent<Slider>();
		// The index is read before the range is reset, and it drives both the distance label and
		// the country list.
		mTableSettings.mDistanceIndex     = (int)distSlider.value;
		distSlider.minValue = 0;
		distSlider.maxValue = GenLocalDataCache.GetNoTotalDistances()-1;
		string distStr = GenLocalDataCache.GetDistanceFromIndex(mTableSettings.mDistanceIndex).ToString()+" KM";
		transform.Find("Panel_Advanced/Toggle_Distance/Text_Dist").GetComponent<Text>().text = distStr;

		// Update the country text
		List<string> countryList    = GenLocalDataCache.GetCountriesInRange(mTableSettings.mDistanceIndex);
		// When no country list is returned, the previous country text stays;
		// UploadSettingsDataToDialog instead falls back to the player's location.
		if (countryList != null)
		{
			Text       countryText      = transform.Find("Panel_Advanced/Panel_CountryText/PanelTextContainer/Text_Countries").GetComponent<Text>();
			countryText.text            = string.Join(" ", countryList.ToArray());
		}
	}

	public void OnToogleButtonToggled(int pToggleID)
	{
		// Only ID 1 is handled: the distance slider is interactable only while the distance toggle
		// is on.
		if (pToggleID == 1)
		{
			Slider distSlider        = transform.Find("Panel_Advanced/Slider_Dist").GetComponent<Slider>();
			distSlider.interactable  = transform.Find("Panel_Advanced/Toggle_Distance").GetComponent<Toggle>().isOn;
		}
	}
}
