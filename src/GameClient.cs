using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// The client's link to the game server, on the object tagged "NetworkClient" that lives across
/// scenes. It connects, logs in, turns server messages into events for the MpEventManager, tells
/// the screens about connects and log-in results through their delegates, drives the resend and
/// ack loop of ClientMessageSender and loads the scenes.
/// </summary>
public class GameClient : MonoBehaviour
{
	public static GameClient mInstance = null;

	/// <summary>
	/// Name of the table scene of each game family; the server's match reply (154) loads one.
	/// </summary>
	public const string TexasTableScene = "04TexasTable";
	public const string TeenPattiTableScene = "06TeenPattiTable";

	// Settings (the host sets them). An empty virtual-currency address waits for the server's
	// LAN announce on mLanListenPort.
	public string mVirtualCurrencyServerIP = "127.0.0.1";
	public string mRealCurrencyServerIP = "127.0.0.1";
	public int mServerPort = 7777;
	public int mLanListenPort = 19402;

	public short mMajorVersion = 1;
	public short mMinorVersion = 0;
	/// <summary>
	/// The reason of the last failed log-in (153), e.g. "InvalidPassword".
	/// </summary>
	public string mErrorType = string.Empty;
	public bool mShowDisclaimer = true;
	public bool mRefillButtonShow = true;

	/// <summary>
	/// Seconds between tries when a logged-in connection dropped.
	/// </summary>
	const float mAutoReconnectDelay = 2.0f;

	private NetworkClient mClient;
	private string mCurrentServerIP;
	private bool mConnected;
	private bool mConnectPending;
	private bool mAutoReconnect = true;
	private bool mLoggedIn;
	private bool mReconnecting;
	private bool mNewLogin;
	private float mReconnectTimer = -1.0f;
	private Dictionary<int, OnOperationFinished> mDelegates = new Dictionary<int, OnOperationFinished>();
	private OnOperationFinished mOnConnect;
	private OnOperationFinished mOnConnectLate;
	private MpEventManager mEventManager;
	private NetLanUDPListener mLanListener;
	private volatile string mLanServerText;

	void Awake()
	{
		mInstance = this;
		GenLocalDataCache.Init();
	}

	void Start()
	{
		mCurrentServerIP = mVirtualCurrencyServerIP;
		if (string.IsNullOrEmpty(mCurrentServerIP))
		{
			// No address set: the server's LAN announce gives it.
			GenLog.Log("{0}: Start(): waiting for the server's LAN announce on port {1}", GetType().Name, mLanListenPort);
			mLanListener = new NetLanUDPListener(mLanListenPort);
			mLanListener.Init(new NetLanUDPDataRecived(OnLanDataReceived));
			mLanListener.Listen();
			return;
		}
		Connect();
	}

	void Update()
	{
		if (mLanServerText != null)
		{
			// The announce is "address" or "address:port"; it fills the addresses that are unset.
			string[] aParts = mLanServerText.Trim().Split(':');
			mLanServerText = null;
			if (string.IsNullOrEmpty(mVirtualCurrencyServerIP))
				mVirtualCurrencyServerIP = aParts[0];
			if (string.IsNullOrEmpty(mRealCurrencyServerIP))
				mRealCurrencyServerIP = aParts[0];
			if (aParts.Length > 1)
				int.TryParse(aParts[1], out mServerPort);
			mCurrentServerIP = aParts[0];
			Connect();
		}

		if (mReconnectTimer > 0.0f)
		{
			mReconnectTimer -= Time.deltaTime;
			if (mReconnectTimer <= 0.0f)
			{
				mReconnectTimer = -1.0f;
				Connect();
			}
		}

		// A screen that registered after the connect was reported hears of it now.
		if (mOnConnectLate != null && IsConnected())
		{
			OnOperationFinished aLate = mOnConnectLate;
			mOnConnectLate = null;
			aLate(true);
		}

		ClientMessageSender.SendDelayedMessages(Time.deltaTime);
		ClientMessageSender.SendAcks(Time.deltaTime);
	}

