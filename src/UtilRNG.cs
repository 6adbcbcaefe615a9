using System;
using System.Security.Cryptography;

/// <summary>
/// Random numbers for the server: Rand for game choices (bots call it from their worker thread,
/// so it does not use the engine's Random), RandSecure for shuffling cards. Both bounds are
/// inclusive.
/// </summary>
public static class UtilRNG
{
	private static readonly object mLock = new object();
	private static Random mRandom = new Random();

	/// <summary>
	/// A number in [pMin, pMax]; pMin when pMax is below it.
	/// </summary>
	public static int Rand(int pMin, int pMax)
	{
		if (pMax <= pMin)
		{
			return pMin;
		}
		lock (mLock)
		{
			return mRandom.Next(pMin, pMax + 1);
		}
	}

	/// <summary>
	/// A number in [pMin, pMaxIncl] from the cryptographic generator.
	/// </summary>
	public static uint RandSecure(int pMin, int pMaxIncl)
	{
		if (pMaxIncl <= pMin)
		{
			return (uint)pMin;
		}
		return (uint)RandomNumberGenerator.GetInt32(pMin, pMaxIncl + 1);
	}
}
