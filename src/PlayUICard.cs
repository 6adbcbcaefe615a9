/*
 * Card view that switches the animator's CardState between 1 and 3 on each click, and fades an
 * optional joker overlay and a text label in or out. The showing flags stop repeated Show or Hide
 * calls from restarting a 0.3 s fade.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayUICard : MonoBehaviour, IPointerClickHandler 
{
	private Animator mAnimator;
	public GameObject JokerOverlay;
	public GameObject TextBase;
	public GameObject TextObj;
	/// <summary>
	/// Both flags follow the requested fade direction, so each Show pairs with one Hide.
	/// </summary>
	private bool mJokerOverlayIsShowing = false;
	private bool mTextIsShowing = false;

	// Use this for initialization
	void Start () {
		mAnimator = this.gameObject.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnPointerClick(PointerEventData data)
	{
		GenLog.Log("OnPointerClick Pressed!");
		// Only states 1 and 3 switch; a click in any other CardState does nothing.
		if(mAnimator.GetInteger("CardState") == 1){
			mAnimator.SetInteger("CardState", 3);
		}
		else if(mAnimator.GetInteger("CardState") == 3){
			mAnimator.SetInteger("CardState", 1);
		}
	}

	public void HideAll(){
		HideJokerOverlay();
		HideText();
	}

	public void ShowJokerOverlay(){
		if(null == JokerOverlay || mJokerOverlayIsShowing){
			return;
		}
		mJokerOverlayIsShowing = true;
		JokerOverlay.GetComponent<IcAlphaFader>().StartFadeAuto(0f, 1f, 0.3f);
	}

	public void HideJokerOverlay(){
		if(null == JokerOverlay || !mJokerOverlayIsShowing){
			return;
		}
		mJokerOverlayIsShowing = false;
		JokerOverlay.GetComponent<IcAlphaFader>().StartFadeAuto(1f, 0f, 0.3f);
	}

	public void ShowText(string pText){
		// The label text is written to TextObj, while the fade runs on TextBase.
		if(null == TextBase || mTextIsShowing){
			return;
		}
		mTextIsShowing = true;
		TextObj.GetComponent<Text>().text = pText;
		TextBase.GetComponent<IcAlphaFader>().StartFadeAuto(0f, 1f, 0.3f);
	}
	
	public void HideText(){
		if(null == TextBase || !mTextIsShowing){
			return;
		}
		mTextIsShowing = false;
		TextBase.GetComponent<IcAlphaFader>().StartFadeAuto(1f, 0f, 0.3f);
	}
}
