/*
 * Reads command-line settings into a new NetGameServer component, pads the rake URL list to three
 * entries, then runs a fixed-rate frame loop until stopped. A Ctrl+C handler and a background
 * stdin reader share one stop flag, which the loop checks before each frame. Each frame passes the
 * real time since the previous frame to EngineLoop.Tick and then sleeps out the rest of the frame
 * budget. EngineLoop.Reset runs once the loop ends.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// `host server`: the engine's part for the server. Makes the GameObject with NetGameServer, sets
/// its settings from the command line and runs the frame loop until Ctrl+C (or "quit" on stdin).
/// </summary>
public static class ServerHost
{
	public const string Usage =
		"host server [--port N] [--db \"connection string\"] [--rake URL[,URL,URL]]\n" +
		"            [--lan-target IP|\"\"] [--lan-port N] [--lan-local-port N] [--lan-address IP] [--fps N]";

	public static int Run(string[] pArgs)
	{
		GameObject aObj = new GameObject("NetGameServer");
		NetGameServer aServer = aObj.AddComponent<NetGameServer>();
		int aFps = 60;
		for (int i = 1; i < pArgs.Length; i++)
		{
			string aKey = pArgs[i];
			// Settings come in key/value pairs, so a key in last position has no value and ends
			// the run with exit code 1.
			string aVal = i + 1 < pArgs.Length ? pArgs[i + 1] : null;
			if (aVal == null)
			{
				Console.WriteLine("missing value for " + aKey + "\nusage: " + Usage);
				return 1;
			}
			i++;
			switch (aKey)
			{
				case "--port": aServer.mServerPort = int.Parse(aVal); break;
				case "--db": aServer.mDbConnectionString = aVal; break;
				case "--rake": aServer.mRakeUploadURLs = aVal.Split(','); break;
				case "--lan-target": aServer.mLanAnnounceTarget = aVal; break;
				case "--lan-port": aServer.mLanAnnouncePort = int.Parse(aVal); break;
				case "--lan-local-port": aServer.mLanAnnounceLocalPort = int.Parse(aVal); break;
				case "--lan-address": aServer.mLanAnnounceAddress = aVal; break;
				// Clamping to at least 1 keeps the frame length computed from it finite.
				case "--fps": aFps = Math.Max(1, int.Parse(aVal)); break;
				default:
					Console.WriteLine("unknown setting " + aKey + "\nusage: " + Usage);
					return 1;
			}
		}
		if (aServer.mRakeUploadURLs.Length < 3)
		{
			// The room posts to three addresses; fewer given repeat the last one.
			string[] aURLs = new string[3];
			// Example: ["a","b"] becomes ["a","b","b"].
			for (int i = 0; i < 3; i++)
				aURLs[i] = aServer.mRakeUploadURLs[Math.Min(i, aServer.mRakeUploadURLs.Length - 1)];
			aServer.mRakeUploadURLs = aURLs;
		}

		bool aStop = false;
		// Cancelling the default termination lets the loop exit normally so EngineLoop.Reset still
		// runs.
		Console.CancelKeyPress += (aSender, aArgs) => { aArgs.Cancel = true; aStop = true; };
		Thread aInput = new Thread(() =>
		{
			string aLine;
			while ((aLine = Console.ReadLine()) != null)
			{
				if (aLine.Trim() == "quit")
					break;
			}
			// If stdin closes, ReadLine returns null and the server keeps running; only a "quit"
			// line sets the flag.
			if (aLine != null)
				aStop = true;
		});
		aInput.IsBackground = true;
		aInput.Start();

		Console.WriteLine("server: port {0}, database {1}; Ctrl+C or \"quit\" stops it", aServer.mServerPort, aServer.mDbConnectionString);
		float aFrame = 1.0f / aFps;
		Stopwatch aClock = Stopwatch.StartNew();
		double aLast = 0.0;
		while (!aStop)
		{
			double aNow = aClock.Elapsed.TotalSeconds;
			EngineLoop.Tick((float)(aNow - aLast));
			aLast = aNow;
			// The budget minus the time Tick took. At 60 fps a 5 ms tick leaves about 11.7 ms of
			// sleep, and an overrun skips the sleep.
			double aLeft = aFrame - (aClock.Elapsed.TotalSeconds - aNow);
			if (aLeft > 0)
				Thread.Sleep(TimeSpan.FromSeconds(aLeft));
		}
		Console.WriteLine("server: stopping");
		EngineLoop.Reset();
		return 0;
	}
}
