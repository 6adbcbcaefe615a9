using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers shared by client and server: money text, MD5, device id, sprites from Resources,
/// distances on the globe.
/// </summary>
public static class GenMiscHelpers
{
	/// <summary>
	/// Money as text with thousands separators ("12,500"). With pAbbreviate, amounts above
	/// pFullUpTo are shortened to K, M or B with at most one decimal ("12.5K").
	/// </summary>
	public static string FormatMoney(long pMoney, bool pAbbreviate, long pFullUpTo)
	{
		long aAbs = Math.Abs(pMoney);
		if (!pAbbreviate || aAbs <= pFullUpTo)
		{
			return pMoney.ToString("#,0", CultureInfo.InvariantCulture);
		}

		string aSuffix = "K";
		double aDiv = 1000.0;
		if (aAbs >= 1000000000L)
		{
			aSuffix = "B";
			aDiv = 1000000000.0;
		}
		else if (aAbs >= 1000000L)
		{
			aSuffix = "M";
			aDiv = 1000000.0;
		}
		double aShort = Math.Floor(pMoney / aDiv * 10.0) / 10.0;
		return aShort.ToString("#,0.#", CultureInfo.InvariantCulture) + aSuffix;
	}

	/// <summary>
	/// MD5 of the text's UTF-8 bytes, as 32 lower-case hex digits.
	/// </summary>
	public static string Md5(string pText)
	{
		byte[] aHash = MD5.HashData(Encoding.UTF8.GetBytes(pText ?? string.Empty));
		StringBuilder aSb = new StringBuilder(aHash.Length * 2);
		foreach (byte lByte in aHash)
		{
			aSb.Append(lByte.ToString("x2"));
		}
		return aSb.ToString();
	}

	/// <summary>
	/// A new unique id for this device and a short description of the machine.
	/// </summary>
	public static void GetHardwareInfo(out string pUUID, out string pInfo)
	{
		pUUID = Guid.NewGuid().ToString();
		pInfo = string.Format("{0}; {1}; {2} cores", Environment.MachineName, System.Runtime.InteropServices.RuntimeInformation.OSDescription, Environment.ProcessorCount);
	}

	public static bool IsHttpURL(string pText)
	{
		return pText != null
			&& (pText.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || pText.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// The sprite of that name from the "profile_pics" sheet ("profile_pics_0", ...); null when
	/// there is none.
	/// </summary>
	public static Sprite GetProfileSpriteFromResources(string pName)
	{
		return FindSprite("profile_pics", pName);
	}

	/// <summary>
	/// The card's face from the "cards" sheet, named like the profile pictures: "cards_N" with
	/// N = suit * 13 + rank (suits in MpCardSuites order, ranks A, 2 .. K); with pBack, the back,
	/// "cards_52". Null when the sheet lacks it.
	/// </summary>
	public static Sprite GetCardSprite(MpPlayingCard pCard, bool pBack)
	{
		int aIx = pBack ? 52 : pCard.mSuite * 13 + pCard.mVal;
		return FindSprite("cards", "cards_" + aIx);
	}

	private static Sprite FindSprite(string pSheet, string pName)
	{
		Sprite[] aSprites = Resources.LoadAll<Sprite>(pSheet);
		if (aSprites == null)
		{
			return null;
		}
		foreach (Sprite lSprite in aSprites)
		{
			if (lSprite != null && lSprite.name == pName)
			{
				return lSprite;
			}
		}
		return null;
	}

	/// <summary>
	/// Great-circle distance between two points given in degrees, on a sphere of radius pRadius
	/// (6371 gives kilometres on the Earth).
	/// </summary>
	public static float CalculateDistanceOnSphere(float pLong1, float pLat1, float pLong2, float pLat2, float pRadius)
	{
		double aToRad = Math.PI / 180.0;
		double aDLat = (pLat2 - pLat1) * aToRad;
		double aDLong = (pLong2 - pLong1) * aToRad;
		double aH = Math.Sin(aDLat / 2) * Math.Sin(aDLat / 2)
			+ Math.Cos(pLat1 * aToRad) * Math.Cos(pLat2 * aToRad) * Math.Sin(aDLong / 2) * Math.Sin(aDLong / 2);
		return (float)(2.0 * pRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(aH))));
	}

	/// <summary>
	/// Whether the screen was tapped this frame (a touch comes as the mouse's first button).
	/// </summary>
	public static bool ScreenTap()
	{
		return Input.GetMouseButtonDown(0);
	}
}
