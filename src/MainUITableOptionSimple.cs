/*
 * Drives a table setup dialog in which a slider picks a buy-in as a whole number of minimum bets,
 * then stores the choice in the player's cached bet settings. Start must run before either Setup
 * overload, because it creates the settings object that LoadTableSettings fills. Each Setup stores
 * the buy-in limits, loads settings, sizes the slider and fills the labels, in that order. Slider
 * moves recompute the buy-in, and SaveTableSettings copies the dialog state back into the cache
 * and persists it.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class MainUITableOptionSimple: MonoBehaviour
{
	public GameObject LanguageManagerObj;

	public Toggle AutoRefillToggle;

	public Text mRakePercentText;
	public Text mRakeMaxText;
	public Text mBlindRounds;
	public Text mPotMax;

	public Toggle aBuyInToggle;

	// Temp vars
	private short mTableType = -1;
	private PlayerBetSettings mTableSettings;
    private LanguageManager mLangManager;
	public Slider mBetSlider;
	public Text mBuyInMax;
	public Text mBuyInMin;
	public Text mBuyIn;
	public Text mBlindRoundModeText;
	public Text mSeenRoundsText;
	public Text mMaxChaalText;
	public Text mSeenRoundModeText;

    public Button PlayButton;

	/// <summary>
	/// Chosen buy-in amount. It stays -1 until a slider move or SetBuyInValue computes it, and it
	/// is copied into mBuyIN on save.
	/// </summary>
	private long mBuyInValue = -1;
	private long mMaxBuyIn   = -1;
	private long mMinBuyIn   = -1;

	/// <summary>
	/// Room settings from the second Setup overload; they stay in place across later calls to the
	/// first overload.
	/// </summary>
	private RoomConfig.RoomConfigData mRoomConfig = new RoomConfig.RoomConfigData(-1);

	void Start()
	{
		// Get lang manager
		mLangManager = LanguageManagerObj.GetComponent<LangLocalizationManager>().GetLangManager();

		// Init vars
		mTableType = 0;

		// The initial range of 25 to 100 holds only until SetupBetSlider sizes the slider from the
		// buy-in limits.
		mBetSlider = transform.Find("Panel_Normal/Slider_Bets").GetComponent<Slider>();
		mBetSlider.maxValue = 100;
		mBetSlider.minValue = 25;
		mBetSlider.value = mBetSlider.maxValue;
		mTableSettings = new PlayerBetSettings();
	}

	// Update is called once per frame
	void Update () {
	}

    public void Setup(short pRoomType, long pBuyInMax, long pBuyInMin)
    {
		this.mTableType = pRoomType;

		this.mMaxBuyIn = pBuyInMax;
		this.mMinBuyIn = pBuyInMin;
		
        // LoadTableSettings must run before SetupBetSlider, which divides the limits by the
        // mBetMin it loads.
        LoadTableSettings();
		SetupBetSlider();
        UploadTableSettingsToDialog();

		PlayButtonEnable(true);
    }

    public void Setup(short pRoomType, long pBuyInMax, RoomConfig.RoomConfigData pRoomConfig)
    {
		this.mTableType = pRoomType;
		this.mMaxBuyIn = pBuyInMax;
		//Use the value of the minbuyinX to calculate the mMinBuyIn value
		this.mMinBuyIn = pRoomConfig.mMinBuyInX * pRoomConfig.mMinBet;
		this.mRoomConfig = pRoomConfig;
		// Setting the room ID to the room type lets LoadTableSettings replace the cached bet level
		// and minimum bet with this room's values, as long as the room type is zero or more.
		this.mRoomConfig.mRoomID = mTableType;
		
		LoadTableSettings();
		SetupBetSlider();
		UploadTableSettingsToDialog();

		PlayButtonEnable(true);
    }

	public void SetupBetSlider()
	{
		// Slider units are multiples of the minimum bet. With mBetMin 100, limits of 2000 and
		// 10000 give a range of 20 to 100, and the handle starts at the top, which is the maximum
		// buy-in. Integer division truncates, so a 2050 limit also gives 20.
		mBetSlider.minValue = (int)(mMinBuyIn / mTableSettings.mBetMin);
		mBetSlider.maxValue = (int)(mMaxBuyIn / mTableSettings.mBetMin);
		mBetSlider.value    = (int)(mBetSlider.maxValue);
	}

	public void SetBuyInValue()
	{
		string buyingLimitStr = string.Empty;
		// Only Texas Hold'em and Teen Patti variants set a value, and both compute it the same
		// way. For any other room type the buy-in label is cleared and mBuyInValue keeps its
		// previous value.
		if (NetGameUtil.IsTexasHoldemVariants(mTableType))
		{
			buyingLimitStr = GenMiscHelpers.FormatMoney(mTableSettings.mBetMin * (int)mBetSlider.value, true, 9999);
			//Update mBuyIn value here
			//Calculate the buyInvalue
			mBuyInValue = (int)(mTableSettings.mBetMin * mBetSlider.value);
		}
		else if (NetGameUtil.IsTeenPattiVariants(mTableType))
		{
			buyingLimitStr = GenMiscHelpers.FormatMoney(mTableSettings.mBetMin * (int)mBetSlider.value, true, 9999);
			//Update mBuyIn value here
			//Calculate the buyInvalue
			mBuyInValue = (int)(mTableSettings.mBetMin * mBetSlider.value);
		}
		mBuyIn.text = buyingLimitStr;
	}

	public void SetBuyInValue(long pValue)
	{
		// pValue takes the place of mBetMin as the amount per slider step.
		string buyingLimitStr = GenMiscHelpers.FormatMoney(pValue * (int)mBetSlider.value, true, 9999);
		//Calculate the buyInvalue
		mBuyInValue = (int)(pValue * mBetSlider.value);
		mBuyIn.text = buyingLimitStr;
	}

	public void OnBettingScrollbarChanged() 
	{
		// At slider value 40 with mBetMin 250, the buy-in is 10000.
		mBuyInValue = (int)(mTableSettings.mBetMin * mBetSlider.value);
		mBuyIn.text = GenMiscHelpers.FormatMoney(mBuyInValue, true, 9999);
		// The top of the slider buys in at the maximum.
		aBuyInToggle.isOn = mBetSlider.value == mBetSlider.maxValue;

		// When mBuyMaxMode is "totalplrcash", the top position shows the same localized text used
		// for -1 limits instead of an amount.
		if (mBetSlider.value == mBetSlider.maxValue && mRoomConfig.mBuyMaxMode == "totalplrcash")
		{
			mBuyIn.text = mLangManager.GetTextValue("UI.Tp.NL");
		}
	}

	public void OnToogleButtonToggled(int pToggleID)
	{
	}

	public void LoadTableSettings()
	{
		// Get the data
		PlayerData LocalPlayerData = GenLocalDataCache.GetPlayerData();

		// What settings do we load?
		int settingsIndex = MpRoomTypes.GetMatchSettingsIndex(mTableType);

		// Load the standard settings for the selected table
		{
			// Fields are copied one by one into this component's own settings object, so dialog
			// edits do not touch the cache until SaveTableSettings.
			PlayerBetSettings playerBetSettings = LocalPlayerData.mPlayerBetSettings[settingsIndex];

			mTableSettings.mBetRank = playerBetSettings.mBetRank;
			mTableSettings.mBetMin = playerBetSettings.mBetMin;
			mTableSettings.mBuyInMax = playerBetSettings.mBuyInMax;
			mTableSettings.mAutoRefill = playerBetSettings.mAutoRefill;
			mTableSettings.mDoFilterDistance = playerBetSettings.mDoFilterDistance;
			mTableSettings.mDistanceIndex = playerBetSettings.mDistanceIndex;
			mTableSettings.mPlaySpeed = playerBetSettings.mPlaySpeed;
			mTableSettings.mTableSize = playerBetSettings.mTableSize;
			mTableSettings.mRoomType = mTableType;
			// The stored maximum is capped at the limit passed to Setup; for example, a cached
			// 50000 with a limit of 20000 becomes 20000.
			if (mTableSettings.mBuyInMax > (int)mMaxBuyIn)
			{
				mTableSettings.mBuyInMax = (int)mMaxBuyIn;
			}

		}

		//Here we can update the Bet rank depending on the Game parameters received
		if(mRoomConfig.mRoomID > -1)
		{
			mTableSettings.mBetRank = mRoomConfig.mBetLevel;
			mTableSettings.mBetMin = mRoomConfig.mMinBet;
		}
	}

	public void UploadTableSettingsToDialog()
	{
		// The minimum buy-in that the slider allows
		mBuyInMin.text = GenMiscHelpers.FormatMoney(mMinBuyIn, true, 9999);
		mBuyInMax.text = GenMiscHelpers.FormatMoney(mMaxBuyIn, true, 9999);
		// In "totalplrcash" mode the maximum label shows the -1 limit text instead of the amount
		// passed to Setup.
		if(mRoomConfig.mBuyMaxMode == "totalplrcash")
		{
			mBuyInMax.text = mLangManager.GetTextValue("UI.Tp.NL");
		}

		//Configure the rest of the
		if (mRoomConfig.mBlindRounds == -1)
		{
			mBlindRounds.text = mLangManager.GetTextValue("UI.Tp.NL");
		}
		else
		{
			mBlindRounds.text = string.Format("{0}",mRoomConfig.mBlindRounds);
		}

		//BlindRoundModeText
		string tempBlindRoundModeText = string.Empty;
		// Modes 0, 1 and -1 map to fixed, general and no-blind text. Any other value leaves the
		// text empty, so the label reads "()".
		if(mRoomConfig.mTpBlindRoundMode == 0)
		{
			tempBlindRoundModeText = mLangManager.GetTextValue("UI.Tp.BlindRoundModeFixed");
		}else if (mRoomConfig.mTpBlindRoundMode == 1)
		{
			tempBlindRoundModeText = mLangManager.GetTextValue("UI.Tp.BlindRoundModeGeneral");
		}else if (mRoomConfig.mTpBlindRoundMode == -1)
		{
			tempBlindRoundModeText = mLangManager.GetTextValue("UI.Tp.NoBlind");

			//Do not show any number count since it's meants as NoBlind
			mBlindRounds.text = "0";

		}

		mBlindRoundModeText.text = string.Format ("({0})",tempBlindRoundModeText);

		//SeenRounds and BlindRound are defaulted to -1 meaning No limit.
		if (mRoomConfig.mTpMaxSeenRounds == -1)
		{
			mSeenRoundsText.text = mLangManager.GetTextValue("UI.Tp.NL");
		}
		else
		{
			mSeenRoundsText.text = string.Format("{0}",mRoomConfig.mTpMaxSeenRounds);
		}

		//SeenRoundModeText
		string tempSeenRoundModeText = tempBlindRoundModeText;
		if(mRoomConfig.mSeenRoundMode == 0)
		{
			tempSeenRoundModeText = mLangManager.GetTextValue("UI.Tp.BlindRoundModeFixed");
		}else if (mRoomConfig.mSeenRoundMode == 1)
		{
			tempSeenRoundModeText = mLangManager.GetTextValue("UI.Tp.BlindRoundModeGeneral");
		}else if (mRoomConfig.mSeenRoundMode == -1)
		{
			tempSeenRoundModeText = mLangManager.GetTextValue("UI.Tp.NoBlind");
		}

		mSeenRoundModeText.text = string.Format ("({0})",tempSeenRoundModeText);


		if (mRoomConfig.mTPBetRaiseLimit == -1)
		{
			mMaxChaalText.text = mLangManager.GetTextValue("UI.Tp.NL");
		}
		else
		{
			mMaxChaalText.text = string.Format("{0}",mRoomConfig.mTPBetRaiseLimit);
		}

		//BlindRoundModeText
		if (mRoomConfig.mPotMax == -1)
		{
			mPotMax.text = mLangManager.GetTextValue("UI.Tp.NL");
		}
		else
		{
			mPotMax.text = string.Format("{0}",mRoomConfig.mPotMax);
		}
	}

	/// <summary>
	/// Auto refill, distance filtering and play speed are set to fixed values here rather than read
	/// from controls.
	/// </summary>
	private void DownloadSettingsFromDialog()
	{
		// defaults
		mTableSettings.mAutoRefill      = 0;

		// adv Settings
		mTableSettings.mDoFilterDistance = 0;
		//Update buyIn Value
		mTableSettings.mBuyIN = mBuyInValue;
		// mBuyInMax becomes 1 or 0 from the maximum buy-in toggle, replacing the capped amount
		// LoadTableSettings put there.
		mTableSettings.mBuyInMax = System.Convert.ToInt32(aBuyInToggle.isOn);
		mTableSettings.mPlaySpeed = MpPlayingSpeed.MPPS01_Normal;
	}

	public void SaveTableSettings()
	{
		// Dialog values go into mTableSettings first, then into the cache entry for this room
		// type.
		DownloadSettingsFromDialog();

		// Save  
		// Get the data
		PlayerData LocalPlayerData = GenLocalDataCache.GetPlayerData();
		
		// What settings do we save?
		int settingsIndex = MpRoomTypes.GetMatchSettingsIndex(mTableType);

		// Save them to the local cache
		PlayerBetSettings playerBetSettings = LocalPlayerData.mPlayerBetSettings[settingsIndex];
		playerBetSettings.mBetRank = mTableSettings.mBetRank;
		playerBetSettings.mBetMin = mTableSettings.mBetMin;
		playerBetSettings.mBuyInMax = mTableSettings.mBuyInMax;
		playerBetSettings.mAutoRefill = mTableSettings.mAutoRefill;
		playerBetSettings.mDoFilterDistance = mTableSettings.mDoFilterDistance;
		playerBetSettings.mDistanceIndex = mTableSettings.mDistanceIndex;
		playerBetSettings.mPlaySpeed = mTableSettings.mPlaySpeed;
		playerBetSettings.mTableSize = mTableSettings.mTableSize;
		playerBetSettings.mBuyIN = mTableSettings.mBuyIN;
		playerBetSettings.mRoomType = mTableSettings.mRoomType;
		

		// Update how we play
		GenLocalDataCache.UpdatePlayParam(mTableType);

		GenLocalDataCache.SaveLocalData();
	}

	public void PlayButtonEnable(bool pEnable)
	{
        PlayButton.interactable = pEnable;
	}
}
