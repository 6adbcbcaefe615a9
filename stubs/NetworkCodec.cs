// Stand-in for UnityEngine.Networking (UNET): MessageBase and the NetworkWriter/NetworkReader codec.
// Packed unsigned ints follow the rule the message comments rely on (values up to 240 in one byte,
// a uint of -1 in 5 bytes, a ulong of -1 in 9): a first byte up to 240 is the value; 241-248 carry
// 240 + (b0 - 241) * 256 + b1 (up to 2287); 249 carries 2288 + b1 * 256 + b2 (up to 67823); 250-255
// say that 3 to 8 little-endian bytes follow. Fixed-width values are little-endian; a string and a
// byte array carry a ushort length first (a null one is written as empty).
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
	public abstract class MessageBase
	{
		public virtual void Serialize(NetworkWriter writer) {}
		public virtual void Deserialize(NetworkReader reader) {}
	}

	public class NetworkWriter
	{
		MemoryStream mStream = new MemoryStream();

		public byte[] ToArray() { return mStream.ToArray(); }

		public void Write(byte value) { mStream.WriteByte(value); }
		public void Write(bool value) { Write((byte)(value ? 1 : 0)); }
		public void Write(short value) { WriteLE((ulong)(ushort)value, 2); }
		public void Write(ushort value) { WriteLE(value, 2); }
		public void Write(int value) { WriteLE((ulong)(uint)value, 4); }
		public void Write(uint value) { WriteLE(value, 4); }
		public void Write(long value) { WriteLE((ulong)value, 8); }
		public void Write(ulong value) { WriteLE(value, 8); }
		public void Write(float value) { Write(BitConverter.SingleToInt32Bits(value)); }

		public void Write(string value)
		{
			byte[] aBytes = value == null ? new byte[0] : Encoding.UTF8.GetBytes(value);
			if (aBytes.Length > ushort.MaxValue) throw new IndexOutOfRangeException("NetworkWriter: string too long (" + aBytes.Length + " bytes)");
			Write((ushort)aBytes.Length);
			mStream.Write(aBytes, 0, aBytes.Length);
		}

		/// <summary>A ushort length, then the bytes; ReadBytesAndSize reads it back.</summary>
		public void WriteBytesFull(byte[] buffer)
		{
			if (buffer == null) { Write((ushort)0); return; }
			if (buffer.Length > ushort.MaxValue) throw new IndexOutOfRangeException("NetworkWriter: byte array too long (" + buffer.Length + ")");
			Write((ushort)buffer.Length);
			mStream.Write(buffer, 0, buffer.Length);
		}

		public void WritePackedUInt32(uint value) { WritePackedUInt64(value); }

		public void WritePackedUInt64(ulong value)
		{
			if (value <= 240) { Write((byte)value); return; }
			if (value <= 2287)
			{
				Write((byte)((value - 240) / 256 + 241));
				Write((byte)((value - 240) % 256));
				return;
			}
			if (value <= 67823)
			{
				Write((byte)249);
				Write((byte)((value - 2288) / 256));
				Write((byte)((value - 2288) % 256));
				return;
			}
			int aBytes = 3;
			while (aBytes < 8 && (value >> (aBytes * 8)) != 0) aBytes++;
			Write((byte)(247 + aBytes));
			WriteLE(value, aBytes);
		}

		void WriteLE(ulong pValue, int pBytes)
		{
			for (int i = 0; i < pBytes; i++) mStream.WriteByte((byte)(pValue >> (i * 8)));
		}
	}

	public class NetworkReader
	{
		byte[] mBuffer;
		int mPos;

		public NetworkReader(byte[] buffer) { mBuffer = buffer ?? new byte[0]; }

		public int Length { get { return mBuffer.Length; } }
		public uint Position { get { return (uint)mPos; } }

		public byte ReadByte()
		{
			if (mPos >= mBuffer.Length) throw new IndexOutOfRangeException("NetworkReader: read past the end (" + mBuffer.Length + " bytes)");
			return mBuffer[mPos++];
		}

		public byte[] ReadBytes(int count)
		{
			if (count < 0 || mPos + count > mBuffer.Length) throw new IndexOutOfRangeException("NetworkReader: read of " + count + " bytes past the end");
			byte[] aOut = new byte[count];
			Array.Copy(mBuffer, mPos, aOut, 0, count);
			mPos += count;
			return aOut;
		}

		public bool ReadBoolean() { return ReadByte() != 0; }
		public short ReadInt16() { return (short)ReadLE(2); }
		public ushort ReadUInt16() { return (ushort)ReadLE(2); }
		public int ReadInt32() { return (int)ReadLE(4); }
		public long ReadInt64() { return (long)ReadLE(8); }
		public ulong ReadUInt64() { return ReadLE(8); }
		public float ReadSingle() { return BitConverter.Int32BitsToSingle(ReadInt32()); }

		public string ReadString()
		{
			int aLen = ReadUInt16();
			return Encoding.UTF8.GetString(ReadBytes(aLen));
		}

		public byte[] ReadBytesAndSize() { return ReadBytes(ReadUInt16()); }

		public uint ReadPackedUInt32()
		{
			ulong aValue = ReadPackedUInt64();
			if (aValue > uint.MaxValue) throw new IndexOutOfRangeException("NetworkReader: packed value " + aValue + " is too large for a uint");
			return (uint)aValue;
		}

		public ulong ReadPackedUInt64()
		{
			byte a0 = ReadByte();
			if (a0 <= 240) return a0;
			if (a0 <= 248) return 240 + (ulong)(a0 - 241) * 256 + ReadByte();
			if (a0 == 249) { ulong aHi = ReadByte(); return 2288 + aHi * 256 + ReadByte(); }
			return ReadLE(a0 - 247);
		}

		ulong ReadLE(int pBytes)
		{
			ulong aValue = 0;
			for (int i = 0; i < pBytes; i++) aValue |= (ulong)ReadByte() << (i * 8);
			return aValue;
		}
	}
}
