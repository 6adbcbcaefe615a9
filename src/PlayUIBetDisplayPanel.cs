/*
 * Shows one bet chip with its amount or an action label, slides it with an IcObjectMoverTransform,
 * and fades its CanvasGroup through a small state machine driven by Update. A new panel starts in
 * state 0 and fades in. SetRemoveTimer, SetupAndMove and MoveToPot switch the panel to a timed
 * path that ends in a 0.1 s fade-out and the destruction of the GameObject. The setup methods fill
 * the chip image and amount text from child objects found by path. For check, fold or pack they
 * put a localization key in the text and attach a LangObjectNamer.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PlayUIBetDisplayPanel : MonoBehaviour
{
	CanvasGroup mCanvasGrp;
	/// <summary>
	/// 0 fades in, 1 holds, 2 waits and then begins the fade-out, 3 fades in against a deadline, 99
	/// fades out before destruction, 100 is finished; the default of 0 means a new panel fades in.
	/// </summary>
	int mState;
	float mTimer;
	float mDalpha;
	/// <summary>
	/// Set when a caller has already chosen mTimer before Start runs, so Start does not overwrite
	/// it with the 0.3 s default.
	/// </summary>
	bool mTimerSetup;
	
	// Use this for initialization
	void Start()
	{
		mCanvasGrp = this.gameObject.GetComponent<CanvasGroup>();
		if(!mTimerSetup){
			mTimer = 0.3f;
			// This rate takes alpha from 0 to 1 in 0.3 s, about 3.33 per second.
			mDalpha = 1f/0.3f;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Alpha rises for mTimer seconds, then the panel holds in state 1, which Update leaves
		// alone.
		if(mState == 0){
			mTimer -= Time.deltaTime;
			mCanvasGrp.alpha += mDalpha*Time.deltaTime;
			if(mTimer <= 0){
				mState = 1;
			}
			if(mCanvasGrp.alpha > 1f){
				mCanvasGrp.alpha = 1f;
			}
		}
		else if(mState == 2){
			mTimer -= Time.deltaTime;
			if(mTimer <= 0){
				// When the wait ends, the remaining alpha fades out over 0.1 s (alpha 0.8 gives
				// mDalpha 8 per second), and the object is destroyed 0.01 s after that fade.
				mTimer = 0.1f;
				mDalpha = mCanvasGrp.alpha/mTimer;
				UnityEngine.Object.Destroy(this.gameObject, mTimer + 0.01f);
				mState = 99;
			}
		}
		else if(mState == 3){
			mTimer -= Time.deltaTime;
			if(mCanvasGrp.alpha < 1f){
				mCanvasGrp.alpha += mDalpha*Time.deltaTime;
			}
			if(mCanvasGrp.alpha > 1f){
				mCanvasGrp.alpha = 1f;
			}
			// When the deadline passes the state moves to 2; since mTimer is already spent, the
			// next frame starts the fade-out at once.
			if(mTimer <= 0){
				mState = 2;
			}
		}
		else if(mState == 99){
			mTimer -= Time.deltaTime;
			mCanvasGrp.alpha -= mDalpha*Time.deltaTime;
			if(mCanvasGrp.alpha < 0){
				mCanvasGrp.alpha = 0;
			}
			if(mTimer <= 0){
				// Alpha is forced to 0 at the end so the per-frame steps leave nothing visible
				// before Destroy fires.
				mState = 100;
				mCanvasGrp.alpha = 0;
			}
		}
	}

	public void SetBetText(long pBetVal){
		string betStr = GenMiscHelpers.FormatMoney(pBetVal, true, 10000); 
		GameObject child = this.transform.Find("Panel_BG/Text_ChipAmount").gameObject;
		Text text = child.GetComponent<Text>();
		text.text = betStr;
	}

	public void SetRemoveTimer(float pTimer){
		// A timer of 0.001 s or less is ignored and the state is left as it is; otherwise the
		// panel waits pTimer seconds, fades out over 0.1 s and is destroyed.
		if(pTimer <= 0.001f){
			return;
		}
		mTimer = pTimer;
		mState = 2; 
		mTimerSetup = true;
	}

	public void Setup(Vector2 pTarget, short pBetType, long pBetVal, Sprite pChipSprite, GameObject pLocalizationObj, float pTimer = 0.5f)
	{
		string betStr = GenMiscHelpers.FormatMoney(pBetVal, true, 10000); 

		if(pChipSprite != null){
			Transform child = this.transform.Find("Img_Chip");
			GameObject go = child.gameObject;
			Image img = go.GetComponent<Image>();
			img.sprite = pChipSprite;
		}
		// A negative bet leaves the amount text untouched and a zero bet blanks it; a check or
		// fold replaces it with a key that goes to the added LangObjectNamer together with
		// pLocalizationObj.
		if(pBetVal >= 0){
			Transform child = this.transform.Find("Panel_BG/Text_ChipAmount");
			GameObject go = child.gameObject;
			Text text = go.GetComponent<Text>();
			if(pBetVal == 0){
				text.text = string.Empty;
			}
			else{
				text.text = betStr;
			}
			if(pBetType == MpBetType.MPBT_Check || pBetType == MpBetType.MPBT_Fold){
				if(pBetType == MpBetType.MPBT_Check){
					text.text = "Game.Check";
				}
				else if(pBetType == MpBetType.MPBT_Fold){
					text.text = "Game.Folded";
				}
				LangObjectNamer loComp = go.AddComponent<LangObjectNamer>();
				// Now give it the target LangObjectNamer key
				loComp.FormatString = "{0}";
				loComp.LangObj = pLocalizationObj;
				loComp.LabelKey = text.text;
			}
		}

		IcObjectMoverTransform mover = this.gameObject.AddComponent<IcObjectMoverTransform>();
		// Slides from the local origin to pTarget with a decelerating curve over pTimer seconds.
		mover.StartMove(new Vector2(0f, 0f), pTarget, pTimer, IcObjectMoverTransform.MovementMode.MM_Deccel);
	}

	public void SetupAndMove(short pBetType, long pBetVal, Sprite pChipSprite, GameObject pLocalizationObj, GameObject pTarget, float pTimer)
	{
		string betStr = GenMiscHelpers.FormatMoney(pBetVal, true, 10000); 
		
		if(pChipSprite != null){
			Transform child = this.transform.Find("Img_Chip");
			GameObject go = child.gameObject;
			Image img = go.GetComponent<Image>();
			img.sprite = pChipSprite;
		}
		if(pBetVal >= 0){
			Transform child = this.transform.Find("Panel_BG/Text_ChipAmount");
			GameObject go = child.gameObject;
			Text text = go.GetComponent<Text>();
			if(pBetVal == 0){
				text.text = string.Empty;
			}
			else{
				text.text = betStr;
			}
			if(pBetType == MpBetType.MPBT_Check || pBetType == MpBetType.MPBT_Fold){
				if(pBetType == MpBetType.MPBT_Check){
					text.text = "Game.Check";
				}
				else if(pBetType == MpBetType.MPBT_Fold){
					text.text = "Game.Folded";
				}
				LangObjectNamer loComp = go.AddComponent<LangObjectNamer>();
				// Now give it the target LangObjectNamer key
				loComp.FormatString = "{0}";
				loComp.LangObj = pLocalizationObj;
				loComp.LabelKey = text.text;
			}
		}
		// This check runs after the labels are set, so an invalid timer leaves the text changed
		// but the panel not reparented and not moved.
		if(pTimer <= 0f){
			throw new ArgumentOutOfRangeException("PlayUIBetDisplayPanel: SetupAndMove(): pTime is invalid: ["+pTimer+"]");
		}
		// SetParent with true keeps the world transform, which can alter localScale; the earlier x
		// and y scale are put back and z is set to 1.
		Vector3 locScale = this.gameObject.transform.localScale;
		this.gameObject.transform.SetParent(pTarget.transform, true);
		this.gameObject.transform.localScale = new Vector3(locScale.x, locScale.y, 1f);
		RectTransform rectTrans = this.gameObject.GetComponent<RectTransform>();
		
		IcObjectMoverTransform mover = this.gameObject.AddComponent<IcObjectMoverTransform>();
		// Moves from the position under the new parent to the target's origin. The fade-in ends
		// 0.1 s before the move; mDalpha 10/3 fills alpha in 0.3 s.
		mover.StartMove(rectTrans.anchoredPosition, new Vector2(0f,0f), pTimer, IcObjectMoverTransform.MovementMode.MM_Deccel);
		// When state 3 ends the state moves to 2 with mTimer spent, so the fade-out ends with the
		// move; e.g. pTimer 0.6 fades in by 0.3 s, holds to 0.5 s, fades out by 0.6 s and is
		// destroyed at about 0.61 s.
		mTimer = pTimer - 0.1f;
		mState = 3;
		mDalpha = 10f/3f;
		mTimerSetup = true;
	}

	public void MoveToPot(GameObject pPot, float pTimer)
	{
		if(pTimer <= 0f){
			throw new ArgumentOutOfRangeException("PlayUIBetDisplayPanel: MoveToPot(): pTime is invalid: ["+pTimer+"]");
		}
		this.gameObject.transform.SetParent(pPot.transform, true);
		RectTransform rectTrans = this.gameObject.GetComponent<RectTransform>();
		
		// Reuses the IcObjectMoverTransform already on the object, as added by one of the setup
		// methods.
		IcObjectMoverTransform mover = this.gameObject.GetComponent<IcObjectMoverTransform>();
		mover.StartMove(rectTrans.anchoredPosition, new Vector2(0f,0f), pTimer, IcObjectMoverTransform.MovementMode.MM_Deccel);
		// The wait is 0.1 s shorter than the move so the fade-out ends with it: pTimer 0.5 waits
		// 0.4 s, fades over 0.1 s, and the object is destroyed about 0.51 s in.
		mTimer = pTimer - 0.1f;
		mState = 2;
		mTimerSetup = true;
	}

	public void SetupTeenPatti(Vector2 pTarget, short pBetType, long pBetVal, Sprite pChipSprite, GameObject pLocalizationObj, float pTimer = 0.5f)
	{
		string betStr = GenMiscHelpers.FormatMoney(pBetVal, true, 10000); 
		
		if(pChipSprite != null){
			Transform child = this.transform.Find("Img_Chip");
			GameObject go = child.gameObject;
			Image img = go.GetComponent<Image>();
			img.sprite = pChipSprite;
		}
		if(pBetVal >= 0){
			Transform child = this.transform.Find("Panel_BG/Text_ChipAmount");
			GameObject go = child.gameObject;
			Text text = go.GetComponent<Text>();
			if(pBetVal == 0){
				text.text = string.Empty;
			}
			else{
				text.text = betStr;
			}
			// Only a pack gets a localization key here; other bet types keep the amount text.
			if(pBetType == TPBetType.TPBT_PACK){
				text.text = "UI.TeenPatti.Pack";
				LangObjectNamer loComp = go.AddComponent<LangObjectNamer>();
				// Now give it the target LangObjectNamer key
				loComp.FormatString = "{0}";
				loComp.LangObj = pLocalizationObj;
				loComp.LabelKey = text.text;
			}
		}
		
		IcObjectMoverTransform mover = this.gameObject.AddComponent<IcObjectMoverTransform>();
		mover.StartMove(new Vector2(0f, 0f), pTarget, pTimer, IcObjectMoverTransform.MovementMode.MM_Deccel);
	}
}
