/*
 * Runs the login screen: UI buttons call StartMove or AttemptLogin, and Update drives a small
 * state machine that delays, fires panel changes and finally loads the game-select scene.
 * ReallyStartMove maps a panel index either to an Animator parameter or to a login attempt, which
 * may first switch the client to another server and reconnect. SetupLogin either authenticates at
 * once or arms a flag so that the next successful connect callback calls BeginLogin. OnAuthResult
 * acts only while waiting for login: on success it saves the login type and ID and starts the exit
 * animation, and on failure it returns to panel 7 and shows an error dialog.
 */
using UnityEngine;
using SmartLocalization;

public class LoginScreenScroller : MonoBehaviour {
	enum LoginStates {
		LS_None,
		LS_DelayStateChange,			
		LS_FireStateChange,
		LS_WaitForLogin,
		LS_BeginLogin,
		LS_EndLogin,
		LS_End,
	};
	public Vector3 	MoveDist;
	public Camera	Camera;
	public Canvas	mCanvas;
	public GameObject[]	PanelVec = null;
	public GameObject	mUIBase = null;
	public Animator		mAnim = null;
	public GameObject	InfoDialog;
	public GameObject	CanvasObj;
	private GameObject 	mNetClientObj;
	private Vector3 	mCamOrigPos;
	private Vector3 	mUIOrigPos;
	private Vector3		mCanvasMoveDist;
	private int			mCurIndex;
	/// <summary>
	/// mState is what Update acts on; mNextState is the state adopted once the LS_DelayStateChange
	/// countdown in mStateTimer runs out.
	/// </summary>
	private LoginStates mState;
	private LoginStates mNextState;
	private float		mStateTimer;
	private MpEventManager mEventManager;
	private int			mStartIndex;
	private bool		mNewLogin;
	private bool		mAutoLogin;
	private bool		mAutoConnect;
	private string		mEmail;
	private string		mPassword;
	private string 		mThirdPartyID;
	private string 		mThirdPartyToken;
	private PlrAuthType mAuthMode;
	private SmartLocalization.LanguageManager mLangManager;
	private GameClient	mClient;

	// Use this for initialization
	void Start () {
		// Needs objects tagged "NetworkClient" and "MpClientEventManager" and a
		// LangLocalizationManager on this object, or the lookups below fail.
		mNetClientObj = GameObject.FindGameObjectWithTag("NetworkClient");
		mClient = mNetClientObj.GetComponent<GameClient>();
		GenLog.Assert(mClient != null);
		mClient.RegisterDelegate((int) MpokerOpCode.AuthenticateResponse, new OnOperationFinished(OnAuthResult));
		mClient.RegisterDelegate((int) MpokerOpCode.RegisterPlayerResponse, new OnOperationFinished(OnAuthResult));
		mClient.RegisterUnRegisterOnConnectDelegate(new OnOperationFinished(OnClientConnectDisconnect));
		mEventManager = GameObject.FindGameObjectWithTag("MpClientEventManager").GetComponent<MpEventManager>();
		GenLog.Assert(mEventManager != null);
		
		// Register for events.
		mEventManager.RegisterHandler((int) MpokerOpCode.PlayerMessage, new ServerEventHandler.EventHandler(OnMessageStringReceived));

		LangLocalizationManager LangMan = transform.gameObject.GetComponent<LangLocalizationManager>();
        mLangManager = LangMan.GetLangManager();
		GenLog.Assert(mLangManager != null, "mLangManager != null");

		// Computed once here, so later changes to the canvas scale factor are not picked up.
		mCanvasMoveDist = mCanvas.scaleFactor * MoveDist;
		mCamOrigPos = Camera.transform.position;
		mUIOrigPos = mUIBase.transform.position;
		mCurIndex = 0;
		// Activates the first panel only when PanelVec has at least one entry.
		if (PanelVec.Length > mCurIndex) {
			PanelVec[mCurIndex].SetActive(true);
		}
		mState 		= LoginStates.LS_None;
		mNextState 	= LoginStates.LS_None;
		mStateTimer	= 0.0f;
		mStartIndex = 0;
		mNewLogin	= false;
		mAutoLogin	= false;
		mAutoConnect = false;
		mEmail		= string.Empty;
		mPassword	= string.Empty;
		mThirdPartyID = string.Empty;
		mThirdPartyToken = string.Empty;
		mAuthMode	= PlrAuthType.PlrAuthByEmail;
	}
	
