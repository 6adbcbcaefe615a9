/*
 * Numbers, sends and retries client-to-server game messages over a Unity NetworkClient, and tracks
 * the message numbers that must be acknowledged in each direction. Each Send or Request helper
 * fills an MpokerMsg payload with the session token and the next number from GetNextMessageIndex,
 * then passes it to SendMessageUnReliable. That method queues the message in mMessagesAwaitingAck
 * when it is numbered or when it cannot be sent. SendDelayedMessages and SendAcks take elapsed
 * time and drive two timers: the first drops entries acknowledged through AckReceivedStore and
 * resends or expires the rest, and the second sends the numbers gathered by TryAddMessageNoToAck
 * in batches. ShouldProcessMessage and TryAddMessageNoToAck share mLastMessageNoReceived so that
 * incoming numbered messages are accepted strictly in order. All state is static, and the timer
 * and receive methods return early while IsInitialized is false.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;

public class ClientMessageSender : MonoBehaviour
{
   /// <summary>
   /// Tick length of SendDelayedMessages. Every resend timer, life and long life counts down by
   /// this fixed step, not by the real time that has passed.
   /// </summary>
   public const float mResendInterval = 0.375f;
   /// <summary>
   /// Interval between ack batches in SendAcks, and the resend interval of queued entries that
   /// expect no ack. With 0.375 s ticks it goes 0.757, 0.382, 0.007, then below zero, so such
   /// entries go out every third tick, about 1.125 s apart.
   /// </summary>
   public const float mResendIntervalAck = 0.757f;
   /// <summary>
   /// Resend interval of numbered entries awaiting an ack. It goes 1.153, 0.778, 0.403, 0.028, then
   /// below zero, so these entries resend every fourth tick, 1.5 s apart.
   /// </summary>
   public const float mResendIntervalMessagesAwaitingAck = 1.153f;
   public static NetworkClient mClient = null;
   static bool mIsInitialized = false;

   /// <summary>
   /// Queue entry for one outgoing message. It holds the payload object itself, so a resend carries
   /// whatever that object contains at the time, along with the entry's countdowns.
   /// </summary>
   public class DelayedMessages
   {
      public DelayedMessages( short pMsgID, MessageBase pMsg, short pMessageNumber, bool pWaitingForAck )
      {
         // Budget in seconds for an entry that expects no ack and keeps failing to send. Since 10
         // / 0.375 is about 26.7, the life reaches zero on the 27th tick, and the entry is dropped
         // on its first resend tick from then on.
         mLife = 10.0f;
         // Budget for entries awaiting an ack. After 187 ticks (about 70 s) they are dropped on
         // their next resend tick, even if no ack has come.
         mLongLife = 70.0f;
         mMessageID = pMsgID;
         mMessageNumber = pMessageNumber;
         mMsg = pMsg;
         // Starts at one tick, so the first resend happens on the first SendDelayedMessages tick
         // after the entry is queued.
         mResendTimer = mResendInterval;
         mWaitingForAck = pWaitingForAck;
      }

      public float mLife = 0;
      public float mLongLife = 0;
      public short mMessageID = -1;
      public short mMessageNumber = -1;
      public MessageBase mMsg;
      public float mResendTimer = 0.0f;
      public bool mWaitingForAck = false;
   }

   /// <summary>
   /// Resend queue. Numbered messages are keyed by their message number and unnumbered ones by a
   /// free negative key. An entry leaves on an ack, after a good send when it expects no ack, or
   /// when its life runs out.
   /// </summary>
   public static Dictionary<short, DelayedMessages> mMessagesAwaitingAck = new Dictionary<short, DelayedMessages>();

   public static LinkedList<DelayedMessages> mDelayedMessages = new LinkedList<DelayedMessages>();
   public static short mMessageIndex = 0;
   /// <summary>
   /// Countdown to the next SendDelayedMessages tick; the first tick comes once 0.1 s of elapsed
   /// time has accumulated.
   /// </summary>
   public static float mResendTimer = 0.1f;

   static float mAckMsgTimer = 0.0f;
   /// <summary>
   /// Highest incoming message number accepted so far. -1 means the next expected number is 0.
   /// </summary>
   static short mLastMessageNoReceived = -1;
   public static string mSessionToken;

   /// <summary>
   /// Incoming message numbers waiting to be acked. The list can hold duplicates, because a
   /// repeated message is acked again.
   /// </summary>
   public static List<short> mAcksToSend = new List<short>();
   /// <summary>
   /// Ack numbers reported by the server. They stay here until the next SendDelayedMessages call
   /// removes their entries.
   /// </summary>
   public static List<short> mAcksReceived = new List<short>();

   public static void Init( NetworkClient pClient )
   {
      mClient = pClient;
      GenLog.Assert( mClient != null );
      if( mClient == null )
         return;

      mIsInitialized = true;

      // Numbering restarts at 0 on every Init, in both directions, so the acks and resends of the
      // old numbering go too.
      mMessageIndex = 0;
      mMessagesAwaitingAck.Clear();
      mAcksToSend.Clear();
      mAcksReceived.Clear();
      mLastMessageNoReceived = -1;
   }

   public static bool IsInitialized()
   {
      return mIsInitialized;
   }

   public static void UpdateToken( string pNewToken )
   {
      mSessionToken = pNewToken;
   }

   /// <summary>
   /// Sends on the reliable channel and returns true only when SendByChannel accepted the message.
   /// After a good send, only a numbered new message is queued, waiting for its ack. After a
   /// failure or while disconnected, any new message is queued under its own number. When
   /// pNewMessage is false, nothing is ever queued.
   /// </summary>
   public static bool SendMessageReliable( short pMsgID, MessageBase pMsg, short pMsgNo, bool pNewMessage )
   {
      bool lAddToDelayedList = pNewMessage;
      // isConnected is checked first, so nothing is handed to SendByChannel while the client is
      // disconnected.
      if( mClient.isConnected && mClient.SendByChannel( pMsgID, pMsg, InternalMsgIDs.MsgChannelReliable ) )
      {
         if( pMsgNo >= 0 && lAddToDelayedList )
            mMessagesAwaitingAck.Add( pMsgNo, new DelayedMessages( pMsgID, pMsg, pMsgNo, true ) );
         return true;
      }
      else
      {
         if( lAddToDelayedList )
         {
            bool lWaitingForAck = false;
            if( pMsgNo >= 0 )
               lWaitingForAck = true;

            mMessagesAwaitingAck.Add( pMsgNo, new DelayedMessages( pMsgID, pMsg, pMsgNo, lWaitingForAck ) );
         }
      }

      return false;
   }

   /// <summary>
   /// Does the same as SendMessageReliable but on the unreliable channel, with one difference: a
   /// failed unnumbered message gets a free negative key, so several unnumbered messages can wait
   /// in the queue at once.
   /// </summary>
   public static bool SendMessageUnReliable( short pMsgID, MessageBase pMsg, short pMsgNo, bool pNewMessage )
   {
      bool lAddToDelayedList = pNewMessage;
      if( mClient.isConnected && mClient.SendByChannel( pMsgID, pMsg, InternalMsgIDs.MsgChannelUnreliable ) )
      {
         if( pMsgNo >= 0 && lAddToDelayedList )
            mMessagesAwaitingAck.Add( pMsgNo, new DelayedMessages( pMsgID, pMsg, pMsgNo, true ) );
         return true;
      }
      else
      {
         if( lAddToDelayedList )
         {
            bool lWaitingForAck = false;
            short lMsgNo = pMsgNo;
            if( lMsgNo >= 0 )
               lWaitingForAck = true;
            else
            {
               // Unnumbered messages share a number such as -1, so the key walks down through -1,
               // -2, -3 to the first free one. The entry still stores the original number, so
               // resends go out with it.
               while( mMessagesAwaitingAck.ContainsKey( lMsgNo ) )
                  lMsgNo--;
            }

            mMessagesAwaitingAck.Add( lMsgNo, new DelayedMessages( pMsgID, pMsg, pMsgNo, lWaitingForAck ) );
         }
      }

      return false;
   }

   /// <summary>
   /// Takes the elapsed time. Each call applies the buffered acks, but resends and expiry happen
   /// only once per 0.375 s tick.
   /// </summary>
   public static void SendDelayedMessages( float pDt )
   {
      if( !IsInitialized() )
         return;

      // Acks are applied before the timer check, so acknowledged entries are removed on every
      // call, not only on ticks.
      foreach( short lMsgNo in mAcksReceived )
      {
         if( mMessagesAwaitingAck.ContainsKey( lMsgNo ) )
            mMessagesAwaitingAck.Remove( lMsgNo );
      }
      mAcksReceived.Clear();

      mResendTimer -= pDt;
      if( mResendTimer > 0.0f )
         return;

      mResendTimer = mResendInterval;

      List<short> lIDsToRemove = new List<short>();
      foreach( KeyValuePair<short, DelayedMessages> lKeyVal in mMessagesAwaitingAck )
      {
         DelayedMessages lMsg = lKeyVal.Value;

         // Countdowns drop by the tick length rather than by pDt, so the lives and intervals are
         // counted in ticks.
         lMsg.mLife -= mResendInterval;
         lMsg.mLongLife -= mResendInterval;
         lMsg.mResendTimer -= mResendInterval;

         if( lMsg.mResendTimer <= 0.0f )
         {
            // Entries that expect no ack resend every 0.757 s, and numbered entries awaiting an
            // ack every 1.153 s.
            if( !lMsg.mWaitingForAck )
               lMsg.mResendTimer = mResendIntervalAck;
            else
               lMsg.mResendTimer = mResendIntervalMessagesAwaitingAck;

            bool lResult = true;
            try
            {
               // Passing false for pNewMessage keeps the resend from adding to the dictionary.
               // That dictionary is being enumerated here, and changing it would throw.
               lResult = SendMessageUnReliable( lMsg.mMessageID, lMsg.mMsg, lMsg.mMessageNumber, false );
            }
            catch( Exception e )
            {
               lResult = false;
               GenLog.LogError( "Sending Message ({2}) Failed({3}) : {0}\n{1}", e.Message, e.StackTrace, NetworkMessageIDs.ToStr( lMsg.mMessageID ), lMsg.mLife );
            }

            // After a good send, an entry that expects no ack is finished. A numbered entry stays
            // until AckReceivedStore reports it or its long life runs out.
            if( lResult )
            {
               if( !lMsg.mWaitingForAck )
                  lIDsToRemove.Add( lKeyVal.Key );
               else if( lMsg.mLongLife <= 0.0f )
                  lIDsToRemove.Add( lKeyVal.Key );
            }
            else
            {
               // After a failed send, an entry that expects no ack is retried until its 10 s life
               // runs out. A numbered entry is retried until its 70 s long life runs out.
               if( !lMsg.mWaitingForAck )
               {
                  if( lMsg.mLife <= 0.0f )
                     lIDsToRemove.Add( lKeyVal.Key );
               }
               else if( lMsg.mLongLife <= 0.0f )
                  lIDsToRemove.Add( lKeyVal.Key );
            }
         }
      }

      // Removal waits until after the loop because a dictionary cannot be changed during foreach.
      foreach( short lMsgNo in lIDsToRemove )
         mMessagesAwaitingAck.Remove( lMsgNo );
   }

   /// <summary>
   /// Takes the elapsed time and, every 0.757 s, sends up to 100 pending ack numbers in one
   /// unnumbered GenShortVec message.
   /// </summary>
   public static void SendAcks( float pDt )
   {
      if( !IsInitialized() )
         return;

      mAckMsgTimer -= pDt;

      if( mAckMsgTimer > 0.0f )
         return;

      // The timer resets before the empty check, so acks added just after an empty tick wait a
      // full interval.
      mAckMsgTimer = mResendIntervalAck;

      if( mAcksToSend.Count == 0 )
         return;

      MpokerMsg.GenShortVec lVec = new MpokerMsg.GenShortVec();
      // A number of -1 keeps the ack message unnumbered. It needs no ack of its own, and if it
      // cannot be sent it is queued and retried for about 10 s.
      lVec.mMsgNumber = -1;
      lVec.mToken = mSessionToken;

      const int lMaxAcksPerMessage = 100;

      // For example, 250 pending acks go out as 100, 100 and 50 on three successive ack ticks. A
      // count of exactly 100 takes the else branch and gives the same result.
      if( mAcksToSend.Count < lMaxAcksPerMessage )
      {
         lVec.mShortVec = mAcksToSend.ToArray();
         mAcksToSend.Clear();
      }
      else
      {
         lVec.mShortVec = new short[lMaxAcksPerMessage];
         mAcksToSend.CopyTo( 0, lVec.mShortVec, 0, lMaxAcksPerMessage );
         mAcksToSend.RemoveRange( 0, lMaxAcksPerMessage );
      }

      SendMessageUnReliable( NetworkMessageIDs.ACK_MESSAGES, lVec, lVec.mMsgNumber, true );
   }

   public static void SetLastMessageReceived( short pLastMessageReceived )
   {
      mLastMessageNoReceived = pLastMessageReceived;
   }

   /// <summary>
   /// Accepts unnumbered messages and only the next number in sequence. With a last number of 4, 5
   /// passes, while 4 (a duplicate) and 6 (a gap) are rejected. It does not move the window;
   /// TryAddMessageNoToAck does that.
   /// </summary>
   public static bool ShouldProcessMessage( short pMsgNo )
   {
      if( !IsInitialized() )
         return false;

      if( pMsgNo < 0 )
         return true;

      if( pMsgNo <= mLastMessageNoReceived )
         return false;

      if( pMsgNo > mLastMessageNoReceived + 1 )
         return false;
         
      return true;
   }

   /// <summary>
   /// Records which incoming message numbers to ack, and advances mLastMessageNoReceived when a
   /// number is the next one expected.
   /// </summary>
   public static void TryAddMessageNoToAck( short pMsgNo )
   {
      if( !IsInitialized() )
         return;

      if( pMsgNo < 0 )
         return;

      // A number beyond the next expected one gets no ack and leaves the window where it is.
      if( pMsgNo > mLastMessageNoReceived + 1 )
         return;

      // A duplicate is acked again, which gives the sender another chance to receive an ack for
      // it, and the window stays where it is.
      if(  pMsgNo <= mLastMessageNoReceived )
      {
         mAcksToSend.Add( pMsgNo );
         return;
      }

      mLastMessageNoReceived = pMsgNo;
      mAcksToSend.Add( pMsgNo );
   }

   /// <summary>
   /// Only buffers the numbers. The matching queue entries are removed at the start of the next
   /// SendDelayedMessages call.
   /// </summary>
   public static void AckReceivedStore( short[] pMsgNo )
   {
      if( !IsInitialized() )
         return;

      if( pMsgNo == null || pMsgNo.Length == 0 )
      {
         GenLog.LogError( "AckReceivedStore(): Ack message sent by server is empty." );
         return;
      }

      mAcksReceived.AddRange( pMsgNo );
   }

   public static void UpdateDelayedMessagesConnID( int pOldConnID, int pNewConnID )
   {
   }

   /// <summary>
   /// Post-increment, so the first number after Init is 0, then 1, 2 and so on.
   /// </summary>
   public static short GetNextMessageIndex()
   {
      return mMessageIndex++;
   }

   /// <summary>
   /// Builds a numbered ClientMove carrying the bet and move type, then sends it. Exceptions from
   /// the send are logged as warnings, and the message number is used up either way.
   /// </summary>
   public static void SendMoveTexas( short pMoveType, long pCashMove )
   {
      GenLog.Assert( IsInitialized() );
      MpokerMsg.ClientMove lMove = new MpokerMsg.ClientMove();
      lMove.mBetValue = pCashMove;
      lMove.mMoveType = pMoveType;
      lMove.mMsgNumber = GetNextMessageIndex();
      lMove.mToken = mSessionToken;
      try
      {
         SendMessageUnReliable( NetworkMessageIDs.MOVE_TEXAS, lMove, lMove.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "SendMoveTexas(): Failed to send Message {0}: {1}", NetworkMessageIDs.MOVE_TEXAS, e.Message );
      }
   }

   public static void SendMoveTeenPatti( short pMoveType, long pCashMove )
   {
      GenLog.Assert( IsInitialized() );
      MpokerMsg.ClientMove lMove = new MpokerMsg.ClientMove();
      lMove.mBetValue = pCashMove;
      lMove.mMoveType = pMoveType;
      lMove.mMsgNumber = GetNextMessageIndex();
      lMove.mToken = mSessionToken;
      try
      {
         SendMessageUnReliable( NetworkMessageIDs.MOVE_TEXAS, lMove, lMove.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "SendMoveTexas(): Failed to send Message {0}: {1}", NetworkMessageIDs.MOVE_TEXAS, e.Message );
      }
   }

   public static void SendIntMessage( short pMsgID, int pMsgData )
   {
      GenLog.Assert( IsInitialized() );
      MpokerMsg.GenIntData lVec = new MpokerMsg.GenIntData();
      lVec.mVal = pMsgData;
      lVec.mMsgNumber = GetNextMessageIndex();
      lVec.mToken = mSessionToken;
      try
      {
         SendMessageUnReliable( pMsgID, lVec, lVec.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "SendIntMessage(): Failed to send Message {0}: {1}", pMsgID, e.Message );
      }
   }

   /// <summary>
   /// Splits the cards into two parallel arrays: index i of mShortVec1 holds card i's suit and
   /// index i of mShortVec2 its value. pCards must not be null.
   /// </summary>
   public static void SendCardPicks( MpPlayingCard[] pCards )
   {
      GenLog.Assert( IsInitialized() );
      MpokerMsg.GenDualShortVec lVec = new MpokerMsg.GenDualShortVec();
      lVec.mShortVec1 = new short[pCards.Length];
      lVec.mShortVec2 = new short[pCards.Length];
      lVec.mTmp1 = -1;
      lVec.mMsgNumber = GetNextMessageIndex();
      lVec.mToken = mSessionToken;
      for( int lLoop = 0; lLoop < pCards.Length; lLoop++ )
      {
         lVec.mShortVec1[lLoop] = pCards[lLoop].mSuite;
         lVec.mShortVec2[lLoop] = pCards[lLoop].mVal;
      }

      try
      {
         SendMessageUnReliable( NetworkMessageIDs.CONFIRM_CARD_PICKS, lVec, lVec.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "SendCardPicks(): Failed to send Message {0}: {1}", NetworkMessageIDs.CONFIRM_CARD_PICKS, e.Message );
      }

   }

   /// <summary>
   /// Wraps the single string in a one-element array and sets the sender name to empty. The assert
   /// expects non-empty text.
   /// </summary>
   public static void SendTextMessage( short pMsgID, string pMsgStr, float pTimer )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsInitialized()" );
      GenLog.Assert( pMsgStr.Length > 0, "pMsgStr.Length > 0" );

      MpokerMsg.GenText lText = new MpokerMsg.GenText();

      lText.mText = new string[1];
      lText.mText[0] = pMsgStr;
      lText.mTimer = pTimer;
      lText.mSenderName = string.Empty;
      lText.mMsgNumber = GetNextMessageIndex();
      lText.mToken = mSessionToken;
      try
      {
         SendMessageUnReliable( pMsgID, lText, lText.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "SendTextMessage(): Failed to send Message {0}: {1}", pMsgID, e.Message );
      }
   }

   /// <summary>
   /// Uses the caller's array directly. The queued entry keeps this payload, so changes to the
   /// array before the ack arrives go out in resends.
   /// </summary>
   public static void SendTextMessage( short pMsgID, string[] pMsgStrVec, float pTimer )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsInitialized()" );
      GenLog.Assert( pMsgStrVec != null, "pMsgStrVec != null" );
      GenLog.Assert( pMsgStrVec.Length > 0, "pMsgStr.Length > 0" );
      MpokerMsg.GenText lText = new MpokerMsg.GenText();

      lText.mText = pMsgStrVec;
      lText.mTimer = pTimer;
      lText.mMsgNumber = GetNextMessageIndex();
      lText.mToken = mSessionToken;
      try
      {
         SendMessageUnReliable( pMsgID, lText, lText.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "SendTextMessage(): Failed to send Message {0}: {1}", pMsgID, e.Message );
      }
   }

   public static void SendRefillData( long pRefillValue, bool pAutoRefill )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsInitialized()" );
      GenLog.Assert( pRefillValue > 0, "ClientMessageSender.SendRefillData(): pRefillValue ({0}) > 0", pRefillValue );

      MpokerMsg.ClientSendsReBuyInfo lReBuyInfo = new MpokerMsg.ClientSendsReBuyInfo();

      // The auto-refill flag travels as a short, 1 for true and 0 for false.
      lReBuyInfo.mAutoReBuy = pAutoRefill ? (short)1 : (short)0;
      lReBuyInfo.mBuyInCash = pRefillValue;
      lReBuyInfo.mToken = GenLocalDataCache.GetGenericData().mAccessToken;
      lReBuyInfo.mMsgNumber = GetNextMessageIndex();
      lReBuyInfo.mTmp1 = string.Empty;
      lReBuyInfo.mToken = mSessionToken;

      const short lMsgID = NetworkMessageIDs.CL_QUERY_RE_BUY_Q;
      try
      {
         SendMessageUnReliable( lMsgID, lReBuyInfo, lReBuyInfo.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "SendRefillData(): Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr( lMsgID ), e.Message );
      }
   }

   /// <summary>
   /// Packs the request into fixed slots: mInts[0] holds the room type, mShorts[0] the bet level,
   /// mShorts[1] the player count and mStrings[0] the local player's ID. The float and long slots
   /// are sent with their default zeros.
   /// </summary>
   public static void RequestRatholeData( short pBetLevel, int pRoomType, short pNumPlrsInRoom )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsInitialized()" );

      MpokerMsg.GenMiscVec lData = new MpokerMsg.GenMiscVec();
      lData.mFloats = new float[1];
      lData.mLongs = new long[1];
      lData.mInts = new int[1];
      lData.mShorts = new short[2];
      lData.mStrings = new string[1];

      PlayerData lPlayer = GenLocalDataCache.GetPlayerData();

      lData.mInts[0] = pRoomType;
      lData.mStrings[0] = lPlayer.mPlayerID;
      lData.mShorts[0] = pBetLevel;
      lData.mShorts[1] = pNumPlrsInRoom;
      lData.mToken = mSessionToken;

      lData.mMsgNumber = GetNextMessageIndex();

      const short lMsgID = NetworkMessageIDs.CL_RQ_RATHOLE_DATA;
      try
      {
         SendMessageUnReliable( lMsgID, lData, lData.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "RequestPlayerRatholeData(): Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr( lMsgID ), e.Message );
      }
   }

   /// <summary>
   /// Sends the player index as a numbered GenIntData request.
   /// </summary>
   public static void RequestPlayerInfo( int pPlayerIx )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsInitialized()" );

      MpokerMsg.GenIntData lData = new MpokerMsg.GenIntData();
      lData.mVal = pPlayerIx;
      lData.mMsgNumber = GetNextMessageIndex();
      lData.mToken = mSessionToken;

      const short lMsgID = NetworkMessageIDs.CLIENT_PLAYER_INFO_REQ;
      try
      {
         SendMessageUnReliable( lMsgID, lData, lData.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "RequestPlayerInfo(): Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr( lMsgID ), e.Message );
      }
   }

   /// <summary>
   /// Builds the same RoomConfigData as RequestRoomConfig but leaves the room IDs and passwords
   /// unset. The arrays are stored by reference, so later changes to them reach any resend.
   /// </summary>
   public static void RequestRoomStats( long[] pBetLevels, short[] pRoomType, short[] pMaxPlayers )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsIntialized()" );

      MpokerMsg.RoomConfigData lConfig = new MpokerMsg.RoomConfigData();
      lConfig.mMsgNumber = GetNextMessageIndex();
      lConfig.mBetSmallBlind = pBetLevels;
      lConfig.mRoomType = pRoomType;
      lConfig.mPlayerSize = pMaxPlayers;
      lConfig.mToken = mSessionToken;

      const short lMsgID = NetworkMessageIDs.CLIENT_ROOM_STATUS_REQUEST;
      try
      {
         SendMessageUnReliable( lMsgID, lConfig, lConfig.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "RequestRoomConfig: Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr( lMsgID ), e.Message );
      }
   }

   /// <summary>
   /// The new password goes in mStrVec[0], with mStatusCode set to -1.
   /// </summary>
   public static void RequestPlayerPassChange(string pNewPass)
   {
      GenLog.Assert(IsInitialized(), "ClientMessageSender.IsIntialized()");

      MpokerMsg.GenStringVec genericVectorStruct = new MpokerMsg.GenStringVec();
      genericVectorStruct.mMsgNumber = GetNextMessageIndex();
      genericVectorStruct.mStrVec = new string[1];
      genericVectorStruct.mStrVec[0] = pNewPass;
      genericVectorStruct.mStatusCode = -1;
      genericVectorStruct.mToken = mSessionToken;

      const short lMsgID = NetworkMessageIDs.CLIENT_PLAYER_PASS_CHANGE;
      try
      {
         SendMessageUnReliable(lMsgID, genericVectorStruct, genericVectorStruct.mMsgNumber, true);
      }
      catch (Exception e)
      {
         GenLog.LogWarning("RequestPlayerPassChange: Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr(lMsgID), e.Message);
      }
   }

   /// <summary>
   /// Sends the five parallel arrays as one RoomConfigData. The caller's arrays are referenced, not
   /// copied.
   /// </summary>
   public static void RequestRoomConfig( long[] pBetLevels, short[] pRoomType, short[] pMaxPlayers, short[] pRoomIDs, string[] pPwds )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsIntialized()" );

      MpokerMsg.RoomConfigData lConfig = new MpokerMsg.RoomConfigData();
      lConfig.mMsgNumber = GetNextMessageIndex();
      lConfig.mBetSmallBlind = pBetLevels;
      lConfig.mRoomType = pRoomType;
      lConfig.mPlayerSize = pMaxPlayers;
      lConfig.mRoomIDs = pRoomIDs;
      lConfig.mPwds = pPwds;
      lConfig.mToken = mSessionToken;

      const short lMsgID = NetworkMessageIDs.CLIENT_ROOM_MAKE_REQUEST;
      try
      {
         SendMessageUnReliable( lMsgID, lConfig, lConfig.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "RequestRoomConfig: Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr( lMsgID ), e.Message );
      }
   }

   /// <summary>
   /// The refill state is the only value in the message, carried in mVal.
   /// </summary>
   public static void SendPlayerConfig( int pRefillState )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsInitialized()" );

      MpokerMsg.GenIntData lConfig = new MpokerMsg.GenIntData();
      lConfig.mMsgNumber = GetNextMessageIndex();
      lConfig.mToken = mSessionToken;

      lConfig.mVal = pRefillState;

      const short lMsgID = NetworkMessageIDs.MOVE_SET_PREFERENCES;
      try
      {
         SendMessageUnReliable( lMsgID, lConfig, lConfig.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "SendPlayerConfig: Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr( lMsgID ), e.Message );
      }
   }

   /// <summary>
   /// Wraps each single value in a one-element array, so the message has the same RoomConfigData
   /// shape as the multi-room requests.
   /// </summary>
   public static void RequestTableOptions( long pBetLevel, short pRoomType, short pMaxPlayers, short pRoomID, string pPwd )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsIntialized()" );

      MpokerMsg.RoomConfigData lConfig = new MpokerMsg.RoomConfigData();
      lConfig.mMsgNumber = GetNextMessageIndex();
      lConfig.mBetSmallBlind = new long[] { pBetLevel };
      lConfig.mRoomType = new short[] { pRoomType };
      lConfig.mPlayerSize = new short[] { pMaxPlayers };
      lConfig.mRoomIDs = new short[] { pRoomID };
      lConfig.mPwds = new string[] { pPwd };
      lConfig.mToken = mSessionToken;

      const short lMsgID = NetworkMessageIDs.CLIENT_QUERY_TABLE_OPTIONS;
      try
      {
         SendMessageUnReliable( lMsgID, lConfig, lConfig.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "RequestRoomConfig: Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr( lMsgID ), e.Message );
      }
   }

   /// <summary>
   /// Works like RequestTableOptions but leaves mBetSmallBlind unset, so no bet level is sent.
   /// </summary>
   public static void RequestTableOptionsPrivate( short pRoomType, short pMaxPlayers, short pRoomID, string pPwd )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsIntialized()" );

      MpokerMsg.RoomConfigData lConfig = new MpokerMsg.RoomConfigData();
      lConfig.mMsgNumber = GetNextMessageIndex();
      lConfig.mRoomType = new short[] { pRoomType };
      lConfig.mPlayerSize = new short[] { pMaxPlayers };
      lConfig.mRoomIDs = new short[] { pRoomID };
      lConfig.mPwds = new string[] { pPwd };
      lConfig.mToken = mSessionToken;

      const short lMsgID = NetworkMessageIDs.CLIENT_QUERY_PRIVATE_TABLE_OPTIONS;
      try
      {
         SendMessageUnReliable( lMsgID, lConfig, lConfig.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "RequestRoomConfig: Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr( lMsgID ), e.Message );
      }
   }

   /// <summary>
   /// Passes the five caller arrays straight into GenMiscVec, so the meaning of each slot is up to
   /// the caller.
   /// </summary>
   public static void ClientSendsGameOptions( short[] pShorts, int[] pInts, long[] pLongs, float[] pFloats, string[] pStrings )
   {
      GenLog.Assert( IsInitialized(), "ClientMessageSender.IsInitialized()" );

      MpokerMsg.GenMiscVec lData = new MpokerMsg.GenMiscVec();
      lData.mShorts = pShorts;
      lData.mInts = pInts;
      lData.mLongs = pLongs;
      lData.mFloats = pFloats;
      lData.mStrings = pStrings;
      lData.mToken = mSessionToken;

      lData.mMsgNumber = GetNextMessageIndex();

      // Send a message saying I want to play this Game with these options

      const short lMsgID = NetworkMessageIDs.CLIENT_OPTIONS_SETTINGS_REQ;
      try
      {
         SendMessageUnReliable( lMsgID, lData, lData.mMsgNumber, true );
      }
      catch( Exception e )
      {
         GenLog.LogWarning( "ClientSendsGameOptions(): Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr( lMsgID ), e.Message );
      }
   }

   /// <summary>
   /// The tip goes in mLongs[0]. The other slots are one-element arrays holding zero or an empty
   /// string.
   /// </summary>
   public static void SendTipToDealer(long pTipVal)
   {
      GenLog.Assert(IsInitialized(), "SendTipToDealer(): ClientMessageSender.IsInitialized()");

      MpokerMsg.GenMiscVec lData = new MpokerMsg.GenMiscVec();
      lData.mShorts = new short[1];
      lData.mInts = new int[1];
      lData.mLongs = new long[] { pTipVal };
      lData.mFloats = new float[1];
      lData.mStrings = new string[] { string.Empty };
      lData.mToken = mSessionToken;

      lData.mMsgNumber = GetNextMessageIndex();

      const short lMsgID = NetworkMessageIDs.CL_REQ_TIP_TO_DEALER;
      try
      {
         SendMessageUnReliable(lMsgID, lData, lData.mMsgNumber, true);
      }
      catch (Exception e)
      {
         GenLog.LogWarning("SendTipToDealer(): Failed to send Message {0}: {1}", NetworkMessageIDs.ToStr(lMsgID), e.Message);
      }
   }
}
