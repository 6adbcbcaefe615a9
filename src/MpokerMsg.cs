/*
 * Defines the wire format of each message the poker client and server exchange over Unity's UNET
 * networking layer, one MessageBase subclass per message, all nested in MpokerMsg. In every class,
 * Serialize writes the public fields in a fixed order and Deserialize reads them back in exactly
 * that order, so the two methods must always be changed together, and both ends must pick the same
 * class for a given message id. Integers travel as packed variable-length unsigned values and are
 * cast back to their signed field types; floats and bools use fixed-size writes, strings are
 * length-prefixed, and arrays go through GeneratedNetworkCode helpers. Every serialized class
 * writes mMsgNumber first, except RoomConfigData, ServerSendsTableOptions and
 * ServerSendsTPGameStats, which write mToken first. The nested types share no state;
 * GenMiscMsgHolder only bundles a built message with ids.
 */
using Unity;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Acts only as a namespace-like container: it has no fields or methods of its own, and each nested
/// class carries its own independent Serialize and Deserialize pair.
/// </summary>
public class MpokerMsg
{
	// Names the NetworkMessageIDs numbers of server replies handled through MpEventManager.
	public enum ServerMessageType
	{
		/// <summary>
		/// The member name differs from the constant it copies; its number is taken straight from
		/// NetworkMessageIDs.ServerSendsPassChanged, so casting the enum to an integer yields that
		/// id, and changing the id there changes this value with no edit here.
		/// </summary>
		SERVER_SENDS_REQUEST_PLAYER_PASS_CHANGE = NetworkMessageIDs.ServerSendsPassChanged,
		/// <summary>
		/// Takes its number from NetworkMessageIDs.ServerSendsPrivateTableOptions; the enum holds
		/// only these two members, so other ids have no name in this enum.
		/// </summary>
		SERVER_SENDS_TABLE_OPTIONS = NetworkMessageIDs.ServerSendsPrivateTableOptions
	}

// server messages	
	public class ServerRequestClientForAuthInfo : MessageBase
	{
		// short, variable int
		public short mMsgNumber;
		/// <summary>
		/// Unsigned here, while the client auth messages carry their versions as shorts, so a value
		/// above 32767 would not fit on the client side after the cast.
		/// </summary>
		public uint mMajorVersion;
		public uint mMinorVersion;
		public int mExtra1;
		/// <summary>
		/// Sent last, after the four packed integers, as a length-prefixed string.
		/// </summary>
		public string mCryptoPublicKey;

		/// <summary>
		/// The empty constructor is what UNET's generic message reading needs: it creates a blank
		/// instance and then calls Deserialize to fill it.
		/// </summary>
		public ServerRequestClientForAuthInfo() {}
		
		/// <summary>
		/// Writes major before minor; the client auth messages in this file write minor before
		/// major, so the order must be kept per class and not copied between them.
		/// </summary>
		public override void Serialize(NetworkWriter writer)
		{
			// A packed uint32 takes one byte for values up to 240 and up to five bytes for larger
			// ones; a negative short such as -1 becomes 4294967295 and therefore uses the full
			// five bytes.
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32(this.mMajorVersion);
			writer.WritePackedUInt32(this.mMinorVersion);
			// Casting the int to uint keeps all 32 bits, so negative values survive the round trip
			// through the cast back in Deserialize.
			writer.WritePackedUInt32((uint)this.mExtra1);
			writer.Write(this.mCryptoPublicKey);
		}

		/// <summary>
		/// Reads must follow the write order exactly; a single extra or missing read shifts every
		/// later field and leaves the string read out of step.
		/// </summary>
		public override void Deserialize(NetworkReader reader)
		{
			// The cast to short keeps only the low 16 bits: 4294967295 reads back as -1, while a
			// sent value of 70000 would arrive as 4464 (70000 minus 65536).
			this.mMsgNumber		= (short)reader.ReadPackedUInt32();
			this.mMajorVersion 	= reader.ReadPackedUInt32();
			this.mMinorVersion 	= reader.ReadPackedUInt32();
			this.mExtra1 		= (int)reader.ReadPackedUInt32();
			this.mCryptoPublicKey = reader.ReadString();
		}
	}

	/// <summary>
	/// Carries only the message id and a failure text string, in that order.
	/// </summary>
	public class ServerSendAuthFailure : MessageBase
	{
		// short
		public short mMsgNumber;
		public string mAuthFailure;