	void OnDestroy() {
		// Teardown errors are caught and logged so that one failed unregister does not stop this
		// method; passing true to the connect-delegate call removes the handler instead of adding
		// it.
		try {
			if (mClient != null) {
				mClient.UnRegisterDelegate((int) MpokerOpCode.AuthenticateResponse, new OnOperationFinished(OnAuthResult));
				mClient.UnRegisterDelegate((int) MpokerOpCode.RegisterPlayerResponse, new OnOperationFinished(OnAuthResult));
				mClient.RegisterUnRegisterOnConnectDelegate(new OnOperationFinished(OnClientConnectDisconnect), true);
			}
			if (mEventManager != null)
			{
				mEventManager.UnRegisterHandler((int) MpokerOpCode.PlayerMessage, new ServerEventHandler.EventHandler(OnMessageStringReceived));
			}
		} catch (System.Exception e) {
			GenLog.LogError("{0}: OnDestroy(): {1}: {2}", this.GetType().FullName, e.Message, e.StackTrace);
		}
	}

	// Update is called once per frame
	void Update () {
		// Counts down the delay set by StartMove, SwitchBackFromWaitForLogin or the LS_BeginLogin
		// branch; at 60 fps a 0.3 s delay lasts about 18 frames before mNextState takes over.
		if (mState == LoginStates.LS_DelayStateChange) {
			mStateTimer -= Time.deltaTime;
			if (mStateTimer <= 0.0f) {
				mState = mNextState;
			}
		} else if (mState == LoginStates.LS_FireStateChange) {
			// Reset to LS_None first so the move fires once, not on every frame.
			mState = LoginStates.LS_None;
			ReallyStartMove(mStartIndex);
		} else if (mState == LoginStates.LS_WaitForLogin) {
			// just waiting for server signal
		} else if (mState == LoginStates.LS_BeginLogin) {
			// We are waiting for the animations and sounds to finish
			// before we officially log into the game. We do this by
			// hard-coding how long it takes for the animation to finish.
			int curselected = mAnim.GetInteger("Panel1UIState");
			// Logo is -4, and we want to go to Right Side Character Select Logo (the
			// Select Button is pNextstate + 11)
			int pos = curselected - 4 + 11;
			// pos = current state + 7; for example a current Panel1UIState of 4 gives 11, which
			// ReallyStartMove sends to the Animator.
			ReallyStartMove(pos);
			// After one second LS_EndLogin is reached and FinishLogin loads the next scene.
			mStateTimer = 1.0f;
			mState = LoginStates.LS_DelayStateChange;
			mNextState = LoginStates.LS_EndLogin;
		} else if (mState == LoginStates.LS_EndLogin) {
			// now we switch to the login page.
			FinishLogin();
		}
	}
	
	/// <summary>
	/// Button entry point: the move is not applied at once but after a 0.3 s delay, then Update
	/// calls ReallyStartMove with the stored index.
	/// </summary>
	public void StartMove(int pPos) {
		GenLog.Log("{0}: StartMove(): pPos: {1}", this.GetType().FullName, pPos);
		mStartIndex = pPos;
		mStateTimer = 0.3f;
		mState = LoginStates.LS_DelayStateChange;
		mNextState = LoginStates.LS_FireStateChange;
	}
	