	void OnDestroy()
	{
		if (mClient != null)
			mClient.Shutdown();
		if (mInstance == this)
			mInstance = null;
	}

	public static void LoadGameScene(string pSceneName)
	{
		GenLog.Log("GameClient: LoadGameScene(): {0}", pSceneName);
		SceneManager.LoadScene(pSceneName);
	}

	/// <summary>
	/// Opens a new connection to the current server. A fresh session restarts the message
	/// numbering; a reconnect of a dropped session keeps it, so what waits for an ack is resent.
	/// </summary>
	private void Connect()
	{
		if (mClient == null)
		{
			mClient = new NetworkClient();
			mClient.RegisterHandler(MsgType.Connect, OnConnected);
			mClient.RegisterHandler(MsgType.Disconnect, OnDisconnected);
			mClient.RegisterHandler(MsgType.Error, OnDisconnected);
			mClient.RegisterHandler(NetworkMessageIDs.ServerRequestsAuthInfo, OnAuthInfoRequest);
			mClient.RegisterHandler(NetworkMessageIDs.ServerSendConnToken, OnConnectionToken);
			mClient.RegisterHandler(NetworkMessageIDs.ServerSendPlayerDataFull, OnPlayerDataFull);
			mClient.RegisterHandler(NetworkMessageIDs.ServerSendAuthFailure, OnAuthFailure);
			mClient.RegisterHandler(NetworkMessageIDs.ServerSendMatchData, OnMatchData);
			mClient.RegisterHandler(NetworkMessageIDs.ServerSendsLoadScene, OnLoadScene);
			mClient.RegisterHandler(NetworkMessageIDs.ServerSendsHideGUI, OnUndecodedMessage);
			mClient.RegisterHandler(NetworkMessageIDs.ServerSendsSideShowResult, OnUndecodedMessage);
			for (short lID = NetworkMessageIDs.ServerSendOppData; lID <= NetworkMessageIDs.ServerSendsDealerTip; lID++)
				mClient.RegisterHandler(lID, OnServerEvent);
			mClient.RegisterHandler(NetworkMessageIDs.ServerSendsPlayerStandsUP, OnServerEvent);
			mClient.RegisterHandler(NetworkMessageIDs.ServerSendsPlayerLeftRoom, OnServerEvent);
			mClient.RegisterHandler(NetworkMessageIDs.ServerSendsAck, OnServerEvent);
			for (short lID = NetworkMessageIDs.ServerSendsStartMoveTeenPatti; lID <= NetworkMessageIDs.ServerSendsBlindRoundsEnded; lID++)
			{
				if (lID != NetworkMessageIDs.ServerSendsSideShowResult)
					mClient.RegisterHandler(lID, OnServerEvent);
			}
		}
		mConnected = false;
		mConnectPending = true;
		if (!mReconnecting)
			ClientMessageSender.Init(mClient);

		GenLog.Log("{0}: Connect(): {1}:{2}{3}", GetType().Name, mCurrentServerIP, mServerPort, mReconnecting ? " (reconnecting)" : "");
		mClient.Connect(mCurrentServerIP, mServerPort);
	}

	private void OnConnected(NetworkMessage pMsg)
	{
		mConnected = true;
		mConnectPending = false;
		mOnConnectLate = null;
		GenLog.Log("{0}: Connected to {1}:{2}", GetType().Name, mCurrentServerIP, mServerPort);

		GenericData aData = GenLocalDataCache.GetGenericData();
		if (mReconnecting)
		{
			AuthenticateSelfToken();
		}
		else if (SceneManager.GetActiveScene().name == "00Logo"
			&& (aData.mPrevLoginType == (int)PlrAuthType.PlrAuthByMachineID || aData.mPrevLoginType == (int)PlrAuthType.PlrAuthByEmail))
		{
			// LogoUIManager leaves device and e-mail players to log in by themselves: their token.
			AuthenticateSelfToken();
		}

		if (mOnConnect != null)
			mOnConnect(true);
	}

