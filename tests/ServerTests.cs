/*
 * Runs the real server end to end against the test database and checks its answers. Each test's
 * constructor writes a Teen Patti config row and starts an HttpListener on a free loopback port
 * that records every request as path?body. It then creates a NetGameServer whose rake upload URLs
 * point at that listener, ticks one frame and reads the port the server took. Cl is a scripted
 * client that keeps every message it receives, acks the numbered ones, and folds, packs or goes
 * all in when asked to move. Tick advances engine frames and real time together, so socket traffic
 * and threads progress. Dispose resets the engine and closes the listener, which ends the recorder
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static MpokerMsg;

/// <summary>
/// The server as `host server` starts it (a GameObject with NetGameServer, settings set, frames
/// ticked), the real MariaDB of .ci/mariadb, and test clients made of the game's messages over the
/// stand-in network on loopback.
/// </summary>
[Collection("Engine")]
public class ServerTests : IDisposable
{
	const short TeenPattiRoom = MpRoomTypes.MPRT10_RoyalTeenPatti;
	/// <summary>
	/// Per-run suffix added to device IDs and e-mails, so accounts made by earlier runs in the same
	/// database never collide with this run's.
	/// </summary>
	static readonly string sRun = Guid.NewGuid().ToString("N").Substring(0, 10);
	int mPort;
	HttpListener mRakeListener;
	/// <summary>
	/// Filled by the listener thread and read by the tests, so every access locks on the list
	/// itself.
	/// </summary>
	List<string> mRakePosts = new List<string>();
	/// <summary>
	/// Port on which the server sends its LAN announce; LobbyAnswersAndLanAnnounce listens on it.
	/// </summary>
	int mLanPort;

	/// <summary>
	/// One client: records every server message (raw), acks the numbered ones, and folds (packs)
	/// whenever it is asked to move.
	/// </summary>
	internal class Cl
	{
		public NetworkClient mNet = new NetworkClient();
		/// <summary>
		/// Raw payloads after the message header, in arrival order; Wait and Has scan this list.
		/// </summary>
		public List<KeyValuePair<short, byte[]>> mGot = new List<KeyValuePair<short, byte[]>>();
		/// <summary>
		/// Empty until a ServerSendConnToken arrives; Send and the acks carry whatever value it
		/// holds at that moment.
		/// </summary>
		public string mToken = string.Empty;
		/// <summary>
		/// When false the client still records and acks messages but answers no move, which lets a
		/// test stop play at a chosen point.
		/// </summary>
		public bool mFold = true;
		public bool mAllIn;
		/// <summary>
		/// Number for the next message sent through Send; LogIn sets it back to 0.
		/// </summary>
		public short mNo;
		/// <summary>
		/// Numbers already acted on: a message the server sends again is acked again but never
		/// answered twice.
		/// </summary>
		HashSet<short> mSeen = new HashSet<short>();

		public Cl(int pPort)
		{
			// One handler for every ID from 150 to 310, so any server message in that range lands
			// in mGot.
			for (short aID = 150; aID <= 310; aID++)
				mNet.RegisterHandler(aID, OnMsg);
			mNet.Connect("127.0.0.1", pPort);
		}

		void OnMsg(NetworkMessage pMsg)
		{
			// Takes whatever is left after the header, so the stored bytes can be decoded again
			// later by Decode.
			byte[] aBytes = pMsg.reader.ReadBytes(pMsg.reader.Length - (int)pMsg.reader.Position);
			mGot.Add(new KeyValuePair<short, byte[]>(pMsg.msgType, aBytes));
			NetworkReader aReader = new NetworkReader(aBytes);
			// In these four message types a string comes before the message number, so it is
			// skipped to reach the number.
			if (pMsg.msgType == 182 || pMsg.msgType == 183 || pMsg.msgType == 184 || pMsg.msgType == 186)
				aReader.ReadString();
			// The packed value is cast to short, and the unchecked cast turns 4294967295 into -1,
			// so such a value counts as unnumbered below.
			short aNo = (short)aReader.ReadPackedUInt32();
			if (pMsg.msgType == NetworkMessageIDs.ServerSendConnToken)
				mToken = Decode<ServerSendConnectionToken>(aBytes).mConnectionToken;
			// Unnumbered messages are neither acked nor answered.
			if (aNo < 0)
				return;
			// The ack goes straight to the network with number -1 rather than through Send, so it
			// does not use up one of the client's own numbers.
			mNet.Send(NetworkMessageIDs.ClientSendsAck, new GenShortVec { mMsgNumber = -1, mShortVec = new short[] { aNo }, mToken = mToken });
			if (!mSeen.Add(aNo) || !mFold)
				return;
			if (pMsg.msgType == NetworkMessageIDs.ServerSendsStartMoveTeenPatti)
				Send(NetworkMessageIDs.ClientSendsMoveTexas, new ClientMove { mMoveType = TPBetType.TPBT_PACK });
			else if (pMsg.msgType == NetworkMessageIDs.ServerSendStartMove && !mAllIn)
				Send(NetworkMessageIDs.ClientSendsMoveTexas, new ClientMove { mMoveType = MpBetType.MPBT_Fold });
			else if (pMsg.msgType == NetworkMessageIDs.ServerSendStartMove)
			{
				// All in: the largest raise, else a call, else a check.
				ServerSendsMoveDataTexas aMove = Decode<ServerSendsMoveDataTexas>(aBytes);
				// Preference order when all in: raise if allowed, otherwise call if allowed,
				// otherwise check. The bet value is mMaxRaise in every case.
				short aType = Array.IndexOf(aMove.mAllowedMoves, MpBetType.MPBT_Raise) >= 0 ? MpBetType.MPBT_Raise
					: Array.IndexOf(aMove.mAllowedMoves, MpBetType.MPBT_Call) >= 0 ? MpBetType.MPBT_Call : MpBetType.MPBT_Check;
				Send(NetworkMessageIDs.ClientSendsMoveTexas, new ClientMove { mMoveType = aType, mBetValue = aMove.mMaxRaise });
			}
		}

		/// <summary>
		/// Sets mMsgNumber and mToken by reflection, so every message passed here needs public
		/// fields with exactly those names. Otherwise GetField returns null and SetValue throws.
		/// </summary>
		public void Send(short pID, MessageBase pMsg)
		{
			// Post-increment: the first message after LogIn goes out as 0, the next as 1.
			pMsg.GetType().GetField("mMsgNumber").SetValue(pMsg, mNo++);
			pMsg.GetType().GetField("mToken").SetValue(pMsg, mToken);
			mNet.Send(pID, pMsg);
		}

		/// <summary>A log-in starts a new session: numbering from 0 both ways.</summary>
		public void LogIn(short pID, MessageBase pMsg)
		{
			mNo = 0;
			mSeen.Clear();
			mNet.Send(pID, pMsg);
		}

		/// <summary>
		/// Returns the first message with the ID at or after index pFrom. On each pass it rescans
		/// and then ticks one frame, giving up after 3000 frames. To skip an earlier message with
		/// the same ID, callers pass the count of mGot taken before their request.
		/// </summary>
		public T Wait<T>(short pID, int pFrom = 0) where T : MessageBase, new()
		{
			for (int i = 0; i < 3000; i++)
			{
				for (int j = pFrom; j < mGot.Count; j++)
					if (mGot[j].Key == pID)
						return Decode<T>(mGot[j].Value);
				Tick(1);
			}
			throw new TimeoutException("no message " + pID);
		}

		/// <summary>
		/// True if a message with the ID has arrived at any time since the connect.
		/// </summary>
		public bool Has(short pID) { return mGot.Exists(p => p.Key == pID); }
	}

	/// <summary>
	/// Rebuilds a message from a stored payload; only the payload's own bytes are read.
	/// </summary>
	internal static T Decode<T>(byte[] pBytes) where T : MessageBase, new()
	{
		T aMsg = new T();
		aMsg.Deserialize(new NetworkReader(pBytes));
		return aMsg;
	}

	/// <summary>
	/// Each frame advances engine time by 0.1 s and then sleeps 2 ms of real time, so socket I/O
	/// and background threads keep up with the frames.
	/// </summary>
	internal static void Tick(int pFrames)
	{
		for (int i = 0; i < pFrames; i++)
		{
			EngineLoop.Tick(0.1f);
			Thread.Sleep(2);
		}
	}

	/// <summary>
	/// Binding to port 0 lets the OS choose a free port; the listener is stopped at once and only
	/// the number is kept.
	/// </summary>
	internal static int FreePort()
	{
		TcpListener aL = new TcpListener(IPAddress.Loopback, 0);
		aL.Start();
		int aPort = ((IPEndPoint)aL.LocalEndpoint).Port;
		aL.Stop();
		return aPort;
	}

	// The tests' own database (bash .ci/mariadb makes it), so they leave the operator's rows alone.
	public const string TestDb = "Server=127.0.0.1;Port=3306;Database=gamedb_test;Uid=game;Pwd=game;";

	public ServerTests()
	{
		// Starts each test from an empty engine, with the previous test's objects gone.
		EngineLoop.Reset();
		// The operator's config row for Teen Patti (2 seats): a public table and a private one.
		DBManager aDB = new DBManager();
		aDB.OpenDB(new DbMySqlAdaptor(), ServerTests.TestDb);
		// CreateTable runs before the row is written, so a fresh database also works.
		aDB.CreateTable(new ServerManagementData());
		ServerManagementData aRow = new ServerManagementData();
		aRow.mRoomType = TeenPattiRoom;
		// Two entries: a private room 2 with password "secret", and the wildcard room -1 with
		// password "abcd" that SeatTwo and the lobby requests match.
		aRow.mRake2Plr = "{\"RakeData\":[" +
			"{\"mRake\":5,\"mRakeMax\":100,\"mBetLevel\":0,\"mTableState\":1,\"mPotMax\":0,\"mBlindRounds\":2,\"mMinBet\":10,\"mMinBuyInX\":20,\"mBuyMaxMode\":\"100\",\"mPassword\":\"secret\",\"mRoomID\":2,\"mTpRoyalty2To10X\":10,\"mTpRoyaltyJToKX\":10,\"mTpRoyaltyAX\":10}," +
			"{\"mRake\":5,\"mRakeMax\":100,\"mBetLevel\":0,\"mTableState\":1,\"mPotMax\":0,\"mBlindRounds\":2,\"mMinBet\":10,\"mMinBuyInX\":20,\"mBuyMaxMode\":\"100\",\"mPassword\":\"abcd\",\"mRoomID\":-1,\"mTpRoyalty2To10X\":10,\"mTpRoyaltyJToKX\":10,\"mTpRoyaltyAX\":10}]}";
		// The old row for the room type is removed first, so the add below always leaves exactly
		// this config.
		aDB.RemoveData(aRow.mRoomType.ToString(), aRow);
		aDB.AddData(aRow);
		aDB.CloseDB();

		int aRakePort = FreePort();
		mRakeListener = new HttpListener();
		mRakeListener.Prefixes.Add("http://127.0.0.1:" + aRakePort + "/");
		mRakeListener.Start();
		new Thread(() =>
		{
			try
			{
				// Serves requests until Dispose closes the listener; GetContext then throws, and
				// the empty catch ends the thread.
				while (true)
				{
					HttpListenerContext aCtx = mRakeListener.GetContext();
					string aBody = new StreamReader(aCtx.Request.InputStream).ReadToEnd();
					// Each request is recorded as its path, "?" and its body, which the rake test
					// matches by prefix.
					lock (mRakePosts) mRakePosts.Add(aCtx.Request.Url.AbsolutePath + "?" + aBody);
					aCtx.Response.StatusCode = 200;
					aCtx.Response.Close();
				}
			}
			catch (Exception) {}
		}) { IsBackground = true }.Start();

		mLanPort = FreePort();
		NetGameServer aServer = new GameObject("NetGameServer").AddComponent<NetGameServer>();
		aServer.mDbConnectionString = ServerTests.TestDb;
		// Port 0 here; the port actually in use is read from NetworkServer.listenPort after the
		// first frame.
		aServer.mServerPort = 0;
		// Three upload targets on the one listener, told apart only by their paths (/rake, /bin,
		// /local).
		aServer.mRakeUploadURLs = new string[] { "http://127.0.0.1:" + aRakePort + "/rake", "http://127.0.0.1:" + aRakePort + "/bin", "http://127.0.0.1:" + aRakePort + "/local" };
		aServer.mLanAnnouncePort = mLanPort;
		aServer.mLanAnnounceLocalPort = 0;
		// One frame is enough for the server object to start listening before its port is read.
		Tick(1);
		mPort = NetworkServer.listenPort;
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		mRakeListener.Close();
	}

	/// <summary>
	/// Logs in by machine ID. The same pID within one run always maps to the same account, which
	/// lets a test log in again as a player it seated earlier.
	/// </summary>
	Cl Device(string pID)
	{
		Cl aCl = new Cl(mPort);
		aCl.Wait<ServerRequestClientForAuthInfo>(NetworkMessageIDs.ServerRequestsAuthInfo);
		aCl.LogIn(NetworkMessageIDs.ClientSendsAuthViaID, new ClientAuthInfoID { mMsgNumber = -1, mThirdPartyIDType = (int)PlrAuthType.PlrAuthByMachineID,
			mThirdPartyID = pID + sRun, mThirdPartyToken = "", mMachineUUID = pID, mMachineInfo = "test" });
		aCl.Wait<ServerSendConnectionToken>(NetworkMessageIDs.ServerSendConnToken);
		return aCl;
	}

	/// <summary>
	/// mNewLogin 1 registers the e-mail; 0 logs in to an existing account.
	/// </summary>
	static ClientAuthInfoEmailPWD Email(string pEmail, string pPwd, bool pNew)
	{
		return new ClientAuthInfoEmailPWD { mMsgNumber = -1, mEmail = pEmail, mPassword = pPwd, mMachineUUID = "m", mMachineInfo = "test", mNewLogin = pNew ? 1 : 0 };
	}

	/// <summary>150 on connect; register, log in, wrong password; token; same device, same player;
	/// password change.</summary>
	[Fact]
	public void LogInsRegistrationTokenDeviceAndPasswordChange()
	{
		string aEmail = "p" + sRun + "@test.example";
		Cl aA = new Cl(mPort);
		aA.Wait<ServerRequestClientForAuthInfo>(NetworkMessageIDs.ServerRequestsAuthInfo);
		aA.LogIn(NetworkMessageIDs.ClientSendsAuthUsernamePwd, Email(aEmail, "pw1", true));
		string aToken = aA.Wait<ServerSendConnectionToken>(NetworkMessageIDs.ServerSendConnToken).mConnectionToken;
		string aID = aA.Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull).mPlayerID;
		// Wait from index 0 finds the same first player-data message again, so the two asserts
		// read one message.
		Assert.Equal(MpDefaults.StartingCash, aA.Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull).mAraMoney);

		// The index is taken before each request, so each Wait sees only the answer to that
		// request.
		int aAt = aA.mGot.Count;
		aA.LogIn(NetworkMessageIDs.ClientSendsAuthUsernamePwd, Email(aEmail, "pw1", true));
		Assert.Equal("EmailAlreadyRegistered", aA.Wait<ServerSendAuthFailure>(NetworkMessageIDs.ServerSendAuthFailure, aAt).mAuthFailure);
		aAt = aA.mGot.Count;
		aA.LogIn(NetworkMessageIDs.ClientSendsAuthUsernamePwd, Email(aEmail, "bad", false));
		Assert.Equal("InvalidPassword", aA.Wait<ServerSendAuthFailure>(NetworkMessageIDs.ServerSendAuthFailure, aAt).mAuthFailure);
		aAt = aA.mGot.Count;
		aA.LogIn(NetworkMessageIDs.ClientSendsAuthUsernamePwd, Email("none" + aEmail, "pw1", false));
		Assert.Equal("EmailNotRegistered", aA.Wait<ServerSendAuthFailure>(NetworkMessageIDs.ServerSendAuthFailure, aAt).mAuthFailure);
		aAt = aA.mGot.Count;
		aA.LogIn(NetworkMessageIDs.ClientSendsAuthUsernamePwd, Email(aEmail, "pw1", false));
		// A successful e-mail log-in issues a token, which the second connection below reuses.
		aToken = aA.Wait<ServerSendConnectionToken>(NetworkMessageIDs.ServerSendConnToken, aAt).mConnectionToken;
		Assert.Equal(aID, aA.Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull, aAt).mPlayerID);

		// The token logs in from another connection; an unknown one does not.
		Cl aB = new Cl(mPort);
		aB.Wait<ServerRequestClientForAuthInfo>(NetworkMessageIDs.ServerRequestsAuthInfo);
		aB.LogIn(NetworkMessageIDs.ClientSendsAuthConnToken, new ClientAuthInfoToken { mMsgNumber = -1, mConnectionToken = "nosuchtoken", mMachineUUID = "m", mMachineInfo = "" });
		aB.Wait<ServerSendAuthFailure>(NetworkMessageIDs.ServerSendAuthFailure);
		aB.LogIn(NetworkMessageIDs.ClientSendsAuthConnToken, new ClientAuthInfoToken { mMsgNumber = -1, mConnectionToken = aToken, mMachineUUID = "m", mMachineInfo = "" });
		aB.Wait<ServerSendConnectionToken>(NetworkMessageIDs.ServerSendConnToken);
		Assert.Equal(aID, aB.Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull).mPlayerID);

		// Password change (179), after which only the new password logs in.
		aB.Send(NetworkMessageIDs.ClientSendsNewPassword, new GenStringVec { mStrVec = new string[] { "pw2" }, mStatusCode = -1 });
		Assert.True(aB.Wait<ServerSendsPassChanged>(NetworkMessageIDs.ServerSendsPassChanged).mIsPassChangeSuccess);
		aAt = aA.mGot.Count;
		// After the change the old password fails. aAt is not moved before the next log-in; that
		// is enough because the failed attempt produced no token after it.
		aA.LogIn(NetworkMessageIDs.ClientSendsAuthUsernamePwd, Email(aEmail, "pw1", false));
		aA.Wait<ServerSendAuthFailure>(NetworkMessageIDs.ServerSendAuthFailure, aAt);
		aA.LogIn(NetworkMessageIDs.ClientSendsAuthUsernamePwd, Email(aEmail, "pw2", false));
		aA.Wait<ServerSendConnectionToken>(NetworkMessageIDs.ServerSendConnToken, aAt);

		// The same device gets the same player back.
		Cl aD1 = Device("dev1");
		// A second connection with the same device ID must land on the player the first one got.
		Cl aD2 = Device("dev1");
		Assert.Equal(aD1.Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull).mPlayerID,
			aD2.Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull).mPlayerID);
	}

	/// <summary>The stored log-in of a registration: its own salted password hash (two players with
	/// one password differ, neither is the password's MD5) and the time of day.</summary>
	[Fact]
	public void RegistrationStoresASaltedPasswordHashAndTheLogInTime()
	{
		List<PlrAuthData> aRows = new List<PlrAuthData>();
		DBManager aDB = new DBManager();
		aDB.OpenDB(new DbMySqlAdaptor(), TestDb);
		foreach (string aName in new string[] { "salt1", "salt2" })
		{
			Cl aCl = new Cl(mPort);
			aCl.Wait<ServerRequestClientForAuthInfo>(NetworkMessageIDs.ServerRequestsAuthInfo);
			// Two new accounts with the same password; their stored hashes are compared below.
			aCl.LogIn(NetworkMessageIDs.ClientSendsAuthUsernamePwd, Email(aName + sRun + "@test.example", "same", true));
			PlrAuthData aRow = new PlrAuthData();
			// The stored log-in row is read by the player ID that the server reported to the
			// client.
			Assert.True(aDB.GetData(aCl.Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull).mPlayerID, aRow));
			aRows.Add(aRow);
		}
		aDB.CloseDB();
		Assert.NotEqual(aRows[0].mPasswordHash, aRows[1].mPasswordHash);
		Assert.DoesNotContain(aRows, r => r.mPasswordHash == GenMiscHelpers.Md5("same"));
		// The log-in time must fall within the last five minutes of local time.
		Assert.InRange(aRows[0].mLastLoginTime, DateTime.Now.AddMinutes(-5), DateTime.Now);
	}

	/// <summary>Occupancy, configs from the operator's row, table options, private table found and
	/// not found, rathole; the LAN announce.</summary>
	[Fact]
	public void LobbyAnswersAndLanAnnounce()
	{
		NetLanUDPListener aLan = new NetLanUDPListener(mLanPort);
		string aAnnounce = null;
		// The callback stores the announce text on a listener thread; returning false is part of
		// its contract.
		aLan.Init(new NetLanUDPDataRecived(pText => { aAnnounce = pText; return false; }));
		aLan.Listen();

		Cl aA = Device("lobby");
		short[] aTypes = new short[] { TeenPattiRoom, TeenPattiRoom };
		short[] aSizes = new short[] { 2, 2 };
		aA.Send(NetworkMessageIDs.ClientRequestRoomStats, new RoomConfigData { mBetSmallBlind = new long[] { 0, 1 }, mRoomType = aTypes, mPlayerSize = aSizes });
		Assert.Equal(2, aA.Wait<ServerSendsRoomStats>(NetworkMessageIDs.ServerSendsRoomStats).mRoomType.Length);

		// Small blinds 10 and 999: only 10 matches the config, so the second entry comes back with
		// rake -1 and max buy-in 0.
		aA.Send(NetworkMessageIDs.ClientRequestRoomConfig, new RoomConfigData { mBetSmallBlind = new long[] { 10, 999 }, mRoomType = aTypes, mPlayerSize = aSizes,
			mRoomIDs = new short[] { 0, 0 }, mPwds = new string[] { "abcd", "abcd" } });
		RoomConfigData aCfg = aA.Wait<RoomConfigData>(NetworkMessageIDs.ServerSendRoomConfig);
		Assert.Equal(new float[] { 5, -1 }, aCfg.mRakeValues);
		Assert.Equal(new long[] { 1000, 0 }, aCfg.mMaxBuyIns);

		aA.Send(NetworkMessageIDs.ClientRequestsTableConfig, new RoomConfigData { mBetSmallBlind = new long[] { 0 }, mRoomType = new short[] { TeenPattiRoom },
			mPlayerSize = new short[] { 2 }, mRoomIDs = new short[] { 0 }, mPwds = new string[] { "abcd" } });
		Assert.Equal(10, aA.Wait<ServerSendsTableOptions>(NetworkMessageIDs.ServerSendsTableOptions).mMinBet);

		// The private-table request for 2 seats and password "secret" finds room 2 and reports its
		// 2 blind rounds.
		aA.Send(NetworkMessageIDs.ClientRequestsPrivateTableConfig, new RoomConfigData { mRoomType = new short[] { TeenPattiRoom }, mPlayerSize = new short[] { 2 },
			mRoomIDs = new short[] { MpRoomIDs.ID_PRIVATE }, mPwds = new string[] { "secret" } });
		Assert.Equal(2, aA.Wait<ServerSendsTableOptions>(NetworkMessageIDs.ServerSendsPrivateTableOptions).mBlindRounds);
		int aAt = aA.mGot.Count;
		// Same request for 7 seats: no config row matches, and the answer carries 99 blind rounds.
		aA.Send(NetworkMessageIDs.ClientRequestsPrivateTableConfig, new RoomConfigData { mRoomType = new short[] { TeenPattiRoom }, mPlayerSize = new short[] { 7 },
			mRoomIDs = new short[] { MpRoomIDs.ID_PRIVATE }, mPwds = new string[] { "secret" } });
		Assert.Equal(99, aA.Wait<ServerSendsTableOptions>(NetworkMessageIDs.ServerSendsPrivateTableOptions, aAt).mBlindRounds);

		// Rathole request for the Teen Patti room; this player has no rathole data, so the value
		// read back is 0.
		aA.Send(NetworkMessageIDs.ClientSendsRatholeRequest, new GenMiscVec { mInts = new int[] { TeenPattiRoom }, mShorts = new short[] { 0, 2 },
			mStrings = new string[] { "" }, mLongs = new long[1], mFloats = new float[1] });
		Assert.Equal(0, aA.Wait<GenIntData>(NetworkMessageIDs.ServerSendRatholeData).mVal);

		// The listener answers on a pool thread: wait in real time.
		for (int i = 0; i < 500 && Volatile.Read(ref aAnnounce) == null; i++)
		{
			Tick(1);
			Thread.Sleep(10);
		}
		Assert.Equal("127.0.0.1:" + mPort, aAnnounce);
	}

	/// <summary>Two players ask for a room of the type; both are seated (154, 155) and play a hand
	/// to the winners (166); the chips are saved.</summary>
	List<Cl> SeatTwo(short pRoomType, string pName)
	{
		// Player names end in "1" and "2", so later tests can log in again as each seated player
		// through Device.
		List<Cl> aCls = new List<Cl> { Device(pName + "1"), Device(pName + "2") };
		foreach (Cl aCl in aCls)
		{
			// Table size 2 with room 0 and password "abcd" matches the wildcard config entry; the
			// buy-in is 1000.
			aCl.Send(NetworkMessageIDs.ClientMatchRequest, new ClientRequestsRoom { mRoomType = pRoomType, mBetRank = 0, mBuyInMax = 0, mAutoReBuy = 0,
				mPlaySpeed = 0, mTableSize = 2, mBuyInSelected = 1000, mName = pName, mPicID = "", mRoomID = 0, mPassword = "abcd" });
			Assert.True(aCl.Wait<ServerMatchData>(NetworkMessageIDs.ServerSendMatchData).mMatchSuccess);
		}
		// Both clients still fold when asked, so the first hand ends quickly in a winners message
		// for each of them.
		foreach (Cl aCl in aCls)
		{
			aCl.Wait<ServerSendsOpponentData>(NetworkMessageIDs.ServerSendOppData);
			aCl.Wait<ServerSendsWinners>(NetworkMessageIDs.ServerSendsWinners);
		}
		return aCls;
	}

	/// <summary>A Teen Patti hand to the winners, add friend, chat, stats, the rake upload, stand up,
	/// reconnect and leave, the chips read back on the next log-in.</summary>
	[Fact]
	public void TeenPattiTablePlaysChatsLeavesAndSaves()
	{
		List<Cl> aCls = SeatTwo(TeenPattiRoom, "tp");
		// The second player's ID, from its own full player data.
		string aFriend = aCls[1].Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull).mPlayerID;
		aCls[0].Send(NetworkMessageIDs.ClientRequestsAddFriend, new GenStringVec { mStrVec = new string[] { aFriend }, mStatusCode = -1 });
		aCls[0].Send(NetworkMessageIDs.ClientSendsChatText, new GenText { mText = new string[] { "hello" }, mSenderName = "", mTimer = 5 });
		Assert.Equal("hello", aCls[1].Wait<GenText>(NetworkMessageIDs.ServerSendsChatText).mText[0]);
		DBManager aDB = new DBManager();
		aDB.OpenDB(new DbMySqlAdaptor(), TestDb);
		PlrGameData aData = new PlrGameData();
		// The friend request goes out without an answer being awaited; the stored buddy list read
		// here shows it arrived.
		aDB.GetData(aCls[0].Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull).mPlayerID, aData);
		Assert.Equal(new string[] { aFriend }, aData.mBuddyIds);
		aCls[1].Send(NetworkMessageIDs.ClientRequestsPlayerPlayStats, new GenIntData { mVal = 0 });
		GenMiscVec aStats = aCls[1].Wait<GenMiscVec>(NetworkMessageIDs.ServerSendsPlayerPlayStats1);
		Assert.Equal(0, aStats.mInts[3]);
		Assert.Equal(0, aStats.mFloats[0]);	// no hand counted (Teen Patti's are not): ratio 0

		// Waits up to 300 frames for at least three rake uploads to reach the listener.
		for (int i = 0; i < 300 && mRakePosts.Count < 3; i++)
			Tick(1);
		lock (mRakePosts)
		{
			Assert.Contains(mRakePosts, p => p.StartsWith("/rake?rack_amt=") && p.Contains("player_detail"));
			Assert.Contains(mRakePosts, p => p.StartsWith("/local?"));
		}

		// From here neither client answers a move, so no new hand is played out while one stands
		// up and the other drops.
		aCls[0].mFold = aCls[1].mFold = false;
		// Every array in the message is set, even when empty.
		aCls[1].Send(NetworkMessageIDs.ClientSendsRoomStandUp, new GenMiscVec { mShorts = new short[0], mInts = new int[0], mLongs = new long[0], mFloats = new float[0], mStrings = new string[0] });
		aCls[1].Wait<GenIntData>(NetworkMessageIDs.ServerSendsPlayerStandsUP);
		// A dropped player reconnects by token within the time-out and still has the seat.
		aCls[0].mNet.Disconnect();
		Tick(5);
		Cl aRe = new Cl(mPort);
		aRe.Wait<ServerRequestClientForAuthInfo>(NetworkMessageIDs.ServerRequestsAuthInfo);
		aRe.LogIn(NetworkMessageIDs.ClientSendsAuthConnToken, new ClientAuthInfoToken { mMsgNumber = -1, mConnectionToken = aCls[0].mToken, mMachineUUID = "", mMachineInfo = "", mReconnecting = 1 });
		// LogIn has just set mNo to 0; it is overwritten afterwards so the new connection carries
		// on the dropped session's numbering.
		aRe.mNo = aCls[0].mNo;
		aRe.Wait<ServerSendConnectionToken>(NetworkMessageIDs.ServerSendConnToken);
		aRe.Send(NetworkMessageIDs.ClientSendsLeaveRoom, new GenMiscVec { mShorts = new short[0], mInts = new int[0], mLongs = new long[0], mFloats = new float[0], mStrings = new string[0] });
		aRe.Wait<GenIntData>(NetworkMessageIDs.ServerSendsPlayerLeftRoom);

		// Logs in again as the first seated player, whose chips must have been saved.
		Cl aBack = Device("tp1");
		Assert.NotEqual(0, aBack.Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull).mChipsMoney);
	}

	/// <summary>A Hold'em hand to the winners, the chips read back; th1, saved after the hand and
	/// again on leaving, has one hand played.</summary>
	[Fact]
	public void HoldemTablePlaysToWinnersAndSaves()
	{
		List<Cl> aCls = SeatTwo(MpRoomTypes.MPRT01_TexasHoldem, "th");
		// From here the clients answer no move, so the saved hand counts reflect only the first
		// hand.
		aCls[0].mFold = aCls[1].mFold = false;
		aCls[0].Send(NetworkMessageIDs.ClientSendsLeaveRoom, new GenMiscVec { mShorts = new short[0], mInts = new int[0], mLongs = new long[0], mFloats = new float[0], mStrings = new string[0] });
		aCls[0].Wait<GenIntData>(NetworkMessageIDs.ServerSendsPlayerLeftRoom);
		// A new connection as th1 reads back the data saved when th1 left the table.
		ServerSendClientGameDataFull aData = Device("th1").Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull);
		Assert.Equal(1, aData.mPlayerTotalPlays);
		Assert.Equal(1, aData.mPlayerWins + aData.mPlayerLosses);
		long aSum = 0;
		// Checked as a sum of absolute values, so it passes whichever player ended with the chips.
		foreach (string aName in new string[] { "th1", "th2" })
			aSum += Math.Abs(Device(aName).Wait<ServerSendClientGameDataFull>(NetworkMessageIDs.ServerSendPlayerDataFull).mChipsMoney);
		Assert.NotEqual(0, aSum);
	}

	/// <summary>After an all-in hand the player left without table cash is offered a rebuy (176);
	/// 760 buys him back in from his total and the next hand deals him in with it.</summary>
	[Fact]
	public void RebuyAfterAllInBuysBackIn()
	{
		List<Cl> aCls = SeatTwo(MpRoomTypes.MPRT01_TexasHoldem, "rb");
		// Both clients raise their maximum, or call or check, until one of them has no table cash
		// left.
		aCls[0].mAllIn = aCls[1].mAllIn = true;
		Cl aLoser = null;
		// Waits up to 3000 frames for either client to receive the rebuy offer.
		for (int i = 0; i < 3000 && aLoser == null; i++)
		{
			Tick(1);
			aLoser = aCls.Find(c => c.Has(NetworkMessageIDs.ServerSendsRebuyOptions));
		}
		ServerSendsRebuyOptions aOffer = aLoser.Wait<ServerSendsRebuyOptions>(NetworkMessageIDs.ServerSendsRebuyOptions);
		Assert.True(aOffer.mTotalCash >= 300 && aOffer.mBetMax >= 300);
		// Back to folding, so the hand after the rebuy is dealt and ends.
		aCls[0].mAllIn = aCls[1].mAllIn = false;
		// Only a per-round message that arrives after the rebuy request counts.
		int aAt = aLoser.mGot.Count;
		aLoser.Send(NetworkMessageIDs.ClientSendsReBuyInfo, new ClientSendsReBuyInfo { mBuyInCash = 300, mAutoReBuy = 0, mTmp1 = "" });
		ServerSendsPerRoundData aRound = aLoser.Wait<ServerSendsPerRoundData>(NetworkMessageIDs.ServerSendPerRoundData, aAt);
		Assert.Contains(300L, aRound.mCash);
	}
}
