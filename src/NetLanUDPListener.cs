/*
 * Receives UDP datagrams on a local port and passes each one, decoded as UTF-8 text, to a
 * callback. Init binds the socket, closing any earlier one, and stores the callback; Listen then
 * starts one asynchronous receive. ReceiveData ends that receive, keeps the text in mText, and
 * starts the next receive only when the callback returns true. Reception therefore stops once the
 * callback returns false or is null.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using System.Text;

public class NetLanUDPListener
{
    public string mText{ get; private set; }
    private UdpClient mClient;

                                                                                    private NetLanUDPDataRecived onDataReceived;
    private int mPortListen = 19402;

    public NetLanUDPListener()
    {
        mText=string.Empty;
    }

    public NetLanUDPListener(int pPortListen)
    {
        mText=string.Empty;
        mPortListen=pPortListen;
    }

    public void Init(NetLanUDPDataRecived pDelegate)
    {
        // Closing the earlier socket first frees the port, so a repeated Init can bind the same
        // port again.
        if(mClient!=null)
        {
            mClient.Close();
            mClient=null;
        }
        try
        {
            // On failure mClient stays null, and a later Listen call does nothing.
            mClient = new UdpClient(mPortListen);
        }
        catch (Exception err)
        {
            GenLog.LogError(GetType().Name + ": Init(): Exception: " + err.Message);
        }
        onDataReceived = pDelegate;
    }

    public void Init(NetLanUDPDataRecived pDelegate, int pPortListen)
    {
        mPortListen=pPortListen;
        Init(pDelegate);
    }

    public void Listen()
    {
        // Init could not bind the port (and logged it): there is no socket to listen on.
        if(mClient==null)
        {
            return;
        }
        try
        {
            mClient.BeginReceive(ReceiveData, null);
        }
        catch (SocketException err)
        {
            GenLog.LogError(GetType().Name + ": Listen(): Exception: " + err.Message);
        }
    }

    private void ReceiveData(IAsyncResult pResult)
    {
        byte[] _bData=null;

        GenLog.Assert(mClient!=null);

        try{
            // EndReceive overwrites ep with the sender's endpoint, so this starting value does not
            // filter senders.
            var ep = new IPEndPoint(IPAddress.Any, mPortListen);
            _bData = mClient.EndReceive(pResult, ref ep);
        }
        catch(Exception err)
        {
            GenLog.LogError(GetType().Name + ": ReceiveData(): Exception: " + err.Message);
        }

        // A failed EndReceive, such as after the socket was closed, ends the receive loop without
        // calling the callback.
        if(_bData==null)
        {
            return;
        }

        mText = Encoding.UTF8.GetString(_bData);
        GenLog.Log("Client: ReceiveData(): " + mText);

        if(onDataReceived!=null && onDataReceived(mText))
        {
            Listen();
        }
    }
}