	private void OnDisconnected(NetworkMessage pMsg)
	{
		bool aWasReported = mConnected || mConnectPending;
		mConnected = false;
		mConnectPending = false;
		GenLog.Log("{0}: Disconnected from {1}:{2}", GetType().Name, mCurrentServerIP, mServerPort);

		if (mAutoReconnect && mLoggedIn)
		{
			mReconnecting = true;
			mReconnectTimer = mAutoReconnectDelay;
		}
		if (aWasReported && mOnConnect != null)
			mOnConnect(false);
	}

	private bool OnLanDataReceived(string pText)
	{
		GenLog.Log("{0}: LAN announce: {1}", GetType().Name, pText);
		mLanServerText = pText;
		return false;
	}

	public void RegisterDelegate(int pCode, OnOperationFinished pDelegate)
	{
		OnOperationFinished aCur = null;
		mDelegates.TryGetValue(pCode, out aCur);
		// Codes that share a number (both log-in replies) keep one copy of a delegate.
		if (aCur != null && System.Array.IndexOf(aCur.GetInvocationList(), pDelegate) >= 0)
			return;
		mDelegates[pCode] = aCur + pDelegate;
	}

	public void UnRegisterDelegate(int pCode, OnOperationFinished pDelegate)
	{
		OnOperationFinished aCur = null;
		if (mDelegates.TryGetValue(pCode, out aCur))
			mDelegates[pCode] = aCur - pDelegate;
	}

	private void FireDelegate(int pCode, bool pSuccess)
	{
		OnOperationFinished aCur = null;
		if (mDelegates.TryGetValue(pCode, out aCur) && aCur != null)
			aCur(pSuccess);
	}

	/// <summary>
	/// pDelegate hears true on each connect and false on each failed connect or drop; registered
	/// while connected, it hears true on the next frame.
	/// </summary>
	public void RegisterUnRegisterOnConnectDelegate(OnOperationFinished pDelegate, bool pUnRegister = false)
	{
		if (pUnRegister)
		{
			mOnConnect -= pDelegate;
			mOnConnectLate -= pDelegate;
			return;
		}
		mOnConnect += pDelegate;
		if (IsConnected())
			mOnConnectLate += pDelegate;
	}

	public string GetCurrentServerIP()
	{
		return mCurrentServerIP;
	}

	public void SetCurrentServerIP(string pIP)
	{
		mCurrentServerIP = pIP;
	}

	public string GetVirtualCurrencyServerIP()
	{
		return mVirtualCurrencyServerIP;
	}

	public string GetRealCurrencyServerIP()
	{
		return mRealCurrencyServerIP;
	}

	public bool IsConnected()
	{
		return mClient != null && mConnected && mClient.isConnected;
	}

	/// <summary>
	/// Drops the connection and the session; nothing reconnects by itself after this.
	/// </summary>
	public void Disconnect()
	{
		mLoggedIn = false;
		mReconnecting = false;
		mReconnectTimer = -1.0f;
		mConnected = false;
		mConnectPending = false;
		if (mClient != null)
			mClient.Disconnect();
		GenLog.Log("{0}: Disconnect()", GetType().Name);
	}

	/// <summary>
	/// Connects anew to the current server address, starting a fresh session.
	/// </summary>
	public void Reconnect()
	{
		mReconnecting = false;
		mReconnectTimer = -1.0f;
		Connect();
	}

	public void SetAutoReconnect(bool pReconnect)
	{
		mAutoReconnect = pReconnect;
	}

	/// <summary>
	/// Reconnects pSeconds from now, after the scene that is being loaded has started.
	/// </summary>
	public void ReconnectTryOnLoad(float pSeconds)
	{
		mReconnecting = false;
		mReconnectTimer = pSeconds;
	}