	/// <summary>
	/// Indexes 0, 1, 2, 7, 11, 12 and 13 only set Panel1UIState; 4, 5, 6 and 31 start a login
	/// coroutine; 32 selects name authentication and shows panel 4 without starting a login; other
	/// values only update mCurIndex.
	/// </summary>
	private void ReallyStartMove(int pPos) {
		mCurIndex = pPos;
		if (pPos == 1) {
			mAnim.SetInteger("Panel1UIState", pPos);
		} else if (pPos == 0) {
			mAnim.SetInteger("Panel1UIState", pPos);
		} else if (pPos == 2) {
			mAnim.SetInteger("Panel1UIState", pPos);
		} else if (pPos == 4) {
			// Machine-ID login runs against the virtual-currency server; if the client points
			// elsewhere it is disconnected and retargeted, and WaitAndLogin reconnects before
			// logging in.
			bool reconnect = false;
			if (mClient.GetCurrentServerIP() != mClient.GetVirtualCurrencyServerIP()) {
				reconnect = true;
				mClient.Disconnect();
				mClient.SetCurrentServerIP(mClient.GetVirtualCurrencyServerIP());
			}
			StartCoroutine(WaitAndLogin(pPos, PlrAuthType.PlrAuthByMachineID, reconnect));
		} else if (pPos == 5) {
			bool reconnect = false;
			if (mClient.GetCurrentServerIP() != mClient.GetRealCurrencyServerIP()) {
				reconnect = true;
				mClient.Disconnect();
				mClient.SetCurrentServerIP(mClient.GetRealCurrencyServerIP());
			}
			// Index 5 creates a new email account on the real-currency server; index 6 leaves
			// mNewLogin as AttemptLogin set it.
			mNewLogin 	= true;
			StartCoroutine(WaitAndLogin(pPos, PlrAuthType.PlrAuthByEmail, reconnect));
		} else if (pPos == 6) {
			bool reconnect = false;
			if (mClient.GetCurrentServerIP() != mClient.GetRealCurrencyServerIP()) {
				reconnect = true;
				mClient.Disconnect();
				mClient.SetCurrentServerIP(mClient.GetRealCurrencyServerIP());
			}
			StartCoroutine(WaitAndLogin(pPos, PlrAuthType.PlrAuthByEmail, reconnect));
		} else if (pPos == 31) {
			mNewLogin 	= true;
			mAuthMode 	= PlrAuthType.PlrAuthByFBID;
			bool reconnect = false;
			if (mClient.GetCurrentServerIP() != mClient.GetVirtualCurrencyServerIP()) {
				reconnect = true;
				mClient.Disconnect();
				mClient.SetCurrentServerIP(mClient.GetVirtualCurrencyServerIP());
			}
			// Facebook login goes to the virtual-currency server and animates to panel 4, not 31.
			StartCoroutine(WaitAndLogin(4, PlrAuthType.PlrAuthByFBID, reconnect));
		} else if (pPos == 32) {
			mNewLogin 	= true;
			mAuthMode 	= PlrAuthType.PlrAuthByName;
			mAnim.SetInteger("Panel1UIState", 4);
			mAnim.SetInteger("PanelUIOldState", 4);
		} else if (pPos == 7) {
			mAnim.SetInteger("Panel1UIState", pPos);
		} else if (pPos == 11) {
			mAnim.SetInteger("Panel1UIState", pPos);
		} else if (pPos == 12) {
			mAnim.SetInteger("Panel1UIState", pPos);
		} else if (pPos == 13) {
			mAnim.SetInteger("Panel1UIState", pPos);
		}
	}
	
	/// <summary>
	/// Slides the camera by MoveDist per panel index and the UI base the opposite way by the
	/// canvas-scaled distance; for example pPos 2, MoveDist (10,0,0) and scale factor 0.5 move the
	/// camera +20 in x and the UI -10 in x, both decelerating over pTimer.
	/// </summary>
	private void StartMove(int pPos, float pTimer)
	{
		Vector3 CamNewPos = mCamOrigPos + MoveDist * pPos;
		Vector3 CamOldPos = Camera.transform.position;
		IcObjectMover CamMover = Camera.gameObject.GetComponent<IcObjectMover>();
		CamMover.StartMove(CamOldPos, CamNewPos, pTimer, IcObjectMover.MovementMode.MM_Deccel);
		
		Vector3 UINewPos = mUIOrigPos - mCanvasMoveDist * pPos;
		Vector3 UIOldPos = mUIBase.transform.position;
		IcObjectMover UIMover = mUIBase.GetComponent<IcObjectMover>();
		UIMover.StartMove(UIOldPos, UINewPos, pTimer, IcObjectMover.MovementMode.MM_Deccel);
	}
	
