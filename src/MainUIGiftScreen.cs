/*
 * Switches gift-screen tabs through the Animator integer TabState, with a timed delay state before
 * the accept tab counts as shown.
 */
using UnityEngine;

public class MainUIGiftScreen : MonoBehaviour {
	private enum GiftUIStates{
		S00_StateSwitchDelay,
		S01_ScrAcceptGiftShowing,
		S01_ScrSendGiftShowing,
		S01_ScrInviteShowing,
	};
	
	private GiftUIStates mState;
	private GiftUIStates mNextState;
	private float mStateTimer; 
	public Animator mAnim;

	void Start () {
		mState = GiftUIStates.S01_ScrAcceptGiftShowing;
		mNextState = GiftUIStates.S01_ScrAcceptGiftShowing;
	}

	void Update () {
		switch(mState)
		{
			case GiftUIStates.S00_StateSwitchDelay:
				mStateTimer -= Time.deltaTime;
				if(mStateTimer <= 0)
				{
					mState = mNextState;
				}
				break;
		}

	}

	/// <summary>
	/// Input 0 starts a 0.3 s delay, which Update ends by entering the accept state. Inputs 1 and 2
	/// only set TabState and leave the state unchanged; other values do nothing.
	/// </summary>
	private void InitStateSwitch(int pNextState)
	{
		if(pNextState == 0)
		{
			mAnim.SetInteger("TabState",pNextState);
			mStateTimer = 0.3f;
			mState = GiftUIStates.S00_StateSwitchDelay;
			mNextState = GiftUIStates.S01_ScrAcceptGiftShowing;
		}
		else if(pNextState == 1)
		{
			mAnim.SetInteger("TabState",pNextState);
		}
		else if(pNextState == 2)
		{
			mAnim.SetInteger("TabState",pNextState);
		}
	}

	public void HandleInput(int pInput)
	{
		InitStateSwitch(pInput);
	}

}