	public void AuthenticateSelfToken()
	{
		GenericData aData = GenLocalDataCache.GetGenericData();
		MpokerMsg.ClientAuthInfoToken aMsg = new MpokerMsg.ClientAuthInfoToken();
		aMsg.mMsgNumber = -1;
		aMsg.mConnectionToken = aData.mAccessToken;
		aMsg.mMachineUUID = aData.mMachineUUID;
		aMsg.mMachineInfo = aData.mMachineInfo;
		aMsg.mReconnecting = mReconnecting ? (short)1 : (short)0;
		aMsg.mMajorVersion = mMajorVersion;
		aMsg.mMinorVersion = mMinorVersion;
		mNewLogin = false;
		SendAuth(NetworkMessageIDs.ClientSendsAuthConnToken, aMsg);
	}

	public void AuthenticateSelfEmailPwd(string pEmail, string pPassword, bool pNewLogin)
	{
		GenericData aData = GenLocalDataCache.GetGenericData();
		MpokerMsg.ClientAuthInfoEmailPWD aMsg = new MpokerMsg.ClientAuthInfoEmailPWD();
		aMsg.mMsgNumber = -1;
		aMsg.mEmail = pEmail;
		aMsg.mPassword = pPassword;
		aMsg.mMachineUUID = aData.mMachineUUID;
		aMsg.mMachineInfo = aData.mMachineInfo;
		aMsg.mNewLogin = pNewLogin ? 1 : 0;
		aMsg.mReconnecting = 0;
		aMsg.mMajorVersion = mMajorVersion;
		aMsg.mMinorVersion = mMinorVersion;
		mNewLogin = pNewLogin;
		SendAuth(NetworkMessageIDs.ClientSendsAuthUsernamePwd, aMsg);
	}

	public void AuthenticateSelfThirdPartyID(string pID, PlrAuthType pAuthType, string pToken, bool pNewLogin)
	{
		GenericData aData = GenLocalDataCache.GetGenericData();
		MpokerMsg.ClientAuthInfoID aMsg = new MpokerMsg.ClientAuthInfoID();
		aMsg.mMsgNumber = -1;
		aMsg.mThirdPartyIDType = (int)pAuthType;
		aMsg.mThirdPartyID = pID;
		aMsg.mThirdPartyToken = pToken;
		aMsg.mMachineUUID = aData.mMachineUUID;
		aMsg.mMachineInfo = aData.mMachineInfo;
		aMsg.mNewLogin = pNewLogin ? 1 : 0;
		aMsg.mReconnecting = 0;
		aMsg.mMajorVersion = mMajorVersion;
		aMsg.mMinorVersion = mMinorVersion;
		mNewLogin = pNewLogin;
		SendAuth(NetworkMessageIDs.ClientSendsAuthViaID, aMsg);
	}

	private void SendAuth(short pMsgID, MessageBase pMsg)
	{
		if (!IsConnected())
		{
			GenLog.LogWarning("{0}: {1} not sent: not connected", GetType().Name, NetworkMessageIDs.ToStr(pMsgID));
			return;
		}
		mClient.SendByChannel(pMsgID, pMsg, InternalMsgIDs.MsgChannelReliable);
	}

	/// <summary>
	/// Asks for a seat as the lobby set it up: PlayParam for the room, the room type's
	/// PlayerBetSettings for the player's choices.
	/// </summary>
	public void GameRoomRequest()
	{
		PlayParam aParam = GenLocalDataCache.GetPlayParam();
		PlayerData aPlayer = GenLocalDataCache.GetPlayerData();
		PlayerBetSettings aSettings = aPlayer.mPlayerBetSettings[MpRoomTypes.GetMatchSettingsIndex(aParam.mRoomType)];

		MpokerMsg.ClientRequestsRoom aMsg = new MpokerMsg.ClientRequestsRoom();
		aMsg.mRoomType = aParam.mRoomType;
		aMsg.mBetRank = aSettings.mBetRank;
		aMsg.mBuyInMax = aSettings.mBuyInMax;
		aMsg.mAutoReBuy = (short)aSettings.mAutoRefill;
		aMsg.mPlaySpeed = aParam.mPlaySpeed;
		aMsg.mTableSize = aParam.mPlayers;
		aMsg.mDoFilterDistance = aSettings.mDoFilterDistance;
		aMsg.mDistanceIndex = aSettings.mDistanceIndex;
		aMsg.mBetLimitType = MpBettingLimitType.MPBL_NoLimit;
		aMsg.mEvalType = MpEvalType.MPET_Hi;
		aMsg.mBuyInSelected = aParam.mBuyIn;
		aMsg.mName = aPlayer.mPlayerName;
		aMsg.mPicID = aPlayer.mPlayerProfileImgStr;
		aMsg.mToken = ClientMessageSender.mSessionToken;
		aMsg.mRoomID = aSettings.mRoomID;
		aMsg.mPassword = aSettings.mPassword;
		aMsg.mMsgNumber = ClientMessageSender.GetNextMessageIndex();
		ClientMessageSender.SendMessageUnReliable(NetworkMessageIDs.ClientMatchRequest, aMsg, aMsg.mMsgNumber, true);
	}