	/// <summary>
	/// Stores the credentials and mode before ReallyStartMove so that the email paths (indexes 5
	/// and 6) authenticate with these values.
	/// </summary>
	public void AttemptLogin(int pNextState, string pEmail, string pPassWord, bool pCreateNew) {
		mEmail 		= pEmail;
		mPassword 	= pPassWord;
		mNewLogin 	= pCreateNew;
		mAuthMode	= PlrAuthType.PlrAuthByEmail;
		ReallyStartMove(pNextState);
	}
	
	/// <summary>
	/// When a reconnect was requested it waits two seconds after Reconnect before setting up the
	/// login; it calls SetupLogin only for machine-ID, email and WeChat modes, and for every mode
	/// it then sets both Animator parameters to pPos.
	/// </summary>
	private System.Collections.IEnumerator WaitAndLogin(int pPos, PlrAuthType pAuthMode, bool pReconnect = true) {
		if (pReconnect) {
			GameClient aClient = mNetClientObj.GetComponent<GameClient>();
			aClient.Reconnect();
			yield return new WaitForSeconds(2);
		}
		if (pAuthMode == PlrAuthType.PlrAuthByMachineID) {
			mNewLogin 	= true;
			mAuthMode = PlrAuthType.PlrAuthByMachineID;
			mThirdPartyID = GenLocalDataCache.GetGenericData().mMachineUUID;
			mThirdPartyToken = GenLocalDataCache.GetGenericData().mAccessToken;
			SetupLogin();
		}
		else if (pAuthMode == PlrAuthType.PlrAuthByEmail) {
			mAuthMode = PlrAuthType.PlrAuthByEmail;
			SetupLogin();
		}
		else if (pAuthMode == PlrAuthType.PlrAuthByWeChatID) {
			SetupLogin();
		}
		mAnim.SetInteger("Panel1UIState", pPos);
		mAnim.SetInteger("PanelUIOldState", pPos);
	}

	/// <summary>
	/// When disconnected, the login is deferred: OnClientConnectDisconnect calls BeginLogin on the
	/// next successful connect, and the client's own auto-reconnect is turned off so that this
	/// class handles retries.
	/// </summary>
	private void SetupLogin()
	{
		if(mClient.IsConnected()) {
			BeginLogin();
		} else {
			mAutoLogin = true;
			mAutoConnect = true;
			mClient.SetAutoReconnect(pReconnect: false);
		}
	}
	
	/// <summary>
	/// Entering LS_WaitForLogin is what lets OnAuthResult react; results that arrive in any other
	/// state are ignored.
	/// </summary>
	private void BeginLogin() {
		mStateTimer = 0.0f;
		mState = LoginStates.LS_WaitForLogin;
		mNextState = LoginStates.LS_WaitForLogin;
		if (mAuthMode == PlrAuthType.PlrAuthByEmail) {
			GenLog.Log("Trying Server Auth. Mode: Login/Pwd");
			mClient.AuthenticateSelfEmailPwd(mEmail, mPassword, mNewLogin);
		} else {
			GenLog.Log("{0}: Trying Server Auth. Mode: {1}: ID: [{2}]", this.GetType().FullName, mAuthMode.ToString(), mThirdPartyID);
			mClient.AuthenticateSelfThirdPartyID(mThirdPartyID, mAuthMode, mThirdPartyToken, mNewLogin);
		}
	}
	
	private void FinishLogin() {
		// The Game Select Screen does both and we load using a static function.
		GameClient.LoadGameScene("02Game_select");
	}
	
