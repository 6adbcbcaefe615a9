/*
 * Fades a row of action entries (Call, Raise, Fold) in and out, in the same way as the auto-play
 * toggle row, and reports the chosen move. Enable and Disable hand a linear fade to the attached
 * IcNumberChanger. Update copies the changer's value into the parent CanvasGroup alpha until it
 * stops, then clamps it to 0 to 1, while interactivity switches at once. An entry here may carry a
 * Toggle or a Button. Enable sets the interactable flag on whichever one is present. HasMove,
 * GetMove and Reset skip any entry without a Toggle, so a plain Button never counts as a chosen
 * move.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUIAutoPlayButtonsTP : MonoBehaviour
{
	public const int mIxCall = 0;
	public const int mIxRaise = 1;
	public const int mIxFold = 2;

	/// <summary>
	/// Each entry needs a CanvasGroup; a Toggle or a Button is optional, but only Toggles are read
	/// as moves.
	/// </summary>
	public GameObject[] Toggles;

	IcNumberChanger	mAlphaChanger;
	CanvasGroup		mCanvasGroup;
	/// <summary>
	/// Set while a fade is running; Update changes alpha only while this is true.
	/// </summary>
	bool			mIsAlphaChanging;

	/// <summary>
	/// Requested visibility, flipped by Enable and Disable before the fade completes.
	/// </summary>
	bool			mIsEnabled;
	// Use this for initialization
	void Start ()
	{
		GenLog.Assert(Toggles != null);
		GenLog.Assert(Toggles.Length > 0);

		mAlphaChanger = this.gameObject.GetComponent<IcNumberChanger>();
		mCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();
		GenLog.Assert(mAlphaChanger != null);
		GenLog.Assert(mCanvasGroup != null);
		mIsAlphaChanging = false;
		mIsEnabled = false;
	}

	// Update is called once per frame
	void Update ()
	{
		if (mIsAlphaChanging)
		{
			// Once the changer reports done, alpha is clamped so a final overshoot is not kept.
			mCanvasGroup.alpha = mAlphaChanger.GetVal();
			if (!mAlphaChanger.IsChanging())
			{
				mIsAlphaChanging = false;
				if(mCanvasGroup.alpha < 0f){
					mCanvasGroup.alpha = 0f;
				}
				else if(mCanvasGroup.alpha > 1f){
					mCanvasGroup.alpha = 1f;
				}
			}
		}
	}

	public bool IsShowingButtons(){
		return mIsEnabled;
	}

	public void Disable(float pTimer)
	{
		// Fetched here as well because Disable may be called before Start.
		if(mCanvasGroup == null){
			mCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();
		}
		if(mAlphaChanger == null){
			mAlphaChanger = this.gameObject.GetComponent<IcNumberChanger>();
		}
		// Uses 0.01 instead of 0 so a nearly invisible group does not start another fade; a
		// fade-in still running is stopped.
		mIsAlphaChanging = false;
		if( mCanvasGroup.alpha > 0.01f){
			mIsAlphaChanging = true;
			mAlphaChanger.IcEndChange();
			mAlphaChanger.SetupChange(mCanvasGroup.alpha, 0f, pTimer, IcNumberChanger.IcNumberChangeMode.ICNCM_Linear);
		}
		mCanvasGroup.interactable = false;
		mCanvasGroup.blocksRaycasts = false;
		mIsEnabled = false;
	}

	public void Enable(float pTimer, bool[] pEnableVec)
	{
		// IcEndChange cancels any running fade, and the new fade starts from the current alpha, so
		// a half-faded group continues from where it is.
		mIsEnabled = true;
		mIsAlphaChanging = true;
		mAlphaChanger.IcEndChange();
		mAlphaChanger.SetupChange(mCanvasGroup.alpha, 1f, pTimer, IcNumberChanger.IcNumberChangeMode.ICNCM_Linear);

		mCanvasGroup.interactable = true;
		mCanvasGroup.blocksRaycasts = true;
		if(pEnableVec == null || pEnableVec.Length == 0){
			// special case: enable all buttons
			foreach(GameObject toggle in Toggles){
				CanvasGroup tcanvasGroup = toggle.GetComponent<CanvasGroup>();
				tcanvasGroup.alpha = 1f;
				tcanvasGroup.interactable = true;
				tcanvasGroup.blocksRaycasts = true;
			}
		}
		else{
			for(int i = 0; i < Toggles.Length; ++i){
				CanvasGroup tcanvasGroup = Toggles[i].GetComponent<CanvasGroup>();
				// An entry with neither component still has its CanvasGroup set below, so it hides
				// and shows like the rest.
				if(Toggles[i].GetComponent<Toggle>() != null){
					Toggle buttonToggle = Toggles[i].GetComponent<Toggle>();
					buttonToggle.interactable = pEnableVec[i];
				}
				else if(Toggles[i].GetComponent<Button>() != null){
					Button buttonToggle = Toggles[i].GetComponent<Button>();
					buttonToggle.interactable = pEnableVec[i];
				}
				// A false entry ends fully transparent and click-through, e.g. {true,false,true}
				// shows Call and Fold but hides Raise.
				tcanvasGroup.alpha = pEnableVec[i] ? 1f : 0f;
				tcanvasGroup.interactable = pEnableVec[i];
				tcanvasGroup.blocksRaycasts = pEnableVec[i];
			}
		}
	}

	public void ButtonEnable(int pID, bool pEnable)
	{
		GenLog.Assert(pID >= 0);
		GenLog.Assert(pID < Toggles.Length);
		float alpha = 0f;

		if (pEnable)
		{
			alpha = 1f;
		}
		// Only the CanvasGroup changes here; the Toggle or Button interactable flag set by Enable
		// stays as it was.
		CanvasGroup tcanvasGroup = Toggles[pID].GetComponent<CanvasGroup>();
		tcanvasGroup.alpha = alpha;
		tcanvasGroup.interactable = pEnable;
		tcanvasGroup.blocksRaycasts = pEnable;
	}

	public bool HasMove(){
		if(Toggles == null || Toggles.Length == 0){
			return false;
		}
		for(int i = 0; i < Toggles.Length; ++i){
			if(Toggles[i].GetComponent<Toggle>() != null && Toggles[i].GetComponent<Toggle>().isOn){
				return true;
			}
		}
		return false;
	}

	public int GetMove(){
		if(Toggles == null || Toggles.Length == 0){
			return -1;
		}
		for(int i = 0; i < Toggles.Length; ++i){
			// The first Toggle that is on gives the index, to compare with mIxCall, mIxRaise or
			// mIxFold; -1 means no Toggle is on or the array is empty.
			if(Toggles[i].GetComponent<Toggle>() != null && Toggles[i].GetComponent<Toggle>().isOn){
				return i;
			}
		}
		return -1;
	}

	public void Reset(){
		if(Toggles == null || Toggles.Length == 0){
			return;
		}
		for(int i = 0; i < Toggles.Length; ++i){
			// Button-only entries have no on state, so they are left untouched.
			if(Toggles[i].GetComponent<Toggle>() != null){
				Toggles[i].GetComponent<Toggle>().isOn = false;
			}
		}
	}
}
