/*
 * Shows a big winner banner with a player name and winning hand after an optional delay, then
 * hides it after a set time. ShowWinText stores the texts and arms the sequence. Update picks the
 * animator's "ShowState" from which texts are empty, and later sets it back to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class PlayUIWinTextBig : MonoBehaviour {

	public Text NameText;
	public Text WinText;

	Animator mAnimator;
	/// <summary>
	/// 0 is idle, 1 is waiting to show, and 2 is shown with the hide countdown running.
	/// </summary>
	int mState;
	float mTimer;
	float mDelay;

	// Use this for initialization
	void Start () {
		mAnimator = gameObject.GetComponent<Animator>();
		GenLog.Assert(mAnimator != null, "mAnimator != null");

		mDelay = 0;
		mTimer = 0;
		mState = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// The delay pauses every state, including a running hide countdown.
		if (mDelay > 0)
		{
			mDelay -= Time.deltaTime;
			return;
		}

		if (mState == 1)
		{
			// An empty hand wins over an empty name, so both empty gives ShowState 3; the hand
			// alone gives 2, and both texts give 1.
			if (WinText.text == "")
			{
				mAnimator.SetInteger("ShowState", 3);
			}
			else if (NameText.text == "")
			{
				mAnimator.SetInteger("ShowState", 2);
			}
			else
			{
				mAnimator.SetInteger("ShowState", 1);
			}
			mState = 2;
		}
		else if (mState == 2)
		{
			mTimer -= Time.deltaTime;
			if (mTimer <= 0)
			{
				HideText();
			}
		}
	}

	public void ShowWinText(string pName, string pWinningHand, float pTimer, float pDelay)
	{
		NameText.text = pName;
		WinText.text = pWinningHand;
		mTimer = pTimer;
		mState = 1;
		mDelay = pDelay;
	}

	public void HideText()
	{
		mAnimator.SetInteger("ShowState", 0);
		mState = 0;
	}

}
