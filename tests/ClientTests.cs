using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The client as `host client` starts it (GameClient, the event manager, the scenes), against
/// NetGameServer in the same process over loopback and the MariaDB of .ci/mariadb; the screens'
/// buttons pressed as the host's commands press them.
/// </summary>
[Collection("Engine")]
public class ClientTests : IDisposable
{
	static readonly string sRun = Guid.NewGuid().ToString("N").Substring(0, 10);
	int mPort;
	int mLanPort;
	string mDataRoot = Path.Combine(Path.GetTempPath(), "client-tests-" + sRun);

	public ClientTests()
	{
		EngineLoop.Reset();
		mLanPort = ServerTests.FreePort();
		GameObject aObj = new GameObject("NetGameServer");
		NetGameServer aServer = aObj.AddComponent<NetGameServer>();
		aServer.mDbConnectionString = ServerTests.TestDb;
		aServer.mServerPort = 0;
		aServer.mLanAnnouncePort = mLanPort;
		aServer.mLanAnnounceLocalPort = 0;
		UnityEngine.Object.DontDestroyOnLoad(aObj);
		Tick(() => NetworkServer.active);
		mPort = NetworkServer.listenPort;
		// The server shares the process: its objects (rooms too) outlive the client's scenes.
		EngineLoop.FramePump += KeepServerObjects;
	}

	static void KeepServerObjects()
	{
		foreach (GameObject aObj in EngineLoop.AllObjects)
			if (aObj.transform.parent == null && (aObj.GetComponent<NetGameServer>() != null || aObj.GetComponent<ServerRoomManager>() != null
				|| aObj.GetComponent<BotManager>() != null || aObj.GetComponent<NetGameRoom>() != null || aObj.name == "MpEventManager"))
				UnityEngine.Object.DontDestroyOnLoad(aObj);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}

	static void Tick(Func<bool> pUntil)
	{
		for (int i = 0; i < 600 && !pUntil(); i++)
		{
			EngineLoop.Tick(0.05f);
			Thread.Sleep(3);
		}
		Assert.True(pUntil(), "timed out in scene " + SceneManager.GetActiveScene().name);
	}

	static void TickFor(float pSeconds)
	{
		for (float t = 0; t < pSeconds; t += 0.05f)
		{
			EngineLoop.Tick(0.05f);
			Thread.Sleep(3);
		}
	}

	static bool InScene(string pName)
	{
		return SceneManager.GetActiveScene().name == pName;
	}