		public ServerSendAuthFailure() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.Write(this.mAuthFailure);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber = (short)reader.ReadPackedUInt32();
			this.mAuthFailure = reader.ReadString();
		}
	}

	/// <summary>
	/// Sends the message id, a short index and a token string; the index goes through the same
	/// packed short cast as the id, so values outside the short range wrap.
	/// </summary>
	public class ServerSendConnectionToken : MessageBase
	{
		// short
		public short mMsgNumber;
		public short mLastMessageSentByServerIndex;
		public string mConnectionToken;

		public ServerSendConnectionToken() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32((uint)this.mLastMessageSentByServerIndex);
			writer.Write(this.mConnectionToken);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 			= (short)reader.ReadPackedUInt32();
			// The assignment spans two lines but is a single packed read, cast to short like the
			// id before it.
			this.mLastMessageSentByServerIndex
										= (short)reader.ReadPackedUInt32();
			this.mConnectionToken 		= reader.ReadString();
		}
	}

	/// <summary>
	/// The money and best-bet fields are longs written with packed uint64, while wins, losses,
	/// total plays and the online count are ints written with packed uint32; each read must use the
	/// matching width.
	/// </summary>
	public class ServerSendClientGameDataFull : MessageBase
	{
		// short
		public short mMsgNumber;
		public string mPlayerID;
		public string mPlayerName;
		/// <summary>
		/// A long cast to ulong keeps all 64 bits, so a negative amount round-trips but costs the
		/// widest packed form of nine bytes.
		/// </summary>
		public long mChipsMoney;
		public long mAraMoney;
		public int mPlayerWins;
		public int mPlayerLosses;
		public int mPlayerTotalPlays;
		public long mBiggestBet;
		public string mBestHand;
		public int mNumOnlinePlayers;

		public ServerSendClientGameDataFull() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.Write(this.mPlayerID);
			writer.Write(this.mPlayerName);
			// For example 1000 chips falls in the two-byte packed range (241 to 2287), so this
			// amount takes two bytes on the wire.
			writer.WritePackedUInt64((ulong)this.mChipsMoney);
			writer.WritePackedUInt64((ulong)this.mAraMoney);
			writer.WritePackedUInt32((uint)this.mPlayerWins);
			writer.WritePackedUInt32((uint)this.mPlayerLosses);
			writer.WritePackedUInt32((uint)this.mPlayerTotalPlays);
			writer.WritePackedUInt64((ulong)this.mBiggestBet);
			writer.Write(this.mBestHand);
			// Written last, after the best-hand string; adding a field means appending it in both
			// methods at the same position.
			writer.WritePackedUInt32((uint)this.mNumOnlinePlayers);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mPlayerID 			= reader.ReadString();
			this.mPlayerName 		= reader.ReadString();
			this.mChipsMoney 		= (long)reader.ReadPackedUInt64();
			this.mAraMoney 			= (long)reader.ReadPackedUInt64();
			this.mPlayerWins 		= (int)reader.ReadPackedUInt32();
			this.mPlayerLosses 		= (int)reader.ReadPackedUInt32();
			this.mPlayerTotalPlays 	= (int)reader.ReadPackedUInt32();
			this.mBiggestBet 		= (long)reader.ReadPackedUInt64();
			this.mBestHand 			= reader.ReadString();
			this.mNumOnlinePlayers 	= (int)reader.ReadPackedUInt32();
		}
	}

	public class ServerMatchData : MessageBase
	{
		// short
		public short mMsgNumber;
		/// <summary>
		/// Bools are written as a single fixed byte with Write(bool) and read with ReadBoolean, not
		/// packed.
		/// </summary>
		public bool mMatchSuccess;
		public short mPlayerStateInRoom;
		public string mStatusMessage;

		public ServerMatchData() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.Write(this.mMatchSuccess);
			// Between the bool and the status string; reordering either method breaks the string
			// read that follows.
			writer.WritePackedUInt32((uint)this.mPlayerStateInRoom);
			writer.Write(this.mStatusMessage);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mMatchSuccess 		= reader.ReadBoolean();
			this.mPlayerStateInRoom = (short)reader.ReadPackedUInt32();
			this.mStatusMessage 	= reader.ReadString();
		}
	}
	
	public class ServerSendsOpponentData : MessageBase
	{
		/// <summary>
		/// Has no trailing comment like most classes, but follows the same packed-id-first rule.
		/// </summary>
		public short mMsgNumber;
		/// <summary>
		/// Five parallel arrays follow; each is written by its own helper call, so nothing in this
		/// class ties their lengths together, and a receiver indexing them together relies on the
		/// sender keeping them equal.
		/// </summary>
		public short[] mIx;
		public string[] mName;
		public string[] mPicID;
		public long[] mCash;
		public short[] mPlayingStatus;
		/// <summary>
		/// A single int sent after all arrays; in Deserialize it can only be read once the five
		/// arrays have been fully consumed.
		/// </summary>
		public int mCurPlayerIx;

		public ServerSendsOpponentData() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			// The GeneratedNetworkCode helpers handle each array's own framing; the type name in
			// each helper (Int16, String, Int64) must match between the write here and the read in
			// Deserialize.
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mIx);
			GeneratedNetworkCode._WriteArrayString_None(writer, mName);
			GeneratedNetworkCode._WriteArrayString_None(writer, mPicID);
			GeneratedNetworkCode._WriteArrayInt64_None(writer, mCash);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mPlayingStatus);
			writer.WritePackedUInt32((uint)this.mCurPlayerIx);

		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			// The helper types read here mirror the writes one for one: Int16, String, String,
			// Int64, Int16.
			this.mIx 				= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mName 				= GeneratedNetworkCode._ReadArrayString_None(reader);
			this.mPicID 			= GeneratedNetworkCode._ReadArrayString_None(reader);
			this.mCash 				= GeneratedNetworkCode._ReadArrayInt64_None(reader);
			this.mPlayingStatus 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mCurPlayerIx 		= (int)reader.ReadPackedUInt32();
		}
	}

	public class ServerSendsPerRoundData : MessageBase
	{
		public short mMsgNumber;
		/// <summary>
		/// Two arrays sent back to back with no count of their own in this class; only their order
		/// of writing links them.
		/// </summary>
		public short[] mIx;
		public long[] mCash;

		public ServerSendsPerRoundData() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mIx);
			GeneratedNetworkCode._WriteArrayInt64_None(writer, mCash);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mIx 				= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mCash 				= GeneratedNetworkCode._ReadArrayInt64_None(reader);
		}
	}

	public class ServerSendClientGamePickRequest : MessageBase
	{
		// var int
		public short mMsgNumber;
		public short[] mGameOptions;
		/// <summary>
		/// A fixed four-byte float written after the options array, read back with ReadSingle.
		/// </summary>
		public float mPickTime;

		public ServerSendClientGamePickRequest() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mGameOptions);
			writer.Write(this.mPickTime);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mGameOptions 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mPickTime 			= reader.ReadSingle();
		}
	}

	public class ServerSendClientTexasRoundStart : MessageBase
	{
		// short, var int, var long
		public short mMsgNumber;
		/// <summary>
		/// Five long amounts go first as packed uint64, then four shorts as packed uint32, then two
		/// card arrays; the widths here are what Deserialize mirrors.
		/// </summary>
		public long mBet;
		public long mCashBuyIn;
		public long mCashTotal;
		public long mCashBought;
		public long mCashLoaned;
		public short mPlayerStateInRoom;
		public short mBetType;
		public short mBlindStatus;
		public short mGameType;
		/// <summary>
		/// mCardNum and mSuite are separate Int16 arrays; matching positions across them is left to
		/// the sender.
		/// </summary>
		public short[] mCardNum;
		public short[] mSuite;

		public ServerSendClientTexasRoundStart() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt64((ulong)this.mBet);
			writer.WritePackedUInt64((ulong)this.mCashBuyIn);
			writer.WritePackedUInt64((ulong)this.mCashTotal);
			writer.WritePackedUInt64((ulong)this.mCashBought);
			writer.WritePackedUInt64((ulong)this.mCashLoaned);
			writer.WritePackedUInt32((uint)this.mPlayerStateInRoom);
			writer.WritePackedUInt32((uint)this.mBetType);
			writer.WritePackedUInt32((uint)this.mBlindStatus);
			writer.WritePackedUInt32((uint)this.mGameType);
			// The two card arrays close the message, so any new scalar field added after them must
			// also be read after the arrays.
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mCardNum);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mSuite);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mBet 				= (long)reader.ReadPackedUInt64();
			this.mCashBuyIn 		= (long)reader.ReadPackedUInt64();
			this.mCashTotal 		= (long)reader.ReadPackedUInt64();
			this.mCashBought 		= (long)reader.ReadPackedUInt64();
			this.mCashLoaned 		= (long)reader.ReadPackedUInt64();
			this.mPlayerStateInRoom = (short)reader.ReadPackedUInt32();
			this.mBetType 			= (short)reader.ReadPackedUInt32();
			this.mBlindStatus 		= (short)reader.ReadPackedUInt32();
			this.mGameType			= (short)reader.ReadPackedUInt32();
			this.mCardNum 			= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mSuite 			= GeneratedNetworkCode._ReadArrayInt16_None(reader);
		}
	}

	public class ServerSendsMovesMultiple : MessageBase
	{
		// short, var int, var long
		public short mMsgNumber;
		/// <summary>
		/// The array form of ServerSendsMoveSingle: three parallel arrays then one pot amount,
		/// instead of one mover, bet type and bet cash.
		/// </summary>
		public short[] mMoverId;
		public short[] mBetType;
		public long[] mBetCash;
		public long mPotCash;

		public ServerSendsMovesMultiple() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mMoverId);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mBetType);
			GeneratedNetworkCode._WriteArrayInt64_None(writer, mBetCash);
			// Written once, after all three arrays, not once per mover.
			writer.WritePackedUInt64((ulong)this.mPotCash);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mMoverId 			= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mBetType 			= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mBetCash 			= GeneratedNetworkCode._ReadArrayInt64_None(reader);
			this.mPotCash 			= (long)reader.ReadPackedUInt64();
		}
	}

	public class ServerSendsMoveSingle : MessageBase
	{
		// short, var int, var long
		public short mMsgNumber;
		/// <summary>
		/// Same field set as the multiple form, but each value is a scalar, so the two classes are
		/// not interchangeable on the wire.
		/// </summary>
		public short mMoverId;
		public short mBetType;
		public long mBetCash;
		public long mPotCash;

		public ServerSendsMoveSingle() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32((uint)this.mMoverId);
			writer.WritePackedUInt32((uint)this.mBetType);
			writer.WritePackedUInt64((ulong)this.mBetCash);
			writer.WritePackedUInt64((ulong)this.mPotCash);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mMoverId 			= (short)reader.ReadPackedUInt32();
			this.mBetType 			= (short)reader.ReadPackedUInt32();
			this.mBetCash 			= (long)reader.ReadPackedUInt64();
			this.mPotCash 			= (long)reader.ReadPackedUInt64();
		}
	}
	
	public class ServerSendsMoveDataTexas : MessageBase
	{
		// short, var int, var long
		public short mMsgNumber;
		/// <summary>
		/// The allowed moves array comes first, then five long limits, then the move time as a
		/// fixed float.
		/// </summary>
		public short[] mAllowedMoves;
		public long mGameCashLeft;
		public long mMinimumRaise;
		public long mRaiseIncrement;
		/// <summary>
		/// Present in this Texas version only; the TeenPatti move data below has no call value, so
		/// the two layouts differ after mRaiseIncrement.
		/// </summary>
		public long mCallBetValue;
		public long mMaxRaise;
		public float mMoveTime;

		public ServerSendsMoveDataTexas() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mAllowedMoves);
			writer.WritePackedUInt64((ulong)this.mGameCashLeft);
			writer.WritePackedUInt64((ulong)this.mMinimumRaise);
			writer.WritePackedUInt64((ulong)this.mRaiseIncrement);
			writer.WritePackedUInt64((ulong)this.mCallBetValue);
			writer.WritePackedUInt64((ulong)this.mMaxRaise);
			// The float sits last here, whereas in the TeenPatti version further fields follow it.
			writer.Write(this.mMoveTime);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mAllowedMoves 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mGameCashLeft 		= (long)reader.ReadPackedUInt64();
			this.mMinimumRaise 		= (long)reader.ReadPackedUInt64();
			this.mRaiseIncrement 	= (long)reader.ReadPackedUInt64();
			this.mCallBetValue 		= (long)reader.ReadPackedUInt64();
			this.mMaxRaise 			= (long)reader.ReadPackedUInt64();
			this.mMoveTime 			= reader.ReadSingle();
		}
	}

	public class ServerSendsMoveDataTeenPatti : MessageBase
	{
		// short, var int, var long
		public short mMsgNumber;
		/// <summary>
		/// Starts like the Texas layout minus the call value, then appends three Seen amounts and a
		/// status after the move time.
		/// </summary>
		public short[] mAllowedMoves;
		public long mGameCashLeft;
		public long mMinimumRaise;
		public long mRaiseIncrement;
		public long mMaxRaise;
		public float mMoveTime;

		/// <summary>
		/// These four fields are written after the float, so a reader must consume the four-byte
		/// move time before reaching them.
		/// </summary>
		public long mMinRaiseSeen;
		public long mMaxRaiseSeen;
		public long mRaiseIncrementSeen;
		public short mPlayerStatus;

		public ServerSendsMoveDataTeenPatti() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mAllowedMoves);
			writer.WritePackedUInt64((ulong)this.mGameCashLeft);
			writer.WritePackedUInt64((ulong)this.mMinimumRaise);
			writer.WritePackedUInt64((ulong)this.mRaiseIncrement);
			writer.WritePackedUInt64((ulong)this.mMaxRaise);
			writer.Write(this.mMoveTime);
			writer.WritePackedUInt64((ulong)this.mMinRaiseSeen);
			writer.WritePackedUInt64((ulong)this.mMaxRaiseSeen);
			writer.WritePackedUInt64((ulong)this.mRaiseIncrementSeen);
			// The status short is the last field; the packed short cast rules apply as for the id.
			writer.WritePackedUInt32((uint)this.mPlayerStatus);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mAllowedMoves 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mGameCashLeft 		= (long)reader.ReadPackedUInt64();
			this.mMinimumRaise 		= (long)reader.ReadPackedUInt64();
			this.mRaiseIncrement 	= (long)reader.ReadPackedUInt64();
			this.mMaxRaise 			= (long)reader.ReadPackedUInt64();
			this.mMoveTime 			= reader.ReadSingle();
			this.mMinRaiseSeen 		= (long)reader.ReadPackedUInt64();
			this.mMaxRaiseSeen 		= (long)reader.ReadPackedUInt64();
			this.mRaiseIncrementSeen= (long)reader.ReadPackedUInt64();
			// Ends by reading the status; the read order is array, four longs, float, three longs,
			// short.
			this.mPlayerStatus 		= (short)reader.ReadPackedUInt32();
		}
	}
	
	public class ServerSendsMessageString : MessageBase
	{
		public short mMsgNumber;
		/// <summary>
		/// The declared order is not the wire order: the token, the player index and then the timer
		/// follow the status code, with mTimer written last.
		/// </summary>
		public string mMessage;
		public string[] mArgs;
		public short mStatusCode;
		/// <summary>
		/// Starts as an empty string, so a message built without setting a token still has a string
		/// value to write.
		/// </summary>
		public string mToken = "";
		/// <summary>
		/// Defaults to -1.0 so a sender that never sets the timer sends -1.
		/// </summary>
		public float mTimer = -1.0f;
		public short mPlayerIx;

		public ServerSendsMessageString() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.Write(this.mMessage);
			GeneratedNetworkCode._WriteArrayString_None(writer, mArgs);
			writer.WritePackedUInt32((uint)this.mStatusCode);
			writer.Write(this.mToken);
			// Written before the timer even though declared after it; Deserialize follows this
			// write order, not the declaration order.
			writer.WritePackedUInt32((uint)this.mPlayerIx);
			writer.Write(this.mTimer);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber	= (short)reader.ReadPackedUInt32();
			this.mMessage 	= reader.ReadString();
			this.mArgs 		= GeneratedNetworkCode._ReadArrayString_None(reader);
			this.mStatusCode= (short)reader.ReadPackedUInt32();
			this.mToken 	= reader.ReadString();
			this.mPlayerIx 	= (short)reader.ReadPackedUInt32();
			this.mTimer 	= reader.ReadSingle();
		}
	}
	
	public class ServerSendsCommunityCards : MessageBase
	{
		// short, var int
		public short mMsgNumber;
		/// <summary>
		/// Two Int16 arrays, numbers then suits, with no other payload besides the id.
		/// </summary>
		public short[] mCardNum;
		public short[] mSuite;

		public ServerSendsCommunityCards() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mCardNum);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mSuite);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber	= (short)reader.ReadPackedUInt32();
			this.mCardNum 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mSuite 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
		}
	}
	
	public class ServerSendsBettingRoundDone : MessageBase
	{
		// short, var int
		public short mMsgNumber;
		/// <summary>
		/// Only the pot amount follows the id, as a packed long.
		/// </summary>
		public long mPotCash;

		public ServerSendsBettingRoundDone() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt64((ulong)this.mPotCash);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber	= (short)reader.ReadPackedUInt32();
			this.mPotCash 	= (long)reader.ReadPackedUInt64();
		}
	}

	public class ServerSendsShowCards : MessageBase
	{
		public short mMsgNumber;
		/// <summary>
		/// Three Int16 arrays of player indices, ranks and suits; their alignment is set by the
		/// sender only.
		/// </summary>
		public short[] mPlrIx;
		public short[] mRanks;
		public short[] mSuite;
	
		public ServerSendsShowCards() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mPlrIx);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mRanks);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mSuite);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber	= (short)reader.ReadPackedUInt32();
			this.mPlrIx 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mRanks 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mSuite 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);

		}
	}

	public class ServerSendsWinners : MessageBase
	{
		// short, var int, var long
		public short mMsgNumber;
		/// <summary>
		/// Player index and hand type are shorts, then two long amounts, two card arrays, the name
		/// string and finally an Int32 array.
		/// </summary>
		public short mPlrIx;
		public short mHandType;
		public long mWinCash;
		public long mGameCash;
		public short[] mRanks;
		public short[] mSuite;
		public string mName;
		/// <summary>
		/// Uses the Int32 array helper, unlike the Int16 card arrays before it, so its write and
		/// read helpers must both stay Int32.
		/// </summary>
		public int[] mJokerSubs;
	
		public ServerSendsWinners() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32((uint)this.mPlrIx);
			writer.WritePackedUInt32((uint)this.mHandType);
			writer.WritePackedUInt64((ulong)this.mWinCash);
			writer.WritePackedUInt64((ulong)this.mGameCash);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mRanks);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mSuite);
			// The name string sits between the card arrays and the joker array; moving it in one
			// method only would misread both neighbours.
			writer.Write(this.mName);
			GeneratedNetworkCode._WriteArrayInt32_None(writer, mJokerSubs);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber	= (short)reader.ReadPackedUInt32();
			this.mPlrIx		= (short)reader.ReadPackedUInt32();
			this.mHandType	= (short)reader.ReadPackedUInt32();
			this.mWinCash 	= (long)reader.ReadPackedUInt64();
			this.mGameCash 	= (long)reader.ReadPackedUInt64();
			this.mRanks 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mSuite 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mName 		= reader.ReadString();
			this.mJokerSubs 	= GeneratedNetworkCode._ReadArrayInt32_None(reader);

		}
	}

	public class ServerSendsNewGameStart : MessageBase
	{
		// short, var int
		public short mMsgNumber;
		/// <summary>
		/// A short sent right after the id and before both arrays; Deserialize reads it in that
		/// same slot.
		/// </summary>
		public short mTmp;
		public short[] mPlrIx;
		public short[] mPlayerStates;
		
		public ServerSendsNewGameStart() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32((uint)this.mTmp);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mPlrIx);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mPlayerStates);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber	= (short)reader.ReadPackedUInt32();
			this.mTmp 		= (short)reader.ReadPackedUInt32();
			this.mPlrIx 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mPlayerStates = GeneratedNetworkCode._ReadArrayInt16_None(reader);

		}
	}

	public class ServerSendsMovingPlrId : MessageBase
	{
		// short, var int
		public short mMsgNumber;
		/// <summary>
		/// Declared as int and sent as packed uint32, unlike the short player indices in other
		/// messages.
		/// </summary>
		public int mPlrIx;
		public float mMoveTime;
		public short[] mData;
		
		public ServerSendsMovingPlrId() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32((uint)this.mPlrIx);
			writer.Write(this.mMoveTime);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mData);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber = (short)reader.ReadPackedUInt32();
			this.mPlrIx 	= (int)reader.ReadPackedUInt32();
			this.mMoveTime 	= reader.ReadSingle();
			// The short array comes after the float move time and closes the message.
			this.mData	 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);

		}
	}
	
	public class ServerSendsPassChanged : MessageBase
	{
		public short mMsgNumber;
		/// <summary>
		/// The whole payload past the id is this one bool, written as a single byte.
		/// </summary>
		public bool mIsPassChangeSuccess;
		
		public ServerSendsPassChanged() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.Write(this.mIsPassChangeSuccess);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber = (short)reader.ReadPackedUInt32();
			this.mIsPassChangeSuccess = reader.ReadBoolean();
		}
	}
	public class ServerSendsWaitMsg : MessageBase
	{
		// short, var int
		public short mMsgNumber;
		/// <summary>
		/// Same leading pair as ServerSendsMovingPlrId (int index, float time), but a string
		/// follows instead of a short array.
		/// </summary>
		public int mPlrIx;
		public float mMoveTime;
		public string mMessage;
		
		public ServerSendsWaitMsg() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32((uint)this.mPlrIx);
			writer.Write(this.mMoveTime);
			writer.Write(this.mMessage);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber = (short)reader.ReadPackedUInt32();
			this.mPlrIx 	= (int)reader.ReadPackedUInt32();
			this.mMoveTime 	= reader.ReadSingle();
			this.mMessage	= reader.ReadString();

		}
	}
	public class ServerSendsDropCardData : MessageBase
	{
		// short, var int
		public short mMsgNumber;
		/// <summary>
		/// Three Int16 arrays of ranks, suits and players, then a short count and a float time.
		/// </summary>
		public short[] mRanks;
		public short[] mSuite;
		public short[] mPlrs;
		public short mNumCardsToDrop;
		public float mMoveTime;
		
		public ServerSendsDropCardData() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mRanks);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mSuite);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mPlrs);
			writer.WritePackedUInt32((uint)this.mNumCardsToDrop);
			writer.Write(this.mMoveTime);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber		= (short)reader.ReadPackedUInt32();
			this.mRanks 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mSuite 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mPlrs 			= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			// The count is read only after all three arrays have been consumed.
			this.mNumCardsToDrop= (short)reader.ReadPackedUInt32();
			this.mMoveTime 		= reader.ReadSingle();
		}
	}

	public class ServerSendsRebuyOptions : MessageBase
	{
		// short, var long
		public short mMsgNumber;
		public long mBetMax;
		public long mBetMin;
		public long mTotalCash;
		
		public ServerSendsRebuyOptions() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			// Maximum is written before minimum, so both methods must keep max first.
			writer.WritePackedUInt64((ulong)this.mBetMax);
			writer.WritePackedUInt64((ulong)this.mBetMin);
			writer.WritePackedUInt64((ulong)this.mTotalCash);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 	= (short)reader.ReadPackedUInt32();
			this.mBetMax 		= (long)reader.ReadPackedUInt64();
			this.mBetMin 		= (long)reader.ReadPackedUInt64();
			this.mTotalCash 	= (long)reader.ReadPackedUInt64();

		}
	}
	
	public class ServerSendsRoomStats : MessageBase
	{
		// short
		public short mMsgNumber;
		/// <summary>
		/// Five Int16 arrays and no scalar fields besides the id; each room's values are spread
		/// across the arrays at the same position.
		/// </summary>
		public short[] mMaxPlr;
		public short[] mCurPlr;
		public short[] mBetLvl;
		public short[] mRoomType;
		public short[] mNoOfActiveRooms;

		
		public ServerSendsRoomStats() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mMaxPlr);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mCurPlr);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mBetLvl);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mRoomType);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mNoOfActiveRooms);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 	= (short)reader.ReadPackedUInt32();
			this.mMaxPlr 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mCurPlr 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mBetLvl 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mRoomType 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mNoOfActiveRooms = GeneratedNetworkCode._ReadArrayInt16_None(reader);
		}
	}

	public class RoomConfigData : MessageBase
	{
		// short, var int
		public short mMsgNumber;
		/// <summary>
		/// The only raw byte array in this file; it uses WriteBytesFull and ReadBytesAndSize, which
		/// frame the bytes with a 16-bit length, rather than a GeneratedNetworkCode helper.
		/// </summary>
		public byte[] mTableState;
		public short[] mPlayerSize;
		public short[] mRoomType;
		public long[] mBetSmallBlind;
		/// <summary>
		/// Float and unsigned 64-bit arrays appear here alongside Int16 and Int64 ones; each has
		/// its own helper type, which must match on both sides.
		/// </summary>
		public float[] mRakeValues;
		public short[] mRakeMax;
		/// <summary>
		/// Unsigned ulong array, the only ulong field in this file, read with the UInt64 helper
		/// rather than Int64.
		/// </summary>
		public ulong[] mPotMax;
		public short[] mBlindMin;
		public short[] mBlindRounds;
		public long[] mMaxBuyIns;
		public short[] mBuyInMinxs;
		public short[] mRoomIDs;
		public string[] mPwds;
		/// <summary>
		/// Declared last but written first, before the message id.
		/// </summary>
		public string mToken = "";
		
		public RoomConfigData() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			// The token precedes the message id here, so a reader that expects the id first would
			// misread this class.
			writer.Write(this.mToken);
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			// WriteBytesFull is paired with ReadBytesAndSize in Deserialize; both use the same
			// length framing.
			writer.WriteBytesFull(this.mTableState);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mPlayerSize);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mRoomType);
			GeneratedNetworkCode._WriteArrayInt64_None(writer, mBetSmallBlind);
			GeneratedNetworkCode._WriteArraySingle_None(writer, mRakeValues);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mRakeMax);
			GeneratedNetworkCode._WriteArrayUInt64_None(writer, mPotMax);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mBlindMin);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mBlindRounds);
			GeneratedNetworkCode._WriteArrayInt64_None(writer, mMaxBuyIns);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mBuyInMinxs);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mRoomIDs);
			GeneratedNetworkCode._WriteArrayString_None(writer, mPwds);
		}

		public override void Deserialize(NetworkReader reader)
		{
			// Must be read first to mirror Serialize, which writes the token ahead of the id.
			this.mToken 		= reader.ReadString();
			this.mMsgNumber 	= (short)reader.ReadPackedUInt32();
			this.mTableState 	= reader.ReadBytesAndSize();
			this.mPlayerSize 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mRoomType  	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mBetSmallBlind = GeneratedNetworkCode._ReadArrayInt64_None(reader);
			this.mRakeValues 	= GeneratedNetworkCode._ReadArraySingle_None(reader);
			this.mRakeMax 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mPotMax 		= GeneratedNetworkCode._ReadArrayUInt64_None(reader);
			this.mBlindMin 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mBlindRounds 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mMaxBuyIns 	= GeneratedNetworkCode._ReadArrayInt64_None(reader);
			this.mBuyInMinxs 	= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mRoomIDs 		= GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mPwds 			= GeneratedNetworkCode._ReadArrayString_None(reader);
		}
	}
	
	// table options
	public class ServerSendsTableOptions : MessageBase
	{
		// short, var int
		public short mMsgNumber;
		/// <summary>
		/// A fixed four-byte float, unlike the packed integers around it.
		/// </summary>
		public float mRake;
		public long mRakeMax;
		public long mPotMax;
		public short mBlindRounds;
		/// <summary>
		/// Held as a byte but sent as a packed uint32 and cast back to byte on read; values above
		/// 255 cannot occur here since the field is a byte.
		/// </summary>
		public byte mBetLevel;
		public long mMinBet;
		public long mTPMaxChaal;
		public short mTpBlindRoundMode;
		public short mTpMaxSeenRounds;
		public short mSeenRoundMode;
		public short mMinBuyInX;
		/// <summary>
		/// The one string in the middle of the payload; it sits between the buy-in multiplier and
		/// the maximum buy-in.
		/// </summary>
		public string mBuyMaxMode;
		public long mBuyInMax;
		public string mToken = "";
		
		public ServerSendsTableOptions() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			// Like RoomConfigData, the token goes out before the message id.
			writer.Write(this.mToken);
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.Write(this.mRake);
			writer.WritePackedUInt64((ulong)this.mRakeMax);
			writer.WritePackedUInt64((ulong)this.mPotMax);
			writer.WritePackedUInt32((uint)this.mBlindRounds);
			writer.WritePackedUInt32((uint)this.mBetLevel);
			writer.WritePackedUInt64((ulong)this.mMinBet);
			writer.WritePackedUInt64((ulong)this.mTPMaxChaal);
			writer.WritePackedUInt32((uint)this.mTpBlindRoundMode);
			writer.WritePackedUInt32((uint)this.mTpMaxSeenRounds);
			writer.WritePackedUInt32((uint)this.mSeenRoundMode);
			writer.WritePackedUInt32((uint)this.mMinBuyInX);
			writer.Write(this.mBuyMaxMode);
			writer.WritePackedUInt64((ulong)this.mBuyInMax);
		}

		public override void Deserialize(NetworkReader reader)
		{
			// Reading the token first mirrors Serialize; the id comes second.
			this.mToken 		= reader.ReadString();
			this.mMsgNumber 	= (short)reader.ReadPackedUInt32();
			this.mRake 			= reader.ReadSingle();
			this.mRakeMax 		= (long)reader.ReadPackedUInt64();
			this.mPotMax 		= (long)reader.ReadPackedUInt64();
			this.mBlindRounds 	= (short)reader.ReadPackedUInt32();
			// The cast back to byte keeps the low eight bits of the packed value.
			this.mBetLevel 		= (byte)reader.ReadPackedUInt32();
			this.mMinBet 		= (long)reader.ReadPackedUInt64();
			this.mTPMaxChaal 	= (long)reader.ReadPackedUInt64();
			this.mTpBlindRoundMode 	= (short)reader.ReadPackedUInt32();
			this.mTpMaxSeenRounds 	= (short)reader.ReadPackedUInt32();
			this.mSeenRoundMode 	= (short)reader.ReadPackedUInt32();
			this.mMinBuyInX 	= (short)reader.ReadPackedUInt32();
			this.mBuyMaxMode 	= reader.ReadString();
			this.mBuyInMax 		= (long)reader.ReadPackedUInt64();
		}
	}
	
	// table gamestats, teenpatti only
	public class ServerSendsTPGameStats : MessageBase
	{
		// short, var int
		public short mMsgNumber;
		/// <summary>
		/// Two round numbers each paired with a player string, then a pot maximum.
		/// </summary>
		public short mBlindRound;
		public string mBlindRoundEndsAtPlayer;
		public short mSeenRound;
		public string mSeenRoundEndsAtPlayer;
		public long mPotMax;
		
		/// <summary>
		/// Declared after the payload but sent first, ahead of the message id.
		/// </summary>
		public string mToken = "";
		
		public ServerSendsTPGameStats() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			// Token first, then id, matching the other two token-first classes in this file.
			writer.Write(this.mToken);
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32((uint)this.mBlindRound);
			writer.Write(this.mBlindRoundEndsAtPlayer);
			writer.WritePackedUInt32((uint)this.mSeenRound);
			writer.Write(this.mSeenRoundEndsAtPlayer);
			writer.WritePackedUInt64((ulong)this.mPotMax);
			
		}
		
		public override void Deserialize(NetworkReader reader)
		{
			// Token read first to mirror Serialize.
			this.mToken 		= reader.ReadString();
			this.mMsgNumber 	= (short)reader.ReadPackedUInt32();
			this.mBlindRound 	= (short)reader.ReadPackedUInt32();
			this.mBlindRoundEndsAtPlayer = reader.ReadString();
			this.mSeenRound 	= (short)reader.ReadPackedUInt32();
			this.mSeenRoundEndsAtPlayer = reader.ReadString();
			this.mPotMax 	= (long)reader.ReadPackedUInt64();
		}
	}
	
