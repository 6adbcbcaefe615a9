/*
 * Packs a string-keyed dictionary into a GenMessageJson network wrapper as JSON text, and unpacks
 * a received wrapper back into a dictionary.
 */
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
        MpokerMsg.GenMessageJson aMsgWrapper = new MpokerMsg.GenMessageJson();

        try
        {
            // Serialization errors are logged and yield null, so callers must check before
            // sending.
            aMsgWrapper.mData = Json.Serialize(pDict);
        }
        catch (Exception e)
        {
            GenLog.LogError("CreateMesssage(): Exception Triggered: " + e);
            aMsgWrapper = null;
            return null;
        }

		return aMsgWrapper;
    }

    private Dictionary<string, object> ParseMessageJson(NetworkMessage pMessage, string pCryptoKey)
	{

        // The wrapper is read from the network message first; only the JSON decode below is
        // guarded.
        MpokerMsg.GenMessageJson aMsgWrapper = pMessage.ReadMessage<MpokerMsg.GenMessageJson>();

        Dictionary<string, object> aDict = null;
        try
        {
            // The as-cast gives null when the JSON is valid but not an object, and a decode
            // exception also returns null after logging.
            aDict = Json.Deserialize(aMsgWrapper.mData) as Dictionary<string, object>;
        }
        catch (Exception e)
        {
            GenLog.LogError("CreateMesssage(): Exception Triggered: " + e);
            return aDict;
        }

        return aDict;
    }
}