	/// <summary>
	/// Returns to panel 7 through the same 0.3 s delayed path that StartMove uses.
	/// </summary>
	private void SwitchBackFromWaitForLogin() {
		GenLog.Log("{0}: SwitchBackFromWaitForLogin()", this.GetType().FullName);

		mStartIndex = 7; // The Right Side just above LoginPage 
		
		mStateTimer = 0.3f;
		mState = LoginStates.LS_DelayStateChange;
		mNextState = LoginStates.LS_FireStateChange;
	}
	
	private void OnClientConnectDisconnect(bool pSuccessful) {
		if (pSuccessful) {
			if(mAutoLogin) {
				// Armed for this connect only.
				mAutoLogin = false;
				BeginLogin();
			}
		}
		else if (mAutoConnect) {
			mClient.Reconnect();
		}
	}

	private void OnAuthResult(bool pSuccess)
	{
		GenLog.Log("{0}::OnAuthResult() Called: {1}, Current State: {2}", this.GetType().Name, pSuccess, mState);
		if (pSuccess) {
			if (mState == LoginStates.LS_WaitForLogin) {
				GenLog.Log("OnAuthResult(): Loading Next Scene");
				// we must "wait" a minimum amount of time for the sound
				// effect to play and the animation to finish.
				mState = LoginStates.LS_BeginLogin;

				// Records how the player logged in; LogoUIManager reads mPrevLoginType on its next
				// connect. The ID is the email for email logins, the third-party ID for
				// machine-ID, name and WeChat logins, and empty for any other mode.
				GenericData aGenericData = GenLocalDataCache.GetGenericData();
				aGenericData.mPrevLoginType = (int) mAuthMode;
				aGenericData.mPrevLoginID = string.Empty;
				if (mAuthMode == PlrAuthType.PlrAuthByEmail) {
					aGenericData.mPrevLoginID = mEmail;
				}
				else if (mAuthMode == PlrAuthType.PlrAuthByMachineID || mAuthMode == PlrAuthType.PlrAuthByName || mAuthMode == PlrAuthType.PlrAuthByWeChatID) {
					aGenericData.mPrevLoginID = mThirdPartyID;
				}
				GenLocalDataCache.SaveGenericData();
				PlayerPrefs.Save();
			}
		} else {
			if (mState == LoginStates.LS_WaitForLogin) {
				GenLog.Log("Going Back to Old State");
				SwitchBackFromWaitForLogin();
				// The regex inserts a space before each capital that follows a letter or digit, so
				// an error type such as "WrongPassword" is shown as "Wrong Password".
				ShowInfoDialog(System.Text.RegularExpressions.Regex.Replace(GameClient.mInstance.mErrorType, @"(\B[A-Z])", @" $1"));
			}
		}
	}
	/// <summary>
	/// Creates the dialog at the canvas position and parents it under CanvasObj, keeping its world
	/// position.
	/// </summary>
	public void ShowInfoDialog(string pStringID)
	{
		GameObject aObj = Instantiate(InfoDialog, CanvasObj.transform.position, Quaternion.identity) as GameObject;
		aObj.transform.parent = CanvasObj.transform;
		UIPrefabInfoDialog aDialog = aObj.GetComponent<UIPrefabInfoDialog>();
		aDialog.SetupText(pStringID, false);
	}

	private void OnMessageStringReceived(ServerEvent pEvent)
	{
		// Only the first event parameter is read; with no parameters the default-constructed
		// message fields are logged.
		MpokerMsg.ServerSendsMessageString aSendsMessageString = new MpokerMsg.ServerSendsMessageString();
		var pIter = pEvent.mParams.GetEnumerator();
		if (pIter.MoveNext())
		{
			aSendsMessageString = (MpokerMsg.ServerSendsMessageString)pIter.Current;
		}

		GenLog.LogDebug("Recieved Message from server {0} and ID is {1}",aSendsMessageString.mMessage,aSendsMessageString.mPlayerIx);
	}
}
