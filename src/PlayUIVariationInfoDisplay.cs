/*
 * Shows the current game variation's name, long help text and short help text, loading them at
 * start from the cached play parameters through the language manager. SetVariationInfo stores new
 * texts and turns the animator's "ShowText" off. Half a second later Update writes them into the
 * labels and turns "ShowText" back on, so the swap happens while the texts are hidden. A separate
 * info panel is opened by OnButtonActivate, which uses the button ID as its animation state. A
 * second activation closes it, and so does a screen tap once 3 seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class PlayUIVariationInfoDisplay : MonoBehaviour {

	public Text VariationNameDisplayText;
	public Text ShortVariationInfoDisplayText;
	public Animator VariationInfoAnim;
	public Text VariationInfoDisplayText;
	public GameObject LocalizationObj;

	/// <summary>
	/// Pending texts, held between SetVariationInfo and the frame in which Update copies them into
	/// the labels.
	/// </summary>
	string mVariationName;
	string mVariationHelpText;
	string mVariationHelpTextShort;
	Animator mAnimator;
	bool mIsChangingText;
	float mTimer;
	/// <summary>
	/// 0 means the info panel is closed; any other value is the button ID passed to
	/// OnButtonActivate, also sent to the animator as "Animstate".
	/// </summary>
	int mVariationInfoAnimState;
	/// <summary>
	/// While positive, screen taps cannot close the panel, so it stays up for at least 3 seconds
	/// after opening; it keeps falling below zero until HideVariationInfo resets it.
	/// </summary>
	float mRemoveTimer;

	private LanguageManager mLangManager;

	// Use this for initialization
	void Start () {
		mAnimator = gameObject.GetComponent<Animator>();
		mIsChangingText = false;
		mTimer = 0;
		mVariationInfoAnimState = 0;
		mRemoveTimer = 0;
		// LocalizationObj must carry a LangLocalizationManager, and mLangManager must be set
		// before GetDefaultInfo looks up the texts.
		mLangManager = LocalizationObj.GetComponent<LangLocalizationManager>().GetLangManager();
		GetDefaultInfo();
	}
	
	// Update is called once per frame
	void Update () {
		if (mIsChangingText)
		{
			mTimer -= Time.deltaTime;
			if (mTimer <= 0)
			{
				mIsChangingText = false;
				mTimer = 0;
				VariationNameDisplayText.text = mVariationName;
				VariationInfoDisplayText.text = mVariationHelpText;
				ShortVariationInfoDisplayText.text = mVariationHelpTextShort;
				mAnimator.SetBool("ShowText", true);
			}
		}
		if (mVariationInfoAnimState > 0)
		{
			mRemoveTimer -= Time.deltaTime;
			if (mRemoveTimer <= 0 && GenMiscHelpers.ScreenTap())
			{
				HideVariationInfo();
			}
		}
	}

	/// <summary>
	/// Calling this again during the wait replaces the pending texts and restarts the 0.5 second
	/// delay, so only the last texts set are shown.
	/// </summary>
	public void SetVariationInfo(string pVariationName, string pVariationHelpText, string pVariationInfoShort)
	{
		mVariationName = pVariationName;
		mVariationHelpText = pVariationHelpText;
		mVariationHelpTextShort = pVariationInfoShort;
		mAnimator.SetBool("ShowText", false);
		mIsChangingText = true;
		mTimer = 0.5f;
	}

	public void OnButtonActivate(int pButtonID)
	{
		// Passing 0 as pButtonID leaves the state at 0, so the panel counts as closed while the
		// remove timer is still set.
		if (mVariationInfoAnimState == 0)
		{
			mVariationInfoAnimState = pButtonID;
			VariationInfoAnim.SetInteger("Animstate", mVariationInfoAnimState);
			mRemoveTimer = 3;
		}
		else
		{
			HideVariationInfo();
		}
	}

	public void HideVariationInfo()
	{
		mVariationInfoAnimState = 0;
		VariationInfoAnim.SetInteger("Animstate", mVariationInfoAnimState);
		mRemoveTimer = 0;
	}

	void GetDefaultInfo()
	{
		PlayParam lPlayParam = GenLocalDataCache.GetPlayParam();

		// The room type picks a variant ID, and that ID picks the three localization keys for
		// name, help and short help.
		int lVariationId = NetGameUtil.RoomtypeToGameVariant(lPlayParam.mRoomType);
		string lVariationName = mLangManager.GetTextValue(NetGameUtil.GetGameVariationStringID(lVariationId));
		string lVariationHelpText = mLangManager.GetTextValue(NetGameUtil.GetGameVariationString(lVariationId));
		string lVariationInfoShort = mLangManager.GetTextValue(NetGameUtil.GetGameVariationInfoShort(lVariationId));

		SetVariationInfo(lVariationName, lVariationHelpText, lVariationInfoShort);
	}
}
