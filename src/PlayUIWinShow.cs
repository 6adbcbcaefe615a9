/*
 * Plays a timed win banner with a score line and a localized win text, then removes itself. Setup
 * sets the durations and an optional start delay, and starts the sequence. Update waits out the
 * delay, then steps through fade-in, showing, fade-out and done. At each of the first three steps
 * it raises the animator's "Animstate" by one. The GameObject is destroyed just after fade-out.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class PlayUIWinShow : MonoBehaviour {

	public Text ScoreText;
	public Text WinText;

	float mTimer;
	float mFadeTime;
	float mShowTime;
	float mDelay;
	/// <summary>
	/// Defaults to None, which Update ignores, so nothing plays until Setup is called.
	/// </summary>
	State mState;
	
	Animator mAnimator;
	int mAnimstate;
	
	// Use this for initialization
	void Start () {
		mAnimator = gameObject.GetComponent<Animator>();
		mAnimstate = 0;
		GenLog.Assert(mAnimator != null, "{0}: mAnimator != null", GetType().Name);
	}
	
	// Update is called once per frame
	void Update () {

		if (mDelay > 0)
		{
			mDelay -= Time.deltaTime;
			return;
		}

		if (mState == State.FadeInStart)
		{
			mState = State.FadingIn;
			// "Animstate" becomes 1 for fade-in, 2 for showing and 3 for fade-out.
			mAnimstate += 1;
			mAnimator.SetInteger("Animstate", mAnimstate);
		}
		else if (mState == State.FadingIn)
		{
			mTimer -= Time.deltaTime;

			if (mTimer <= 0)
			{
				mState = State.Showing;
				mTimer = mShowTime;

				mAnimstate += 1;
				mAnimator.SetInteger("Animstate", mAnimstate);
			}
		}
		else if (mState == State.Showing)
		{
			mTimer -= Time.deltaTime;

			if (mTimer <= 0)
			{
				mState = State.FadingOut;
				mTimer = mFadeTime;

				mAnimstate += 1;
				mAnimator.SetInteger("Animstate", mAnimstate);

				// Destruction is scheduled 0.01 seconds after the fade time, so the fade-out
				// completes first.
				Destroy(gameObject, mTimer + 0.01f);
			}
		}
		else if (mState == State.FadingOut)
		{
			mTimer -= Time.deltaTime;
			
			if (mTimer <= 0)
			{
				mState = State.Done;
			}
		}
	}

	public void Setup(GameObject pLangManager, string pWinText, string pHandType, float pShowTime, float pFadeTime, float pDelay)
	{
		mState = State.FadeInStart;
		mTimer = pFadeTime;
		mShowTime = pShowTime;
		mFadeTime = pFadeTime;
		mDelay = pDelay;

		// A non-empty pWinText is a label key; the added LangObjectNamer resolves it through
		// pLangManager with the format "{0}". A null or empty value leaves WinText untouched.
		if (pWinText != null && pWinText.Length > 0 )
		{
			LangObjectNamer lLON = WinText.gameObject.AddComponent<LangObjectNamer>();
			lLON.LangObj = pLangManager;
			lLON.LabelKey = pWinText;
			lLON.FormatString = "{0}";
		}
		
		if (pHandType != null && pHandType.Length > 0 )
		{
			ScoreText.text = pHandType;
		}
	}

	enum State
	{
		None,
		FadeInStart,
		FadingIn,
		Showing,
		FadingOut,
		Done,
	}
}
