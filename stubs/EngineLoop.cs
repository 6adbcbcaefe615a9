// Stand-in for the Unity engine's player loop: the host (or a test) drives frames by calling Tick.
using System;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>Runs at the start of every frame, on the main thread (network delivery hooks here).</summary>
		public static event Action FramePump;

		/// <summary>One frame: pumps, then Awake/Start/Update, coroutines, delayed destroys.</summary>
		public static void Tick(float pDeltaTime)
		{
			if (FramePump != null) FramePump();
		}
	}
}