	public void GameRoomExit()
	{
		SendRoomMessage(NetworkMessageIDs.ClientSendsLeaveRoom);
	}

	public void GameRoomStandUP()
	{
		SendRoomMessage(NetworkMessageIDs.ClientSendsRoomStandUp);
	}

	/// <summary>
	/// Leave and stand up: the room reads both as GenMiscVec and needs only the sender.
	/// </summary>
	private void SendRoomMessage(short pMsgID)
	{
		MpokerMsg.GenMiscVec aData = new MpokerMsg.GenMiscVec();
		aData.mShorts = new short[0];
		aData.mInts = new int[0];
		aData.mLongs = new long[0];
		aData.mFloats = new float[0];
		aData.mStrings = new string[] { GenLocalDataCache.GetPlayerData().mPlayerID };
		aData.mToken = ClientMessageSender.mSessionToken;
		aData.mMsgNumber = ClientMessageSender.GetNextMessageIndex();
		ClientMessageSender.SendMessageUnReliable(pMsgID, aData, aData.mMsgNumber, true);
	}

	/// <summary>
	/// Numbered server messages are handled once, in order; each is acked even when it is a repeat.
	/// </summary>
	private static bool AcceptNumbered(short pMsgNo)
	{
		bool aProcess = ClientMessageSender.ShouldProcessMessage(pMsgNo);
		ClientMessageSender.TryAddMessageNoToAck(pMsgNo);
		return aProcess;
	}

	private void OnAuthInfoRequest(NetworkMessage pMsg)
	{
		MpokerMsg.ServerRequestClientForAuthInfo aMsg = pMsg.ReadMessage<MpokerMsg.ServerRequestClientForAuthInfo>();
		GenLog.Log("{0}: server version {1}.{2}", GetType().Name, aMsg.mMajorVersion, aMsg.mMinorVersion);
	}

	private void OnConnectionToken(NetworkMessage pMsg)
	{
		MpokerMsg.ServerSendConnectionToken aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendConnectionToken>();
		ClientMessageSender.UpdateToken(aMsg.mConnectionToken);
		// A reconnect goes on from the last message this client took; -1 is a new numbering.
		if (!mReconnecting || aMsg.mLastMessageSentByServerIndex < 0)
			ClientMessageSender.SetLastMessageReceived(aMsg.mLastMessageSentByServerIndex);
		ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);

		GenericData aData = GenLocalDataCache.GetGenericData();
		aData.mAccessToken = aMsg.mConnectionToken;
		GenLocalDataCache.SaveGenericData();
		PlayerPrefs.Save();

