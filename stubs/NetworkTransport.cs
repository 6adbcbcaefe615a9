// Stand-in for UnityEngine.Networking (UNET): NetworkServer, NetworkClient, NetworkConnection,
// NetworkMessage and MsgType, over real TCP. A frame is [int payload length][short msgType][payload].
// Background threads read the sockets into a queue; everything reaches the registered handlers only
// inside UnityEngine.EngineLoop.FramePump, on the main thread. The channel argument is accepted and
// ignored: TCP keeps every message, in order.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
	public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

	public class MsgType
	{
		public const short Connect = 32;
		public const short Disconnect = 33;
		public const short Error = 34;
	}

	public class NetworkMessage
	{
		public short msgType;
		public NetworkConnection conn;
		public NetworkReader reader;

		public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
		{
			TMsg aMsg = new TMsg();
			aMsg.Deserialize(reader);
			return aMsg;
		}
	}

	/// <summary>One TCP link. Its reader thread feeds the owner's queue; Send may be called from any thread.</summary>
	public class NetworkConnection
	{
		public int connectionId;

		TcpClient mTcp;
		NetworkStream mStream;
		readonly object mSendLock = new object();
		volatile bool mOpen;

		public bool isConnected { get { return mOpen; } }

		internal NetworkConnection(int pId, TcpClient pTcp)
		{
			connectionId = pId;
			mTcp = pTcp;
			mTcp.NoDelay = true;
			mStream = pTcp.GetStream();
			mOpen = true;
		}

		/// <summary>False when the link is closed or the write fails (the link is then closed).</summary>
		public bool SendByChannel(short msgType, MessageBase msg, int channelId)
		{
			if (!mOpen) return false;
			NetworkWriter aBody = new NetworkWriter();
			msg.Serialize(aBody);
			byte[] aPayload = aBody.ToArray();
			NetworkWriter aFrame = new NetworkWriter();
			aFrame.Write(aPayload.Length);
			aFrame.Write(msgType);
			byte[] aHead = aFrame.ToArray();
			try
			{
				lock (mSendLock)
				{
					mStream.Write(aHead, 0, aHead.Length);
					mStream.Write(aPayload, 0, aPayload.Length);
				}
				return true;
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
			{
				Disconnect();
				return false;
			}
		}

		public void Disconnect()
		{
			mOpen = false;
			try { mTcp.Client.Shutdown(SocketShutdown.Both); } catch (Exception) {}
			mTcp.Close();
		}

		/// <summary>Reads frames until the link ends, then posts one Disconnect.</summary>
		internal void StartReading(Action<NetworkConnection, short, byte[]> pPost)
		{
			Thread aThread = new Thread(() =>
			{
				try
				{
					while (true)
					{
						byte[] aHead = ReadExactly(6);
						if (aHead == null) break;
						NetworkReader aHeadReader = new NetworkReader(aHead);
						int aLen = aHeadReader.ReadInt32();
						short aType = aHeadReader.ReadInt16();
						byte[] aPayload = aLen == 0 ? new byte[0] : ReadExactly(aLen);
						if (aPayload == null) break;
						pPost(this, aType, aPayload);
					}
				}
				catch (Exception) {}
				mOpen = false;
				mTcp.Close();
				pPost(this, MsgType.Disconnect, new byte[0]);
			});
			aThread.IsBackground = true;
			aThread.Name = "net-read-" + connectionId;
			aThread.Start();
		}

		byte[] ReadExactly(int pCount)
		{
			byte[] aBuf = new byte[pCount];
			int aGot = 0;
			while (aGot < pCount)
			{
				int aRead = mStream.Read(aBuf, aGot, pCount - aGot);
				if (aRead <= 0) return null;
				aGot += aRead;
			}
			return aBuf;
		}

		public override string ToString() { return "connectionId: " + connectionId + " isConnected: " + mOpen; }
	}

	/// <summary>What the socket threads hand to the main thread.</summary>
	class NetEvent
	{
		public object mSession;
		public NetworkConnection mConn;
		public short mType;
		public byte[] mPayload;
	}

	static class NetDispatch
	{
		/// <summary>Delivers the events queued so far to the handlers; pSkip drops an event before delivery.</summary>
		public static void Pump(ConcurrentQueue<NetEvent> pQueue, Dictionary<short, NetworkMessageDelegate> pHandlers, Func<NetEvent, bool> pSkip, Action<NetEvent> pAfter, string pWho)
		{
			int aCount = pQueue.Count;
			NetEvent aEv;
			while (aCount-- > 0 && pQueue.TryDequeue(out aEv))
			{
				if (pSkip(aEv)) continue;
				NetworkMessageDelegate aHandler;
				if (pHandlers.TryGetValue(aEv.mType, out aHandler))
				{
					NetworkMessage aMsg = new NetworkMessage();
					aMsg.msgType = aEv.mType;
					aMsg.conn = aEv.mConn;
					aMsg.reader = new NetworkReader(aEv.mPayload);
					try { aHandler(aMsg); }
					catch (Exception e) { Console.Error.WriteLine(pWho + ": handler for message " + aEv.mType + " threw: " + e); }
				}
				else if (aEv.mType != MsgType.Connect && aEv.mType != MsgType.Disconnect && aEv.mType != MsgType.Error)
				{
					Console.Error.WriteLine(pWho + ": unknown message ID " + aEv.mType + " from " + aEv.mConn);
				}
				if (pAfter != null) pAfter(aEv);
			}
		}
	}

	/// <summary>
	/// The listening side. connections[connectionId] is that connection; slot 0 and the slots of
	/// closed connections hold null. Ids start at 1 and are not reused until Shutdown.
	/// </summary>
	public static class NetworkServer
	{
		static TcpListener sListener;
		static object sSession;
		static int sNextId;
		static readonly List<NetworkConnection> sConnections = new List<NetworkConnection>();
		static readonly ReadOnlyCollection<NetworkConnection> sConnectionsView = sConnections.AsReadOnly();
		static readonly Dictionary<short, NetworkMessageDelegate> sHandlers = new Dictionary<short, NetworkMessageDelegate>();
		static readonly ConcurrentQueue<NetEvent> sQueue = new ConcurrentQueue<NetEvent>();

		public static bool active { get { return sListener != null; } }
		public static int listenPort { get; private set; }
		public static ReadOnlyCollection<NetworkConnection> connections { get { return sConnectionsView; } }

		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { sHandlers[msgType] = handler; }

		/// <summary>Listens on every local address (loopback included); port 0 picks a free one (see listenPort).</summary>
		public static bool Listen(int serverPort)
		{
			if (sListener != null) Stop();
			TcpListener aListener = TcpListener.Create(serverPort);
			try { aListener.Start(); }
			catch (SocketException e)
			{
				Console.Error.WriteLine("NetworkServer: Listen on port " + serverPort + " failed: " + e.Message);
				return false;
			}
			sListener = aListener;
			listenPort = ((IPEndPoint)aListener.LocalEndpoint).Port;
			object aSession = sSession = new object();
			sNextId = 0;
			sConnections.Clear();
			sConnections.Add(null);
			EngineLoop.FramePump -= Pump;
			EngineLoop.FramePump += Pump;
			Thread aThread = new Thread(() => AcceptLoop(aListener, aSession));
			aThread.IsBackground = true;
			aThread.Name = "net-accept";
			aThread.Start();
			return true;
		}

		static void AcceptLoop(TcpListener pListener, object pSession)
		{
			Action<NetworkConnection, short, byte[]> aPost = (c, t, p) => sQueue.Enqueue(new NetEvent { mSession = pSession, mConn = c, mType = t, mPayload = p });
			while (true)
			{
				TcpClient aTcp;
				try { aTcp = pListener.AcceptTcpClient(); }
				catch (Exception) { return; }
				NetworkConnection aConn;
				try { aConn = new NetworkConnection(Interlocked.Increment(ref sNextId), aTcp); }
				catch (Exception) { aTcp.Close(); continue; }
				aPost(aConn, MsgType.Connect, new byte[0]);
				aConn.StartReading(aPost);
			}
		}

		static void Pump()
		{
			NetDispatch.Pump(sQueue, sHandlers,
				ev =>
				{
					if (ev.mSession != sSession) { if (ev.mType == MsgType.Connect) ev.mConn.Disconnect(); return true; }
					if (ev.mType == MsgType.Connect)
					{
						while (sConnections.Count <= ev.mConn.connectionId) sConnections.Add(null);
						sConnections[ev.mConn.connectionId] = ev.mConn;
					}
					return false;
				},
				ev =>
				{
					if (ev.mType == MsgType.Disconnect && ev.mConn.connectionId < sConnections.Count && sConnections[ev.mConn.connectionId] == ev.mConn)
						sConnections[ev.mConn.connectionId] = null;
				},
				"NetworkServer");
		}

		/// <summary>Closes every client link; each one's Disconnect reaches the handlers at a later pump.</summary>
		public static void DisconnectAll()
		{
			foreach (NetworkConnection aConn in sConnections)
				if (aConn != null) aConn.Disconnect();
		}

		/// <summary>Stops listening, drops every link, queued message and handler.</summary>
		public static void Shutdown()
		{
			Stop();
			sHandlers.Clear();
		}

		static void Stop()
		{
			if (sListener != null) sListener.Stop();
			sListener = null;
			sSession = null;
			DisconnectAll();
			sConnections.Clear();
			NetEvent aEv;
			while (sQueue.TryDequeue(out aEv)) {}
			EngineLoop.FramePump -= Pump;
		}
	}

	/// <summary>
	/// One link to a server. A failed connect delivers Error, then Disconnect; a link the server (or
	/// the network) ends delivers Disconnect. Disconnect() called here delivers nothing further.
	/// </summary>
	public class NetworkClient
	{
		volatile object mSession;
		NetworkConnection mConnection;
		bool mConnected;
		readonly Dictionary<short, NetworkMessageDelegate> mHandlers = new Dictionary<short, NetworkMessageDelegate>();
		readonly ConcurrentQueue<NetEvent> mQueue = new ConcurrentQueue<NetEvent>();

		public bool isConnected { get { return mConnected && mConnection != null && mConnection.isConnected; } }

		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { mHandlers[msgType] = handler; }

		/// <summary>Connects in the background; the outcome reaches the handlers at a later pump.</summary>
		public void Connect(string serverIp, int serverPort)
		{
			Disconnect();
			object aSession = mSession = new object();
			EngineLoop.FramePump -= Pump;
			EngineLoop.FramePump += Pump;
			Action<NetworkConnection, short, byte[]> aPost = (c, t, p) => mQueue.Enqueue(new NetEvent { mSession = aSession, mConn = c, mType = t, mPayload = p });
			Thread aThread = new Thread(() =>
			{
				TcpClient aTcp = new TcpClient();
				NetworkConnection aConn;
				try
				{
					aTcp.Connect(serverIp, serverPort);
					aConn = new NetworkConnection(1, aTcp);
				}
				catch (Exception e)
				{
					aTcp.Close();
					Console.Error.WriteLine("NetworkClient: connect to " + serverIp + ":" + serverPort + " failed: " + e.Message);
					aPost(null, MsgType.Error, new byte[0]);
					aPost(null, MsgType.Disconnect, new byte[0]);
					return;
				}
				if (mSession != aSession) { aConn.Disconnect(); return; }
				aPost(aConn, MsgType.Connect, new byte[0]);
				aConn.StartReading(aPost);
			});
			aThread.IsBackground = true;
			aThread.Name = "net-connect";
			aThread.Start();
		}

		void Pump()
		{
			NetDispatch.Pump(mQueue, mHandlers,
				ev =>
				{
					if (ev.mSession != mSession) { if (ev.mType == MsgType.Connect) ev.mConn.Disconnect(); return true; }
					if (ev.mType == MsgType.Connect) { mConnection = ev.mConn; mConnected = true; }
					if (ev.mType == MsgType.Disconnect) mConnected = false;
					return false;
				},
				null, "NetworkClient");
		}

		public bool Send(short msgType, MessageBase msg) { return SendByChannel(msgType, msg, 0); }

		public bool SendByChannel(short msgType, MessageBase msg, int channelId)
		{
			if (!isConnected) return false;
			return mConnection.SendByChannel(msgType, msg, channelId);
		}

		public void Disconnect()
		{
			mSession = null;
			mConnected = false;
			if (mConnection != null) mConnection.Disconnect();
			mConnection = null;
		}

		/// <summary>Disconnects and stops delivery; handlers are dropped.</summary>
		public void Shutdown()
		{
			Disconnect();
			mHandlers.Clear();
			NetEvent aEv;
			while (mQueue.TryDequeue(out aEv)) {}
			EngineLoop.FramePump -= Pump;
		}
	}
}
