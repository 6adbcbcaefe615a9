using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;

public class NetMakeMessages
{
	public NetMakeMessages ()
	{
	}

    private MpokerMsg.GenMessageJson CreateMesssage(System.Collections.IDictionary pDict, string pCryptoKey)
	{
        MpokerMsg.GenMessageJson pMsgWrapper = new MpokerMsg.GenMessageJson();

        try
        {
            pMsgWrapper.mData = Json.Serialize(pDict);
        }
        catch (Exception e)
        {
            GenLog.LogError("CreateMesssage(): Exception Triggered: " + e);
            pMsgWrapper = null;
            return null;
        }

		return pMsgWrapper;
    }

    private Dictionary<string, object> ParseMessageJson(NetworkMessage pMessage, string pCryptoKey)
	{

        MpokerMsg.GenMessageJson pMsgWrapper = pMessage.ReadMessage<MpokerMsg.GenMessageJson>();

        Dictionary<string, object> pDict = null;
        try
        {
            pDict = Json.Deserialize(pMsgWrapper.mData) as Dictionary<string, object>;
        }
        catch (Exception e)
        {
            GenLog.LogError("CreateMesssage(): Exception Triggered: " + e);
            return pDict;
        }

        return pDict;
    }
}
