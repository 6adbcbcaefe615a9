/*
 * Shows and hides a row of auto-play toggles by fading the parent CanvasGroup, and reports which
 * toggle the player has switched on. Enable and Disable start a linear fade on the attached
 * IcNumberChanger. Update copies the changer's value into the group's alpha each frame until the
 * changer stops, then clamps alpha into 0 to 1. The group's interactable and raycast flags switch
 * at once while the fade runs. Each toggle GameObject has its own CanvasGroup, which Enable and
 * ButtonEnable set one by one, while HasMove, GetMove and Reset read or clear each Toggle's isOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUIAutoPlayButtons : MonoBehaviour
{
	/// <summary>
	/// Positions in Toggles, in the same order that GetMove reports them.
	/// </summary>
	public const int mIxCall = 0;
	public const int mIxCheckFold = 1;
	public const int mIxCheck = 2;

	/// <summary>
	/// Enable fetches both a CanvasGroup and a Toggle from each entry without a null check, and the
	/// move queries fetch the Toggle the same way.
	/// </summary>
	public GameObject[] Toggles;

	IcNumberChanger	mAlphaChanger;
	CanvasGroup		mCanvasGroup;
	/// <summary>
	/// True while a fade is in progress; Update writes alpha only while this is set.
	/// </summary>
	bool			mIsAlphaChanging;

	/// <summary>
	/// Set by Enable and cleared by Disable, so it tracks the requested state, not whether the fade
	/// has finished.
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
			// Alpha follows the changer every frame; once the changer reports done, the final
			// value is clamped so no overshoot past 0 or 1 stays on the group.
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
		// Disable can run before Start has fetched the components, so they are looked up here if
		// still missing.
		if(mCanvasGroup == null){
			mCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();
		}
		if(mAlphaChanger == null){
			mAlphaChanger = this.gameObject.GetComponent<IcNumberChanger>();
		}
		// Skips the fade when already fully hidden, but stops a fade-in still running; interaction
		// is always cut off at once, even while alpha is still fading out.
		mIsAlphaChanging = false;
		if( mCanvasGroup.alpha > 0f){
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
		// IcEndChange stops any running change, and the new fade starts from the current alpha, so
		// calling Enable during a fade-out turns it around from where it is.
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
			// pEnableVec is read by the same index as Toggles, so it needs at least Toggles.Length
			// entries; a false entry hides that toggle and blocks its clicks, e.g.
			// {true,false,true} leaves index 1 (mIxCheckFold) hidden.
			for(int i = 0; i < Toggles.Length; ++i){
				CanvasGroup tcanvasGroup = Toggles[i].GetComponent<CanvasGroup>();
				Toggle buttonToggle = Toggles[i].GetComponent<Toggle>();
				buttonToggle.interactable = pEnableVec[i];
				tcanvasGroup.alpha = pEnableVec[i] ? 1f : 0f;
				tcanvasGroup.interactable = pEnableVec[i];
				tcanvasGroup.blocksRaycasts = pEnableVec[i];
			}
		}
	}

	public void ButtonEnable(int pID, bool pEnable)
	{
		// Unlike Enable, this changes only the entry's CanvasGroup, not its Toggle.interactable
		// flag.
		GenLog.Assert(pID >= 0);
		GenLog.Assert(pID < Toggles.Length);
		float alpha = 0f;

		if (pEnable)
		{
			alpha = 1f;
		}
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
			if(Toggles[i].GetComponent<Toggle>().isOn){
				return true;
			}
		}
		return false;
	}

	public int GetMove(){
		if(Toggles == null || Toggles.Length == 0){
			return -1;
		}
		// The index of the first toggle that is on matches the mIx constants; -1 means none is on
		// or the array is empty, and HasMove is the same scan reduced to a bool.
		for(int i = 0; i < Toggles.Length; ++i){
			if(Toggles[i].GetComponent<Toggle>().isOn){
				return i;
			}
		}
		return -1;
	}

	public void Reset(){
		if(Toggles == null || Toggles.Length == 0){
			return;
		}
		// Switches every toggle off, so GetMove returns -1 until the player picks again.
		for(int i = 0; i < Toggles.Length; ++i){
			Toggles[i].GetComponent<Toggle>().isOn = false;
		}
	}
}