	/// <summary>A start of the client program on the device whose data is in pData.</summary>
	void StartClient(string pData, string pServer = "127.0.0.1")
	{
		GameObject aOld = GameObject.FindGameObjectWithTag("NetworkClient");
		if (aOld != null)
		{
			UnityEngine.Object.Destroy(aOld);
			UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("MpClientEventManager"));
			TickFor(0.1f);
		}
		Application.persistentDataPath = Path.Combine(mDataRoot, pData);
		ClientHost.Start(pServer, mPort, mLanPort);
	}

	static GameObject Named(string pName)
	{
		foreach (GameObject aObj in EngineLoop.AllObjects)
			if (aObj.name == pName)
				return aObj;
		return null;
	}

	static T Screen<T>(string pPath) where T : Component
	{
		foreach (GameObject aObj in EngineLoop.AllObjects)
			if (aObj.transform.parent == null && aObj.name == pPath)
				return aObj.GetComponent<T>();
		return null;
	}

	/// <summary>No stored token leads to 01Login; registration lands in 02Game_select; the next
	/// start logs in by itself with the stored token; a wrong password shows the reason.</summary>
	[Fact]
	public void EmailRegistrationThenTokenLogInOnTheNextStartAndAWrongPassword()
	{
		string aEmail = "c" + sRun + "@test.example";
		StartClient("a");
		Tick(() => InScene("01Login"));
		Screen<LoginScreenScroller>("LoginUI").AttemptLogin(5, aEmail, "pw1", true);
		Tick(() => InScene("02Game_select"));
		string aID = GenLocalDataCache.GetPlayerData().mPlayerID;
		Assert.Equal(8, aID.Length);
		Assert.NotEmpty(GenLocalDataCache.GetGenericData().mAccessToken);

		StartClient("a");
		Tick(() => InScene("02Game_select"));
		Assert.Equal(aID, GenLocalDataCache.GetPlayerData().mPlayerID);

		StartClient("b");
		Tick(() => InScene("01Login"));
		Screen<LoginScreenScroller>("LoginUI").AttemptLogin(6, aEmail, "wrong", false);
		Tick(() => Named("InfoDialog(Clone)") != null);
		Assert.Equal("Invalid Password", Named("InfoDialog(Clone)").GetComponentInChildren<Text>().text);
		TickFor(1.5f);
		Assert.True(InScene("01Login"));
		Assert.Equal(string.Empty, GenLocalDataCache.GetGenericData().mAccessToken);
	}

	/// <summary>With no server address set, the client takes the one the server announces.</summary>
	[Fact]
	public void NoServerAddressTakesTheLanAnnounce()
	{
		StartClient("l", "");
		Tick(() => InScene("01Login"));
		Assert.Equal("127.0.0.1", GameClient.mInstance.GetCurrentServerIP());
	}

	/// <summary>A second client on the machine waiting for the announce finds the LAN port taken:
	/// its listener, called as GameClient.Start calls it, logs that and listens to nothing.</summary>
	[Fact]
	public void ATakenLanPortLeavesTheListenerIdle()
	{
		using (System.Net.Sockets.UdpClient aFirst = new System.Net.Sockets.UdpClient(mLanPort))
		{
			NetLanUDPListener aLan = new NetLanUDPListener(mLanPort);
			aLan.Init(new NetLanUDPDataRecived(pText => true));
			aLan.Listen();
		}
	}

	/// <summary>The guest button logs the device in; the same device gets the same player.</summary>
	[Fact]
	public void DeviceLogInGivesTheSamePlayerTwice()
	{
		string aDevice = "dev-" + sRun;
		string aID = null;
		foreach (string aData in new string[] { "d1", "d2" })
		{
			Application.persistentDataPath = Path.Combine(mDataRoot, aData);
			PlayerPrefs.SetString("mMachineUUID", aDevice);
			StartClient(aData);
			Tick(() => InScene("01Login"));
			Screen<LoginScreenScroller>("LoginUI").StartMove(4);
			Tick(() => InScene("02Game_select"));
			Assert.Equal(aID ?? GenLocalDataCache.GetPlayerData().mPlayerID, GenLocalDataCache.GetPlayerData().mPlayerID);
			aID = GenLocalDataCache.GetPlayerData().mPlayerID;
		}
	}

	/// <summary>A dropped connection comes back by token and the numbering goes
	/// on: requests made after it are numbered on and answered.</summary>
	[Fact]
	public void AReconnectKeepsTheAckedNumbering()
	{
		StartClient("r");
		Tick(() => InScene("01Login"));
		Screen<LoginScreenScroller>("LoginUI").StartMove(4);
		Tick(() => InScene("02Game_select"));
		int aStats = 0;
		MpEventManager aEvents = GameObject.FindGameObjectWithTag("MpClientEventManager").GetComponent<MpEventManager>();
		aEvents.RegisterHandler(NetworkMessageIDs.ServerSendsRoomStats, pEvent => aStats++);
		ClientMessageSender.RequestRoomStats(new long[] { 0 }, new short[] { MpRoomTypes.MPRT01_TexasHoldem }, new short[] { 5 });
		Tick(() => aStats == 1);
		short aNext = ClientMessageSender.mMessageIndex;

		foreach (NetworkConnection aConn in NetworkServer.connections)
			if (aConn != null)
				aConn.Disconnect();
		Tick(() => !GameClient.mInstance.IsConnected());
		// A numbered message the server sends while the client is away shows once after the reconnect.
		int aRathole = 0;
		aEvents.RegisterHandler(NetworkMessageIDs.ServerSendRatholeData, pEvent => aRathole++);
		ServerEvent aAway = new ServerEvent(ServerEventIDs.ServerSendsRatholeData, GenLocalDataCache.GetPlayerData().mPlayerID);
		aAway.mParams.AddLast(5L);
		ClientHost.Find("MpEventManager").GetComponent<MpEventManager>().AddEvent(aAway);
		Tick(() => GameClient.mInstance.IsConnected());
		TickFor(1.0f);
		Assert.Equal(1, aRathole);

		ClientMessageSender.RequestRoomStats(new long[] { 0 }, new short[] { MpRoomTypes.MPRT01_TexasHoldem }, new short[] { 5 });
		Assert.Equal(aNext + 1, ClientMessageSender.mMessageIndex);
		Tick(() => aStats == 2);
		Tick(() => ClientMessageSender.mMessagesAwaitingAck.Count == 0);

		// A new session starts its numbering anew and drops what the old one left unsent.
		int aConfigs = 0;
		aEvents.RegisterHandler(NetworkMessageIDs.ServerSendRoomConfig, pEvent => aConfigs++);
		bool aLoggedIn = false;
		GameClient.mInstance.RegisterDelegate((int)MpokerOpCode.AuthenticateResponse, pOk => aLoggedIn = pOk);
		GameClient.mInstance.Disconnect();
		ClientMessageSender.RequestRoomConfig(new long[] { 0 }, new short[] { MpRoomTypes.MPRT01_TexasHoldem }, new short[] { 5 }, new short[] { -1 }, new string[] { "" });
		GameClient.mInstance.Reconnect();
		Tick(() => GameClient.mInstance.IsConnected());
		GameClient.mInstance.AuthenticateSelfToken();
		Tick(() => aLoggedIn);
		ClientMessageSender.RequestRoomStats(new long[] { 0 }, new short[] { MpRoomTypes.MPRT01_TexasHoldem }, new short[] { 5 });
		Tick(() => aStats == 3);
		TickFor(2.0f);
		Assert.Equal(0, aConfigs);
	}

	/// <summary>At a table, stand up (800 → 198, the seat freed) and leave (799) through
	/// GameUIMain; leaving returns to the family's lobby and takes the player out of the room.</summary>
	[Fact]
	public void StandUpAndLeaveTheTableBackToTheLobby()
	{
		StartClient("t");
		Tick(() => InScene("01Login"));
		Screen<LoginScreenScroller>("LoginUI").StartMove(4);
		Tick(() => InScene("02Game_select"));
		string aID = GenLocalDataCache.GetPlayerData().mPlayerID;

		// What the Teen Patti lobby's buy-in dialog sets before its play button.
		GenLocalDataCache.UpdatePlayParam(MpRoomTypes.MPRT10_RoyalTeenPatti, 0, 5);
		GameClient.mInstance.GameRoomRequest();
		Tick(() => InScene(GameClient.TeenPattiTableScene));
		Assert.NotNull(NetGameServer.mInstance.GetAuthPlayer(aID).mRoom);

		int aStoodUp = 0;
		GameObject.FindGameObjectWithTag("MpClientEventManager").GetComponent<MpEventManager>().RegisterHandler(NetworkMessageIDs.ServerSendsPlayerStandsUP, pEvent => aStoodUp++);
		GameUIMain aMenu = Screen<GameUIMain>("GameUI");
		aMenu.OnExitButtonClicked(2);
		Tick(() => aStoodUp == 1);
		Assert.DoesNotContain(NetGameServer.mInstance.GetAuthPlayer(aID).mRoom.mPlayers, p => p.mPlayerID == aID);
		aMenu.OnExitButtonClicked(0);
		Tick(() => InScene("05TeenPattiLobby"));
		Tick(() => NetGameServer.mInstance.GetAuthPlayer(aID).mRoom == null);
	}
}
