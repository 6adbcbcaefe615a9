using System.Collections.Generic;

/// <summary>
/// One event on an MpEventManager: its id (a message id) and its parameters in order. The object
/// given to the constructor is the first parameter as it is (an array stays one parameter).
/// </summary>
public class ServerEvent
{
	public short mID;
	public LinkedList<object> mParams = new LinkedList<object>();

	public ServerEvent()
	{
	}

	public ServerEvent(short pID)
	{
		mID = pID;
	}

	public ServerEvent(short pID, object pParam)
	{
		mID = pID;
		mParams.AddLast(pParam);
	}
}