		mLoggedIn = true;
		mReconnecting = false;
		mErrorType = string.Empty;
		GenLog.Log("{0}: logged in", GetType().Name);
		FireDelegate(mNewLogin ? (int)MpokerOpCode.RegisterPlayerResponse : (int)MpokerOpCode.AuthenticateResponse, true);
	}

	private void OnPlayerDataFull(NetworkMessage pMsg)
	{
		MpokerMsg.ServerSendClientGameDataFull aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendClientGameDataFull>();
		if (!AcceptNumbered(aMsg.mMsgNumber))
			return;

		PlayerData aPlayer = GenLocalDataCache.GetPlayerData();
		aPlayer.mPlayerID = aMsg.mPlayerID;
		// The server sends no name (the name is kept on this device).
		if (!string.IsNullOrEmpty(aMsg.mPlayerName))
			aPlayer.mPlayerName = aMsg.mPlayerName;
		aPlayer.mPlayerCashDollars = aMsg.mChipsMoney;
		aPlayer.mPlayerCashAra = aMsg.mAraMoney;
		aPlayer.mPlayerWins = aMsg.mPlayerWins;
		aPlayer.mPlayerLosses = aMsg.mPlayerLosses;
		aPlayer.mPlayerTotalPlays = aMsg.mPlayerTotalPlays;
		aPlayer.mPlayerHighestBest = aMsg.mBiggestBet;
		aPlayer.mBestHand = aMsg.mBestHand;
		GenLocalDataCache.GetGenericData().mNumConcurrentPlayers = aMsg.mNumOnlinePlayers;
		GenLocalDataCache.SaveLocalData();

		FireDelegate((short)OperationCode.SendPlayerData, true);
	}

	private void OnAuthFailure(NetworkMessage pMsg)
	{
		MpokerMsg.ServerSendAuthFailure aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendAuthFailure>();
		mErrorType = aMsg.mAuthFailure;
		mLoggedIn = false;
		mReconnecting = false;
		GenLog.Log("{0}: log-in failed: {1}", GetType().Name, mErrorType);
		FireDelegate(mNewLogin ? (int)MpokerOpCode.RegisterPlayerResponse : (int)MpokerOpCode.AuthenticateResponse, false);
	}

	private void OnMatchData(NetworkMessage pMsg)
	{
		MpokerMsg.ServerMatchData aMsg = pMsg.ReadMessage<MpokerMsg.ServerMatchData>();
		if (!AcceptNumbered(aMsg.mMsgNumber))
			return;

		GenLog.Log("{0}: match {1}: {2}", GetType().Name, aMsg.mMatchSuccess ? "found" : "failed", aMsg.mStatusMessage);
		if (!aMsg.mMatchSuccess)
			return;
		if (NetGameUtil.IsTeenPattiVariants(GenLocalDataCache.GetPlayParam().mRoomType))
			LoadGameScene(TeenPattiTableScene);
		else
			LoadGameScene(TexasTableScene);
	}

	/// <summary>
	/// 201 carries a game type; its family's lobby is loaded, as GameUIMain picks it.
	/// </summary>
	private void OnLoadScene(NetworkMessage pMsg)
	{
		MpokerMsg.GenShortData aMsg = pMsg.ReadMessage<MpokerMsg.GenShortData>();
		if (!AcceptNumbered(aMsg.mMsgNumber))
			return;

		if (NetGameUtil.IsGameTypeTeenPattiVariants(aMsg.mVal))
			LoadGameScene("05TeenPattiLobby");
		else if (NetGameUtil.IsGameTypeTexasVariants(aMsg.mVal))
			LoadGameScene("03main_screen");
		else
			LoadGameScene("02Game_select");
	}

	/// <summary>
	/// 197 and 305 have no payload class: only their leading message number is read, to ack it.
	/// </summary>
	private void OnUndecodedMessage(NetworkMessage pMsg)
	{
		short aMsgNo = (short)pMsg.reader.ReadPackedUInt32();
		AcceptNumbered(aMsgNo);
		GenLog.Log("{0}: {1} received", GetType().Name, NetworkMessageIDs.ToStr(pMsg.msgType));
	}

	private void OnServerEvent(NetworkMessage pMsg)
	{
		ServerEvent aEvent = NetMessageUtil.CreateServerEvent(pMsg);
		if (aEvent == null)
			return;

		if (mEventManager == null)
		{
			GameObject aObj = GameObject.FindGameObjectWithTag("MpClientEventManager");
			if (aObj != null)
				mEventManager = aObj.GetComponent<MpEventManager>();
		}
		if (mEventManager != null)
			mEventManager.AddEvent(aEvent);
		else
			GenLog.LogWarning("{0}: no MpClientEventManager for event {1}", GetType().Name, aEvent.mID);
	}
}
