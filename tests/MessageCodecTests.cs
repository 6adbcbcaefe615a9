/*
 * Checks two things. First, every message type nested in MpokerMsg that has an array field, plus
 * ClientRequestsRoom, must read back through its own Deserialize exactly what its Serialize wrote.
 * Second, RoomConfig.GetRoomConfigBetLevel must pick the right entry from a fixed rake JSON or
 * fall back to its default. ArrayMessages feeds type names to the round-trip theory, which looks
 * each type up again by name. Distinct fills every public field from the shared counter sSeed, and
 * Show turns arrays into text so that fields compare by content rather than by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking;
using Xunit;

public class MessageCodecTests
{
	/// <summary>Every message of MpokerMsg that carries an array, plus ClientRequestsRoom (a packed id between strings).</summary>
	public static IEnumerable<object[]> ArrayMessages()
	{
		// GetNestedTypes without flags returns only public nested types, and GetFields only public
		// fields. A message whose arrays are all non-public fields is therefore left out.
		return typeof(MpokerMsg).GetNestedTypes()
			.Where(t => typeof(MessageBase).IsAssignableFrom(t)
				&& (t.GetFields().Any(f => f.FieldType.IsArray) || t == typeof(MpokerMsg.ClientRequestsRoom)))
			.Select(t => new object[] { t.Name });
	}

	/// <summary>
	/// Counter behind Distinct; it only grows, so each call in a run sees a new n, including the
	/// calls made for array elements.
	/// </summary>
	static int sSeed;

	/// <summary>A distinct value per call; signs alternate so negative values (the widest packed forms) are covered.</summary>
	static object Distinct(Type pType)
	{
		int n = ++sSeed;
		// Odd n gives positive values and even n negative ones: n = 2 gives the int -2000006 and
		// the long -2000000000014.
		int aSign = n % 2 == 0 ? -1 : 1;
		if (pType == typeof(short)) return (short)(aSign * n * 997);
		if (pType == typeof(int)) return aSign * n * 1000003;
		if (pType == typeof(long)) return aSign * n * 1000000000007L;
		// Unsigned values sit just below their maximum (n = 1 gives ulong.MaxValue - 3), since
		// they have no sign to alternate.
		if (pType == typeof(ulong)) return ulong.MaxValue - (ulong)n * 3;
		if (pType == typeof(uint)) return uint.MaxValue - (uint)n;
		// The fraction 0.375 is 3/8, exact in binary, so the read-back float can be compared as
		// text without rounding noise.
		if (pType == typeof(float)) return aSign * (n + 0.375f);
		if (pType == typeof(bool)) return n % 2 == 1;
		if (pType == typeof(byte)) return (byte)(200 + n % 50);
		// Non-ASCII characters make the string's byte count differ from its character count.
		if (pType == typeof(string)) return "s" + n + "_ü€";
		if (pType.IsArray)
		{
			// Arrays hold 2 to 4 elements (n = 5 gives 4), and each element takes its own further
			// seed value.
			Array aArr = Array.CreateInstance(pType.GetElementType(), 2 + n % 3);
			for (int i = 0; i < aArr.Length; i++) aArr.SetValue(Distinct(pType.GetElementType()), i);
			return aArr;
		}
		// A field type not listed above fails the theory here instead of being skipped.
		throw new NotSupportedException(pType.Name);
	}

	static string Show(object pValue)
	{
		Array aArr = pValue as Array;
		// Non-arrays go through string concatenation, so null shows as an empty string; arrays
		// show as [a,b,...].
		return aArr == null ? "" + pValue : "[" + string.Join(",", aArr.Cast<object>()) + "]";
	}

	[Theory]
	[MemberData(nameof(ArrayMessages))]
	public void MessageRoundTripsThroughItsOwnSerializeAndDeserialize(string pName)
	{
		Type aType = typeof(MpokerMsg).GetNestedType(pName);
		MessageBase aSent = (MessageBase)Activator.CreateInstance(aType);
		FieldInfo[] aFields = aType.GetFields(BindingFlags.Public | BindingFlags.Instance);
		foreach (FieldInfo f in aFields) f.SetValue(aSent, Distinct(f.FieldType));

		NetworkWriter aWriter = new NetworkWriter();
		aSent.Serialize(aWriter);
		NetworkReader aReader = new NetworkReader(aWriter.ToArray());
		MessageBase aRead = (MessageBase)Activator.CreateInstance(aType);
		aRead.Deserialize(aReader);

		// The reader must end exactly at the last byte: a Deserialize that reads fewer or more
		// bytes than Serialize wrote fails here even when every field matches.
		Assert.Equal(aReader.Length, (int)aReader.Position);
		foreach (FieldInfo f in aFields)
			Assert.Equal(f.Name + "=" + Show(f.GetValue(aSent)), f.Name + "=" + Show(f.GetValue(aRead)));
	}

	/// <summary>
	/// Three entries; the second is the wildcard room -1 with password "abcd", which the
	/// wrong-password case falls back to.
	/// </summary>
	const string cRakeJson = "{\"RakeData\":[" +
		"{\"mRake\":5,\"mBetLevel\":2,\"mRoomID\":7,\"mPassword\":\"pw\",\"mMinBet\":20}," +
		"{\"mRake\":3,\"mBetLevel\":2,\"mRoomID\":-1,\"mPassword\":\"abcd\",\"mMinBet\":20}," +
		"{\"mRake\":8,\"mBetLevel\":4,\"mRoomID\":9,\"mPassword\":\"x\",\"mMinBet\":80}]}";

	[Theory]
	[InlineData(2, 7, "pw", 5f, 7)]     // exact level, room and password
	[InlineData(2, 7, "nope", 3f, -1)]  // wrong password: falls to the wildcard room with password "abcd"
	[InlineData(-1, 9, "x", 3f, -1)]    // any level: the first match in JSON order wins
	[InlineData(4, 9, "y", -1f, -1)]    // nothing matches: the default, rake -1
	public void GetRoomConfigBetLevelFindsTheEntryOrTheDefault(int pLevel, int pRoomId, string pPassword, float pRake, int pFoundRoomId)
	{
		RoomConfig.RoomConfigData aData = RoomConfig.GetRoomConfigBetLevel(cRakeJson, pLevel, pRoomId, pPassword);
		Assert.Equal(pRake, aData.mRake);
		Assert.Equal(pFoundRoomId, aData.mRoomID);
	}
}
