using System;

/// <summary>
/// The start: `server` or `client`. Does the engine's part (objects, scenes, frame loop) and no more.
/// </summary>
public static class Program
{
	public static int Main(string[] pArgs)
	{
		string aMode = pArgs.Length > 0 ? pArgs[0] : "";
		if (aMode == "server") return ServerHost.Run(pArgs);
		if (aMode == "client") return ClientHost.Run(pArgs);
		Console.WriteLine("usage: host server|client [--setting value ...]");
		return 1;
	}
}
