// Stand-in for Unity's engine-generated Unity.GeneratedNetworkCode (UNET weaver output): the array
// helpers the message classes call. An array travels as a ushort count, then each element in the
// writer's fixed-width form (strings length-prefixed). A null array is written as count 0 and so
// reads back as an empty array, never null.
using System;
using UnityEngine.Networking;

namespace Unity
{
	public static class GeneratedNetworkCode
	{
		static void WriteArray<T>(NetworkWriter pWriter, T[] pValue, Action<T> pWrite)
		{
			if (pValue == null) { pWriter.Write((ushort)0); return; }
			if (pValue.Length > ushort.MaxValue) throw new IndexOutOfRangeException("GeneratedNetworkCode: array too long (" + pValue.Length + ")");
			pWriter.Write((ushort)pValue.Length);
			for (int i = 0; i < pValue.Length; i++) pWrite(pValue[i]);
		}

		static T[] ReadArray<T>(NetworkReader pReader, Func<T> pRead)
		{
			T[] aOut = new T[pReader.ReadUInt16()];
			for (int i = 0; i < aOut.Length; i++) aOut[i] = pRead();
			return aOut;
		}

		public static void _WriteArrayInt16_None(NetworkWriter writer, short[] value) { WriteArray(writer, value, writer.Write); }
		public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value) { WriteArray(writer, value, writer.Write); }
		public static void _WriteArrayInt64_None(NetworkWriter writer, long[] value) { WriteArray(writer, value, writer.Write); }
		public static void _WriteArrayUInt64_None(NetworkWriter writer, ulong[] value) { WriteArray(writer, value, writer.Write); }
		public static void _WriteArraySingle_None(NetworkWriter writer, float[] value) { WriteArray(writer, value, writer.Write); }
		public static void _WriteArrayString_None(NetworkWriter writer, string[] value) { WriteArray(writer, value, writer.Write); }

		public static short[] _ReadArrayInt16_None(NetworkReader reader) { return ReadArray(reader, reader.ReadInt16); }
		public static int[] _ReadArrayInt32_None(NetworkReader reader) { return ReadArray(reader, reader.ReadInt32); }
		public static long[] _ReadArrayInt64_None(NetworkReader reader) { return ReadArray(reader, reader.ReadInt64); }
		public static ulong[] _ReadArrayUInt64_None(NetworkReader reader) { return ReadArray(reader, reader.ReadUInt64); }
		public static float[] _ReadArraySingle_None(NetworkReader reader) { return ReadArray(reader, reader.ReadSingle); }
		public static string[] _ReadArrayString_None(NetworkReader reader) { return ReadArray(reader, reader.ReadString); }
	}
}