// client to receiver messages

	public class GenMessageJson : MessageBase
	{
		/// <summary>
		/// The payload is a single string; nothing in this class parses or checks its contents.
		/// </summary>
		public short mMsgNumber;
		public string mData;
		
		public GenMessageJson() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)mMsgNumber);
			writer.Write(mData);
		}
		
		public override void Deserialize(NetworkReader reader)
		{
			mMsgNumber	= (short)reader.ReadPackedUInt32();
			mData = reader.ReadString();
		}
	}
	
	public class GenText : MessageBase
	{
		public short mMsgNumber;
		/// <summary>
		/// Wire order is text array, sender name, timer, sender, mTmp1 and then token, which
		/// differs from the declaration order.
		/// </summary>
		public  string[] mText;
		public  string mSenderName;
		/// <summary>
		/// Written as a fixed four-byte float, between the name string and the two packed ints.
		/// </summary>
		public  float mTimer;
		public  string mToken = "";
		public  int mSender;
		public  int mTmp1;

		public GenText() {}

		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)mMsgNumber);
			GeneratedNetworkCode._WriteArrayString_None(writer, mText);
			writer.Write(mSenderName);
			writer.Write(mTimer);
			writer.WritePackedUInt32((uint)mSender);
			writer.WritePackedUInt32((uint)mTmp1);
			// The token is written last here, unlike the token-first server classes.
			writer.Write(mToken);
			
		}

		public override void Deserialize(NetworkReader reader)
		{
			mMsgNumber	= (short)reader.ReadPackedUInt32();
			mText = GeneratedNetworkCode._ReadArrayString_None(reader);
			mSenderName = reader.ReadString();
			mTimer = reader.ReadSingle();
			mSender = (int)reader.ReadPackedUInt32();
			mTmp1 	= (int)reader.ReadPackedUInt32();
			mToken = reader.ReadString();
		}
	}
	
	public class GenShortData : MessageBase
	{
		public short mMsgNumber;
		/// <summary>
		/// Held as short, sent as packed uint32, followed by the token string.
		/// </summary>
		public short mVal;
		public string mToken = "";
		
		public GenShortData() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)mMsgNumber);
			writer.WritePackedUInt32((uint)mVal);
			writer.Write(mToken);
		}
		
		public override void Deserialize(NetworkReader reader)
		{
			mMsgNumber	= (short)reader.ReadPackedUInt32();
			mVal= (short)reader.ReadPackedUInt32();
			mToken = reader.ReadString();
		}
	}
	
	public class GenIntData : MessageBase
	{
		public short mMsgNumber;
		/// <summary>
		/// Same layout as GenShortData but with a full int value; negative ints round-trip through
		/// the uint cast.
		/// </summary>
		public int mVal;
		public string mToken = "";
		 
		public GenIntData() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)mMsgNumber);
			writer.WritePackedUInt32((uint)mVal);
			writer.Write(mToken);
		}
		
		public override void Deserialize(NetworkReader reader)
		{
			mMsgNumber	= (short)reader.ReadPackedUInt32();
			mVal = (int)reader.ReadPackedUInt32();
			mToken = reader.ReadString();
		}
	}
	
	public class GenFloatData : MessageBase
	{
		public short mMsgNumber;
		/// <summary>
		/// The only Gen class without a token: just the id and one fixed four-byte float.
		/// </summary>
		public float mVal;
		 
		public GenFloatData() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)mMsgNumber);
			writer.Write(mVal);
		}
		
		public override void Deserialize(NetworkReader reader)
		{
			mMsgNumber	= (short)reader.ReadPackedUInt32();
			mVal = reader.ReadSingle();
		}
	}
	
	public class GenShortVec : MessageBase
	{
		public short mMsgNumber;
		/// <summary>
		/// One Int16 array, then the token string.
		/// </summary>
		public short[] mShortVec;
		public string mToken = "";
		
		public GenShortVec() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mShortVec);
			writer.Write(mToken);
		}
		
		public override void Deserialize(NetworkReader reader)
		{
			mMsgNumber	= (short)reader.ReadPackedUInt32();
			mShortVec = GeneratedNetworkCode._ReadArrayInt16_None(reader);
			mToken = reader.ReadString();

		}
	}
	
	public class GenDualShortVec : MessageBase
	{
		public short mMsgNumber;
		public short[] mShortVec1;
		public short[] mShortVec2;
		/// <summary>
		/// An int sent after both arrays and before the token.
		/// </summary>
		public int mTmp1;
		public string mToken = "";

		public GenDualShortVec() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mShortVec1);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mShortVec2);
			writer.WritePackedUInt32((uint)this.mTmp1);
			writer.Write(mToken);

		}
		
		public override void Deserialize(NetworkReader reader)
		{
			mMsgNumber	= (short)reader.ReadPackedUInt32();
			mShortVec1 = GeneratedNetworkCode._ReadArrayInt16_None(reader);
			mShortVec2 = GeneratedNetworkCode._ReadArrayInt16_None(reader);
			this.mTmp1 		= (int)reader.ReadPackedUInt32();
			mToken = reader.ReadString();

		}
	}
	
	public class GenStringVec : MessageBase
	{
		public short mMsgNumber;
		public string[] mStrVec;
		/// <summary>
		/// Declared between the string array and the token, and written in that same position.
		/// </summary>
		public short mStatusCode;
		public string mToken = "";
		/// <summary>
		/// Last on the wire, after the token, as a fixed four-byte float.
		/// </summary>
		public float mTimer;

		public GenStringVec() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)mMsgNumber);
			GeneratedNetworkCode._WriteArrayString_None(writer, mStrVec);
			writer.WritePackedUInt32((uint)this.mStatusCode);
			writer.Write(mToken);
			writer.Write(mTimer);

		}
		
		public override void Deserialize(NetworkReader reader)
		{
			mMsgNumber	= (short)reader.ReadPackedUInt32();
			mStrVec = GeneratedNetworkCode._ReadArrayString_None(reader);
			mStatusCode = (short)reader.ReadPackedUInt32();
			mToken = reader.ReadString();
			mTimer = reader.ReadSingle();

		}
	}

	public class GenMiscVec : MessageBase
	{
		public short mMsgNumber;
		/// <summary>
		/// Five arrays of different element types, each with its own helper; the order Int16,
		/// Int32, Int64, Single, String must match in both methods.
		/// </summary>
		public short[] mShorts;
		public int[] mInts;
		public long[] mLongs;
		public float[] mFloats;
		public string[] mStrings;
		public string mToken = "";

		public GenMiscVec() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)mMsgNumber);
			GeneratedNetworkCode._WriteArrayInt16_None(writer, mShorts);
			GeneratedNetworkCode._WriteArrayInt32_None(writer, mInts);
			GeneratedNetworkCode._WriteArrayInt64_None(writer, mLongs);
			GeneratedNetworkCode._WriteArraySingle_None(writer, mFloats);
			GeneratedNetworkCode._WriteArrayString_None(writer, mStrings);
			writer.Write(mToken);

		}
		
		public override void Deserialize(NetworkReader reader)
		{
			mMsgNumber	= (short)reader.ReadPackedUInt32();
			mShorts = GeneratedNetworkCode._ReadArrayInt16_None(reader);
			mInts 	= GeneratedNetworkCode._ReadArrayInt32_None(reader);
			mLongs 	= GeneratedNetworkCode._ReadArrayInt64_None(reader);
			mFloats = GeneratedNetworkCode._ReadArraySingle_None(reader);
			mStrings = GeneratedNetworkCode._ReadArrayString_None(reader);
			mToken = reader.ReadString();

		}
	}
	
	/// <summary>
	/// Not a MessageBase and has no serialization of its own; it only bundles an already built
	/// message with ids.
	/// </summary>
	public class GenMiscMsgHolder
 	{
		/// <summary>
		/// Message id as a short, the connection id as an int, and a player id string.
		/// </summary>
		public short  mMsgID;
		public int    mConnID;
		public string mPlrID;
		/// <summary>
		/// Typed as MessageBase, so any serializable class in this file can be held here.
		/// </summary>
		public MessageBase mMsg;
		public GenMiscMsgHolder() {}
	}

