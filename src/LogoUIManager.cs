/*
 * Handles the startup logo scene while the network client connects. After a successful connect it
 * asks for token authentication unless the saved previous login type is machine ID or email. The
 * result of authentication picks the next scene, game select on success and login on failure, and
 * Update fades the Fader group in over FadeTime before loading it. A failed connect fades in the
 * failure message, and AttemptReconnect fades that message out again and retries the connection.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoUIManager : MonoBehaviour {
	private enum LoginState {
		Steady,
		FadinInInfo,
		FadingOutInfo,
		FadingToNextLevel,
		Done,
	};

	public CanvasGroup Connecting;
	public CanvasGroup FailMsg;
	public CanvasGroup Fader;
	public float		FadeTime = 0.3f;

	private GameClient mNetclient;
	/// <summary>
	/// aFadeTimer counts down from FadeTime; aFadeAlpha moves by deltaTime / FadeTime each frame,
	/// so with FadeTime 0.3 at 60 fps each frame changes alpha by about 0.056 for about 18 frames.
	/// </summary>
	private float		aFadeTimer;
	private float		aFadeAlpha;
	private string		mNextLevel;
	private LoginState	mState;

	// Use this for initialization
	void Start () {
		GameObject networkClientObj = GameObject.FindGameObjectWithTag("NetworkClient");
		mNetclient = networkClientObj.GetComponent<GameClient>();
		mNetclient.RegisterDelegate((int) MpokerOpCode.AuthenticateResponse, new OnOperationFinished(OnAuthenticationFinished));
		mNetclient.RegisterDelegate((int) MpokerOpCode.RegisterPlayerResponse, new OnOperationFinished(OnAuthenticationFinished));
		mNetclient.RegisterUnRegisterOnConnectDelegate(new OnOperationFinished(OnConnectFinished));
		aFadeTimer = 0.0f;
		aFadeAlpha = 0.0f;
		mNextLevel = string.Empty;
		mState = LoginState.Steady;

		// Prevent the phone going idle.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void OnDestroy() {
		mNetclient.UnRegisterDelegate((int) MpokerOpCode.AuthenticateResponse, new OnOperationFinished(OnAuthenticationFinished));
		mNetclient.UnRegisterDelegate((int) MpokerOpCode.RegisterPlayerResponse, new OnOperationFinished(OnAuthenticationFinished));
		mNetclient.RegisterUnRegisterOnConnectDelegate(new OnOperationFinished(OnConnectFinished), true);
	}

	// Update is called once per frame
	void Update () {
		if (mState == LoginState.FadinInInfo) {
			aFadeTimer -= Time.deltaTime;
			aFadeAlpha += Time.deltaTime / FadeTime;
			if (aFadeTimer > 0.0f) {
				FailMsg.alpha = aFadeAlpha;
				Connecting.alpha = 1.0f - aFadeAlpha;
			} else {
				// Once the timer runs out the values snap to their end points, and the failure
				// message becomes clickable only then.
				aFadeAlpha = 1.0f;
				FailMsg.alpha = 1.0f;
				FailMsg.blocksRaycasts = true;
				FailMsg.interactable = true;
				Connecting.alpha = 0.0f;
			}
		} else if (mState == LoginState.FadingOutInfo) {
			aFadeTimer -= Time.deltaTime;
			aFadeAlpha -= Time.deltaTime / FadeTime;
			if (aFadeTimer > 0.0f) {
				FailMsg.alpha = aFadeAlpha;
				Connecting.alpha = 1.0f - aFadeAlpha;
			} else {
				aFadeAlpha = 0.0f;
				FailMsg.alpha = 0.0f;
				Connecting.alpha = 1.0f;
			}
		} else if (mState == LoginState.FadingToNextLevel) {
			aFadeTimer -= Time.deltaTime;
			aFadeAlpha += Time.deltaTime / FadeTime;
			if (aFadeTimer > 0.0f) {
				Fader.alpha = aFadeAlpha;
				Connecting.alpha = 1.0f - aFadeAlpha;
			} else {
				Fader.alpha = 1.0f;
				Connecting.alpha = 0.0f;
				// Moving to Done first makes sure LoadGameScene is called only once.
				mState = LoginState.Done;
				GameClient.LoadGameScene(mNextLevel);
			}
		}

	}

	/// <summary>
	/// Waits two seconds, then reconnects through the GameClient on the same object as mNetclient.
	/// </summary>
	private System.Collections.IEnumerator WaitAndLogin() {
		yield return new WaitForSeconds(2);
		GameClient aClient = mNetclient.GetComponent<GameClient>();
		aClient.Reconnect();
	}

	public void OnAuthenticationFinished(bool pAuthSuccessful) {
		if (pAuthSuccessful) {
			mNextLevel = "02Game_select";
			GenLog.Log("Client: {1}: Token Auth Successful. IP = {0}", mNetclient.GetCurrentServerIP(), this.GetType().FullName);
		} else {
			mNextLevel = "01Login";
			GenLog.Log("Client: Token Auth Failed\n");
		}
		// Fader is made to block input so that nothing can be clicked while the scene fades out.
		Fader.interactable = true;
		Fader.blocksRaycasts = true;
		aFadeAlpha = 0.0f;
		aFadeTimer = FadeTime;
		mState = LoginState.FadingToNextLevel;
	}

	public void OnConnectFinished(bool pSuccess) {
		if (!pSuccess) {
			GenLog.Log("OnConnectFinished(): Connect Failed!\n");
			aFadeAlpha = 0.0f;
			aFadeTimer = FadeTime;
			mState = LoginState.FadinInInfo;
		} else {
			GenericData aGenericData = GenLocalDataCache.GetGenericData();
			if (aGenericData.mPrevLoginType != (int) PlrAuthType.PlrAuthByMachineID &&
				aGenericData.mPrevLoginType != (int) PlrAuthType.PlrAuthByEmail) {
				GenLog.Log("OnConnectFinished(): Attempting Token Auth!\n");
				mNetclient.AuthenticateSelfToken();
			}
		}
	}
	/// <summary>
	/// Starts the fade-out from full alpha and disables the failure message before reconnecting;
	/// OnConnectFinished handles the result of the reconnect.
	/// </summary>
	public void AttemptReconnect() {
		aFadeAlpha = 1.0f;
		aFadeTimer = FadeTime;
		mState = LoginState.FadingOutInfo;
		FailMsg.blocksRaycasts = false;
		FailMsg.interactable = false;
		mNetclient.Reconnect();
	}
}
