using System.Net;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// Sends one UTF-8 text payload to the IPv4 broadcast address (or a given target); the default remote
/// port matches the listener's default port.
/// </summary>
public class NetLanUDPBroadcast
{
    public byte[] mPayload { get; set;}

    private UdpClient mClient;
    private int mPortRemote=19402;
    private int mPortLocal = 19401;
    private IPAddress mTarget = IPAddress.Broadcast;

    public NetLanUDPBroadcast()
    {
        Init(mPortLocal, mPortRemote);
    }

    public NetLanUDPBroadcast(int pPortLocal, int pPortRemote)
    {
        mPortRemote=pPortRemote;
        mPortLocal=pPortLocal;
        Init(mPortLocal, mPortRemote);
    }

    // The target is a setting of the server (loopback where no LAN broadcast is wanted).
    public NetLanUDPBroadcast(int pPortLocal, int pPortRemote, string pTarget)
    {
        mPortRemote=pPortRemote;
        mPortLocal=pPortLocal;
        mTarget=IPAddress.Parse(pTarget);
        Init(mPortLocal, mPortRemote);
    }

    private void Init(int pPortLocal, int pPortRemote)
    {
        // Binding the local port throws if another socket already holds it.
        mClient = new UdpClient(pPortLocal, AddressFamily.InterNetwork);
        IPEndPoint ep = new IPEndPoint(mTarget, pPortRemote);
        // Connecting fixes the destination, so Send needs no endpoint.
        mClient.Connect(ep);
    }

    public void LoadMessage(string pMsg)
    {
        mPayload = Encoding.UTF8.GetBytes(pMsg);
        GenLog.Assert(mPayload != null && mPayload.Length > 0);
        GenLog.Log("LoadMessage(): Loaded Message to broadcast: " + pMsg);
    }

    /// <summary>
    /// LoadMessage must run first, otherwise mPayload is null.
    /// </summary>
    public void BroadCast()
    {
        GenLog.Assert(mPayload != null && mPayload.Length > 0);
        mClient.Send(mPayload, mPayload.Length);
        GenLog.Log("BroadCast(): Broadcasting on UDP! " + Encoding.UTF8.GetString(mPayload));
    }
}
