/*
 * Checks that MpEventManager queues events and hands them out on the engine's ticks, on a fresh
 * loop. Three handlers each record a tag, the event's parameter count and its first parameter. An
 * added event reaches no handler before a tick. One tick gives it to each handler of its id, in
 * the order they were registered, and a later tick delivers nothing more.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EventCoreTests
{
	/// <summary>
	/// The assertions compare this whole list, so the order of handlers and of events is part of
	/// what they check.
	/// </summary>
	List<string> mGot = new List<string>();

	void OnStatsA(ServerEvent pEvent) { mGot.Add("A:" + pEvent.mParams.Count + ":" + pEvent.mParams.First.Value); }
	void OnStatsB(ServerEvent pEvent) { mGot.Add("B:" + pEvent.mParams.Count + ":" + pEvent.mParams.First.Value); }
	void OnPass(ServerEvent pEvent) { mGot.Add("P:" + pEvent.mParams.Count + ":" + pEvent.mParams.First.Value); }

	[Fact]
	public void QueuedEventGoesToEveryHandlerOfItsIdOnlyAndNotAfterUnRegister()
	{
		EngineLoop.Reset();
		MpEventManager aManager = new GameObject("MpClientEventManager").AddComponent<MpEventManager>();
		// As the client scripts do: a new delegate per call, ids as int or short.
		aManager.RegisterHandler((int)NetworkMessageIDs.ServerSendsRoomStats, new ServerEventHandler.EventHandler(OnStatsA));
		aManager.RegisterHandler(NetworkMessageIDs.ServerSendsRoomStats, OnStatsB);
		aManager.RegisterHandler(NetworkMessageIDs.ServerSendsPassChanged, new ServerEventHandler.EventHandler(OnPass));

		aManager.AddEvent(new ServerEvent(NetworkMessageIDs.ServerSendsRoomStats, new short[] { 7, 2 }));
		Assert.Empty(mGot);	// queued: delivered in the frame, not at once
		EngineLoop.Tick(0.02f);
		Assert.Equal(new[] { "A:1:System.Int16[]", "B:1:System.Int16[]" }, mGot);

		mGot.Clear();
		// A new delegate over OnStatsA removes the one registered earlier, and OnStatsB stays, as
		// the next result shows.
		aManager.UnRegisterHandler((int)NetworkMessageIDs.ServerSendsRoomStats, new ServerEventHandler.EventHandler(OnStatsA));
		aManager.AddEvent(new ServerEvent(NetworkMessageIDs.ServerSendsRoomStats, 5));
		aManager.AddEvent(new ServerEvent(NetworkMessageIDs.ServerSendsPassChanged, true));
		EngineLoop.Tick(0.02f);
		Assert.Equal(new[] { "B:1:5", "P:1:True" }, mGot);

		EngineLoop.Tick(0.02f);
		Assert.Equal(2, mGot.Count);	// each event is handed out once
		EngineLoop.Reset();
	}
}
