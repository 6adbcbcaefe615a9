/*
 * Shows a timed panel where the player picks extra options for five game types before play. Setup
 * sets the title and countdown, hides every option group, shows only the one for the given game
 * type, and fills its dropdowns, restoring most earlier choices from PlayerPrefs. Update drains
 * the countdown into TimerImage and hides the panel when time runs out, without sending anything.
 * OnOkClicked reads the chosen values back from the dropdown texts and packs them into short, int,
 * long, float and string arrays, with the game type as the first short. It sends them through
 * ClientMessageSender, stops the countdown, hides the panel and saves most choices. Setup needs
 * mLangManager, so it must run after Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class PlayUIVariationOptionsChooser : MonoBehaviour {

	public CanvasGroup TpFixAlterCG;
	public CanvasGroup TpLittiCG;
	public CanvasGroup TpCloseToCG;
	public CanvasGroup TpJokerMultiCG;
	public CanvasGroup TpFoldingJokerCG;

	public Dropdown TpFixAlterCard1Dropdown;
	public Dropdown TpFixAlterCard2Dropdown;
	public Dropdown TpFixAlterCardDisplayOnShowDropdown;

	public Dropdown TpLittiCard1Dropdown;
	public Dropdown TpLittiCardDisplayOnShowDropdown;

	public Dropdown TpCloseToDropdown1;
	public Dropdown TpCloseToDropdown2;
	public Dropdown TpCloseToDropdown3;

	public Dropdown TpJokerMultiDropdown1;
	public Dropdown TpJokerMultiDropdown2;
	public Dropdown TpJokerMultiDropdown3;
	public Dropdown TpJokerMultiDropdown4;
	public Toggle TpJokerMultiToggle1;

	public Dropdown TpFoldingJokerDD1;

    public GameObject LocalizationObj;
	public Image TimerImage;
	public Text Title;
	public Button OkButton;

	public PlayUIInteractionHandlerTeenPatti UIInteractionHandlerTP;
	public PlayUIInteractionHandler UIInteractionHandler;

	Animator mAnimator;
	LanguageManager mLangManager;
	/// <summary>
	/// Game type from the last Setup; it picks the branch in OnOkClicked.
	/// </summary>
	short mGameType;
	/// <summary>
	/// Full countdown length, used to turn the remaining time into a fill ratio.
	/// </summary>
	float mTotalTime;
	float mTimer;
	
	// Use this for initialization
	void Start () {
		mAnimator = gameObject.GetComponent<Animator>();
        mLangManager = LocalizationObj.GetComponent<LangLocalizationManager>().GetLangManager();
	}
	
	// Update is called once per frame
	void Update () {
		if (mTimer > 0)
		{
			mTimer -= Time.deltaTime;
			// The fill runs from 1 down to 0; for example, 4 seconds left of 10 gives 0.4.
			TimerImage.fillAmount = mTimer/mTotalTime;
			if (mTimer <= 0)
			{
				TimerImage.fillAmount = 0;
				mTimer = 0;
				// On timeout the panel only hides; no options are sent.
				Hide();
			}
		}
	}

	public void Show()
	{
		OkButton.interactable = true;
		mAnimator.SetBool("ShowPanel", true);
	}

	public void Hide()
	{
		OkButton.interactable = false;
		mAnimator.SetBool("ShowPanel", false);
	}

	/// <summary>
	/// Groups are hidden through alpha and raycasts rather than being deactivated, so their
	/// dropdowns keep existing and can be filled while hidden.
	/// </summary>
	public void Enable(CanvasGroup pCGroup, bool pEnable)
	{
		if (pEnable)
		{
			pCGroup.alpha = 1;
			pCGroup.interactable = true;
			pCGroup.blocksRaycasts = true;
		}
		else
		{
			pCGroup.alpha = 0;
			pCGroup.interactable = false;
			pCGroup.blocksRaycasts = false;
		}
	}

	public void Setup(short pGameType, short[] pShorts, int[] pInts, long[] pLongs, float[] pFloat, string[] pStrings)
	{
		mGameType = pGameType;
		// The localized string is a format pattern whose {0} receives the localized game name.
		string lString = mLangManager.GetTextValue("UI.ChooseOptionsFor");
		string lGameNameKey = NetGameUtil.GetGameVariationStringID(pGameType);
		Title.text = string.Format(lString, mLangManager.GetTextValue(lGameNameKey));

		// pFloat[0] is the countdown in seconds; zero or a negative value falls back to 2 seconds.
		mTimer = pFloat[0];
		if (mTimer <= 0)
		{
			mTimer = 2.0f; //Default Timer
		}
		mTotalTime = mTimer;

		// Every group is hidden first, so only the matching one shows; a game type not listed
		// below leaves all groups hidden.
		Enable(TpFixAlterCG, false);
		Enable(TpLittiCG, false);
		Enable(TpCloseToCG, false);
		Enable(TpJokerMultiCG, false);
		Enable(TpFoldingJokerCG, false);

		if (pGameType == (short)MPGameTypes.GT32_Fix_Alter)
		{
			Enable(TpFixAlterCG, true);

			TpFixAlterCard1Dropdown.ClearOptions();
			TpFixAlterCard2Dropdown.ClearOptions();
			TpFixAlterCardDisplayOnShowDropdown.ClearOptions();

			List<string> dropDownList = new List<string>();

			// Integer division gives the step, and option i shows i times the step. For example,
			// pLongs[0] = 2000 gives 0, 100, 200 … 1000, so an index and its amount stay in step.
			long lBootValue = pLongs[0]/20;

			for (int i = 0; i <= 10; i++)
			{
				dropDownList.Add(System.Convert.ToString(i*lBootValue));
			}
			TpFixAlterCard1Dropdown.AddOptions(dropDownList);
			TpFixAlterCard2Dropdown.AddOptions(dropDownList);

			dropDownList.Clear();
			dropDownList.Add("No");
			dropDownList.Add("Yes");
			TpFixAlterCardDisplayOnShowDropdown.AddOptions(dropDownList);
			// Index 1 is "Yes"; this choice is reset on every Setup, not restored from
			// PlayerPrefs.
			TpFixAlterCardDisplayOnShowDropdown.value = 1;
		}
		else if (pGameType == (short)MPGameTypes.GT35_LittiJoker)
		{
			Enable(TpLittiCG, true);

			TpLittiCard1Dropdown.ClearOptions();
			TpLittiCardDisplayOnShowDropdown.ClearOptions();
			
			List<string> dropDownList = new List<string>();
			long lBootValue = pLongs[0]/20;

			for (int i = 0; i <= 10; i++)
			{
				dropDownList.Add(System.Convert.ToString(i*lBootValue));
			}
			TpLittiCard1Dropdown.AddOptions(dropDownList);
			
			// Default index 5 is the middle amount, five steps, or 500 when pLongs[0] is 2000.
			TpLittiCard1Dropdown.value = PlayerPrefs.GetInt("TpLittiCard1Dropdown", 5);

			dropDownList.Clear();
			dropDownList.Add("No");
			dropDownList.Add("Yes");

			TpLittiCardDisplayOnShowDropdown.AddOptions(dropDownList);
			
			TpLittiCardDisplayOnShowDropdown.value = 1;

		}
		else if (pGameType == (short)MPGameTypes.GT36_CloseTo)
		{
			Enable(TpCloseToCG, true);

			TpCloseToDropdown1.ClearOptions();
			TpCloseToDropdown2.ClearOptions();
			TpCloseToDropdown3.ClearOptions();
			
			List<string> dropDownList = new List<string>();
			
			// The digits 0 to 9 in order, so each option's index equals its digit.
			for (int i = 0; i <= 9; i++)
			{
				dropDownList.Add(System.Convert.ToString(i));
			}

			TpCloseToDropdown1.AddOptions(dropDownList);
			TpCloseToDropdown2.AddOptions(dropDownList);
			TpCloseToDropdown3.AddOptions(dropDownList);

			// Defaults 7, 0 and 0 make the number 700 in OnOkClicked.
			TpCloseToDropdown1.value = PlayerPrefs.GetInt("TpCloseToDropdown1", 7);
			TpCloseToDropdown2.value = PlayerPrefs.GetInt("TpCloseToDropdown2", 0);
			TpCloseToDropdown3.value = PlayerPrefs.GetInt("TpCloseToDropdown3", 0);
		}
		else if (pGameType == (short)MPGameTypes.GT37_FixedJoker)
		{
			Enable(TpJokerMultiCG, true);

			TpJokerMultiDropdown1.ClearOptions();
			TpJokerMultiDropdown2.ClearOptions();
			TpJokerMultiDropdown3.ClearOptions();
			TpJokerMultiDropdown4.ClearOptions();
			// The toggle is set on every Setup and is not stored in PlayerPrefs.
			TpJokerMultiToggle1.isOn = true;
			
			List<string> dropDownList = new List<string>();

			// Joker count 1 to 3, so the index equals the count minus one; default index 2 means 3
			// jokers.
			dropDownList.Add("1");
			dropDownList.Add("2");
			dropDownList.Add("3");

			TpJokerMultiDropdown1.AddOptions(dropDownList);
			TpJokerMultiDropdown1.value = PlayerPrefs.GetInt("TpJokerMultiDropdown1", 2);

			dropDownList.Clear();
			
			long lBootValue = pLongs[0]/20;

			for (int i = 0; i <= 10; i++)
			{
				dropDownList.Add(System.Convert.ToString(i*lBootValue));
			}

			TpJokerMultiDropdown2.AddOptions(dropDownList);
			TpJokerMultiDropdown3.AddOptions(dropDownList);
			TpJokerMultiDropdown4.AddOptions(dropDownList);

			TpJokerMultiDropdown2.value = PlayerPrefs.GetInt("TpJokerMultiDropdown2", 5);
			TpJokerMultiDropdown3.value = PlayerPrefs.GetInt("TpJokerMultiDropdown3", 5);
			TpJokerMultiDropdown4.value = PlayerPrefs.GetInt("TpJokerMultiDropdown4", 5);
			
		}
		else if (pGameType == (short)MPGameTypes.GT38_FoldingJokers)
		{
			Enable(TpFoldingJokerCG, true);
			
			TpFoldingJokerDD1.ClearOptions();
			
			List<string> dropDownList = new List<string>();
			
			dropDownList.Add("2");
			dropDownList.Add("3");

			TpFoldingJokerDD1.AddOptions(dropDownList);
			
			// Default index 1 selects "3".
			TpFoldingJokerDD1.value = PlayerPrefs.GetInt("TpFoldingJokerDD1", 1);
		}
	}

	public void OnOkClicked()
	{
		if (mGameType == (short)MPGameTypes.GT32_Fix_Alter)
		{
			// The Fix Alter choices are sent but not written to PlayerPrefs, and Setup does not
			// restore them.
			long[] lLongs = new long[2];
			// The amount is parsed back from the option text, which Setup built from numbers.
			lLongs[0] = System.Convert.ToInt64(TpFixAlterCard1Dropdown.options[TpFixAlterCard1Dropdown.value].text);
			lLongs[1] = System.Convert.ToInt64(TpFixAlterCard2Dropdown.options[TpFixAlterCard2Dropdown.value].text);
			// The second short is the display-on-show index: 0 for "No", 1 for "Yes".
			short[] lShorts = new short[2] { mGameType, (short)TpFixAlterCardDisplayOnShowDropdown.value};
			int[] lInts = new int[1] { -1};
			float[] lFloats = new float[1] { -1};
			string[] lStrings = new string[1] { ""};

			SendOptionsData(lShorts, lInts, lLongs, lFloats, lStrings);
			// Zeroing the timer stops Update's countdown, so it will not call Hide a second time.
			mTimer = 0;
			Hide();
		}
		else if (mGameType == (short)MPGameTypes.GT35_LittiJoker)
		{
			long[] lLongs = new long[1];
			lLongs[0] = System.Convert.ToInt64(TpLittiCard1Dropdown.options[TpLittiCard1Dropdown.value].text);
			short[] lShorts = new short[2] { mGameType, (short)TpLittiCardDisplayOnShowDropdown.value};
			int[] lInts = new int[1] { -1};
			float[] lFloats = new float[1] { -1};
			string[] lStrings = new string[1] { ""};
			
			SendOptionsData(lShorts, lInts, lLongs, lFloats, lStrings);
			mTimer = 0;
			Hide();
			PlayerPrefs.SetInt("TpLittiCard1Dropdown", TpLittiCard1Dropdown.value);
		}
		else if (mGameType == (short)MPGameTypes.GT36_CloseTo)
		{
			// The three digits form one number; for example, 7, 2 and 5 give 725. The initial 700
			// is always overwritten.
			int[] lInts = new int[1] { 700};
			lInts[0] = System.Convert.ToInt32(TpCloseToDropdown1.options[TpCloseToDropdown1.value].text) * 100;
			lInts[0] += System.Convert.ToInt32(TpCloseToDropdown2.options[TpCloseToDropdown2.value].text) * 10;
			lInts[0] += System.Convert.ToInt32(TpCloseToDropdown3.options[TpCloseToDropdown3.value].text);
			short[] lShorts = new short[1] { mGameType };
			long[] lLongs = new long[1] { -1 };
			float[] lFloats = new float[1] { -1};
			string[] lStrings = new string[1] { ""};
			
			SendOptionsData(lShorts, lInts, lLongs, lFloats, lStrings);
			mTimer = 0;
			Hide();
			PlayerPrefs.SetInt("TpCloseToDropdown1", TpCloseToDropdown1.value);
			PlayerPrefs.SetInt("TpCloseToDropdown2", TpCloseToDropdown2.value);
			PlayerPrefs.SetInt("TpCloseToDropdown3", TpCloseToDropdown3.value);
		}
		else if (mGameType == (short)MPGameTypes.GT37_FixedJoker)
		{
			// The array length is the joker count. Index 0 sends only Dropdown2's amount, and
			// index 2 sends the amounts from Dropdown2, 3 and 4. Dropdown1 has three options, so
			// the loop never goes past the three amount dropdowns.
			long[] lLongs = new long[TpJokerMultiDropdown1.value + 1];

			List<Dropdown> lCDL = new List<Dropdown>();
			lCDL.Add(TpJokerMultiDropdown2);
			lCDL.Add(TpJokerMultiDropdown3);
			lCDL.Add(TpJokerMultiDropdown4);

			for(int i=0;i<lLongs.Length;i++)
			{
				lLongs[i] = System.Convert.ToInt64(lCDL[i].options[lCDL[i].value].text);
			}
				
			// The toggle is sent as 1 or 0 in the second short.
			int lToggleState = (TpJokerMultiToggle1.isOn)?1:0;

			short[] lShorts = new short[2] { mGameType, (short)lToggleState};
			int[] lInts = new int[1] { -1};
			float[] lFloats = new float[1] { -1};
			string[] lStrings = new string[1] { ""};
			
			SendOptionsData(lShorts, lInts, lLongs, lFloats, lStrings);
			mTimer = 0;
			Hide();
			PlayerPrefs.SetInt("TpJokerMultiDropdown1", TpJokerMultiDropdown1.value);
			PlayerPrefs.SetInt("TpJokerMultiDropdown2", TpJokerMultiDropdown2.value);
			PlayerPrefs.SetInt("TpJokerMultiDropdown3", TpJokerMultiDropdown3.value);
			PlayerPrefs.SetInt("TpJokerMultiDropdown4", TpJokerMultiDropdown4.value);
		}
		else if (mGameType == (short)MPGameTypes.GT38_FoldingJokers)
		{
			long[] lLongs = new long[1];
			// Parses the selected text, "2" or "3".
			lLongs[0] = System.Convert.ToInt64(TpFoldingJokerDD1.options[TpFoldingJokerDD1.value].text);
			// The second short is always 1 for this type.
			short[] lShorts = new short[2] { mGameType, 1};
			int[] lInts = new int[1] { -1};
			float[] lFloats = new float[1] { -1};
			string[] lStrings = new string[1] { ""};
			
			SendOptionsData(lShorts, lInts, lLongs, lFloats, lStrings);
			mTimer = 0;
			Hide();
			PlayerPrefs.SetInt("TpFoldingJokerDD1", TpFoldingJokerDD1.value);
		}
	}

	/// <summary>
	/// Only control 0, joker count Dropdown1, is handled. Index 0 disables Dropdown3 and 4, index 1
	/// enables only Dropdown3, and index 2 enables both. Dropdown2 is never changed here.
	/// </summary>
	public void OnJokerNumberChanged(int pIDControl)
	{
		if (pIDControl == 0)
		{
			if (TpJokerMultiDropdown1.value == 0)
			{
				TpJokerMultiDropdown3.interactable = false;
				TpJokerMultiDropdown4.interactable = false;
			}
			else if (TpJokerMultiDropdown1.value == 1)
			{
				TpJokerMultiDropdown3.interactable = true;
				TpJokerMultiDropdown4.interactable = false;
			}
			else if (TpJokerMultiDropdown1.value == 2)
			{
				TpJokerMultiDropdown3.interactable = true;
				TpJokerMultiDropdown4.interactable = true;
			}
		}
	}

	void SendOptionsData(short[] pShorts, int[] pInts, long[] pLongs, float[] pFloats, string[] pStrings)
	{
		ClientMessageSender.ClientSendsGameOptions(pShorts, pInts, pLongs, pFloats, pStrings);
	}
}
