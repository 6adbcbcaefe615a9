using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The event queue of the server and of the client. AddEvent queues an event; each frame, Update
/// hands every queued event to each handler registered for its id, in the order they were added.
/// Events added while handlers run wait for the next frame. An event with no handler is dropped.
/// </summary>
public class MpEventManager : MonoBehaviour
{
	private Queue<ServerEvent> mEvents = new Queue<ServerEvent>();
	private Dictionary<int, ServerEventHandler.EventHandler> mHandlers = new Dictionary<int, ServerEventHandler.EventHandler>();

	public void AddEvent(ServerEvent pEvent)
	{
		mEvents.Enqueue(pEvent);
	}

	/// <summary>
	/// Adds a handler for the id; an id can have several.
	/// </summary>
	public void RegisterHandler(int pID, ServerEventHandler.EventHandler pHandler)
	{
		ServerEventHandler.EventHandler aHandlers;
		mHandlers.TryGetValue(pID, out aHandlers);
		mHandlers[pID] = aHandlers + pHandler;
	}

	/// <summary>
	/// Removes one registration of that handler (same method on the same object) for the id.
	/// </summary>
	public void UnRegisterHandler(int pID, ServerEventHandler.EventHandler pHandler)
	{
		ServerEventHandler.EventHandler aHandlers;
		if (!mHandlers.TryGetValue(pID, out aHandlers))
		{
			return;
		}
		aHandlers -= pHandler;
		if (aHandlers == null)
		{
			mHandlers.Remove(pID);
		}
		else
		{
			mHandlers[pID] = aHandlers;
		}
	}

	void Update()
	{
		int aCount = mEvents.Count;
		for (int lIx = 0; lIx < aCount; lIx++)
		{
			ServerEvent aEvent = mEvents.Dequeue();
			ServerEventHandler.EventHandler aHandlers;
			if (mHandlers.TryGetValue(aEvent.mID, out aHandlers))
			{
				aHandlers(aEvent);
			}
		}
	}
}
