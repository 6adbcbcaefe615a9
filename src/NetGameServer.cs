/*
 * Serves the lobby half of the game as a Unity component. It builds its collaborators in Start in
 * a fixed order: database first, then event manager, bot manager, room manager and dispatcher,
 * then the network handlers. The email, id and token log-ins all end in LoginPlayer, which keeps
 * mPlayers, mPlayersByToken and mTokens in step. Later client messages pass OnClientMessage: lobby
 * requests become ServerEvents for the event manager, and table messages go to the player's
 * NetGameRoom. The event manager hands every outgoing event to the dispatcher, except the bot ids,
 * which go through OnBotEvent.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The game server: opens the database, makes the event manager, room manager, bots and the
/// dispatcher, listens for clients, logs them in, answers the lobby requests, seats players in
/// rooms and hands their table messages to the room. Each frame the dispatcher's resends and acks
/// go out and the database is kept alive. A player whose connection drops is kept for
/// MpDefaults.ConnectionTimeOut seconds for a reconnect by token, then removed and saved.
/// </summary>
public class NetGameServer : MonoBehaviour
{
	/// <summary>
	/// A logged-in player (or one waiting to reconnect).
	/// </summary>
	public class AuthenticatedPlayer
	{
		/// <summary>
		/// Key of this player in mPlayers; the bots' and rooms' lookups by player id rely on it
		/// matching.
		/// </summary>
		public string mPlayerID;
		public string mName;
		public string mPicID;
		/// <summary>
		/// Replaced at each log-in; FindByConnection only matches it while the player is connected,
		/// so a waiting player's old connection id is never matched.
		/// </summary>
		public int mConnectionID;
		public short mPlayerType;

		/// <summary>
		/// Key in mPlayersByToken; LoginPlayer drops the old key before storing the new one, so
		/// each player has one token entry.
		/// </summary>
		public string mToken;
		/// <summary>
		/// The stored log-in row itself; RemoveAuthPlayer and ChangePassword change it and write it
		/// back.
		/// </summary>
		public PlrAuthData mAuthData;
		// The room the player sits or watches in, null in the lobby.
		public Room mRoom;
		// Seconds left to reconnect; negative while connected.
		public float mDisconnectTimer = -1.0f;
	}

	// Settings (the host sets them from its command line).
	public int mServerPort = 7777;
	public string mDbConnectionString = "Server=127.0.0.1;Port=3306;Database=gamedb;Uid=game;Pwd=game;";
	/// <summary>
	/// Where a room posts its rake report (NetGameRoom.SendRakeToServer), one post to each.
	/// </summary>
	public string[] mRakeUploadURLs = new string[] { "http://127.0.0.1:8089/rake", "http://127.0.0.1:8089/bin", "http://127.0.0.1:8089/galnoro/rackUpload.php" };
	/// <summary>
	/// The LAN announce ("address:port" for NetLanUDPListener) goes to this target; empty sends none.
	/// </summary>
	public string mLanAnnounceTarget = "127.0.0.1";
	/// <summary>
	/// Destination port of the LAN announce; mLanAnnounceLocalPort is the port the broadcaster
	/// sends from.
	/// </summary>
	public int mLanAnnouncePort = 19402;
	public int mLanAnnounceLocalPort = 19401;
	/// <summary>
	/// Address written into the announce text, joined with the port the server really listens on.
	/// </summary>
	public string mLanAnnounceAddress = "127.0.0.1";
	public float mLanAnnounceInterval = 5.0f;
	/// <summary>
	/// Passed to the DBManager constructor in Start.
	/// </summary>
	public float mDbAutoSaveTime = 5.0f;

	/// <summary>
	/// Set in Awake and again in Start; OnDestroy clears it only if it still points at this
	/// instance.
	/// </summary>
	public static NetGameServer mInstance = null;

	/// <summary>
	/// Both numbers go to each new connection in the auth-info request.
	/// </summary>
	public const uint MajorVersion = 1;
	public const uint MinorVersion = 0;
	const string mUserIDSalt = "";

	DBManager mDBManager;
	DbMySqlAdaptor mDbAdaptor;
	MpEventManager mEvManager;
	BotManager mBotManager;
	ServerRoomManager mRoomManager;
	ServerEventDispatch mDispatch;
	NetLanUDPBroadcast mLanBroadcast;
	/// <summary>
	/// Starts at zero, so the first announce goes out on the first Update after Start.
	/// </summary>
	float mLanTimer;
	/// <summary>
	/// Set after the first broadcast failure and never reset, so the warning is logged once per
	/// run.
	/// </summary>
	bool mLanWarned;

	/// <summary>
	/// Players by id, both connected and waiting to reconnect; only RemoveAuthPlayer takes an entry
	/// out.
	/// </summary>
	Dictionary<string, AuthenticatedPlayer> mPlayers = new Dictionary<string, AuthenticatedPlayer>();
	/// <summary>
	/// Current token to player; one entry per player in mPlayers, kept in step by LoginPlayer and
	/// RemoveAuthPlayer.
	/// </summary>
	Dictionary<string, AuthenticatedPlayer> mPlayersByToken = new Dictionary<string, AuthenticatedPlayer>();
	// Every token handed out since the start, to its player: a token log-in after the reconnect
	// time is still known.
	Dictionary<string, string> mTokens = new Dictionary<string, string>();
	// Room configs per room type, read from ServerManagementData at the start.
	Dictionary<int, ServerManagementData> mRoomConfigs = new Dictionary<int, ServerManagementData>();

	/// <summary>
	/// Awake runs before any Start, so other components can reach mInstance from their own Start.
	/// </summary>
	void Awake()
	{
		mInstance = this;
	}

	void Start()
	{
		mInstance = this;

		mDBManager = new DBManager(mDbAutoSaveTime);
		mDbAdaptor = new DbMySqlAdaptor();
		mDBManager.OpenDB(mDbAdaptor, mDbConnectionString);
		// Without a database no tables are made and no room configs are read; the server still
		// listens, and GetRoomConfigJson then returns null for every room type.
		if (!mDBManager.IsDBInitialized())
		{
			GenLog.LogError("{0}: Start(): The database could not be opened ({1})", GetType().Name, mDbConnectionString);
		}
		else
		{
			// Each table is made from the shape of a fresh row object; room configs are read only
			// after their table exists.
			mDBManager.CreateTable(new PlrAuthData());
			mDBManager.CreateTable(new PlrGameData());
			mDBManager.CreateTable(new ServerManagementData());
			LoadRoomConfigs();
		}

		GameObject aEvObj = new GameObject("MpEventManager");
		mEvManager = aEvObj.AddComponent<MpEventManager>();
		// Registration needs mEvManager, so it follows the event manager's creation.
		RegisterEventHandlers();

		GameObject aBotObj = new GameObject("BotManager");
		mBotManager = aBotObj.AddComponent<BotManager>();
		// The bot manager gets the event manager's object before its handlers are registered.
		mBotManager.EventManagerObj = aEvObj;
		RegisterBotHandlers();

		GameObject aRoomObj = new GameObject("ServerRoomManager");
		mRoomManager = aRoomObj.AddComponent<ServerRoomManager>();
		mRoomManager.HousekeepingInterval = 5.0f;

		// Made after the bot and event managers it takes; it must exist before Listen, since every
		// handler below sends through it.
		mDispatch = new ServerEventDispatch(this, mBotManager, mEvManager);

		NetworkServer.RegisterHandler(MsgType.Connect, OnClientConnected);
		NetworkServer.RegisterHandler(MsgType.Disconnect, OnClientDisconnected);
		NetworkServer.RegisterHandler(NetworkMessageIDs.ClientSendsAuthUsernamePwd, OnAuthEmail);
		NetworkServer.RegisterHandler(NetworkMessageIDs.ClientSendsAuthViaID, OnAuthID);
		NetworkServer.RegisterHandler(NetworkMessageIDs.ClientSendsAuthConnToken, OnAuthToken);
		// Every id here goes through OnClientMessage; ReadClientMessage must also know its body
		// type, or the body is read as GenIntData.
		short[] aClientIDs = new short[] {
			NetworkMessageIDs.ClientSendsAck, NetworkMessageIDs.ClientSendsStateSync, NetworkMessageIDs.ClientSendsNewPassword,
			NetworkMessageIDs.ClientSendsGameOptions, NetworkMessageIDs.ClientSendsTipsDealer, NetworkMessageIDs.ClientRequestsPlayerPlayStats,
			NetworkMessageIDs.ClientRequestRoomStats, NetworkMessageIDs.ClientSendsRatholeRequest, NetworkMessageIDs.ClientRequestRoomConfig,
			NetworkMessageIDs.ClientSendsPlayerConfig, NetworkMessageIDs.ClientRequestsTableConfig, NetworkMessageIDs.ClientRequestsPrivateTableConfig,
			NetworkMessageIDs.ClientRequestGameData, NetworkMessageIDs.ClientMatchRequest, NetworkMessageIDs.ClientSendsMoveTexas,
			NetworkMessageIDs.ClientSendsVariationPick, NetworkMessageIDs.ClientSendsCardPickToDrop, NetworkMessageIDs.ClientSendsChatText,
			NetworkMessageIDs.ClientSendsReBuyInfo, NetworkMessageIDs.ClientSendsLeaveRoom, NetworkMessageIDs.ClientSendsRoomStandUp,
			NetworkMessageIDs.ClientSendsTeenPattiMove, NetworkMessageIDs.ClientSendsPlayerCardSeen, NetworkMessageIDs.ClientRequestsSideShow,
			NetworkMessageIDs.ClientSendsSideShowResult, NetworkMessageIDs.ClientRequestsAddFriend };
		foreach (short aID in aClientIDs)
		{
			NetworkServer.RegisterHandler(aID, OnClientMessage);
		}
		// A failed Listen is only logged; Start goes on to the LAN announce.
		if (NetworkServer.Listen(mServerPort))
			GenLog.Log("{0}: Listening on port {1}", GetType().Name, mServerPort);
		else
			GenLog.LogError("{0}: Failed to listen on port {1}", GetType().Name, mServerPort);

		if (!string.IsNullOrEmpty(mLanAnnounceTarget))
		{
			try
			{
				mLanBroadcast = new NetLanUDPBroadcast(mLanAnnounceLocalPort, mLanAnnouncePort, mLanAnnounceTarget);
				// NetworkServer.listenPort is the port actually bound, so the announce gives e.g.
				// "address:7777" for the default mServerPort.
				mLanBroadcast.LoadMessage(mLanAnnounceAddress + ":" + NetworkServer.listenPort);
			}
			catch (Exception e)
			{
				GenLog.LogError("{0}: LAN announce disabled: {1}", GetType().Name, e.Message);
				// With no broadcaster, Update skips the announce altogether.
				mLanBroadcast = null;
			}
		}
	}

	void Update()
	{
		float aDt = Time.deltaTime;

		// Resends and acks go out before the database update and the reconnect timers, in every
		// frame.
		mDispatch.DispatchUnsentMessages(aDt);
		mDispatch.SendAcks(aDt);
		mDBManager.Update();

		// Players whose reconnect time ran out leave their room and the server.
		List<AuthenticatedPlayer> aGone = new List<AuthenticatedPlayer>();
		// Gone players are gathered first: removing from mPlayers while enumerating its Values
		// would throw.
		foreach (AuthenticatedPlayer aPlr in mPlayers.Values)
		{
			// A connected player has -1 and is skipped; only a running countdown is decreased.
			if (aPlr.mDisconnectTimer < 0.0f)
				continue;
			aPlr.mDisconnectTimer -= aDt;
			// The timer starts at MpDefaults.ConnectionTimeOut on disconnect and drops by the
			// frame time each frame. In the frame it first goes below zero the player is
			// collected, and is then removed in that same frame.
			if (aPlr.mDisconnectTimer < 0.0f)
				aGone.Add(aPlr);
		}
		foreach (AuthenticatedPlayer aPlr in aGone)
		{
			GenLog.Log("{0}: Player {1} did not reconnect, removing.", GetType().Name, aPlr.mPlayerID);
			// LeaveRoom runs first, while the player still has its room, so the seat is saved and
			// the engine takes it out. RemoveAuthPlayer then clears the lookups and marks the
			// player offline.
			LeaveRoom(aPlr, true);
			RemoveAuthPlayer(aPlr);
		}

		if (mLanBroadcast != null)
		{
			mLanTimer -= aDt;
			if (mLanTimer <= 0.0f)
			{
				// Reset before the send, so a failing broadcast is still tried only once per
				// interval.
				mLanTimer = mLanAnnounceInterval;
				try
				{
					mLanBroadcast.BroadCast();
				}
				catch (Exception e)
				{
					// Nobody listening on loopback makes every other send fail; said once.
					if (!mLanWarned)
						GenLog.LogWarning("{0}: LAN announce failed: {1}", GetType().Name, e.Message);
					mLanWarned = true;
				}
			}
		}
	}

	void OnDestroy()
	{
		// The network shuts down before the database closes; mDBManager can be null if Start never
		// ran.
		NetworkServer.Shutdown();
		if (mDBManager != null)
			mDBManager.CloseDB();
		if (mInstance == this)
			mInstance = null;
	}

	#region PLAYERS
	/// <summary>
	/// A null id returns null: Dictionary.TryGetValue would throw on a null key.
	/// </summary>
	public AuthenticatedPlayer GetAuthPlayer(string pPlayerID)
	{
		AuthenticatedPlayer aPlr = null;
		if (pPlayerID != null)
			mPlayers.TryGetValue(pPlayerID, out aPlr);
		return aPlr;
	}

	public AuthenticatedPlayer GetAuthPlayerFromToken(string pToken)
	{
		AuthenticatedPlayer aPlr = null;
		if (pToken != null)
			mPlayersByToken.TryGetValue(pToken, out aPlr);
		return aPlr;
	}

	/// <summary>
	/// Saves a seated player's chips and stats (after each hand and when leaving).
	/// </summary>
	public void UpdatePlayerData(Player pPlayer)
	{
		// Reads the stored row, lets PlrUpdateGameData overwrite it from the seat and room, and
		// writes it back. A player without a stored row is only logged and nothing is saved.
		PlrGameData aGameData = new PlrGameData();
		if (!mDBManager.GetData(pPlayer.mPlayerID, aGameData))
		{
			GenLog.LogError("{0}: UpdatePlayerData(): No game data for {1}", GetType().Name, pPlayer.mPlayerID);
			return;
		}
		AuthenticatedPlayer aAuth = GetAuthPlayer(pPlayer.mPlayerID);
		// Bots have no entry in mPlayers, so their update gets a null room.
		NetGameUtil.PlrUpdateGameData(pPlayer, aGameData, aAuth != null ? aAuth.mRoom : null);
		mDBManager.UpdateData(pPlayer.mPlayerID, aGameData);
	}

	/// <summary>
	/// The token stays in mTokens, so a token log-in after removal still finds the player. The
	/// dispatcher's message cache for the id is dropped, and the row is stored with mIsOnline 0.
	/// </summary>
	private void RemoveAuthPlayer(AuthenticatedPlayer pPlr)
	{
		mPlayers.Remove(pPlr.mPlayerID);
		if (pPlr.mToken != null)
			mPlayersByToken.Remove(pPlr.mToken);
		mDispatch.RemoveFromMessageCache(pPlr.mPlayerID);
		pPlr.mAuthData.mIsOnline = 0;
		mDBManager.UpdateData(pPlr.mPlayerID, pPlr.mAuthData);
	}

	/// <summary>
	/// Linear scan over all players; a player waiting to reconnect is skipped even if its old
	/// connection id matches.
	/// </summary>
	private AuthenticatedPlayer FindByConnection(int pConnID)
	{
		foreach (AuthenticatedPlayer aPlr in mPlayers.Values)
		{
			if (aPlr.mConnectionID == pConnID && aPlr.mDisconnectTimer < 0.0f)
				return aPlr;
		}
		return null;
	}

	/// <summary>
	/// Counts only connected players; the count goes out with the player's full data.
	/// </summary>
	private int NumPlayersOnline()
	{
		int aNum = 0;
		foreach (AuthenticatedPlayer aPlr in mPlayers.Values)
		{
			if (aPlr.mDisconnectTimer < 0.0f)
				aNum++;
		}
		return aNum;
	}
	#endregion PLAYERS

	#region CONNECTION_AND_LOGIN
	/// <summary>
	/// First message on a new connection, asking the client to log in. It carries MsgBroadCastID
	/// instead of a per-player number, as no player is bound to the connection yet.
	/// </summary>
	private void OnClientConnected(NetworkMessage pMsg)
	{
		GenLog.Log("{0}: Client connected: {1}", GetType().Name, pMsg.conn.connectionId);
		MpokerMsg.ServerRequestClientForAuthInfo aReq = new MpokerMsg.ServerRequestClientForAuthInfo();
		aReq.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
		aReq.mMajorVersion = MajorVersion;
		aReq.mMinorVersion = MinorVersion;
		aReq.mCryptoPublicKey = string.Empty;
		mDispatch.SendMessageToClientReliable(pMsg.conn.connectionId, NetworkMessageIDs.ServerRequestsAuthInfo, aReq);
	}

	private void OnClientDisconnected(NetworkMessage pMsg)
	{
		AuthenticatedPlayer aPlr = FindByConnection(pMsg.conn.connectionId);
		GenLog.Log("{0}: Client disconnected: {1} ({2})", GetType().Name, pMsg.conn.connectionId, aPlr != null ? aPlr.mPlayerID : "not logged in");
		// A connection that never logged in leaves no state to clear.
		if (aPlr == null)
			return;
		// The player stays in mPlayers and in its seat; Update removes it when this countdown runs
		// out, unless a log-in takes it over first.
		aPlr.mDisconnectTimer = MpDefaults.ConnectionTimeOut;
		if (aPlr.mRoom != null)
			RoomOf(aPlr).PlayerDisconnected(aPlr.mPlayerID);
	}

	private void OnAuthEmail(NetworkMessage pMsg)
	{
		MpokerMsg.ClientAuthInfoEmailPWD aMsg = pMsg.ReadMessage<MpokerMsg.ClientAuthInfoEmailPWD>();
		int aConnID = pMsg.conn.connectionId;
		// Empty email or password is refused before any database lookup.
		if (string.IsNullOrEmpty(aMsg.mEmail) || string.IsNullOrEmpty(aMsg.mPassword))
		{
			SendAuthFailure(aConnID, "InvalidEmailOrPassword");
			return;
		}
		// The new row is built from the message; its player id is the key used to look for a
		// stored account.
		PlrAuthData aNew = NetGameUtil.PlrAuthDataCreate(aMsg, mUserIDSalt);
		PlrAuthData aStored = new PlrAuthData();
		bool aExists = mDBManager.GetData(aNew.mPlayerID, aStored);
		// A nonzero mNewLogin asks to register; zero asks to log in to an existing account.
		if (aMsg.mNewLogin != 0)
		{
			if (aExists)
			{
				SendAuthFailure(aConnID, "EmailAlreadyRegistered");
				return;
			}
			// The display name is the email's text before its first '@'.
			aNew.name = aMsg.mEmail.Split('@')[0];
			LoginPlayer(aConnID, aNew, true, false);
		}
		else
		{
			if (!aExists)
			{
				SendAuthFailure(aConnID, "EmailNotRegistered");
				return;
			}
			// The password is checked against the stored hash, not against the row just built.
			if (!NetGameUtil.PasswordHashCheck(aMsg.mPassword, aStored.mPasswordHash))
			{
				SendAuthFailure(aConnID, "InvalidPassword");
				return;
			}
			// Stored again with a new salt: an older unsalted MD5 hash is replaced.
			aStored.mPasswordHash = aNew.mPasswordHash;
			// Only hash, machine data and log-in time come from the new row; the stored name,
			// status and token are kept.
			aStored.mMachineUUID = aNew.mMachineUUID;
			aStored.mMachineData = aNew.mMachineData;
			aStored.mLastLoginTime = aNew.mLastLoginTime;
			LoginPlayer(aConnID, aStored, false, false);
		}
	}

	/// <summary>
	/// Device (guest) and third-party id log-in: the first log-in of an id registers it.
	/// </summary>
	private void OnAuthID(NetworkMessage pMsg)
	{
		// Finds or registers the account by the player id derived from the third-party id, then
		// logs in through LoginPlayer.
		MpokerMsg.ClientAuthInfoID aMsg = pMsg.ReadMessage<MpokerMsg.ClientAuthInfoID>();
		int aConnID = pMsg.conn.connectionId;
		// An empty third-party id gets no row at all and is refused as InvalidID.
		PlrAuthData aNew = string.IsNullOrEmpty(aMsg.mThirdPartyID) ? null : NetGameUtil.PlrAuthDataCreate(aMsg, mUserIDSalt);
		if (aNew == null)
		{
			SendAuthFailure(aConnID, "InvalidID");
			return;
		}
		PlrAuthData aStored = new PlrAuthData();
		if (mDBManager.GetData(aNew.mPlayerID, aStored))
		{
			// A known id keeps its stored row; only machine data and log-in time are refreshed.
			aStored.mMachineData = aNew.mMachineData;
			aStored.mLastLoginTime = aNew.mLastLoginTime;
			LoginPlayer(aConnID, aStored, false, false);
		}
		else
		{
			// A new account without a name is called "Guest" followed by the first four characters
			// of its player id.
			if (string.IsNullOrEmpty(aNew.name))
				aNew.name = "Guest" + aNew.mPlayerID.Substring(0, 4);
			LoginPlayer(aConnID, aNew, true, false);
		}
	}

	/// <summary>
	/// Token log-in; with mReconnecting set the player's message numbering goes on (reconnect).
	/// </summary>
	private void OnAuthToken(NetworkMessage pMsg)
	{
		// Resolves the token to a player id in memory or in the stored rows, then checks it
		// against the player's row before logging in.
		MpokerMsg.ClientAuthInfoToken aMsg = pMsg.ReadMessage<MpokerMsg.ClientAuthInfoToken>();
		int aConnID = pMsg.conn.connectionId;
		string aPlayerID = null;
		PlrAuthData aStored = new PlrAuthData();
		// An empty token skips both lookups; aPlayerID stays null and the log-in is refused below.
		if (!string.IsNullOrEmpty(aMsg.mConnectionToken) && !mTokens.TryGetValue(aMsg.mConnectionToken, out aPlayerID))
		{
			// A token handed out before the server restarted is found in the stored log-ins.
			object[] aRow = mDbAdaptor.FetchDataRow(aStored.GetTableName(), "mAuthToken", aMsg.mConnectionToken);
			if (aRow != null)
			{
				aStored.ToSelf(aRow);
				aPlayerID = aStored.mPlayerID;
			}
		}
		if (string.IsNullOrEmpty(aPlayerID))
		{
			SendAuthFailure(aConnID, "InvalidToken");
			return;
		}
		// The stored row must still carry this same token. A token that a later log-in has
		// replaced is refused, although mTokens still maps it.
		if (!mDBManager.GetData(aPlayerID, aStored) || aStored.mAuthToken != aMsg.mConnectionToken)
		{
			SendAuthFailure(aConnID, "InvalidToken");
			return;
		}
		aStored.mLastLoginTime = DateTime.Now;
		// A nonzero mReconnecting keeps the token and the message numbering; see LoginPlayer.
		LoginPlayer(aConnID, aStored, false, aMsg.mReconnecting != 0);
	}

	/// <summary>
	/// The reason text goes to the client as-is, e.g. "InvalidToken".
	/// </summary>
	private void SendAuthFailure(int pConnID, string pReason)
	{
		GenLog.Log("{0}: Log-in failed on connection {1}: {2}", GetType().Name, pConnID, pReason);
		MpokerMsg.ServerSendAuthFailure aMsg = new MpokerMsg.ServerSendAuthFailure();
		aMsg.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
		aMsg.mAuthFailure = pReason;
		mDispatch.SendMessageToClientReliable(pConnID, NetworkMessageIDs.ServerSendAuthFailure, aMsg);
	}

	/// <summary>
	/// Stores the log-in, hands out a new token (151) and sends the player's data (152). A player
	/// still on the server (in a room or waiting to reconnect) is taken over by this connection.
	/// </summary>
	private void LoginPlayer(int pConnID, PlrAuthData pAuth, bool pNewPlayer, bool pReconnecting)
	{
		// Writes the log-in to the database, binds the connection to the player entry, then sends
		// the token and queues the full player data.
		PlrGameData aGameData = new PlrGameData();
		// A new player gets a token and an online row, plus a fresh game row carrying the same
		// name and status.
		if (pNewPlayer)
		{
			pAuth.mAuthToken = NetGameUtil.TokenCreate(pAuth, mUserIDSalt);
			pAuth.mIsOnline = 1;
			mDBManager.AddData(pAuth);
			aGameData = NetGameUtil.PlrGameDataCreate(pAuth.mPlayerID);
			aGameData.name = pAuth.name;
			aGameData.status = pAuth.status;
			mDBManager.AddData(aGameData);
		}
		else
		{
			// A reconnect keeps the token the client already holds; any other log-in, or a row
			// without a token, gets a new one.
			if (!pReconnecting || string.IsNullOrEmpty(pAuth.mAuthToken))
				pAuth.mAuthToken = NetGameUtil.TokenCreate(pAuth, mUserIDSalt);
			pAuth.mIsOnline = 1;
			mDBManager.UpdateData(pAuth.mPlayerID, pAuth);
			// A known account without a game row gets a fresh one, so the player data sent below
			// always exists.
			if (!mDBManager.GetData(pAuth.mPlayerID, aGameData))
			{
				aGameData = NetGameUtil.PlrGameDataCreate(pAuth.mPlayerID);
				mDBManager.AddData(aGameData);
			}
		}
		// Old tokens stay here; OnAuthToken refuses them by checking the stored row.
		mTokens[pAuth.mAuthToken] = pAuth.mPlayerID;

		// A player already on the server, in a room or waiting to reconnect, is rebound to this
		// connection. Its old token is dropped from mPlayersByToken, so messages still carrying it
		// are dropped as unknown.
		AuthenticatedPlayer aPlr = GetAuthPlayer(pAuth.mPlayerID);
		if (aPlr == null)
		{
			aPlr = new AuthenticatedPlayer();
			aPlr.mPlayerID = pAuth.mPlayerID;
			aPlr.mPicID = string.Empty;
			aPlr.mPlayerType = Player.HUMANPLAYER;
			mPlayers.Add(aPlr.mPlayerID, aPlr);
		}
		else if (aPlr.mToken != null)
		{
			mPlayersByToken.Remove(aPlr.mToken);
		}
		aPlr.mName = string.IsNullOrEmpty(pAuth.name) ? pAuth.mPlayerID : pAuth.name;
		aPlr.mAuthData = pAuth;
		aPlr.mConnectionID = pConnID;
		// Stops any reconnect countdown started by a disconnect.
		aPlr.mDisconnectTimer = -1.0f;
		aPlr.mToken = pAuth.mAuthToken;
		mPlayersByToken[aPlr.mToken] = aPlr;

		// A new session numbers its messages from 0 again, both ways.
		if (!pReconnecting)
			mDispatch.RemoveFromMessageCache(aPlr.mPlayerID);
		// A player still in a room is handed back to it on the new connection.
		if (aPlr.mRoom != null)
			RoomOf(aPlr).ReConnectPlayer(aPlr.mPlayerID, pConnID);

		MpokerMsg.ServerSendConnectionToken aToken = new MpokerMsg.ServerSendConnectionToken();
		aToken.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
		// PeekMessageIndex gives the next number the dispatcher will use, so the client is told
		// the one before: next 7 means 6 was last sent.
		aToken.mLastMessageSentByServerIndex = (short)(mDispatch.PeekMessageIndex(aPlr.mPlayerID) - 1);
		aToken.mConnectionToken = aPlr.mToken;
		// The token goes straight to the dispatcher; the player data below goes as an event
		// through the event manager and OnServerEvent.
		mDispatch.SendMessageToClientReliable(pConnID, NetworkMessageIDs.ServerSendConnToken, aToken);
		GenLog.Log("{0}: Player {1} logged in on connection {2}{3}", GetType().Name, aPlr.mPlayerID, pConnID, pNewPlayer ? " (new)" : "");

		ServerEvent aEvent = new ServerEvent(ServerEventIDs.ServerSendClientPlrDataFull, aPlr.mPlayerID);
		aEvent.mParams.AddLast(aGameData);
		aEvent.mParams.AddLast(NumPlayersOnline());
		mEvManager.AddEvent(aEvent);
	}
	#endregion CONNECTION_AND_LOGIN

	#region CLIENT_MESSAGES
	/// <summary>
	/// Every message after the log-in: token to player, order check and ack, then its handling.
	/// </summary>
	private void OnClientMessage(NetworkMessage pMsg)
	{
		// Reads the body, handles acks, resolves the token to a player, passes the order check and
		// queues the ack, then answers the lobby request or forwards it to the room.
		short aID = pMsg.msgType;
		MessageBase aBody = ReadClientMessage(pMsg);
		if (aBody == null)
			return;
		// Every body type from ReadClientMessage must have public fields named mToken (string) and
		// mMsgNumber (short), read here by reflection.
		string aToken = (string)aBody.GetType().GetField("mToken").GetValue(aBody);
		short aMsgNo = (short)aBody.GetType().GetField("mMsgNumber").GetValue(aBody);

		// Acks skip the token lookup and the order check, and are not themselves acked.
		if (aID == NetworkMessageIDs.ClientSendsAck)
		{
			mDispatch.AckReceived(aToken, ((MpokerMsg.GenShortVec)aBody).mShortVec);
			return;
		}
		AuthenticatedPlayer aPlr = GetAuthPlayerFromToken(aToken);
		if (aPlr == null)
		{
			GenLog.LogWarning("{0}: Message {1} with an unknown token dropped.", GetType().Name, NetworkMessageIDs.ToStr(aID));
			return;
		}
		// The ack is queued whatever ShouldProcessMessage decides; only the handling depends on
		// it.
		bool aProcess = mDispatch.ShouldProcessMessage(aPlr.mPlayerID, aMsgNo);
		mDispatch.AddAckDataToSend(aPlr.mPlayerID, aMsgNo);
		if (!aProcess)
			return;

		switch (aID)
		{
			case NetworkMessageIDs.ClientRequestRoomStats: SendRoomStats(aPlr, (MpokerMsg.RoomConfigData)aBody); break;
			case NetworkMessageIDs.ClientRequestRoomConfig: SendRoomConfigs(aPlr, (MpokerMsg.RoomConfigData)aBody); break;
			case NetworkMessageIDs.ClientRequestsTableConfig: SendTableOptions(aPlr, (MpokerMsg.RoomConfigData)aBody, ServerEventIDs.ServerSendsTableOptions); break;
			case NetworkMessageIDs.ClientRequestsPrivateTableConfig: SendTableOptions(aPlr, (MpokerMsg.RoomConfigData)aBody, ServerEventIDs.ServerSendsTableOptionsPrivate); break;
			case NetworkMessageIDs.ClientSendsRatholeRequest: SendRathole(aPlr, (MpokerMsg.GenMiscVec)aBody); break;
			case NetworkMessageIDs.ClientRequestsPlayerPlayStats: SendPlayStats(aPlr, (MpokerMsg.GenIntData)aBody); break;
			case NetworkMessageIDs.ClientSendsNewPassword: ChangePassword(aPlr, (MpokerMsg.GenStringVec)aBody); break;
			case NetworkMessageIDs.ClientRequestsAddFriend: AddFriend(aPlr, (MpokerMsg.GenStringVec)aBody); break;
			case NetworkMessageIDs.ClientRequestGameData: SendGameData(aPlr); break;
			case NetworkMessageIDs.ClientMatchRequest: MatchRequest(aPlr, (MpokerMsg.ClientRequestsRoom)aBody); break;
			// Everything not answered here goes to the room: moves, chat, rebuy, state sync,
			// options, tips, leave and stand-up.
			default: ToRoom(aPlr, aID, aBody, pMsg.conn.connectionId); break;
		}
	}

	/// <summary>
	/// The body type per id must match what the client wrote. Ids not listed fall to GenIntData:
	/// the player config, stats, game data, variation pick, card seen and both side-show messages.
	/// </summary>
	private MessageBase ReadClientMessage(NetworkMessage pMsg)
	{
		switch (pMsg.msgType)
		{
			case NetworkMessageIDs.ClientSendsAck: return pMsg.ReadMessage<MpokerMsg.GenShortVec>();
			case NetworkMessageIDs.ClientSendsStateSync: return pMsg.ReadMessage<MpokerMsg.GenShortData>();
			case NetworkMessageIDs.ClientRequestsAddFriend:
			case NetworkMessageIDs.ClientSendsNewPassword: return pMsg.ReadMessage<MpokerMsg.GenStringVec>();
			case NetworkMessageIDs.ClientRequestRoomStats:
			case NetworkMessageIDs.ClientRequestRoomConfig:
			case NetworkMessageIDs.ClientRequestsTableConfig:
			case NetworkMessageIDs.ClientRequestsPrivateTableConfig: return pMsg.ReadMessage<MpokerMsg.RoomConfigData>();
			case NetworkMessageIDs.ClientSendsRatholeRequest:
			case NetworkMessageIDs.ClientSendsGameOptions:
			case NetworkMessageIDs.ClientSendsTipsDealer:
			case NetworkMessageIDs.ClientSendsLeaveRoom:
			case NetworkMessageIDs.ClientSendsRoomStandUp: return pMsg.ReadMessage<MpokerMsg.GenMiscVec>();
			case NetworkMessageIDs.ClientMatchRequest: return pMsg.ReadMessage<MpokerMsg.ClientRequestsRoom>();
			case NetworkMessageIDs.ClientSendsMoveTexas:
			case NetworkMessageIDs.ClientSendsTeenPattiMove: return pMsg.ReadMessage<MpokerMsg.ClientMove>();
			case NetworkMessageIDs.ClientSendsCardPickToDrop: return pMsg.ReadMessage<MpokerMsg.GenDualShortVec>();
			case NetworkMessageIDs.ClientSendsChatText: return pMsg.ReadMessage<MpokerMsg.GenText>();
			case NetworkMessageIDs.ClientSendsReBuyInfo: return pMsg.ReadMessage<MpokerMsg.ClientSendsReBuyInfo>();
			default: return pMsg.ReadMessage<MpokerMsg.GenIntData>();
		}
	}

	/// <summary>
	/// Table messages go to the player's room; leaving and standing up save the player first.
	/// </summary>
	private void ToRoom(AuthenticatedPlayer pPlr, short pMsgID, MessageBase pBody, int pConnID)
	{
		// Forwards a table message to the room; leaving, standing up and the wrapped messages get
		// their own treatment first.
		if (pPlr.mRoom == null)
		{
			GenLog.LogWarning("{0}: {1} from {2}, who is in no room.", GetType().Name, NetworkMessageIDs.ToStr(pMsgID), pPlr.mPlayerID);
			return;
		}
		// Leaving is not forwarded here; LeaveRoom saves the player and enqueues its own leave
		// message.
		if (pMsgID == NetworkMessageIDs.ClientSendsLeaveRoom)
		{
			LeaveRoom(pPlr, false);
			return;
		}
		// A stand-up saves the seat and refiles the room first, then still goes to the room below.
		if (pMsgID == NetworkMessageIDs.ClientSendsRoomStandUp)
		{
			Player aSeat = SeatOf(pPlr);
			if (aSeat != null)
			{
				UpdatePlayerData(aSeat);
				// Filed under the headcount the engine is about to set.
				mRoomManager.AddRoom(pPlr.mRoom, pPlr.mRoom.mPlayersInRoom - 1, false);
			}
		}
		object aMsg = pBody;
		// These two are wrapped with the connection and player id; the room gets other bodies
		// unchanged.
		if (pMsgID == NetworkMessageIDs.ClientSendsStateSync || pMsgID == NetworkMessageIDs.ClientSendsPlayerConfig)
		{
			MpokerMsg.GenMiscMsgHolder aHolder = new MpokerMsg.GenMiscMsgHolder();
			aHolder.mMsgID = pMsgID;
			aHolder.mConnID = pConnID;
			aHolder.mPlrID = pPlr.mPlayerID;
			aHolder.mMsg = pBody;
			aMsg = aHolder;
		}
		RoomOf(pPlr).EnqueueMessage(aMsg, pMsgID, pPlr.mPlayerID);
	}

	/// <summary>
	/// The player leaves the room: saved, taken out by the engine (199 to the table), back to the
	/// lobby.
	/// </summary>
	private void LeaveRoom(AuthenticatedPlayer pPlr, bool pNow)
	{
		// A player in no room is left alone, so a second call does nothing.
		if (pPlr.mRoom == null)
			return;
		Player aSeat = SeatOf(pPlr);
		if (aSeat != null)
		{
			UpdatePlayerData(aSeat);
			// The room is refiled under one player fewer before the engine takes the player out.
			mRoomManager.AddRoom(pPlr.mRoom, pPlr.mRoom.mPlayersInRoom - 1, false);
		}
		NetGameRoom aRoom = RoomOf(pPlr);
		// pNow (reconnect timeout, engine removal) takes the player out at once; otherwise an
		// empty leave message waits its turn in the room's queue.
		if (pNow)
		{
			aRoom.RemovePlayer(pPlr.mPlayerID);
		}
		else
		{
			MpokerMsg.GenMiscVec aLeave = new MpokerMsg.GenMiscVec();
			aRoom.EnqueueMessage(aLeave, NetworkMessageIDs.ClientSendsLeaveRoom, pPlr.mPlayerID);
		}
		// Cleared either way, so the player is in the lobby at once and a new match request is
		// accepted.
		pPlr.mRoom = null;
	}

	private NetGameRoom RoomOf(AuthenticatedPlayer pPlr)
	{
		// Callers check mRoom first; the NetGameRoom sits on the room's manager object.
		return pPlr.mRoom.mManagerObj.GetComponent<NetGameRoom>();
	}

	private Player SeatOf(AuthenticatedPlayer pPlr)
	{
		if (pPlr.mRoom == null)
			return null;
		// Null and uninitialized seats are skipped; a player who only watches has no seat and gets
		// null.
		foreach (Player aP in pPlr.mRoom.mPlayers)
		{
			if (aP != null && aP.mIsInitialized && aP.mPlayerID == pPlr.mPlayerID)
				return aP;
		}
		return null;
	}
	#endregion CLIENT_MESSAGES

	#region LOBBY
	private void SendGameData(AuthenticatedPlayer pPlr)
	{
		PlrGameData aGameData = new PlrGameData();
		// No stored row means no reply at all.
		if (!mDBManager.GetData(pPlr.mPlayerID, aGameData))
			return;
		ServerEvent aEvent = new ServerEvent(ServerEventIDs.ServerSendClientPlrDataFull, pPlr.mPlayerID);
		aEvent.mParams.AddLast(aGameData);
		aEvent.mParams.AddLast(NumPlayersOnline());
		mEvManager.AddEvent(aEvent);
	}

	private void SendRoomStats(AuthenticatedPlayer pPlr, MpokerMsg.RoomConfigData pReq)
	{
		// Without levels the lists are empty. Without sizes or types, zero arrays as long as the
		// levels are used, so each level is asked for with size 0 and type 0.
		long[] aLevels = pReq.mBetSmallBlind ?? new long[0];
		RoomStats[] aStats = mRoomManager.GetRoomStats(aLevels, pReq.mPlayerSize ?? new short[aLevels.Length], pReq.mRoomType ?? new short[aLevels.Length]);
		ServerEvent aEvent = new ServerEvent(ServerEventIDs.ServerSendsRoomStats, pPlr.mPlayerID);
		aEvent.mParams.AddLast(aStats);
		mEvManager.AddEvent(aEvent);
	}

	/// <summary>
	/// One config per asked table (room type, table size, minimum bet, room id, password).
	/// </summary>
	private void SendRoomConfigs(AuthenticatedPlayer pPlr, MpokerMsg.RoomConfigData pReq)
	{
		// Builds one config per entry of mBetSmallBlind. mRoomType and mPlayerSize are indexed
		// alike, so they must be at least as long.
		int aNum = pReq.mBetSmallBlind != null ? pReq.mBetSmallBlind.Length : 0;
		List<byte> aStates = new List<byte>();
		List<float> aRakes = new List<float>();
		List<short> aRakeMax = new List<short>();
		List<short> aBlindMins = new List<short>();
		List<short> aBlindRounds = new List<short>();
		List<ulong> aPotMax = new List<ulong>();
		long[] aBuyInMaxs = new long[aNum];
		short[] aBuyInMins = new short[aNum];
		for (int i = 0; i < aNum; i++)
		{
			// A shorter room-id or password list gives -1 and an empty password for the missing
			// entries.
			int aRoomID = pReq.mRoomIDs != null && i < pReq.mRoomIDs.Length ? pReq.mRoomIDs[i] : -1;
			string aPwd = pReq.mPwds != null && i < pReq.mPwds.Length ? pReq.mPwds[i] : string.Empty;
			RoomConfig.RoomConfigData aCfg = RoomConfig.GetRoomConfig(GetRoomConfigJson(pReq.mRoomType[i], pReq.mPlayerSize[i]), pReq.mBetSmallBlind[i], aRoomID, aPwd);
			aStates.Add((byte)aCfg.mTableState);
			aRakes.Add(aCfg.mRake);
			aRakeMax.Add((short)aCfg.mRakeMax);
			aBlindMins.Add((short)aCfg.mMinBet);
			aBlindRounds.Add(aCfg.mBlindRounds);
			// A negative pot maximum is sent as 0.
			aPotMax.Add((ulong)Math.Max(0, aCfg.mPotMax));
			// Without player data the "totalplrcash" mode yields 0 here; only a numeric mode gives
			// a value.
			aBuyInMaxs[i] = GetBuyInMax(aCfg, null);
			aBuyInMins[i] = aCfg.mMinBuyInX;
		}
		ServerEvent aEvent = new ServerEvent(ServerEventIDs.ServerSendsRoomConfig, pPlr.mPlayerID);
		// The eight lists go in a fixed order; the dispatcher reads them back by position.
		aEvent.mParams.AddLast(aStates);
		aEvent.mParams.AddLast(aRakes);
		aEvent.mParams.AddLast(aRakeMax);
		aEvent.mParams.AddLast(aBlindMins);
		aEvent.mParams.AddLast(aBlindRounds);
		aEvent.mParams.AddLast(aPotMax);
		aEvent.mParams.AddLast(aBuyInMaxs);
		aEvent.mParams.AddLast(aBuyInMins);
		mEvManager.AddEvent(aEvent);
	}

	/// <summary>
	/// 680 (a bet level) and 681 (a private table: room id and password, any level); a missing
	/// table gives the default config (mBlindRounds 99, which the client reads as not found).
	/// </summary>
	private void SendTableOptions(AuthenticatedPlayer pPlr, MpokerMsg.RoomConfigData pReq, short pReplyID)
	{
		// Only the first entry of each array is used; missing ones give type 0, size
		// MpDefaults.TableSize, level -1 and room id -1.
		short aType = pReq.mRoomType != null && pReq.mRoomType.Length > 0 ? pReq.mRoomType[0] : (short)0;
		short aSize = pReq.mPlayerSize != null && pReq.mPlayerSize.Length > 0 ? pReq.mPlayerSize[0] : (short)MpDefaults.TableSize;
		int aLevel = pReq.mBetSmallBlind != null && pReq.mBetSmallBlind.Length > 0 ? (int)pReq.mBetSmallBlind[0] : -1;
		int aRoomID = pReq.mRoomIDs != null && pReq.mRoomIDs.Length > 0 ? pReq.mRoomIDs[0] : -1;
		string aPwd = pReq.mPwds != null && pReq.mPwds.Length > 0 ? pReq.mPwds[0] : string.Empty;
		RoomConfig.RoomConfigData aCfg = RoomConfig.GetRoomConfigBetLevel(GetRoomConfigJson(aType, aSize), aLevel, aRoomID, aPwd);
		PlrGameData aGameData = new PlrGameData();
		// The lookup result is ignored; without a row the fresh PlrGameData goes on with its
		// defaults.
		mDBManager.GetData(pPlr.mPlayerID, aGameData);
		ServerEvent aEvent = new ServerEvent(pReplyID, pPlr.mPlayerID);
		aEvent.mParams.AddLast(aCfg);
		// With the player's row, "totalplrcash" gives their chips plus ara money as the buy-in
		// ceiling.
		aEvent.mParams.AddLast(GetBuyInMax(aCfg, aGameData));
		mEvManager.AddEvent(aEvent);
	}

	/// <summary>
	/// The chips the player left a table of this type, level and size with (0 when none).
	/// </summary>
	private void SendRathole(AuthenticatedPlayer pPlr, MpokerMsg.GenMiscVec pReq)
	{
		// Answers 0 unless the stored rathole list has an entry matching room type mInts[0], level
		// mShorts[0] and size mShorts[1].
		long aCash = 0;
		PlrGameData aGameData = new PlrGameData();
		if (mDBManager.GetData(pPlr.mPlayerID, aGameData) && pReq.mInts != null && pReq.mShorts != null && pReq.mInts.Length > 0 && pReq.mShorts.Length > 1)
		{
			foreach (NetGameUtil.RatholeData aData in NetGameUtil.JsonToRathole(aGameData.mRatholeData))
			{
				// No break: with several matching entries the last one wins.
				if (aData.mRoomType == pReq.mInts[0] && aData.mBetLevel == pReq.mShorts[0] && aData.mTableSize == pReq.mShorts[1])
					aCash = aData.mCashGame;
			}
		}
		ServerEvent aEvent = new ServerEvent(ServerEventIDs.ServerSendsRatholeData, pPlr.mPlayerID);
		aEvent.mParams.AddLast(aCash);
		mEvManager.AddEvent(aEvent);
	}

	/// <summary>
	/// Stats of the player in the given seat of the asker's room.
	/// </summary>
	private void SendPlayStats(AuthenticatedPlayer pPlr, MpokerMsg.GenIntData pReq)
	{
		// mVal is a seat index in the asker's own room; an index outside the seat array, or no
		// room, gives no reply.
		if (pPlr.mRoom == null || pReq.mVal < 0 || pReq.mVal >= pPlr.mRoom.mPlayers.Length)
			return;
		Player aPlayer = pPlr.mRoom.mPlayers[pReq.mVal];
		if (aPlayer == null || !aPlayer.mIsInitialized)
			return;
		PlrGameData aGameData = new PlrGameData();
		// Only humans have stored rows; a bot's stats go with an empty PlrGameData.
		if (aPlayer.mPlayerType == Player.HUMANPLAYER)
			mDBManager.GetData(aPlayer.mPlayerID, aGameData);
		ServerEvent aEvent = new ServerEvent(ServerEventIDs.ServerSendsPlrPlayStats1, pPlr.mPlayerID);
		aEvent.mParams.AddLast(aPlayer);
		aEvent.mParams.AddLast(aGameData);
		aEvent.mParams.AddLast(pReq.mVal);
		mEvManager.AddEvent(aEvent);
	}

	private void ChangePassword(AuthenticatedPlayer pPlr, MpokerMsg.GenStringVec pReq)
	{
		bool aDone = false;
		// The first string is the new password; an empty or missing one stores nothing and answers
		// false.
		if (pReq.mStrVec != null && pReq.mStrVec.Length > 0 && !string.IsNullOrEmpty(pReq.mStrVec[0]))
		{
			pPlr.mAuthData.mPasswordHash = NetGameUtil.PasswordHashCreate(pReq.mStrVec[0]);
			mDBManager.UpdateData(pPlr.mPlayerID, pPlr.mAuthData);
			aDone = true;
		}
		ServerEvent aEvent = new ServerEvent(ServerEventIDs.ChangePassResponse, pPlr.mPlayerID);
		aEvent.mParams.AddLast(aDone);
		mEvManager.AddEvent(aEvent);
	}

	private void AddFriend(AuthenticatedPlayer pPlr, MpokerMsg.GenStringVec pReq)
	{
		PlrGameData aGameData = new PlrGameData();
		if (!mDBManager.GetData(pPlr.mPlayerID, aGameData))
			return;
		// Appends the asked id to the stored buddy list; no reply event is sent.
		List<string> aIds = new List<string>(aGameData.mBuddyIds ?? new string[0]);
		aIds.Add(pReq.mStrVec[0]);
		aGameData.mBuddyIds = aIds.ToArray();
		mDBManager.UpdateData(pPlr.mPlayerID, aGameData);
	}
	#endregion LOBBY

	#region ROOMS
	/// <summary>
	/// Seats the player in a room of the asked type, level, speed and size: a private one by id
	/// and password, else one with a free seat, else a new one made from its config.
	/// </summary>
	private void MatchRequest(AuthenticatedPlayer pPlr, MpokerMsg.ClientRequestsRoom pReq)
	{
		// Checks the player is free and has data, finds or makes the room, reports success, then
		// tries to seat.
		GenLog.Log("{0}: Match request of {1}: {2}", GetType().Name, pPlr.mPlayerID, NetGameUtil.DumpToString(pReq));
		if (pPlr.mRoom != null)
		{
			SendMatchResult(pPlr, false, "AlreadyInARoom");
			return;
		}
		PlrGameData aGameData = new PlrGameData();
		if (!mDBManager.GetData(pPlr.mPlayerID, aGameData))
		{
			SendMatchResult(pPlr, false, "NoPlayerData");
			return;
		}
		// The request's name and picture replace the session values only, not the stored row.
		if (!string.IsNullOrEmpty(pReq.mName))
			pPlr.mName = pReq.mName;
		if (pReq.mPicID != null)
			pPlr.mPicID = pReq.mPicID;

		RoomConfig.RoomConfigData aCfg = RoomConfig.GetRoomConfigBetLevel(GetRoomConfigJson(pReq.mRoomType, pReq.mTableSize), pReq.mBetRank, pReq.mRoomID, pReq.mPassword);
		// A request is private only when its room id is ID_PRIVATE. The config must come back with
		// that id too; otherwise no private table matched.
		bool aPrivate = pReq.mRoomID == MpRoomIDs.ID_PRIVATE;
		if (aPrivate && aCfg.mRoomID != MpRoomIDs.ID_PRIVATE)
		{
			SendMatchResult(pPlr, false, "PrivateTableNotFound");
			return;
		}
		Room aRoom = null;
		// Private rooms are searched by the config's room id and password; public ones by -1.
		if (aPrivate)
			aRoom = mRoomManager.FindRoomWithPeople(pReq.mRoomType, pReq.mBetRank, pReq.mPlaySpeed, pReq.mTableSize, aCfg.mRoomID, aCfg.mPassword);
		else
			aRoom = mRoomManager.FindRoomWithPeople(pReq.mRoomType, pReq.mBetRank, pReq.mPlaySpeed, pReq.mTableSize, -1);
		// A public request that lands on a private room drops it, so a new public room is made
		// instead.
		if (aRoom != null && aRoom.mConfig is RoomConfig.RoomConfigData && ((RoomConfig.RoomConfigData)aRoom.mConfig).mRoomID == MpRoomIDs.ID_PRIVATE && !aPrivate)
			aRoom = null;
		if (aRoom == null)
		{
			aRoom = CreateRoom(pReq, aCfg);
			if (aRoom == null)
			{
				SendMatchResult(pPlr, false, "NoSuchRoom");
				return;
			}
		}

		MPMatchDataExtra aMatchData = new MPMatchDataExtra();
		aMatchData.mFirstTimeRefill = pReq.mBuyInSelected;
		aMatchData.mRefilCash = -1;
		// The room is refiled under one more player before AddPlayer runs.
		mRoomManager.AddRoom(aRoom, aRoom.mPlayersInRoom + 1, false);
		pPlr.mRoom = aRoom;
		// Success is sent before seating, with e.g. "Room12" for room id 12. A failed seating then
		// sends a second, failing result with "NoSeat".
		SendMatchResult(pPlr, true, "Room" + aRoom.mID);
		bool aSeated = false;
		try
		{
			aSeated = aRoom.mManagerObj.GetComponent<NetGameRoom>().AddPlayer(pPlr, aGameData, pReq, aMatchData);
		}
		catch (Exception e)
		{
			// Room types without a game engine (OFCP) end here.
			GenLog.LogError("{0}: MatchRequest(): {1} not seated: {2}", GetType().Name, pPlr.mPlayerID, e.Message);
		}
		if (!aSeated)
		{
			// Without a seat the player goes back to the lobby.
			pPlr.mRoom = null;
			SendMatchResult(pPlr, false, "NoSeat");
		}
	}

	private Room CreateRoom(MpokerMsg.ClientRequestsRoom pReq, RoomConfig.RoomConfigData pCfg)
	{
		// Type, bet rank and speed must be inside their ranges, and the size must survive the
		// index round trip, i.e. be a size MpRoomSizes knows.
		if (pReq.mRoomType < 0 || pReq.mRoomType >= MpRoomTypes.MPRT999_TotalGameTypes || pReq.mBetRank < 0 || pReq.mBetRank >= GenLocalDataCache.GetBetLevelNumber()
			|| pReq.mPlaySpeed < 0 || pReq.mPlaySpeed >= MpPlayingSpeed.MPPS99_TotalPlayingSpeeds || MpRoomSizes.IndexToRoomSize(MpRoomSizes.RoomSizeToIndex(pReq.mTableSize)) != pReq.mTableSize)
			return null;
		// A room without an operator's config plays at its bet level's values.
		PlayParam aParam = GenLocalDataCache.CalculateBetValues(pReq.mBetRank);
		// A config without a minimum bet takes the bet level's minimum.
		if (pCfg.mMinBet <= 0)
			pCfg.mMinBet = (long)aParam.mBetMin;
		pCfg.mBetLevel = (byte)pReq.mBetRank;

		Room aRoom = mRoomManager.GetEmpty((byte)pReq.mRoomType, (byte)pReq.mBetRank, (byte)pReq.mPlaySpeed, (byte)pReq.mTableSize);
		aRoom.mConfig = pCfg;
		// The percent becomes a fraction: 5 gives 0.05; a negative rake stays -1.
		aRoom.mRoomRake = pCfg.mRake < 0 ? -1 : pCfg.mRake / 100.0;
		aRoom.mRakeMax = pCfg.mRakeMax;
		// A pot maximum of zero or less is stored as 0.
		aRoom.mPotMax = pCfg.mPotMax > 0 ? (ulong)pCfg.mPotMax : 0;
		aRoom.mBootAmt = pCfg.mMinBet;
		aRoom.mBlindRounds = pCfg.mBlindRounds;
		// The room's engine is added to its manager object and given the event manager; from here
		// RoomOf finds it.
		aRoom.mManagerObj.AddComponent<NetGameRoom>().Init(mEvManager, aRoom);
		// Filed as new with no players; MatchRequest then refiles it under one.
		mRoomManager.AddRoom(aRoom, 0, true);
		GenLog.Log("{0}: Room {1} made: type {2}, level {3}, size {4}", GetType().Name, aRoom.mID, aRoom.mRoomType, aRoom.mBetLevel, aRoom.mRoomSize);
		return aRoom;
	}

	private void SendMatchResult(AuthenticatedPlayer pPlr, bool pSuccess, string pStatus)
	{
		// Success flag first, then the status text.
		ServerEvent aEvent = new ServerEvent(ServerEventIDs.ServerSendsMatchRequestResults, pPlr.mPlayerID);
		aEvent.mParams.AddLast(pSuccess);
		aEvent.mParams.AddLast(pStatus);
		mEvManager.AddEvent(aEvent);
	}

	/// <summary>
	/// The operator's config rows, one per room type (ServerManagementData).
	/// </summary>
	private void LoadRoomConfigs()
	{
		// The row key is the room type as a decimal string, e.g. "3"; a type without a row gets no
		// entry.
		for (int aType = 0; aType < MpRoomTypes.MPRT999_TotalGameTypes; aType++)
		{
			ServerManagementData aData = new ServerManagementData();
			if (mDBManager.GetData(aType.ToString(), aData))
				mRoomConfigs[aType] = aData;
		}
		GenLog.Log("{0}: {1} room config rows read.", GetType().Name, mRoomConfigs.Count);
	}

	private string GetRoomConfigJson(int pRoomType, int pTableSize)
	{
		ServerManagementData aData = null;
		// A room type without a row gives a null config text.
		if (!mRoomConfigs.TryGetValue(pRoomType, out aData))
			return null;
		// The 2-player text serves sizes up to MPRS01_Two, the 5-player one sizes up to
		// MPRS01_Five, the 7-player one all larger sizes.
		if (pTableSize <= MpRoomSizes.MPRS01_Two)
			return aData.mRake2Plr;
		if (pTableSize <= MpRoomSizes.MPRS01_Five)
			return aData.mRake5Plr;
		return aData.mRake7Plr;
	}

	/// <summary>
	/// mBuyMaxMode is a multiple of the minimum bet, or "totalplrcash" for all the player's chips.
	/// </summary>
	private long GetBuyInMax(RoomConfig.RoomConfigData pCfg, PlrGameData pGameData)
	{
		// A numeric mode multiplies the minimum bet: "100" with a minimum bet of 50 gives 5000.
		// Any other text gives 0.
		long aMult = 0;
		if (pCfg.mBuyMaxMode == "totalplrcash")
			return pGameData != null ? pGameData.mChipsMoney + pGameData.mAraMoney : 0;
		if (long.TryParse(pCfg.mBuyMaxMode, out aMult))
			return pCfg.mMinBet * aMult;
		return 0;
	}
	#endregion ROOMS

	#region EVENTS
	/// <summary>
	/// The events of the rooms and of the server itself go to the dispatcher, which sends them.
	/// </summary>
	private void RegisterEventHandlers()
	{
		// Registers OnServerEvent for each public const short in both id classes, once per
		// distinct value.
		List<Type> aIDSets = new List<Type> { typeof(ServerEventIDs), typeof(InternalMsgIDs) };
		HashSet<short> aDone = new HashSet<short>();
		foreach (Type aSet in aIDSets)
		{
			foreach (FieldInfo aField in aSet.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (!aField.IsLiteral || aField.FieldType != typeof(short))
					continue;
				short aID = (short)aField.GetValue(null);
				// Channel, broadcast and ack ids are not events; the notice id is left to
				// RegisterBotHandlers. The HashSet drops a value that both classes define.
				if (aID == InternalMsgIDs.MsgChannelReliable || aID == InternalMsgIDs.MsgChannelUnreliable || aID == InternalMsgIDs.MsgBroadCastID
					|| aID == InternalMsgIDs.MsgNoticeServerProtocol || aID == InternalMsgIDs.MsgAckID || !aDone.Add(aID))
					continue;
				mEvManager.RegisterHandler(aID, new ServerEventHandler.EventHandler(OnServerEvent));
			}
		}
	}

	private void OnServerEvent(ServerEvent pEvent)
	{
		try
		{
			// An exception is logged with its stack and does not reach the event manager.
			mDispatch.DispatchMessage(pEvent);
		}
		catch (Exception e)
		{
			GenLog.LogError("{0}: Event {1} failed: {2}\n{3}", GetType().Name, pEvent.mID, e.Message, e.StackTrace);
		}
	}
	#endregion EVENTS

	#region BOTS
	/// <summary>
	/// The bots' events: a room asks for a bot (SERVERMSG_ADDBOT, one number with BOTLOGINDATA) or
	/// to lose one (REMOVEBOT); the engine drops a bot it found invalid (BOTMSGTOSERVER); the
	/// dispatcher's notices for a bot (MsgNoticeServerProtocol) go to BotManager; a bot's reply
	/// (UpdateServerHost) goes back into its room as the client's message of that id.
	/// </summary>
	private void RegisterBotHandlers()
	{
		// These five ids go to OnBotEvent, not to the dispatcher.
		foreach (short aID in new short[] { NetworkMessageIDs.SERVERMSG_ADDBOT, NetworkMessageIDs.SERVERMSG_REMOVEBOT, NetworkMessageIDs.SERVERMSG_BOTMSGTOSERVER,
			InternalMsgIDs.MsgNoticeServerProtocol, NetworkMessageIDs.UpdateServerHost })
			mEvManager.RegisterHandler(aID, new ServerEventHandler.EventHandler(OnBotEvent));
	}

	private void OnBotEvent(ServerEvent pEvent)
	{
		// Copied into a list for access by index.
		List<object> aParams = new List<object>(pEvent.mParams);
		if (pEvent.mID == NetworkMessageIDs.SERVERMSG_ADDBOT)
		{
			// A room without its manager object, or with every seat taken, gets no bot.
			Room aRoom = (Room)aParams[0];
			// Only a live room with a free seat takes a bot.
			if (aRoom.mManagerObj == null || aRoom.mPlayersInRoom >= aRoom.mPlayers.Length)
				return;
			BotData aBot = mBotManager.CreateNewBot();
			aBot.mRoom = aRoom;
			// NetGameRoom.AddPlayer(BotData) seats a tenth of it: the bet level's largest buy-in.
			aBot.mCashTotal = 10 * GenLocalDataCache.CalculateBetValues(aRoom.mBetLevel).mBuyInMax;
			// With a bet level whose mBuyInMax is 1000, mCashTotal above is 10000.
			mBotManager.AddBot(aBot);
			// Refiled under one more player before seating; a bot the room refuses is dropped from
			// the bot manager again.
			mRoomManager.AddRoom(aRoom, aRoom.mPlayersInRoom + 1, false);
			if (!aRoom.mManagerObj.GetComponent<NetGameRoom>().AddPlayer(aBot))
				mBotManager.RemoveBot(aBot.mIDStr);
		}
		else if (pEvent.mID == NetworkMessageIDs.SERVERMSG_REMOVEBOT)
		{
			// The room's last seated bot leaves (the engine frees its seat at once).
			Room aRoom = (Room)aParams[0];
			// Searched from the last seat down, and stopped if the room loses its manager object.
			for (int i = aRoom.mPlayers.Length - 1; i >= 0 && aRoom.mManagerObj != null; i--)
			{
				BotData aBot = aRoom.mPlayers[i].mIsInitialized ? mBotManager.GetBotData(aRoom.mPlayers[i].mPlayerID) : null;
				if (aBot != null && aBot.mIDStr != string.Empty)
				{
					RemoveBot(aBot);
					break;
				}
			}
		}
		else if (pEvent.mID == NetworkMessageIDs.SERVERMSG_BOTMSGTOSERVER)
		{
			// The engine found the player invalid (out of chips, timed out twice) and asks for its
			// removal: a bot leaves, a human is taken out of the room.
			BotData aBot = mBotManager.GetBotData((string)aParams[0]);
			// The id is tried as a bot with a live room first, then as a human on the server; an
			// id matching neither is ignored.
			AuthenticatedPlayer aPlr = GetAuthPlayer((string)aParams[0]);
			if (aBot != null && aBot.mIDStr != string.Empty && aBot.mRoom != null && aBot.mRoom.mManagerObj != null)
				RemoveBot(aBot);
			else if (aPlr != null)
				LeaveRoom(aPlr, true);
		}
		else
		{
			// Notice: [inner id, bot id, rest]; reply: [client message id, room, rest].
			ServerEvent aEvent = new ServerEvent((short)aParams[0]);
			// The new event's id is the first parameter; the second (bot id or room) only routes
			// it and is not copied. For [X, id, a, b] the event is X with [a, b].
			for (int i = 2; i < aParams.Count; i++)
				aEvent.mParams.AddLast(aParams[i]);
			// Notices are queued for that bot; replies are handled by the room at once, and only
			// while it still has its manager object.
			if (pEvent.mID == InternalMsgIDs.MsgNoticeServerProtocol)
				mBotManager.EnqueueEvent((string)aParams[1], aEvent);
			else if (((Room)aParams[1]).mManagerObj != null)
				((Room)aParams[1]).mManagerObj.GetComponent<NetGameRoom>().HandleMessage(aEvent);
		}
	}

	private void RemoveBot(BotData pBot)
	{
		string aID = pBot.mIDStr;
		// The bot manager lets go of the bot first, then the room frees the seat.
		mBotManager.RemoveBot(aID);
		pBot.mRoom.mManagerObj.GetComponent<NetGameRoom>().RemovePlayer(aID);
	}
	#endregion BOTS
}