// client messages
	public class ClientAuthInfoEmailPWD : MessageBase
	{
		// short, variable int
		public short mMsgNumber;
		/// <summary>
		/// Strings are written one after another as length-prefixed values, in the order email,
		/// password, machine id, machine info.
		/// </summary>
		public string mEmail;
		public string mPassword;
		public string mMachineUUID;
		public string mMachineInfo;
		/// <summary>
		/// Sent as packed uint32, between the machine info string and the reconnecting flag.
		/// </summary>
		public int mNewLogin;
		
		public short mReconnecting;
		
		/// <summary>
		/// Wire order is minor then major, the reverse of the server's auth request, which writes
		/// major first.
		/// </summary>
		public short mMinorVersion;
		public short mMajorVersion;

		public ClientAuthInfoEmailPWD() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.Write(this.mEmail);
			writer.Write(this.mPassword);
			writer.Write(this.mMachineUUID);
			writer.Write(this.mMachineInfo);
			writer.WritePackedUInt32((uint)this.mNewLogin);
			// The reconnecting short comes after mNewLogin and before the two version shorts.
			writer.WritePackedUInt32((uint)this.mReconnecting);
			writer.WritePackedUInt32((uint)this.mMinorVersion);
			writer.WritePackedUInt32((uint)this.mMajorVersion);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 	= (short)reader.ReadPackedUInt32();
			this.mEmail 		= reader.ReadString();
			this.mPassword 		= reader.ReadString();
			this.mMachineUUID	= reader.ReadString();
			this.mMachineInfo 	= reader.ReadString();
			this.mNewLogin 		= (int)reader.ReadPackedUInt32();
			this.mReconnecting	= (short)reader.ReadPackedUInt32();
			this.mMinorVersion 	= (short)reader.ReadPackedUInt32();
			this.mMajorVersion 	= (short)reader.ReadPackedUInt32();
		}
	}

	public class ClientAuthInfoID : MessageBase
	{
		// short, variable int, variable long
		public short mMsgNumber;
		/// <summary>
		/// Sent right after the message id, ahead of the third-party id and token strings.
		/// </summary>
		public int mThirdPartyIDType;
		public string mThirdPartyID;
		public string mThirdPartyToken;
		public string mMachineUUID;
		public string mMachineInfo;
		public int mNewLogin;
		
		public short mReconnecting;
		
		public short mMinorVersion;
		public short mMajorVersion;

		public ClientAuthInfoID() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32((uint)this.mThirdPartyIDType);
			writer.Write(this.mThirdPartyID);
			writer.Write(this.mThirdPartyToken);
			writer.Write(this.mMachineUUID);
			writer.Write(this.mMachineInfo);
			// From here on the layout matches the email form: new-login int, reconnecting, minor,
			// major.
			writer.WritePackedUInt32((uint)this.mNewLogin);
			writer.WritePackedUInt32((uint)this.mReconnecting);
			writer.WritePackedUInt32((uint)this.mMinorVersion);
			writer.WritePackedUInt32((uint)this.mMajorVersion);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mThirdPartyIDType 	= (int)reader.ReadPackedUInt32();
			this.mThirdPartyID 		= reader.ReadString();
			this.mThirdPartyToken 	= reader.ReadString();
			this.mMachineUUID		= reader.ReadString();
			this.mMachineInfo 		= reader.ReadString();
			this.mNewLogin 			= (int)reader.ReadPackedUInt32();
			this.mReconnecting		= (short)reader.ReadPackedUInt32();
			this.mMinorVersion 		= (short)reader.ReadPackedUInt32();
			this.mMajorVersion 		= (short)reader.ReadPackedUInt32();
		}
	}

	public class ClientAuthInfoToken : MessageBase
	{
		// short, variable int
		public short mMsgNumber;
		/// <summary>
		/// This form has no mNewLogin: after the three strings come the reconnecting short and the
		/// two versions.
		/// </summary>
		public string mConnectionToken;
		public string mMachineUUID;
		public string mMachineInfo;
		
		public short mReconnecting;
		
		public short mMinorVersion;
		public short mMajorVersion;

		public ClientAuthInfoToken() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.Write(this.mConnectionToken);
			writer.Write(this.mMachineUUID);
			writer.Write(this.mMachineInfo);
			writer.WritePackedUInt32((uint)this.mReconnecting);
			writer.WritePackedUInt32((uint)this.mMinorVersion);
			writer.WritePackedUInt32((uint)this.mMajorVersion);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber 		= (short)reader.ReadPackedUInt32();
			this.mConnectionToken	= reader.ReadString();
			this.mMachineUUID		= reader.ReadString();
			this.mMachineInfo		= reader.ReadString();
			this.mReconnecting		= (short)reader.ReadPackedUInt32();
			this.mMinorVersion		= (short)reader.ReadPackedUInt32();
			this.mMajorVersion		= (short)reader.ReadPackedUInt32();
		}
	}
	
	public class ClientRequestsRoom : MessageBase
	{
		// short, var int, var long
		public short mMsgNumber;
		public short mRoomType;
		/// <summary>
		/// Most numeric fields are packed uint32; mBuyInSelected is the only one written as packed
		/// uint64.
		/// </summary>
		public int mBetRank;
		/// <summary>
		/// Declared int, unlike mBuyInSelected, which is a long, so values above the int range
		/// cannot be sent in this field.
		/// </summary>
		public int mBuyInMax;
		public short mAutoReBuy;
		public int mPlaySpeed;
		public int mTableSize;
		
		public int	mDoFilterDistance;
		public int	mDistanceIndex;
		public short mBetLimitType;
		public short mEvalType;
		public long  mBuyInSelected;
		
		/// <summary>
		/// Name, picture id and token strings follow the numbers, then the room id int, with the
		/// password string last.
		/// </summary>
		public string mName;
		public string mPicID;
		public string mToken;
		public int mRoomID;
		public string mPassword;
		
		public ClientRequestsRoom() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32((uint)this.mRoomType);
			writer.WritePackedUInt32((uint)this.mBetRank);
			writer.WritePackedUInt32((uint)this.mBuyInMax);
			writer.WritePackedUInt32((uint)this.mAutoReBuy);
			writer.WritePackedUInt32((uint)this.mPlaySpeed);
			writer.WritePackedUInt32((uint)this.mTableSize);
			writer.WritePackedUInt32((uint)this.mDoFilterDistance);
			writer.WritePackedUInt32((uint)this.mDistanceIndex);
			writer.WritePackedUInt32((uint)this.mBetLimitType);
			writer.WritePackedUInt32((uint)this.mEvalType);
			// The single 64-bit write; Deserialize must read it with ReadPackedUInt64 in the same
			// slot.
			writer.WritePackedUInt64((ulong)this.mBuyInSelected);
			writer.Write(this.mName);
			writer.Write(this.mPicID);
			writer.Write(this.mToken);
			// A packed int between the token and the password strings.
			writer.WritePackedUInt32((uint)this.mRoomID);
			writer.Write(this.mPassword);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber = (short)reader.ReadPackedUInt32();
			this.mRoomType  = (short)reader.ReadPackedUInt32();
			this.mBetRank   = (int)reader.ReadPackedUInt32();
			this.mBuyInMax  = (int)reader.ReadPackedUInt32();
			this.mAutoReBuy = (short)reader.ReadPackedUInt32();
			this.mPlaySpeed = (int)reader.ReadPackedUInt32();
			this.mTableSize  = (int)reader.ReadPackedUInt32();
			
			this.mDoFilterDistance = (int)reader.ReadPackedUInt32();
			this.mDistanceIndex = (int)reader.ReadPackedUInt32();
			this.mBetLimitType = (short)reader.ReadPackedUInt32();
			this.mEvalType = (short)reader.ReadPackedUInt32();
			this.mBuyInSelected = (long)reader.ReadPackedUInt64();
			
			this.mName = reader.ReadString();
			this.mPicID = reader.ReadString();
			this.mToken = reader.ReadString();
			this.mRoomID = (int)reader.ReadPackedUInt32();
			this.mPassword = reader.ReadString();
		}
	}

	public class ClientMove : MessageBase
	{
		// short, var int, var long
		public short mMsgNumber;
		public short mMoveType;
		/// <summary>
		/// The bet value is a packed long, written after the move type and before the token.
		/// </summary>
		public long mBetValue;
		public string mToken;
		
		public ClientMove() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt32((uint)this.mMoveType);
			writer.WritePackedUInt64((ulong)this.mBetValue);
			writer.Write(this.mToken);
		}

		public override void Deserialize(NetworkReader reader)
		{
			this.mMsgNumber = (short)reader.ReadPackedUInt32();
			this.mMoveType  = (short)reader.ReadPackedUInt32();
			this.mBetValue 	= (long)reader.ReadPackedUInt64();
			this.mToken = reader.ReadString();
		}
	}
	
	public class ClientSendsReBuyInfo : MessageBase
	{
		// short, var long
		public short mMsgNumber;
		/// <summary>
		/// The buy-in amount is a packed long, followed by the auto-rebuy short and two strings.
		/// </summary>
		public long mBuyInCash;
		public short mAutoReBuy;
		/// <summary>
		/// A string sent before the token; Deserialize reads both strings in that order.
		/// </summary>
		public string mTmp1;
		public string mToken;
		
		public ClientSendsReBuyInfo() {}
		
		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)this.mMsgNumber);
			writer.WritePackedUInt64((ulong)this.mBuyInCash);
			writer.WritePackedUInt32((uint)this.mAutoReBuy);
			writer.Write(this.mTmp1);
			writer.Write(this.mToken);
		}

		public override void Deserialize(NetworkReader reader)
		{
			// Reads id, buy-in cash, auto-rebuy, mTmp1 and token, mirroring the write order one
			// for one.
			this.mMsgNumber = (short)reader.ReadPackedUInt32();
			this.mBuyInCash  = (long)reader.ReadPackedUInt64();
			this.mAutoReBuy  = (short)reader.ReadPackedUInt32();
			this.mTmp1 = reader.ReadString();
			this.mToken = reader.ReadString();

		}
	}
	
}
