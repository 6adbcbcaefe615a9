/*
 * Turns game events into network messages for each player and keeps resending them until the
 * client confirms them. DispatchMessage sends each event, by its id, to a handler that reads the
 * event's parameters by position. For each human, the handler sends through
 * SendEnqueueMessageToClient. For each bot, it queues a follow-up event on the event manager
 * instead. Human messages numbered by GetMessageIndex stay in a per-player cache until an ack
 * arrives, while negatively numbered ones are kept only until a send succeeds or their life runs
 * out. Resends and acks happen only when DispatchUnsentMessages and SendAcks are called with
 * elapsed time.
 */
using static MpokerMsg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Networking;

public class ServerEventDispatch
{
    /// <summary>
    /// One outgoing message held in a player's cache: the recipient, the message type, the payload
    /// and two countdowns that DispatchUnsentMessages lowers by elapsed seconds. Only negatively
    /// numbered messages are limited by mLife. Numbered ones are resent with no time limit until
    /// they are acknowledged or their player is gone.
    /// </summary>
    public class MsgData
    {
        public string mPlrID;
        public short mMsgID;
        public MessageBase mMsg;
        /// <summary>
        /// Seconds left before an unsent, negatively numbered message may be dropped. It starts at
        /// 10 and is lowered on every DispatchUnsentMessages pass, whether or not a retry happens.
        /// </summary>
        public float mLife;
        /// <summary>
        /// Seconds until the next resend attempt. When it reaches zero it is reset to one of the
        /// two interval constants before the send is tried.
        /// </summary>
        public float mTryAgainTimer;
        /// <summary>
        /// True once a send of this message has succeeded. It picks the shorter
        /// ResendTimeIntervalAck (1.137 s) over ResendTimeIntervalNormal (1.37 s) for the next
        /// retry delay.
        /// </summary>
        public bool mWaitingForAck;

        public MsgData(string pPlrID, short pMsgID, MessageBase pMsg, bool pWaitingForAck)
        {
            mPlrID = pPlrID;
            mMsgID = pMsgID;
            mMsg = pMsg;
            // Ten seconds of life. With retries every 1.37 s, a negative message that keeps
            // failing is dropped at the first failed try after those ten seconds have passed.
            mLife = 10.0f;
            mWaitingForAck = pWaitingForAck;
            // The first retry delay depends on whether the very first send went through, which
            // SendEnqueueMessageToClient passes in as pWaitingForAck.
            if (mWaitingForAck)
            {
                mTryAgainTimer = ResendTimeIntervalAck;
            }
            else
            {
                mTryAgainTimer = ResendTimeIntervalNormal;
            }
        }
    }
    /// <summary>
    /// Message numbers for one player. The struct is used both for acks received from a client and
    /// for acks waiting to go to one. Assigning the struct copies it, but every copy points at the
    /// same List, so numbers added through one copy show up in all of them.
    /// </summary>
    public struct AckData
    {
        public string mPlrID;
        /// <summary>
        /// Numbers kept in arrival order. SendAcks takes them from the front in batches of at most
        /// 100.
        /// </summary>
        public List<short> mMsgNo;

        /// <summary>
        /// AddRange copies the elements, so later changes to the caller's array do not reach this
        /// list.
        /// </summary>
        public AckData(string pPlrID, short[] pMsgNo)
        {
            mPlrID = pPlrID;
            mMsgNo = new List<short>();
            mMsgNo.AddRange(pMsgNo);
        }

        public AckData(string pPlrID, short pMsgNo)
        {
            mPlrID = pPlrID;
            mMsgNo = new List<short>();
            mMsgNo.Add(pMsgNo);
        }

        public void AddAckData(short pMsgNo)
        {
            mMsgNo.Add(pMsgNo);
        }
    }

    /// <summary>
    /// Per-player outgoing state: the counter that numbers new messages and the dictionary of
    /// messages not yet settled, keyed by message number. Keys of zero or more come from the
    /// counter. Negative keys come from the free-slot search in SendEnqueueMessageToClient.
    /// </summary>
    public class PerPlayerMsgCache
    {
        /// <summary>
        /// Next number that GetMessageIndex hands out. It starts at 0 for every new cache, so a
        /// player whose cache was removed is numbered from 0 again.
        /// </summary>
        public short mCurMsgNo = 0;
        /// <summary>
        /// Messages still to be resent or awaiting an ack. Entries leave only through
        /// RemoveMessages or the ack handling in DispatchUnsentMessages.
        /// </summary>
        public Dictionary<short, MsgData> mMessages = new Dictionary<short, MsgData>();

        public PerPlayerMsgCache()
        {
        }

        /// <summary>
        /// Used when a player's first cached message arrives before any number was taken for that
        /// player. The counter still starts at 0.
        /// </summary>
        public PerPlayerMsgCache(string pPlayerID, short pMsgID, MessageBase pMsg, short pMsgNo, bool pWaitingForAck)
        {
            mMessages.Add(pMsgNo, new MsgData(pPlayerID, pMsgID, pMsg, pWaitingForAck));
        }

        /// <summary>
        /// Dictionary.Add throws on an existing key, so the caller must pass a number that is not
        /// yet held for this player.
        /// </summary>
        public void AddMessage(string pPlrID, short pMsgID, MessageBase pMsg, short pMsgNo, bool pWaitingForAck)
        {
            mMessages.Add(pMsgNo, new MsgData(pPlrID, pMsgID, pMsg, pWaitingForAck));
        }

        /// <summary>
        /// Numbers not present are skipped, so the same list can be passed twice without error.
        /// </summary>
        public void RemoveMessages(short[] pMsgNos)
        {
            foreach (short s in pMsgNos)
            {
                if (mMessages.ContainsKey(s))
                    mMessages.Remove(s);
            }
        }
    }

    /// <summary>
    /// Per-player incoming state. It holds the highest message number received in order from that
    /// client and the numbers still to be acknowledged back to it.
    /// </summary>
    public class PerPlayerAckCache
    {
        /// <summary>
        /// -1 means nothing has been recorded yet. AddAckDataToSend only ever raises it, and
        /// ShouldProcessMessage compares each incoming number against it.
        /// </summary>
        public short mLastMessageReceivedNo = -1;
        public AckData mAckData;

        /// <summary>
        /// A new cache already holds its first number to acknowledge, so SendAcks will confirm it
        /// without any further call.
        /// </summary>
        public PerPlayerAckCache(string pPlrId, short pMsgNo)
        {
            mAckData = new AckData(pPlrId, pMsgNo);
        }

        public void AddAckData(short pMsgNo)
        {
            mAckData.AddAckData(pMsgNo);
        }
    }

    /// <summary>
    /// Retry delay in seconds for a message whose sends have all failed so far. MsgData uses it as
    /// the first delay, and DispatchUnsentMessages uses it as the reset value.
    /// </summary>
    public const float ResendTimeIntervalNormal = 1.37f;
    /// <summary>
    /// Retry delay in seconds for a message that has been sent at least once and now waits for its
    /// ack.
    /// </summary>
    public const float ResendTimeIntervalAck = 1.137f;

    /// <summary>
    /// Outgoing caches keyed by player id, created on first use by GetMessageIndex,
    /// PeekMessageIndex or SendEnqueueMessageToClient.
    /// </summary>
    Dictionary<string, PerPlayerMsgCache> mMessageCache = new Dictionary<string, PerPlayerMsgCache>();
    /// <summary>
    /// Acks received since the last DispatchUnsentMessages pass. They are applied there and
    /// cleared, so each ack takes effect once, one pass late.
    /// </summary>
    List<AckData> mAcksReceived = new List<AckData>();
    /// <summary>
    /// Incoming-order state and pending outgoing acks, keyed by player id. AddAckDataToSend fills
    /// it, SendAcks drains it, and RemoveFromMessageCache or SendAcks removes players.
    /// </summary>
    Dictionary<string, PerPlayerAckCache> mAckToSendCache = new Dictionary<string, PerPlayerAckCache>();
    private NetGameServer mServer;
    private BotManager mBotManager;
    private MpEventManager mEventManager;
    /// <summary>
    /// Countdown in seconds to the next SendAcks batch. It starts at 0, so the first call sends at
    /// once.
    /// </summary>
    float mAckSendTimer = 0.0f;

    /// <summary>
    /// The server resolves players, connections and tokens and saves player data. The bot manager
    /// supplies bot display data. The event manager takes the follow-up events built for bots.
    /// </summary>
    public ServerEventDispatch(NetGameServer pServer, BotManager pBotManager, MpEventManager pEventManager)
    {
        mServer = pServer;
        mBotManager = pBotManager;
        mEventManager = pEventManager;
    }

    // Returned bool will mark that at least one message was sent
    public bool SendEnqueueMessageToClient(string pPlayerId, short pMsgType, MessageBase pMsg, short pMsgNo, bool pNew)
    {
        // Prefix shared by every log line of this method.
        string sender = String.Format("{0}: SendEnqueueMessageToClient()", this.GetType().FullName);

        // An unknown player returns false before any caching, so a message for a player who is not
        // authenticated is neither sent nor kept for a later try.
        NetGameServer.AuthenticatedPlayer aAuthPlayer = mServer.GetAuthPlayer(pPlayerId);
        if( aAuthPlayer == null )
        {
            GenLog.LogWarning("{0}: Failed To Send Message {1} To {2}: Player doesn't exist!", sender, NetworkMessageIDs.ToStr(pMsgType), pPlayerId);
            return false;
        }

        bool aConnIDFound = false;
        ReadOnlyCollection<NetworkConnection> aConnList = NetworkServer.connections;
        NetworkConnection aTargetCon = null;

        // The connection is found by scanning the server's connection list for the id stored on
        // the authenticated player. Null slots in that list are skipped.
        foreach (NetworkConnection con in aConnList)
        {
            if (con == null)
                continue;
            if (con.connectionId == aAuthPlayer.mConnectionID)
            {
                aConnIDFound = true;
                aTargetCon = con;
                break;
            }
        }

        // aMsgSent records this send attempt, while aNew decides whether the message goes into the
        // cache afterwards.
        bool aMsgSent = false;
        bool aNew = pNew;
        bool aMsgSentAtLeastOne = false;
        // With no live connection nothing is sent. A new message still reaches the caching step
        // below, so DispatchUnsentMessages can retry it once the connection is back.
        if (aConnIDFound == false)
        {
            GenLog.LogWarning("{0}: Failed To Send Message {1} To {2}: Connection ID {3} doesn't exist!", sender, NetworkMessageIDs.ToStr(pMsgType), pPlayerId, aAuthPlayer.mConnectionID);
        }
        else
        {
            bool retVal = false;
            // A thrown exception is logged and leaves retVal false, so it is handled like a
            // refused send.
            try
            {
                // The unreliable channel is used. Delivery is instead secured by the cache and
                // timed resends in DispatchUnsentMessages, together with the acks that clear them.
                retVal = aTargetCon.SendByChannel(pMsgType, pMsg, InternalMsgIDs.MsgChannelUnreliable);
            }
            catch (Exception e)
            {
                GenLog.LogError("<--{0}: Failed To Send Message--> {1} To {2}: {3}\n{4}", sender, NetworkMessageIDs.ToStr(pMsgType), pPlayerId, e.Message, e.StackTrace);
            }
            if (retVal)
            {
                GenLog.Log("{0}: SENT {2} [{1}] to {3} ({4} {5})", sender, pMsgType, NetworkMessageIDs.ToStr(pMsgType), pPlayerId, (pNew) ? "NEW" : "resend", pMsgNo);
                aMsgSent = true;
                aMsgSentAtLeastOne = aMsgSent;
                // A negatively numbered message that went out is finished and is not cached. A
                // numbered message is cached even after a successful send, so it can be resent
                // until it is acknowledged.
                if (pMsgNo < 0)
                {
                    aNew = false;
                }
            }
            else
            {
                GenLog.LogError("{0}: Failed To Send Message {1} To {2}", sender, NetworkMessageIDs.ToStr(pMsgType), pPlayerId);
            }

        }
        // Only first sends, with pNew true, are cached. Resends from DispatchUnsentMessages pass
        // false, so they never add entries to the dictionaries that method is enumerating.
        if (aNew)
        {
            PerPlayerMsgCache aMsgCache = null;
            if (mMessageCache.TryGetValue(pPlayerId, out aMsgCache))
            {
                short aMsgNo = pMsgNo;
                // Several negatively numbered messages can wait at once, so the key walks downward
                // to the first free slot. Example: with -1 and -2 already held and pMsgNo -1, the
                // message is stored under -3. Numbers of zero or more are used as given.
                if( aMsgNo < 0 )
                {
                    while( aMsgCache.mMessages.ContainsKey(aMsgNo) ) 
                    {
                        aMsgNo--;
                    }
                }
                // mWaitingForAck takes the result of this first send, which sets the first retry
                // delay in MsgData.
                aMsgCache.AddMessage(pPlayerId, pMsgType, pMsg, aMsgNo, aMsgSent);
            }
            else
            {
                // This is the player's first cached message, so the cache is created holding it
                // under pMsgNo exactly as passed, with no free-slot search.
                mMessageCache.Add(pPlayerId, new PerPlayerMsgCache(pPlayerId, pMsgType, pMsg, pMsgNo, aMsgSent));
            }
        }
        // True only when SendByChannel returned true. A message that was cached but not delivered
        // still gives false.
        return aMsgSentAtLeastOne;
    }

    /// <summary>
    /// Sends straight to a connection id on the reliable channel, with no numbering, caching or
    /// resending. The result of SendByChannel is not checked, and an unknown id is only logged.
    /// </summary>
    public void SendMessageToClientReliable(int pConnID, short pMsgType, MessageBase pMsg)
    {
        ReadOnlyCollection<NetworkConnection> lConnList = NetworkServer.connections;
        NetworkConnection lTargetCon = null;
        foreach (NetworkConnection con in lConnList)
        {
            if (con == null)
                continue;
            if (con.connectionId == pConnID)
            {
                lTargetCon = con;
                break;
            }
        }

        if (lTargetCon == null)
        {
            GenLog.LogWarning("{0}: Message [{1}] sending failed: Connection ID {2} not found!", this.GetType().FullName, pMsgType, pConnID);
            return;
        }

        lTargetCon.SendByChannel(pMsgType, pMsg, InternalMsgIDs.MsgChannelReliable);
    }

    /// <summary>
    /// Same lookup as the reliable variant, but on the unreliable channel and without the cache. A
    /// message dropped in transit is not sent again.
    /// </summary>
    public void SendMessageToClientUnReliable(int pConnID, short pMsgType, MessageBase pMsg)
    {
        ReadOnlyCollection<NetworkConnection> lConnList = NetworkServer.connections;
        NetworkConnection lTargetCon = null;
        foreach (NetworkConnection con in lConnList)
        {
            if (con == null)
                continue;
            if (con.connectionId == pConnID)
            {
                lTargetCon = con;
                break;
            }
        }

        if (lTargetCon == null)
        {
            GenLog.LogWarning("{0}: Message [{1}] sending failed: Connection ID {2} not found!", this.GetType().FullName, pMsgType, pConnID);
            return;
        }

        lTargetCon.SendByChannel(pMsgType, pMsg, InternalMsgIDs.MsgChannelUnreliable);
    }

    /// <summary>
    /// Returns the number the next GetMessageIndex call will hand out, without using it up. An
    /// unknown player gets an empty cache here, so the first peek returns 0.
    /// </summary>
    public short PeekMessageIndex(string pPlayerID)
    {
        PerPlayerMsgCache aMsgCache = null;
        if (!mMessageCache.TryGetValue(pPlayerID, out aMsgCache))
        {
            aMsgCache = new PerPlayerMsgCache();
            mMessageCache.Add(pPlayerID, aMsgCache);
        }
        return (aMsgCache.mCurMsgNo);
    }

    // Get Next Message Index Per Client
    private short GetMessageIndex(string pPlayerID)
    {
        PerPlayerMsgCache aMsgCache = null;
        if (!mMessageCache.TryGetValue(pPlayerID, out aMsgCache))
        {
            aMsgCache = new PerPlayerMsgCache();
            mMessageCache.Add(pPlayerID, aMsgCache);
        }
        // Post-increment: it returns the current value and then advances it. A fresh player gets
        // 0, then 1, 2 and so on, so each numbered message to that player has its own key in the
        // cache.
        return (aMsgCache.mCurMsgNo++);
    }

    /// <summary>
    /// One maintenance pass, meant to run repeatedly with the elapsed seconds. It first applies
    /// queued acks, then ages every cached message and resends those whose retry timer ran out.
    /// Finally it drops messages that are finished, expired or addressed to departed players.
    /// </summary>
    public void DispatchUnsentMessages(float pDt)
    {
        // Acks are applied before the resend loop, so a message acknowledged since the last pass
        // is not sent again in this one.
        foreach( AckData aAckIter in mAcksReceived )
        {
            // An ack from a player who is no longer authenticated removes that player's whole
            // outgoing cache instead of single messages.
            if( mServer.GetAuthPlayer(aAckIter.mPlrID) == null )
            {
                if (mMessageCache.ContainsKey(aAckIter.mPlrID))
                {
                    mMessageCache.Remove(aAckIter.mPlrID);
                }
                continue;
            }
            PerPlayerMsgCache aCacheIter = null;
            if( mMessageCache.TryGetValue(aAckIter.mPlrID, out aCacheIter ) )
            {
                // Numbers that are not cached, already removed or never sent are ignored.
                foreach( short s in aAckIter.mMsgNo )
                {
                    if( aCacheIter.mMessages.ContainsKey(s) )
                    {
                        aCacheIter.mMessages.Remove(s);
                    }
                }
            }
        }

        // Cleared after use so no ack is applied twice. AckReceived fills the list again.
        mAcksReceived.Clear();

        // Keys to drop are collected first and removed after each player's inner loop, because
        // removing from a Dictionary while enumerating it throws.
        List<short> aRemoveList = new List<short>();
        // Clear Messages That Don't Need Resending
        foreach ( KeyValuePair<string, PerPlayerMsgCache> aPlrIter in mMessageCache )
        {
            PerPlayerMsgCache aMsgCache = aPlrIter.Value;
            foreach( KeyValuePair<short,MsgData> aMsgIter in aMsgCache.mMessages )
            {
                MsgData aMsgData = aMsgIter.Value;
                short aMsgNo = aMsgIter.Key;

                // Looked up per message. If the player is gone, each of that player's messages is
                // dropped on this pass.
                NetGameServer.AuthenticatedPlayer aAuthPlayer = mServer.GetAuthPlayer(aMsgData.mPlrID);

                if( aAuthPlayer == null )
                {
                    aRemoveList.Add(aMsgNo);
                    continue;
                }
                // Both countdowns run on every pass, not only on passes that retry.
                aMsgData.mLife = aMsgData.mLife - pDt;
                aMsgData.mTryAgainTimer -= pDt;
                // The timer is reset before the send, so the next try comes one interval later
                // whatever this attempt returns. Example with 0.1 s passes and repeated failures:
                // tries at about 1.4 s, 2.8 s and so on, and a negative message is dropped at the
                // try near 11.2 s, the first with its life below zero.
                if( aMsgData.mTryAgainTimer <= 0.0f )
                {
                    if (aMsgData.mWaitingForAck)
                    {
                        aMsgData.mTryAgainTimer = ServerEventDispatch.ResendTimeIntervalAck;
                    }
                    else
                    {
                        aMsgData.mTryAgainTimer = ServerEventDispatch.ResendTimeIntervalNormal;
                    }
                    // Resent with pNew false, so SendEnqueueMessageToClient only sends and does
                    // not alter mMessageCache while it is being enumerated here.
                    if(SendEnqueueMessageToClient(aMsgData.mPlrID, aMsgData.mMsgID, aMsgData.mMsg, aMsgNo, false ))
                    {
                        // A numbered message stays cached, now marked as waiting so its retries
                        // use the ack interval. A negative message is done after one delivered
                        // send.
                        if( aMsgNo >= 0 )
                        {
                            aMsgData.mWaitingForAck = true;
                        }
                        else
                        {
                            aRemoveList.Add(aMsgNo);
                        }
                    }
                    else if( aMsgNo < 0 && aMsgData.mLife <= 0.0f )
                    {
                        aRemoveList.Add(aMsgNo);
                    }
                }
            }
            // The same removal list is reused for every player and emptied after each one.
            if (aRemoveList.Count > 0)
            {
                aMsgCache.RemoveMessages(aRemoveList.ToArray());
                aRemoveList.Clear();
            }
        }
    }


    /// <summary>
    /// Resolves the acking client from its token and queues the numbers for the next
    /// DispatchUnsentMessages pass. An unknown token is logged and the acks are discarded.
    /// </summary>
    public void AckReceived(string pTokenID, short[] pMsgNo)
    {
        NetGameServer.AuthenticatedPlayer aPlr = mServer.GetAuthPlayerFromToken(pTokenID);
        if( aPlr == null )
        {
            GenLog.LogWarning("{0}: No AuthPlayer found for Token ID {1}", this.GetType().FullName, pTokenID);
            return;
        }
        mAcksReceived.Add(new AckData(aPlr.mPlayerID, pMsgNo));
        return;
    }

    /// <summary>
    /// Decides whether an incoming numbered client message should be acted on. Only the next number
    /// after the last recorded one passes. Example: with the last recorded number 4, number 5
    /// passes, 4 is refused as a repeat and 6 is refused as out of order.
    /// </summary>
    public bool ShouldProcessMessage(string pPlayerID, short pMsgNo)
    {
        // Negative numbers bypass the ordering check entirely.
        if( pMsgNo < 0 )
        {
            return true;
        }
        NetGameServer.AuthenticatedPlayer aPlr = mServer.GetAuthPlayer( pPlayerID );
        if( aPlr == null )
        {
            GenLog.LogWarning("{0}: No AuthPlayer found for Player ID {1}", this.GetType().FullName, pPlayerID);
            return false;
        }
        PerPlayerAckCache aCache = null;
        // Without an ack cache, whether because nothing was recorded yet or after
        // RemoveFromMessageCache, any number is accepted and becomes the baseline in
        // AddAckDataToSend.
        if( mAckToSendCache.TryGetValue( aPlr.mPlayerID, out aCache ) )
        {
            if( aCache.mLastMessageReceivedNo < ( pMsgNo - 1 ) )
            {
                return false;
            }
            else if( aCache.mLastMessageReceivedNo >= pMsgNo )
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Records an incoming numbered message so SendAcks confirms it, and advances the in-order
    /// position. Numbers past a gap are not acknowledged, so the client keeps resending until the
    /// missing one arrives.
    /// </summary>
    public void AddAckDataToSend(string pPlayerID, short pMsgNo)
    {
        // Negative numbers are never acknowledged, which matches ShouldProcessMessage letting them
        // through without tracking.
        if( pMsgNo < 0 )
        {
            return;
        }
        NetGameServer.AuthenticatedPlayer aPlr = mServer.GetAuthPlayer(pPlayerID);
        if( aPlr == null )
        {
            GenLog.LogWarning("{0}: No AuthPlayer found for ID {1}", this.GetType().FullName, pPlayerID);
            return;
        }
        // Checks that the lookup returned the same id that was asked for, since the caches are
        // keyed by aPlr.mPlayerID.
        GenLog.Assert(aPlr.mPlayerID == pPlayerID, "aAuthPlayer.mPlayerID ==  pPlayerID");
        PerPlayerAckCache aCache = null;
        if (mAckToSendCache.TryGetValue(aPlr.mPlayerID, out aCache))
        {
            // Gap check. Example: with the last recorded number 4, an incoming 6 returns here
            // without an ack and leaves the position at 4.
            if (aCache.mLastMessageReceivedNo < (pMsgNo - 1))
            {
                return;
            }
            // The next number and repeats of older ones are both acknowledged. A repeat is
            // confirmed again, but it does not move the position back.
            aCache.AddAckData(pMsgNo);
        }
        else
        {
            // The first number from a player seeds the cache and its ack list. Because the
            // position starts at -1, the step below makes that number the baseline. Example: the
            // first recorded number is 7, so the next accepted is 8.
            aCache = new PerPlayerAckCache(aPlr.mPlayerID, pMsgNo);
            mAckToSendCache.Add(aPlr.mPlayerID, aCache);
        }
        // The position only moves forward, so a re-acked older number leaves it unchanged.
        if (aCache.mLastMessageReceivedNo >= pMsgNo )
        {
            return;
        }
        aCache.mLastMessageReceivedNo = pMsgNo;
            
    }

    /// <summary>
    /// Sends pending acks to each player at most once every 0.2 s, with up to 100 numbers per
    /// player per batch. Players who are no longer authenticated are dropped from the ack cache.
    /// </summary>
    public void SendAcks(float pDt)
    {
        mAckSendTimer -= pDt;
        // Throttle. Example: with 0.05 s per call, a batch goes out on every fourth call. A long
        // gap still resets the timer to 0.2 s rather than sending extra batches.
        if( mAckSendTimer > 0.0f )
            return;
        mAckSendTimer = 0.2f;
        int lMaxSend = 100;

        List<string> aRemoveList = new List<string>();
        foreach( KeyValuePair<string, PerPlayerAckCache> iter in mAckToSendCache )
        {
            PerPlayerAckCache aCache = iter.Value;
            NetGameServer.AuthenticatedPlayer aPlr = mServer.GetAuthPlayer(iter.Key);
            if( aPlr == null )
            {
                GenLog.LogWarning("{0}: No AuthPlayer found for Player ID {1}", this.GetType().FullName, iter.Key);
                aRemoveList.Add(iter.Key);
                continue;
            }
            if( aCache.mAckData.mMsgNo.Count == 0 )
            {
                continue;
            }

            GenShortVec aAckMsg = new GenShortVec();
            aAckMsg.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
            // Fewer than 100 pending numbers are all taken and the list is cleared. Otherwise the
            // first 100, in arrival order, are taken and the rest wait. Example: 130 pending sends
            // 100 now and 30 on a later batch. Exactly 100 takes the second branch and also
            // empties the list.
            if( aCache.mAckData.mMsgNo.Count < lMaxSend )
            {
                aAckMsg.mShortVec = aCache.mAckData.mMsgNo.ToArray();
                aCache.mAckData.mMsgNo.Clear();
            }
            else
            {
                aAckMsg.mShortVec = new short[lMaxSend];
                aCache.mAckData.mMsgNo.CopyTo(0, aAckMsg.mShortVec, 0, lMaxSend);
                aCache.mAckData.mMsgNo.RemoveRange(0, lMaxSend);
            }
            // The batch uses the ack message id and MsgBroadCastID as its number. Its numbers are
            // already taken out of the pending list, so a lost batch is confirmed again only when
            // the client repeats those messages.
            SendEnqueueMessageToClient(iter.Key, InternalMsgIDs.MsgAckID, aAckMsg, aAckMsg.mMsgNumber, true);
        }

        foreach( String aPlrIter in aRemoveList )
        {
            mAckToSendCache.Remove(aPlrIter);
        }
    }


    /// <summary>
    /// Forgets a player on both sides. The next numbered message to them starts at 0, and their
    /// next incoming number is accepted whatever it is.
    /// </summary>
    public void RemoveFromMessageCache(string pPlrID)
    {
        if (mMessageCache.ContainsKey(pPlrID))
        {
            mMessageCache.Remove(pPlrID);
        }
        if( mAckToSendCache.ContainsKey(pPlrID))
        {
            mAckToSendCache.Remove(pPlrID);
        }
    }

    /// <summary>
    /// Routes an event to the handler for its id. Most handlers read pEvent.mParams in a fixed
    /// positional order and leave defaults where parameters are missing. The two Teen Patti move
    /// ids share one handler, the two plain move ids share another, and each handler branches on
    /// mID. Unknown ids are only logged.
    /// </summary>
    public void DispatchMessage(ServerEvent pEvent)
    {
        switch (pEvent.mID)
        {
            case ServerEventIDs.ServerSendClientPlrDataFull:
                {
                    SendPlayerDataFull(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsMatchRequestResults:
                {
                    ServerSendsMatchRequestResults(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsOpponentData:
                {
                    SendOpponentData(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsPerRoundData:
                {
                    SendPerRoundData(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendClientGamePickRequest:
                {
                    SendRequestClientToPickAGame(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsGameDataTexasRoundStart:
                {
                    SendRoundDataTexas(pEvent);
                }
                break;

            case ServerEventIDs.ServerAsksClientsToDealCards:
                {
                    AskClientsToDealCards(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsPlrStartMove:
                {
                    SendStartMove(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsPlrStartMoveTeenPatti:
                {
                    SendStartMoveTeenPatti(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsPlayerSeenStatus:
                {
                    SendPlayerSeenStatus(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsBlindRoundEnds:
                {
                    SendBlindRoundEnded(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsSinglePlrMoveTeenPatti:
                {
                    SendPlayerMoveTeenPatti(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsMultiPlrMovesTeenPatti:
                {
                    SendPlayerMoveTeenPatti(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsPlrMoveMultiple:
                {
                    SendPlayerMove(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsPlrMoveSingle:
                {
                    SendPlayerMove(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsCommCards:
                {
                    SendCommunityCards(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsRoundEnds:
                {
                    SendBettingRoundEnd(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsShowCards:
                {
                    SendShowCards(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsWinners:
                {
                    SendWinnings(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsNewGameStart:
                {
                    SendNewGameStart(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendPlayerGotUp:
                {
                    SendPlayerGotupFromTable(pEvent);
                }
                break;

                case ServerEventIDs.ServerSendPlayerLeftRoom:
                {
                    SendPlayerLeftRoom(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendPlrStopMove:
                {
                    SendPlayerStopMove(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsMovingPlayerID:
                {
                    SendMovingPlayerID(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsRequestFoDrop:
                {
                    SendRequestToDropCards(pEvent);
                }
                break;

            case InternalMsgIDs.ServerSendPlayerDoStopWaiting:
                {
                    SendPlayerDoStopWaiting(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsCardsToDrop:
                {
                    SendCardsToDrop(pEvent);
                }
                break;


            case ServerEventIDs.ServerSendsVariationString:
                {
                    SendVariationText(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsChatText:
                {
                    SendChatText(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsRebuyOptions:
                {
                    SendRebuyOptions(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsPlrPlayStats1:
                {
                    SendPlayerPlayStats1(pEvent);
                }
                break;
            // This case only saves player data through the server. No message goes out.
            case InternalMsgIDs.SaveMsg:
                {
                    SavePlayerData(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsRoomStats:
                {
                    SendRoomStats(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsLoadSceneToPlayer:
                {
                    SendLoadSceneToPlayer(pEvent);
                }
                break;

            case ServerEventIDs.ChangePassResponse:
                {
                    SendPassChange(pEvent);
                }
                break;

            case ServerEventIDs.ServerSendsRoomConfig:
                {
                    SendRoomConfig(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsRatholeData:
                {
                    ServerSendRatholeData(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsMessageString:
                {
                    ServerSendMessageString(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsBootAmount:
                {
                    ServerSendBootAmount(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendPlayerSideshow:
                {
                    SendSideShowMessage(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsPlayerFoldToPlr:
                {
                    SendFoldToPlayer(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsTableOptions:
                {
                    SendTableOptions(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsTableOptionsPrivate:
                {
                    SendTableOptionsPrivate(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsGameStats:
                {
                    SendTeenPattiGameStats(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsConnectedStatus:
                {
                    SendConnectedStatus(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsRequestForPlrGameOptions:
                {
                    SendRequestForGameOptions(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsGameOptionsInfo:
                {
                    SendGameOptionsInfo(pEvent);
                }
                break;
            case ServerEventIDs.ServerSendsPlrTip:
                {
                    SendPlayerTip(pEvent);
                }
                break;
            // Nothing is sent for an id without a case. The warning is the only trace.
            default:
                GenLog.LogWarning("No handler for event [" + pEvent.mID.ToString() + "]");
                break;
        }
    }

    /// <summary>
    /// Parameters, in order: player id, PlrGameData, number of players online. Missing ones keep
    /// their defaults. The name is blanked before sending.
    /// </summary>
    private void SendPlayerDataFull(ServerEvent pEvent)
    {
        string aPlayerID = string.Empty;
        int aNumPlayersOnline = -1;
        PlrGameData aGameData = null;
        IEnumerator aListIter = pEvent.mParams.GetEnumerator();
        if (aListIter.MoveNext())
        {
            aPlayerID = (string)aListIter.Current;
        }
        if (aListIter.MoveNext())
        {
            aGameData = (PlrGameData)aListIter.Current;
        }
        if (aListIter.MoveNext())
        {
            aNumPlayersOnline = (int)aListIter.Current;
        }


        // aGameData stays null if the second parameter is missing, and aNumPlayersOnline stays -1
        // if the third is missing. Both are passed to the message factory unchanged.
        ServerSendClientGameDataFull lReply = NetGameUtil.CreateGameDataMessage(aGameData, aNumPlayersOnline);
        lReply.mPlayerName = string.Empty;
        // The number comes from the receiver's own counter, so this message stays cached and is
        // resent until the client acknowledges it.
        lReply.mMsgNumber = GetMessageIndex(aPlayerID);
        SendEnqueueMessageToClient(aPlayerID, ServerEventIDs.ServerSendClientPlrDataFull, lReply, lReply.mMsgNumber, true);
    }

    /// <summary>
    /// Parameters, in order: player id, match success flag, status text. The reply always reports
    /// the in-game-lobby state, whatever the outcome, and is numbered for acknowledgement.
    /// </summary>
    private void ServerSendsMatchRequestResults(ServerEvent pEvent)
    {
        string aPlayerID = string.Empty;
        bool aMatchSuccess = false;
        string aMatchStatus = string.Empty;

        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aPlayerID = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aMatchSuccess = (bool)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aMatchStatus = (string)lIter.Current;
        }
        ServerMatchData aMatchData = new ServerMatchData();
        aMatchData.mMatchSuccess = aMatchSuccess;
        aMatchData.mPlayerStateInRoom = PlayerGameplayStatus.InGameLobby;
        aMatchData.mMsgNumber = GetMessageIndex(aPlayerID);
        aMatchData.mStatusMessage = aMatchStatus;

        SendEnqueueMessageToClient(aPlayerID, pEvent.mID, aMatchData, aMatchData.mMsgNumber, true);
        return;
    }

    /// <summary>
    /// Parameters, in order: player id, room stats, bot room stats. Both arrays are flattened into
    /// one set of parallel short arrays and sent to the single player under MsgBroadCastID.
    /// </summary>
    private void SendRoomStats(ServerEvent pEvent)
    {
        string aPlayerID = string.Empty;
        RoomStats[] aRoomStats = null;
        RoomStats[] aBotRoomStats = null;
        IEnumerator aParamIter = pEvent.mParams.GetEnumerator();
        if( aParamIter.MoveNext() )
        {
            aPlayerID = (string)aParamIter.Current;
        }
        if( aParamIter.MoveNext() )
        {
            aRoomStats = (RoomStats[])aParamIter.Current;
        }
        if( aParamIter.MoveNext() )
        {
            aBotRoomStats = (RoomStats[])aParamIter.Current;
        }

        // Null or empty arrays are left out, so either source may be missing without affecting the
        // other.
        List<RoomStats[]> aStats = new List<RoomStats[]>();
        if (aRoomStats != null && aRoomStats.Length > 0)
        {
            aStats.Add(aRoomStats);
        }
        if( aBotRoomStats != null && aBotRoomStats.Length > 0 )
        {
            aStats.Add(aBotRoomStats);
        }
        // The total length sizes every output array. Example: 3 room entries and 2 bot entries
        // give length 5, with room entries at 0 to 2 and bot entries at 3 and 4.
        int paramFlatSize = 0;
        foreach( RoomStats[] aStatsVec in aStats )
        {
            paramFlatSize += aStatsVec.Length;
        }
        
        ServerSendsRoomStats aMsg = new ServerSendsRoomStats();

        aMsg.mCurPlr = new short[paramFlatSize];
        aMsg.mMaxPlr = new short[paramFlatSize];
        aMsg.mRoomType = new short[paramFlatSize];
        aMsg.mBetLvl = new short[paramFlatSize];
        aMsg.mNoOfActiveRooms = new short[paramFlatSize];
        int aIndex = 0;
        for (int i = 0; i < aStats.Count; ++i)
        {
            for (int j = 0; j < aStats[i].Length; ++j)
            {
                aMsg.mMaxPlr[aIndex] = aStats[i][j].mMaxPlr;
                aMsg.mCurPlr[aIndex] = aStats[i][j].mCurPlr;
                aMsg.mBetLvl[aIndex] = aStats[i][j].mBetLvl;
                aMsg.mRoomType[aIndex] = aStats[i][j].mRoomType;
                aMsg.mNoOfActiveRooms[aIndex] = aStats[i][j].mNoOfActiveRooms;
                ++aIndex;
            }
        }
        
        // MsgBroadCastID replaces a per-player number here, so no counter is used up for this
        // reply.
        aMsg.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
        SendEnqueueMessageToClient(aPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
    }

    /// <summary>
    /// Debug output for an opponent message. It reads mName, mCash, mPicID and mPlayingStatus by
    /// the same index as mIx, so all of them must be at least as long as mIx.
    /// </summary>
    private void DumpServerSentOppData(ServerSendsOpponentData pMsg, string pPrefix)
    {
        GenLog.LogDebug("{1}: Current Player: {0}",
            pMsg.mCurPlayerIx,
            pPrefix);
        for (int i = 0; i < pMsg.mIx.Length; ++i)
        {
            GenLog.LogDebug("Player [{0}] Name[{1}] Cash ({2}) PicID ({3}, StateInGame [{4}])",
                pMsg.mIx[i],
                pMsg.mName[i],
                pMsg.mCash[i],
                pMsg.mPicID[i],
                pMsg.mPlayingStatus[i]);
        }
    }

    // mParams[2] = pCurPlayer is for the player for whom we are preparing the data - may be out of sequence
    private void SendOpponentData(ServerEvent pEvent)
    {
        // Parameters, in order: seat array, room player list, current seat index, per-round flag.
        // The seat index is used directly to index the seat array, so it must be present and in
        // range.
        GenLog.Assert(pEvent != null);
        Player[] aPlayerData = null;
        List<PlrMsgData> aRoomPlayers = null;
        int aCurPlayer = -1;
        bool aPerRoundInfo = false;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aPlayerData = (Player[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aRoomPlayers = (List<PlrMsgData>)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aCurPlayer = (int)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPerRoundInfo = (bool)lIter.Current;
        }
        // The seat array is required. Every later step reads it.
        GenLog.Assert(aPlayerData != null);

        string aPlayerID = aPlayerData[aCurPlayer].mPlayerID;        
        GenLog.Assert(!string.IsNullOrEmpty(aPlayerID));

        // lPlayerCount counts initialized seats whose id differs from the current player's.
        // aRefPlyaerCount counts every seat, but it is reset before each later use.
        int lPlayerCount = 0;
        int aRefPlyaerCount = 0;
        ServerSendsOpponentData aMsg = new ServerSendsOpponentData();
        foreach (Player aPlayer in aPlayerData)
        {
            if (aPlayer.mIsInitialized == true && aPlayer.mPlayerID != aPlayerID)
            {
                ++lPlayerCount;
            }
            ++aRefPlyaerCount;
        }

        // Only a human current player gets the table snapshot. For a bot, only the per-round part
        // below can run.
        if (aPlayerData[aCurPlayer].mPlayerType == Player.HUMANPLAYER)
        {
            if (lPlayerCount > 0)
            {
                // Arrays are filled in opponent order, and mIx holds each opponent's seat index,
                // so empty seats leave gaps. Example: the current player at seat 0, seat 1 empty,
                // a bot at 2 and a human at 3 give mIx {2, 3}.
                aMsg.mIx = new short[lPlayerCount];
                aMsg.mName = new string[lPlayerCount];
                aMsg.mPicID = new string[lPlayerCount];
                aMsg.mCurPlayerIx = aCurPlayer;
                aMsg.mCash = new long[lPlayerCount];
                aMsg.mPlayingStatus = new short[lPlayerCount];

                aRefPlyaerCount = 0;
                int aSeatIx = 0;
                // aSeatIx counts every seat, while aRefPlyaerCount counts only the opponents
                // written so far.
                foreach (Player aPlayer in aPlayerData)
                {
                    if ((aPlayer.mIsInitialized == true) && (aPlayer.mPlayerID != aPlayerID))
                    {
                        aMsg.mIx[aRefPlyaerCount] = (short)aSeatIx;
                        aMsg.mPlayingStatus[aRefPlyaerCount] = aPlayer.mStateInGame;
                        if (aPlayer.mPlayerType == Player.HUMANPLAYER)
                        {
                            // For a human opponent, the name and picture come from the
                            // authenticated player record and the cash from the seat.
                            NetGameServer.AuthenticatedPlayer aPlrData = mServer.GetAuthPlayer(aPlayer.mPlayerID);
                            aMsg.mName[aRefPlyaerCount] = aPlrData.mName;
                            aMsg.mPicID[aRefPlyaerCount] = aPlrData.mPicID;
                            aMsg.mCash[aRefPlyaerCount] = aPlayer.mCashGame;
                        }
                        else
                        {
                            // For a bot opponent, the name, picture and cash all come from the bot
                            // manager, not from the seat.
                            BotData aBotData = mBotManager.GetBotData(aPlayer.mPlayerID);
                            aMsg.mName[aRefPlyaerCount] = aBotData.mDisplayName;
                            aMsg.mPicID[aRefPlyaerCount] = aBotData.mPicURL;
                            aMsg.mCash[aRefPlyaerCount] = aBotData.mCashGame;
                        }
                        ++aRefPlyaerCount;
                    }
                    ++aSeatIx;
                }
            }
            else
            {
                // With no opponents, one entry describes the player's own seat. Its mIx of -1
                // marks that case.
                aMsg.mCurPlayerIx = aCurPlayer;
                aMsg.mIx = new short[1];
                aMsg.mName = new string[1];
                aMsg.mPicID = new string[1];
                aMsg.mCash = new long[1];
                aMsg.mPlayingStatus = new short[1];
                aMsg.mIx[0] = -1;
                aMsg.mName[0] = aPlayerData[aCurPlayer].mDisplayName;
                aMsg.mPicID[0] = string.Empty;
                aMsg.mCash[0] = aPlayerData[aCurPlayer].mCashGame;
                aMsg.mPlayingStatus[0] = aPlayerData[aCurPlayer].mStateInGame;
            }

            // Numbered for the current player, so the snapshot is resent until it is acknowledged.
            aMsg.mMsgNumber = GetMessageIndex(aPlayerID);
            SendEnqueueMessageToClient(aPlayerID, ServerEventIDs.ServerSendsOpponentData, aMsg, aMsg.mMsgNumber, true);
        }

        // Per-round part: the current player's seat, status, name, picture and cash go to every
        // other human at the table and to each room player.
        if (aPerRoundInfo)
        {

            Player aPlayer = aPlayerData[aCurPlayer];
            ServerSendsOpponentData lPerRoundInfo = new ServerSendsOpponentData();
            {
                lPerRoundInfo.mIx = new short[] { (short)aCurPlayer };
                lPerRoundInfo.mPlayingStatus = new short[] { aPlayer.mStateInGame };
                if (aPlayerData[aCurPlayer].mPlayerType == Player.HUMANPLAYER)
                {
                    NetGameServer.AuthenticatedPlayer aPlrData = mServer.GetAuthPlayer(aPlayer.mPlayerID);
                    lPerRoundInfo.mName = new string[] { aPlrData.mName };
                    lPerRoundInfo.mPicID = new string[] { aPlrData.mPicID };
                    lPerRoundInfo.mCash = new long[] { aPlayer.mCashGame };

                }
                else /* Bot */
                {
                    // aPlayerID equals aPlayer.mPlayerID here, so this is the bot data of the
                    // current seat.
                    BotData aBotData = mBotManager.GetBotData(aPlayerID);
                    lPerRoundInfo.mName = new string[] { aBotData.mDisplayName };
                    lPerRoundInfo.mPicID = new string[] { aBotData.mPicURL };
                    lPerRoundInfo.mCash = new long[] { aBotData.mCashGame };
                }
            }
            // Counts every seat, so mCurPlayerIx in each copy is the receiver's own seat index.
            aRefPlyaerCount = 0;
            foreach (Player aRefPlayer in aPlayerData)
            {
                if (aRefPlayer.mIsInitialized == true &&
                    aRefPlayer.mPlayerID != aPlayerID &&
                    aRefPlayer.mPlayerType == Player.HUMANPLAYER)
                {
                    // A fresh message for each receiver, because each cached message needs its own
                    // mCurPlayerIx and mMsgNumber. The arrays are shared by reference.
                    ServerSendsOpponentData lPerRoundInfoOther = new ServerSendsOpponentData();
                    lPerRoundInfoOther.mCash = lPerRoundInfo.mCash;
                    lPerRoundInfoOther.mCurPlayerIx = aRefPlyaerCount;
                    lPerRoundInfoOther.mIx = lPerRoundInfo.mIx;
                    lPerRoundInfoOther.mName = lPerRoundInfo.mName;
                    lPerRoundInfoOther.mPicID = lPerRoundInfo.mPicID;
                    lPerRoundInfoOther.mPlayingStatus = lPerRoundInfo.mPlayingStatus;

                    lPerRoundInfoOther.mMsgNumber = GetMessageIndex(aRefPlayer.mPlayerID);
                    SendEnqueueMessageToClient(aRefPlayer.mPlayerID, ServerEventIDs.ServerSendsOpponentData, lPerRoundInfoOther, lPerRoundInfoOther.mMsgNumber, true);
                }
                ++aRefPlyaerCount;
            }
            // The room players share one message with mCurPlayerIx -1 and MsgBroadCastID. Changing
            // these fields now does not touch the per-seat copies, which took only the array
            // references.
            lPerRoundInfo.mCurPlayerIx = -1;
            lPerRoundInfo.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
            foreach (PlrMsgData aRoomPlayer in aRoomPlayers)
            {
                SendEnqueueMessageToClient(aRoomPlayer.mPlayerID, ServerEventIDs.ServerSendsOpponentData, lPerRoundInfo, lPerRoundInfo.mMsgNumber, true);
            }
        }
    }

    private void SendPerRoundData(ServerEvent pEvent)
    {
        // Parameters, in order: seat array, receiver list, and an optional seat choice. The choice
        // picks whose cash is reported.
        GenLog.Assert(pEvent != null);
        Player[] aPlayerData = null;
        PlrMsgData[] aRecieverIDs = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aPlayerData = (Player[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aRecieverIDs = (PlrMsgData[])lIter.Current;
        }
        ServerSendsPerRoundData lRoundData = new ServerSendsPerRoundData();
        if (lIter.MoveNext())
        {
            // A single short reports one seat. Example: 2 gives mIx {2} and mCash {seat 2's game
            // cash}.
            if (lIter.Current is short)
            {
                short aVal = (short)lIter.Current;
                lRoundData.mIx = new short[] { aVal };
                lRoundData.mCash = new long[] { aPlayerData[aVal].mCashGame };
            }
            else if (lIter.Current is short[])
            {
                // A short array reports exactly the listed seats, with cash read from each listed
                // seat in the same order.
                lRoundData.mIx = (short[])lIter.Current;
                lRoundData.mCash = new long[lRoundData.mIx.Length];
                int idx = 0;
                foreach (short i in lRoundData.mIx)
                {
                    lRoundData.mCash[idx++] = aPlayerData[i].mCashGame;
                }
            }
        }
        else
        {
            // With no third parameter, every initialized seat is reported. Example: seats
            // [initialized, empty, initialized] give mIx {0, 2}. A third parameter of any other
            // type leaves mIx and mCash unset.
            int lPlayerCount = 0;
            foreach (Player lPlayer in aPlayerData)
            {
                if (lPlayer.mIsInitialized)
                    lPlayerCount++;
            }
            lRoundData.mIx = new short[lPlayerCount];
            lRoundData.mCash = new long[lPlayerCount];
            int arrIdx = 0;
            int idx = 0;
            foreach (Player lPlayer in aPlayerData)
            {
                if (lPlayer.mIsInitialized)
                {
                    lRoundData.mIx[arrIdx] = (short)idx;
                    lRoundData.mCash[arrIdx] = lPlayer.mCashGame;
                    arrIdx++;
                }
                idx++;
            }
        }

        // Every computer seat gets a bot event, whether or not it is initialized. A human seat
        // gets a numbered message only when it is initialized.
        foreach (Player aPlayer in aPlayerData)
        {
            if (aPlayer.mPlayerType == Player.COMPUTERPLAYER)
            {
                ServerEvent aAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, ServerEventIDs.ServerSendsPerRoundData);
                aAddEvent.mParams.AddLast(aPlayer.mPlayerID);
                aAddEvent.mParams.AddLast(lRoundData.mIx);
                aAddEvent.mParams.AddLast(lRoundData.mCash);
                mEventManager.AddEvent(aAddEvent);
            }
            else if(aPlayer.mIsInitialized )
            {
                // A separate message object for each human, so each cached entry keeps its own
                // number. The ix and cash arrays are shared.
                ServerSendsPerRoundData aMsg = new ServerSendsPerRoundData();
                aMsg.mMsgNumber = GetMessageIndex(aPlayer.mPlayerID);
                aMsg.mIx = lRoundData.mIx;
                aMsg.mCash = lRoundData.mCash;
                SendEnqueueMessageToClient(aPlayer.mPlayerID, ServerEventIDs.ServerSendsPerRoundData, aMsg, aMsg.mMsgNumber, true);
            }
        }

        // The template itself then goes to each receiver with a non-empty id under MsgBroadCastID.
        // The bot events hold only its arrays, so this change does not affect them.
        lRoundData.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
        foreach (PlrMsgData aPlrId in aRecieverIDs)
        {
            if (aPlrId.mPlayerID != null && aPlrId.mPlayerID != string.Empty)
            {
                SendEnqueueMessageToClient(aPlrId.mPlayerID, ServerEventIDs.ServerSendsPerRoundData, lRoundData, lRoundData.mMsgNumber, true);
            }
        }
    }


    private void SendRequestClientToPickAGame(ServerEvent pEvent)
    {
        // Parameters, in order: picker seat index, picker, pick time, other receivers, spectators,
        // game options. The other receivers and the options are required.
        GenLog.Assert(pEvent != null);
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        int aPlrIndex = -1;
        PlrMsgData aRecieverID = new PlrMsgData(string.Empty, -1);
        float aTime = -1;
        PlrMsgData[] aOtherRecieverIDs = null;
        PlrMsgData[] aSpectators = null;
        short[] aGameOptions = null;

        if (lIter.MoveNext())
        {
            aPlrIndex = (int)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aRecieverID = (PlrMsgData)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aTime = (float)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aOtherRecieverIDs = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSpectators = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aGameOptions = (short[])lIter.Current;
        }
        GenLog.Assert(aOtherRecieverIDs != null);
        GenLog.Assert(aGameOptions != null);

        // A human picker gets a numbered pick request. A bot picker gets an event carrying its id,
        // the options and the time, in that order.
        if (aRecieverID.mPlayerType == Player.HUMANPLAYER)
        {
            ServerSendClientGamePickRequest aMsg = new ServerSendClientGamePickRequest();
            aMsg.mGameOptions = aGameOptions;
            aMsg.mPickTime = aTime;
            aMsg.mMsgNumber = GetMessageIndex(aRecieverID.mPlayerID); ;
            SendEnqueueMessageToClient(aRecieverID.mPlayerID, ServerEventIDs.ServerSendClientGamePickRequest, aMsg, aMsg.mMsgNumber, true);
        }
        else
        {
            ServerEvent aAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, ServerEventIDs.ServerSendClientGamePickRequest);
            aAddEvent.mParams.AddLast(aRecieverID.mPlayerID);
            aAddEvent.mParams.AddLast(aGameOptions);
            aAddEvent.mParams.AddLast(aTime);
            mEventManager.AddEvent(aAddEvent);
        }

        // Send Waiting message to player waiting for game choice
        {
            // Each waiting player gets a numbered wait message with the picker's seat, the time
            // and the text key, built fresh for each receiver.
            foreach (PlrMsgData aReceiver in aOtherRecieverIDs)
            {
                ServerSendsWaitMsg aMsg = new ServerSendsWaitMsg();
                aMsg.mPlrIx = aPlrIndex;
                aMsg.mMoveTime = aTime;
                aMsg.mMessage = "Game.PickingAVariant";
                aMsg.mMsgNumber = GetMessageIndex(aReceiver.mPlayerID);
                SendEnqueueMessageToClient(aReceiver.mPlayerID, ServerEventIDs.ServerSendsWaitMess, aMsg, aMsg.mMsgNumber, true);
            }

            // Spectators are optional. When there are any, they share one wait message under
            // MsgBroadCastID.
            if (aSpectators != null
                && aSpectators.Length > 0)
            {
                ServerSendsWaitMsg aMsg = new ServerSendsWaitMsg();
                aMsg.mPlrIx = aPlrIndex;
                aMsg.mMoveTime = aTime;
                aMsg.mMessage = "Game.PickingAVariant";
                aMsg.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
                foreach (PlrMsgData aReceiver in aSpectators)
                {
                    SendEnqueueMessageToClient(aReceiver.mPlayerID, ServerEventIDs.ServerSendsWaitMess, aMsg, aMsg.mMsgNumber, true);
                }
            }
        }
    }


    private void SendRoundDataTexas(ServerEvent pEvent)
    {
        // Parameters, in order: seat array, bet, game type. Each initialized seat gets its own
        // round-start data, built from its own seat.
        GenLog.Assert(pEvent != null);
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        Player[] aPlayerList = null;
        long aBet = 0;
        int aGameType = 0;
        if (lIter.MoveNext())
        {
            aPlayerList = (Player[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aBet = (long)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aGameType = (int)lIter.Current;
        }


        foreach (Player aPlayerData in aPlayerList)
        {
            if (aPlayerData.mIsInitialized == false)
                continue;
            ServerSendClientTexasRoundStart lMessage = new ServerSendClientTexasRoundStart();
            lMessage.mBet = aBet;
            lMessage.mCashBuyIn = aPlayerData.mCashGame;
            lMessage.mCashTotal = aPlayerData.mCashTotal;
            // The bought amount is total cash minus loan. Example: total 5000 with a loan of 2000
            // gives 3000 bought.
            lMessage.mCashBought = (aPlayerData.mCashTotal - aPlayerData.mCashLoan);
            lMessage.mCashLoaned = aPlayerData.mCashLoan;
            lMessage.mPlayerStateInRoom = aPlayerData.mStateInGame;
            lMessage.mBetType = aPlayerData.mBettype;
            lMessage.mBlindStatus = aPlayerData.mBlindStatus;
            lMessage.mGameType = (short)aGameType;

            // Suits and card values are parallel arrays in hand order. A seat with no cards gets
            // one placeholder entry of -1 in each array.
            if (aPlayerData.mCards != null && aPlayerData.mCards.Length > 0)
            {
                lMessage.mCardNum = new short[aPlayerData.mCards.Length];
                lMessage.mSuite = new short[aPlayerData.mCards.Length];
                int aVecIdx = 0;
                foreach (MpPlayingCard aCard in aPlayerData.mCards)
                {
                    lMessage.mCardNum[aVecIdx] = aCard.mVal;
                    lMessage.mSuite[aVecIdx] = aCard.mSuite;
                    aVecIdx++;
                }
            }
            else
            {
                lMessage.mCardNum = new short[1];
                lMessage.mSuite = new short[1];
                lMessage.mCardNum[0] = -1;
                lMessage.mSuite[0] = -1;
            }

            if (aPlayerData.mPlayerType == Player.HUMANPLAYER)
            {
                lMessage.mMsgNumber = GetMessageIndex(aPlayerData.mPlayerID);
                SendEnqueueMessageToClient(aPlayerData.mPlayerID, ServerEventIDs.ServerSendsGameDataTexasRoundStart, lMessage, lMessage.mMsgNumber, true);
            }
            else
            {
                // The bot event carries the fields in a fixed order: bet, buy-in cash, total cash,
                // state, bet type, blind status, game type, suits, card values. The bought and
                // loaned amounts are not included.
                ServerEvent aAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, ServerEventIDs.ServerSendsGameDataTexasRoundStart);
                aAddEvent.mParams.AddLast(aPlayerData.mPlayerID);
                aAddEvent.mParams.AddLast(lMessage.mBet);
                aAddEvent.mParams.AddLast(lMessage.mCashBuyIn);
                aAddEvent.mParams.AddLast(lMessage.mCashTotal);
                aAddEvent.mParams.AddLast(lMessage.mPlayerStateInRoom);
                aAddEvent.mParams.AddLast(lMessage.mBetType);
                aAddEvent.mParams.AddLast(lMessage.mBlindStatus);
                aAddEvent.mParams.AddLast(lMessage.mGameType);
                aAddEvent.mParams.AddLast(lMessage.mSuite);
                aAddEvent.mParams.AddLast(lMessage.mCardNum);
                mEventManager.AddEvent(aAddEvent);
            }
        }
    }

    private void AskClientsToDealCards(ServerEvent pEvent)
    {
        // Parameters, in order: receiver list, player index. Every entry gets a numbered message,
        // with no check for human or bot.
        PlrMsgData[] aPlayerList = null;
        int aPlayerIndex = -1;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aPlayerList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlayerIndex = (int)lIter.Current;
        }

        foreach (PlrMsgData aPlayerData in aPlayerList)
        {
            GenIntData aMsg = new GenIntData();
            aMsg.mVal = aPlayerIndex;
            aMsg.mMsgNumber = GetMessageIndex(aPlayerData.mPlayerID);
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, ServerEventIDs.ServerAsksClientsToDealCards, aMsg, aMsg.mMsgNumber, true);
        }
    }


    private void SendBlindRoundEnded(ServerEvent pEvent)
    {
        GenLog.Assert(pEvent != null);
        // The single receiver comes from the first parameter. If it is missing, the id stays
        // empty.
        PlrMsgData aReceiveID = new PlrMsgData(string.Empty, -1);
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aReceiveID = (PlrMsgData)lIter.Current;
        }

        // Send to Receiver
        GenIntData lMsg = new GenIntData();
        // The fixed value 1 is the only payload.
        lMsg.mVal = 1; /* True */
        lMsg.mMsgNumber = GetMessageIndex(aReceiveID.mPlayerID);
        SendEnqueueMessageToClient(aReceiveID.mPlayerID, ServerEventIDs.ServerSendsBlindRoundEnds, lMsg, lMsg.mMsgNumber, true);
        GenLog.LogDebug("Server: SendBlindRoundsEnded():  [{0}] Enqueue for {1}", NetworkMessageIDs.ToStr(pEvent.mID), aReceiveID.mPlayerID);
    }

    private void SendPlayerSeenStatus(ServerEvent pEvent)
    {
        GenLog.Assert(pEvent != null);
        // Parameters, in order: receiver list, seat index. Each receiver gets its own numbered
        // message holding the seat index.
        int aPlrIx = -1;
        PlrMsgData[] aRecieverIDs = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aRecieverIDs = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlrIx = (int)lIter.Current;
        }

        foreach (PlrMsgData aReceiverID in aRecieverIDs)
        {
            // Send to Receiver
            GenIntData lMsg = new GenIntData();
            lMsg.mVal = aPlrIx;
            lMsg.mMsgNumber = GetMessageIndex(aReceiverID.mPlayerID);
            SendEnqueueMessageToClient(aReceiverID.mPlayerID, ServerEventIDs.ServerSendsPlayerSeenStatus, lMsg, lMsg.mMsgNumber, true);
        }
        GenLog.LogDebug("Server: SendPlayerSeenStatus():  [{0}] Sent to {1} players", NetworkMessageIDs.ToStr(pEvent.mID), aRecieverIDs.Length);
    }

    private void SendStartMoveTeenPatti(ServerEvent pEvent)
    {
        // Parameters, in order: receiver, allowed-move data. The move data is required on the
        // human path.
        GenLog.Assert(pEvent != null);
        PlrMsgData aReceiverID = new PlrMsgData(string.Empty, -1);
        TPAllowedMoveData aMoveData = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aReceiverID = (PlrMsgData)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aMoveData = (TPAllowedMoveData)lIter.Current;
        }

        if (aReceiverID.mPlayerType == Player.HUMANPLAYER)
        {
            ServerSendsMoveDataTeenPatti lMessage = new ServerSendsMoveDataTeenPatti();
            lMessage.mMoveTime = aMoveData.mMoveTime;
            // ToArray copies the allowed-move list, so later changes to the list do not reach the
            // queued message.
            lMessage.mAllowedMoves = aMoveData.mAllowedMoves.ToArray();
            lMessage.mMaxRaise = aMoveData.mMaxRaise;
            lMessage.mMinimumRaise = aMoveData.mMinimumRaise;
            lMessage.mRaiseIncrement = aMoveData.mRaiseIncrement;
            lMessage.mGameCashLeft = aMoveData.mGameCashLeft;
            lMessage.mMaxRaiseSeen = aMoveData.mMaxRaiseSeen;
            lMessage.mMinRaiseSeen = aMoveData.mMinimumRaiseSeen;
            lMessage.mPlayerStatus = aMoveData.mPlayerStatus;
            lMessage.mMsgNumber = GetMessageIndex(aReceiverID.mPlayerID);
            lMessage.mRaiseIncrementSeen = aMoveData.mRaiseIncrementSeen;
            SendEnqueueMessageToClient(aReceiverID.mPlayerID, ServerEventIDs.ServerSendsPlrStartMoveTeenPatti, lMessage, lMessage.mMsgNumber, true);
            GenLog.LogDebug("Server: SendStartMove():  [{0}] Enqueue for {1}", NetworkMessageIDs.ToStr(pEvent.mID), aReceiverID.mPlayerID);
        }
        else
        {
            // A bot gets the whole move data object under the same event id, not the copied
            // fields.
            ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
            lAddEvent.mParams.AddLast(aReceiverID.mPlayerID);
            lAddEvent.mParams.AddLast(aMoveData);
            mEventManager.AddEvent(lAddEvent);
            GenLog.LogDebug("Server: SendStartMove():  Sent Move to BOT {0}", aReceiverID.mPlayerID);
        }
    }

    private void SendPlayerMoveTeenPatti(ServerEvent pEvent)
    {
        // Handles both single-mover and multi-mover Teen Patti events. It reads the seat array,
        // then the mover seat or seats, then the pot cash, and tells every initialized seat.
        Player[] aPlayers = null;
        short[] aMoverList = null;
        long[] aMoveBetList = null;
        short[] aMoveTypeList = null;
        long aPotCash = -1;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();

        // PlayerList
        if (lIter.MoveNext())
        {
            aPlayers = (Player[])lIter.Current;
        }

        // MoverId
        if (pEvent.mID == ServerEventIDs.ServerSendsMultiPlrMovesTeenPatti)
        {
            if (lIter.MoveNext())
            {
                aMoverList = (short[])lIter.Current;
            }
        }
        else /* ServerEventIDs.ServerSendsSinglePlrMoveTeenPatti */
        {
            // If the single mover is missing, the array keeps its default 0, so seat 0 is
            // reported.
            aMoverList = new short[1];
            if (lIter.MoveNext())
            {
                aMoverList[0] = (short)lIter.Current;
            }
        }

        // PotCash
        if (lIter.MoveNext())
        {
            aPotCash = (long)lIter.Current;
        }

        GenLog.Assert(aPlayers != null);
        GenLog.Assert(aMoverList != null);
        // Bet and bet type for each mover are read from that mover's seat, in mover order.
        // Example: movers {2, 4} give bets {seat 2's last bet, seat 4's last bet}.
        aMoveBetList = new long[aMoverList.Length];
        aMoveTypeList = new short[aMoverList.Length];
        for (int i = 0; i < aMoverList.Length; i++)
        {
            aMoveBetList[i] = aPlayers[aMoverList[i]].mLastBet;
            aMoveTypeList[i] = aPlayers[aMoverList[i]].mBettype;
        }

        if (pEvent.mID == ServerEventIDs.ServerSendsMultiPlrMovesTeenPatti)
        {
            for (int i = 0; i < aPlayers.Length; i++)
            {
                // A new message for each seat, so each cached entry has its own number. The arrays
                // are shared by all of them.
                ServerSendsMovesMultiple lMsg = new ServerSendsMovesMultiple();
                lMsg.mBetCash = aMoveBetList;
                lMsg.mBetType = aMoveTypeList;
                lMsg.mMoverId = aMoverList;
                lMsg.mPotCash = aPotCash;
                if (aPlayers[i].mIsInitialized == false)
                    continue;
                if (aPlayers[i].mPlayerType == Player.HUMANPLAYER)
                {
                    lMsg.mMsgNumber = GetMessageIndex(aPlayers[i].mPlayerID);
                    SendEnqueueMessageToClient(aPlayers[i].mPlayerID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
                }
                else /* Bot */
                {
                    // The bot event carries bet cash, bet type and mover ids, in that order. Pot
                    // cash is not included.
                    ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                    lAddEvent.mParams.AddLast(aPlayers[i].mPlayerID);
                    lAddEvent.mParams.AddLast(lMsg.mBetCash);
                    lAddEvent.mParams.AddLast(lMsg.mBetType);
                    lAddEvent.mParams.AddLast(lMsg.mMoverId);
                    mEventManager.AddEvent(lAddEvent);
                }
            }
        }
        else if (pEvent.mID == ServerEventIDs.ServerSendsSinglePlrMoveTeenPatti)
        {
            for (int i = 0; i < aPlayers.Length; i++)
            {
                // The single form sends the first and only entry of each list as scalars.
                ServerSendsMoveSingle lMsg = new ServerSendsMoveSingle();
                lMsg.mBetCash = aMoveBetList[0];
                lMsg.mBetType = aMoveTypeList[0];
                lMsg.mMoverId = aMoverList[0];
                lMsg.mPotCash = aPotCash;
                if (aPlayers[i].mIsInitialized == false)
                    continue;
                if (aPlayers[i].mPlayerType == Player.HUMANPLAYER)
                {
                    lMsg.mMsgNumber = GetMessageIndex(aPlayers[i].mPlayerID);
                    SendEnqueueMessageToClient(aPlayers[i].mPlayerID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
                }
                else /* Bot */
                {
                    ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                    lAddEvent.mParams.AddLast(aPlayers[i].mPlayerID);
                    lAddEvent.mParams.AddLast(lMsg.mBetCash);
                    lAddEvent.mParams.AddLast(lMsg.mBetType);
                    lAddEvent.mParams.AddLast(lMsg.mMoverId);
                    mEventManager.AddEvent(lAddEvent);
                }
            }
        }
        GenLog.LogDebug("Server: SendPlayerMoveTeenPatti(): [{0}]", NetworkMessageIDs.ToStr(pEvent.mID));
    }

    private void SendStartMove(ServerEvent pEvent)
    {
        // Parameters, in order: receiver, allowed-move data. This is the Texas form, which carries
        // the call bet value and no seen-round limits.
        GenLog.Assert(pEvent != null);
        PlrMsgData aReceiverID = new PlrMsgData(string.Empty, -1);
        MpAllowedMoveData aMoveData = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aReceiverID = (PlrMsgData)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aMoveData = (MpAllowedMoveData)lIter.Current;
        }

        if (aReceiverID.mPlayerType == Player.HUMANPLAYER)
        {
            ServerSendsMoveDataTexas lMessage = new ServerSendsMoveDataTexas();
            lMessage.mMoveTime = aMoveData.mMoveTime;
            // ToArray copies the allowed moves into the message.
            lMessage.mAllowedMoves = aMoveData.mAllowedMoves.ToArray();
            lMessage.mCallBetValue = aMoveData.mCallBetValue;
            lMessage.mMaxRaise = aMoveData.mMaxRaise;
            lMessage.mMinimumRaise = aMoveData.mMinimumRaise;
            lMessage.mRaiseIncrement = aMoveData.mRaiseIncrement;
            lMessage.mGameCashLeft = aMoveData.mGameCashLeft;
            lMessage.mMsgNumber = GetMessageIndex(aReceiverID.mPlayerID);
            SendEnqueueMessageToClient(aReceiverID.mPlayerID, ServerEventIDs.ServerSendsPlrStartMove, lMessage, lMessage.mMsgNumber, true);
            GenLog.LogDebug("Server: SendStartMove():  [{0}] Enqueue for {1}", NetworkMessageIDs.ToStr(pEvent.mID), aReceiverID.mPlayerID);
        }
        else
        {
            // A bot gets the whole move data object under the same event id.
            ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
            lAddEvent.mParams.AddLast(aReceiverID.mPlayerID);
            lAddEvent.mParams.AddLast(aMoveData);
            mEventManager.AddEvent(lAddEvent);
            GenLog.LogDebug("Server: SendStartMove():  Sent Move to BOT {0}", aReceiverID.mPlayerID);
        }
    }

    private void SendPlayerMove(ServerEvent pEvent)
    {
        // Same flow as the Teen Patti move handler, for the plain move ids, but without pot cash.
        Player[] aPlayers = null;
        short[] aMoverList = null;
        long[] aMoveBetList = null;
        short[] aMoveTypeList = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();

        // PlayerList
        if (lIter.MoveNext())
        {
            aPlayers = (Player[])lIter.Current;
        }

        // MoverId
        if (pEvent.mID == ServerEventIDs.ServerSendsPlrMoveMultiple)
        {
            if (lIter.MoveNext())
            {
                aMoverList = (short[])lIter.Current;
            }
        }
        else /* ServerEventIDs.ServerSendsPlrMoveSingle */
        {
            aMoverList = new short[1];
            if (lIter.MoveNext())
            {
                // A missing single mover leaves the default 0, so seat 0 is reported.
                aMoverList[0] = (short)lIter.Current;
            }
        }

        GenLog.Assert(aPlayers != null);
        GenLog.Assert(aMoverList != null);
        aMoveBetList = new long[aMoverList.Length];
        aMoveTypeList = new short[aMoverList.Length];
        // Example: a single mover at seat 3 gives the lists {seat 3's last bet} and {seat 3's bet
        // type}.
        for (int i = 0; i < aMoverList.Length; i++)
        {
            aMoveBetList[i] = aPlayers[aMoverList[i]].mLastBet;
            aMoveTypeList[i] = aPlayers[aMoverList[i]].mBettype;
        }

        if (pEvent.mID == ServerEventIDs.ServerSendsPlrMoveMultiple)
        {
            for (int i = 0; i < aPlayers.Length; i++)
            {
                ServerSendsMovesMultiple lMsg = new ServerSendsMovesMultiple();
                lMsg.mBetCash = aMoveBetList;
                lMsg.mBetType = aMoveTypeList;
                lMsg.mMoverId = aMoverList;
                if (aPlayers[i].mIsInitialized == false)
                    continue;
                if (aPlayers[i].mPlayerType == Player.HUMANPLAYER)
                {
                    lMsg.mMsgNumber = GetMessageIndex(aPlayers[i].mPlayerID);
                    SendEnqueueMessageToClient(aPlayers[i].mPlayerID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
                }
                else /* Bot */
                {
                    ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                    lAddEvent.mParams.AddLast(aPlayers[i].mPlayerID);
                    lAddEvent.mParams.AddLast(lMsg.mBetCash);
                    lAddEvent.mParams.AddLast(lMsg.mBetType);
                    lAddEvent.mParams.AddLast(lMsg.mMoverId);
                    mEventManager.AddEvent(lAddEvent);
                }
            }
        }
        else if (pEvent.mID == ServerEventIDs.ServerSendsPlrMoveSingle)
        {
            for (int i = 0; i < aPlayers.Length; i++)
            {
                ServerSendsMoveSingle lMsg = new ServerSendsMoveSingle();
                lMsg.mBetCash = aMoveBetList[0];
                lMsg.mBetType = aMoveTypeList[0];
                lMsg.mMoverId = aMoverList[0];
                if (aPlayers[i].mIsInitialized == false)
                    continue;
                if (aPlayers[i].mPlayerType == Player.HUMANPLAYER)
                {
                    lMsg.mMsgNumber = GetMessageIndex(aPlayers[i].mPlayerID);
                    SendEnqueueMessageToClient(aPlayers[i].mPlayerID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
                }
                else /* Bot */
                {
                    ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                    lAddEvent.mParams.AddLast(aPlayers[i].mPlayerID);
                    lAddEvent.mParams.AddLast(lMsg.mBetCash);
                    lAddEvent.mParams.AddLast(lMsg.mBetType);
                    lAddEvent.mParams.AddLast(lMsg.mMoverId);
                    mEventManager.AddEvent(lAddEvent);
                }
            }
        }
        GenLog.LogDebug("Server: SendPlayerMove(): [{0}]", NetworkMessageIDs.ToStr(pEvent.mID));
    }

    private void SendCommunityCards(ServerEvent pEvent)
    {
        // Parameters, in order: seat array, cards. The card array is required, because its length
        // sizes the suit and rank arrays.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        Player[] aReceiverList = null;

        if (lIter.MoveNext())
        {
            aReceiverList = (Player[])lIter.Current;
        }

        MpPlayingCard[] aCardList = null;
        if (lIter.MoveNext())
        {
            aCardList = (MpPlayingCard[])lIter.Current;
        }

        short[] aSuites = null;
        short[] aRanks = null;

        aSuites = new short[aCardList.Length];
        aRanks = new short[aCardList.Length];

        // Suits and ranks are parallel arrays in card order. Every human message and every bot
        // event shares these same two arrays.
        for (int i = 0; i < aCardList.Length; i++)
        {
            aSuites[i] = aCardList[i].mSuite;
            aRanks[i] = aCardList[i].mVal;
        }

        // Uninitialized seats are skipped. A human gets a numbered message, and a bot gets an
        // event with its id, the suits and the ranks.
        foreach (Player aPlayer in aReceiverList)
        {
            if (aPlayer.mIsInitialized == false)
                continue;
            if (aPlayer.mPlayerType == Player.HUMANPLAYER)
            {
                ServerSendsCommunityCards lMsg = new ServerSendsCommunityCards();
                lMsg.mSuite = aSuites;
                lMsg.mCardNum = aRanks;
                lMsg.mMsgNumber = GetMessageIndex(aPlayer.mPlayerID);
                SendEnqueueMessageToClient(aPlayer.mPlayerID, ServerEventIDs.ServerSendsCommCards, lMsg, lMsg.mMsgNumber, true);
            }
            else
            {
                ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                lAddEvent.mParams.AddLast(aPlayer.mPlayerID);
                lAddEvent.mParams.AddLast(aSuites);
                lAddEvent.mParams.AddLast(aRanks);
                mEventManager.AddEvent(lAddEvent);
            }
        }
    }

    private void SendBettingRoundEnd(ServerEvent pEvent)
    {
        // Parameters, in order: seat array, pot cash. Each initialized seat is told the pot at the
        // end of the betting round.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        Player[] aReceiverList = null;
        long aPotCash = -1;
        if (lIter.MoveNext())
        {
            aReceiverList = (Player[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            // Unboxing needs the exact stored type, so the pot must be stored as a ulong. A boxed
            // long here throws InvalidCastException.
            aPotCash = (long)(ulong)lIter.Current;
        }

        foreach (Player aPlayer in aReceiverList)
        {
            if (aPlayer.mIsInitialized == false)
                continue;
            if (aPlayer.mPlayerType == Player.HUMANPLAYER)
            {
                ServerSendsBettingRoundDone lMessage = new ServerSendsBettingRoundDone();
                lMessage.mPotCash = aPotCash;
                lMessage.mMsgNumber = GetMessageIndex(aPlayer.mPlayerID);
                SendEnqueueMessageToClient(aPlayer.mPlayerID, pEvent.mID, lMessage, lMessage.mMsgNumber, true);
            }
            else // Bot
            {
                ServerEvent lEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                lEvent.mParams.AddLast(aPlayer.mPlayerID);
                lEvent.mParams.AddLast(aPotCash);
                mEventManager.AddEvent(lEvent);
            }
        }
    }


    private void ServerSendBootAmount(ServerEvent pEvent)
    {
        // Same flow and message type as the betting-round end, sent under the boot event id.
        // Parameters, in order: seat array, amount.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        Player[] aReceiverList = null;
        long aPotCash = -1L;
        if (lIter.MoveNext())
        {
            aReceiverList = (Player[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            // The amount must be a boxed ulong, exactly as in the betting-round end handler.
            aPotCash = (long)(ulong)lIter.Current;
        }
        foreach (Player aPlayer in aReceiverList)
        {
            if (aPlayer.mIsInitialized == false)
                continue;
            if (aPlayer.mPlayerType == Player.HUMANPLAYER)
                // human 
            {
                ServerSendsBettingRoundDone lMessage = new ServerSendsBettingRoundDone();
                lMessage.mPotCash = aPotCash;
                lMessage.mMsgNumber = GetMessageIndex(aPlayer.mPlayerID);
                SendEnqueueMessageToClient(aPlayer.mPlayerID, pEvent.mID, lMessage, lMessage.mMsgNumber, true);
            }
            else // Bot
            {
                ServerEvent lEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                lEvent.mParams.AddLast(aPlayer.mPlayerID);
                lEvent.mParams.AddLast(aPotCash);
                mEventManager.AddEvent(lEvent);
            }
        }
    }

    private void SendFoldToPlayer(ServerEvent pEvent)
    {
        // One receiver, taken from the first parameter. It gets a numbered message with the fixed
        // value 1.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        string aToPlayer = string.Empty;
        // first param is mPlayerID

        if (lIter.MoveNext())
        {
            aToPlayer = (string)lIter.Current;
        }
        GenIntData aMessge = new GenIntData();
        aMessge.mMsgNumber = GetMessageIndex(aToPlayer);
        aMessge.mVal = 1;
        SendEnqueueMessageToClient(aToPlayer, pEvent.mID, aMessge, aMessge.mMsgNumber, true);
    }

    private void SendSideShowMessage(ServerEvent pEvent)
    {
        // Parameters, in order: receiving player id, requesting player id, timer. The requester
        // goes into a one-element string array with status code 0.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        string aToPlayer = string.Empty;
        string aFromPlayer = string.Empty;
        float aTimer = 0.0f;

        if (lIter.MoveNext())
        {
            aToPlayer = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aFromPlayer = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aTimer = (float)lIter.Current;
        }
        GenStringVec aMessge = new GenStringVec();
        aMessge.mMsgNumber = GetMessageIndex(aToPlayer);
        aMessge.mStrVec = new string[] { aFromPlayer };
        aMessge.mStatusCode = 0;
        aMessge.mTimer = aTimer;
        SendEnqueueMessageToClient(aToPlayer, pEvent.mID, aMessge, aMessge.mMsgNumber, true);
    }

    private void SendShowCards(ServerEvent pEvent)
    {
        // Parameters, in order: receivers, spectators, seat indices, ranks, suits. Both lists are
        // required, and every message shares the same three arrays.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        PlrMsgData[] lReceiverList = null;
        PlrMsgData[] lShowAllList = null;
        short[] aPlrIxList = null;
        short[] aRankList = null;
        short[] aSuiteList = null;
        if (lIter.MoveNext())
        {
            lReceiverList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lShowAllList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlrIxList = (short[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aRankList = (short[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSuiteList = (short[])lIter.Current;
        }

        // A receiver gets a numbered message that stays cached until acknowledged.
        foreach (PlrMsgData aPlayerData in lReceiverList)
        {
            ServerSendsShowCards aMsg = new ServerSendsShowCards();
            aMsg.mPlrIx = aPlrIxList;
            aMsg.mRanks = aRankList;
            aMsg.mSuite = aSuiteList;
            aMsg.mMsgNumber = GetMessageIndex(aPlayerData.mPlayerID);
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
        }

        // Every spectator gets its own message under MsgBroadCastID.
        foreach (PlrMsgData aPlayerData in lShowAllList)
        {
            ServerSendsShowCards aMsg = new ServerSendsShowCards();
            aMsg.mPlrIx = aPlrIxList;
            aMsg.mRanks = aRankList;
            aMsg.mSuite = aSuiteList;
            aMsg.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
        }
    }

    private void SendWinnings(ServerEvent pEvent)
    {
        // Parameters, in order: seat array, spectators, winner seat, hand type, win cash, suits,
        // ranks, game cash, then optionally joker substitutes and joker cards.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        Player[] lReceiverList = null;
        PlrMsgData[] aShownAll = null;
        short lWinnerPlrIx = -1;
        short lHandType = -1;
        long lWinCash = -1;
        short[] lSuits = null;
        short[] lRanks = null;
        long aGameCash = -1;
        // Defaults for rounds without jokers: one substitute of -1 and one card whose value and
        // suit are -1.
        int[] jokerSubstitute = { -1 };
        MpPlayingCard[] jokerCards = { new MpPlayingCard(0, 0) };
        jokerCards[0].mVal = -1;
        jokerCards[0].mSuite = -1;
        if (lIter.MoveNext())
        {
            lReceiverList = (Player[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aShownAll = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lWinnerPlrIx = (short)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lHandType = (short)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lWinCash = (long)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lSuits = (short[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lRanks = (short[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aGameCash = (long)lIter.Current;
        }
        // Joker cards are read only when substitutes are present. The message carries only the
        // substitutes.
        if (lIter.MoveNext())
        {
            jokerSubstitute = (int[])lIter.Current;
            if (lIter.MoveNext())
            {
                jokerCards = (MpPlayingCard[])lIter.Current;
            }
        }
        foreach (Player aPlayerData in lReceiverList)
        {
            // Uninitialized and computer seats are skipped, so bots get no win notice from here.
            if (aPlayerData.mIsInitialized == false || aPlayerData.mPlayerType == Player.COMPUTERPLAYER)
                continue;
            ServerSendsWinners aMsg = new ServerSendsWinners();
            aMsg.mPlrIx = lWinnerPlrIx;
            aMsg.mSuite = lSuits;
            aMsg.mRanks = lRanks;
            aMsg.mHandType = lHandType;
            aMsg.mWinCash = lWinCash;
            aMsg.mGameCash = aGameCash;
            // The winner's name is read through the seat array by winner index, so the first
            // parameter must be the full seat array in seat order.
            aMsg.mName = lReceiverList[lWinnerPlrIx].mDisplayName;
            aMsg.mJokerSubs = jokerSubstitute;
            aMsg.mMsgNumber = GetMessageIndex(aPlayerData.mPlayerID);
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
        }

        foreach (PlrMsgData aPlayerData in aShownAll)
        {
            // Spectator entries with an empty id or a computer type are skipped. The rest get a
            // separate message under MsgBroadCastID.
            if (aPlayerData.mPlayerID == null || aPlayerData.mPlayerID == string.Empty || aPlayerData.mPlayerType == Player.COMPUTERPLAYER)
                continue;
            ServerSendsWinners aMsg = new ServerSendsWinners();
            aMsg.mPlrIx = lWinnerPlrIx;
            aMsg.mSuite = lSuits;
            aMsg.mRanks = lRanks;
            aMsg.mHandType = lHandType;
            aMsg.mWinCash = lWinCash;
            aMsg.mGameCash = aGameCash;
            aMsg.mName = lReceiverList[lWinnerPlrIx].mDisplayName;
            aMsg.mJokerSubs = jokerSubstitute;
            aMsg.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
        }
    }

    private void SendNewGameStart(ServerEvent pEvent)
    {
        // Parameters, in order: receivers, spectators, seat indices, seat array. Both lists and
        // the seat array are required.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        PlrMsgData[] lReceiverList = null;
        PlrMsgData[] aSpectatorList = null;
        // The default is one seat index of 0, used when the third parameter is missing.
        short[] lPlrIxs = new short[1];
        Player[] aPlayerList = null;
        if (lIter.MoveNext())
        {
            lReceiverList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSpectatorList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lPlrIxs = (short[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlayerList = (Player[])lIter.Current;
        }

        // States are read for the listed seats only. Example: indices {1, 3} give {seat 1 state,
        // seat 3 state}.
        short[] playerStates = new short[lPlrIxs.Length];
        for (int i = 0; i < lPlrIxs.Length; i++)
        {
            playerStates[i] = aPlayerList[lPlrIxs[i]].mStateInGame;
        }

        foreach (PlrMsgData aPlayerData in lReceiverList)
        {
            if (aPlayerData.mPlayerType == Player.HUMANPLAYER)
            {
                ServerSendsNewGameStart aMsg = new ServerSendsNewGameStart();
                aMsg.mPlrIx = lPlrIxs;
                aMsg.mPlayerStates = playerStates;
                aMsg.mMsgNumber = GetMessageIndex(aPlayerData.mPlayerID);
                SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
            }
            else // Bot
            {
                // A bot gets an event holding only its id.
                ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                lAddEvent.mParams.AddLast(aPlayerData.mPlayerID);
                mEventManager.AddEvent(lAddEvent);
            }
        }

        // All spectators share one message under MsgBroadCastID.
        ServerSendsNewGameStart aSpecMsg = new ServerSendsNewGameStart();
        aSpecMsg.mPlrIx = lPlrIxs;
        aSpecMsg.mPlayerStates = playerStates;
        aSpecMsg.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
        foreach (PlrMsgData aPlayerData in aSpectatorList)
        {
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aSpecMsg, aSpecMsg.mMsgNumber, true);
        }
    }

    private void SendPlayerStopMove(ServerEvent pEvent)
    {
        // Parameters, in order: receiver id, seat index.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        short lPlrIx = -1;
        string aReceiver = string.Empty;
        if (lIter.MoveNext())
        {
            aReceiver = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lPlrIx = (short)lIter.Current;
        }

        // A message goes out only when the seat index is 0, carrying the value -1. Any other
        // index, including the default -1 when the parameter is missing, sends nothing.
        if (lPlrIx == 0)
        {
            GenIntData lCheckMsg = new GenIntData();
            lCheckMsg.mMsgNumber = GetMessageIndex(aReceiver);
            lCheckMsg.mVal = -1;
            SendEnqueueMessageToClient(aReceiver, pEvent.mID, lCheckMsg, lCheckMsg.mMsgNumber, true);
        }
    }

    private void SendMovingPlayerID(ServerEvent pEvent)
    {
        // Parameters, in order: receivers, spectators, moving seat, move time, extra data. Both
        // lists are required.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        PlrMsgData[] aReceiverList = null;
        PlrMsgData[] aSpectatorList = null;
        int aPlrIx = -1;
        float aMoveTime = -1.0f;
        // Without a fifth parameter the extra data is one entry of -1.
        short[] aData = { -1 };
        if (lIter.MoveNext())
        {
            aReceiverList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSpectatorList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlrIx = (int)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aMoveTime = (float)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aData = (short[])lIter.Current;
        }


        // Each receiver gets a numbered message, while the spectators below share one
        // MsgBroadCastID message.
        foreach (PlrMsgData aPlayerID in aReceiverList)
        {
            ServerSendsMovingPlrId aMsg = new ServerSendsMovingPlrId();
            aMsg.mPlrIx = aPlrIx;
            aMsg.mMoveTime = aMoveTime;
            aMsg.mMsgNumber = GetMessageIndex(aPlayerID.mPlayerID);
            aMsg.mData = aData;
            SendEnqueueMessageToClient(aPlayerID.mPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
        }
        ServerSendsMovingPlrId aSpctMsg = new ServerSendsMovingPlrId();
        aSpctMsg.mPlrIx = aPlrIx;
        aSpctMsg.mMoveTime = aMoveTime;
        aSpctMsg.mData = aData;
        aSpctMsg.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
        foreach (PlrMsgData aPlayerData in aSpectatorList)
        {
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aSpctMsg, aSpctMsg.mMsgNumber, true);
        }
    }

    private void SendRequestToDropCards(ServerEvent pEvent)
    {
        // Parameters, in order: seat array, number of cards to drop, move time, dealt seat list.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        Player[] aReceiverList = null;
        short aNumCardsToDrop = -1;
        float aMoveTime = -1.0f;
        short[] aDealtno = null;
        if (lIter.MoveNext())
        {
            aReceiverList = (Player[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            // The count must be stored as a boxed int. It is unboxed as int and then narrowed to
            // short.
            aNumCardsToDrop = (short)(int)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aMoveTime = (float)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aDealtno = (short[])lIter.Current;
        }

        // Suit and ranks array to fill
        short[] aSuites = null;
        short[] aRanks = null;
        // Every entry is used, with no initialized check, so each one needs a non-null card array.
        foreach (Player aPlayerInGame in aReceiverList)
        {
            ServerSendsDropCardData lMsg = new ServerSendsDropCardData();
            lMsg.mNumCardsToDrop = aNumCardsToDrop;
            lMsg.mMoveTime = aMoveTime;
            lMsg.mPlrs = aDealtno;
            // New arrays for each seat, so each message holds only its own seat's cards.
            aSuites = new short[aPlayerInGame.mCards.Length];
            aRanks = new short[aPlayerInGame.mCards.Length];
            for (int i = 0; i < aPlayerInGame.mCards.Length; i++)
            {
                aSuites[i] = aPlayerInGame.mCards[i].mSuite;
                aRanks[i] = aPlayerInGame.mCards[i].mVal;
            }
            lMsg.mSuite = aSuites;
            lMsg.mRanks = aRanks;
            if (aPlayerInGame.mPlayerType == Player.HUMANPLAYER)
            {
                lMsg.mMsgNumber = GetMessageIndex(aPlayerInGame.mPlayerID);
                SendEnqueueMessageToClient(aPlayerInGame.mPlayerID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
            }
            else
            {
                // The bot event carries its id, then move time, count, suits and ranks, in that
                // order. The dealt seat list is not included.
                ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                lAddEvent.mParams.AddLast(aPlayerInGame.mPlayerID);
                lAddEvent.mParams.AddLast(lMsg.mMoveTime);
                lAddEvent.mParams.AddLast(lMsg.mNumCardsToDrop);
                lAddEvent.mParams.AddLast(lMsg.mSuite);
                lAddEvent.mParams.AddLast(lMsg.mRanks);
                mEventManager.AddEvent(lAddEvent);
            }
        }
    }

    private void SendPlayerDoStopWaiting(ServerEvent pEvent)
    {
        // Parameters, in order: receivers, spectators, seat index. Both lists are required.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        PlrMsgData[] aReceiverList = null;
        PlrMsgData[] aSpectConnList = null;
        int aPlrIx = -1;
        if (lIter.MoveNext())
        {
            aReceiverList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSpectConnList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlrIx = (int)lIter.Current;
        }

        foreach (PlrMsgData aPlayerID in aReceiverList)
        {
            GenIntData lMsg = new GenIntData();
            lMsg.mVal = aPlrIx;
            lMsg.mMsgNumber = GetMessageIndex(aPlayerID.mPlayerID);
            SendEnqueueMessageToClient(aPlayerID.mPlayerID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
        }

        // One GenIntData under MsgBroadCastID serves every spectator.
        GenIntData lMsgSpct = new GenIntData();
        lMsgSpct.mVal = aPlrIx;
        lMsgSpct.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
        foreach (PlrMsgData aPlayerData in aSpectConnList)
        {
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, lMsgSpct, lMsgSpct.mMsgNumber, true);
        }
    }

    /// <summary>
    /// Parameters: the seat array. Each receiver's dropped cards are written into suit and rank
    /// arrays of its own, sized from its dropped cards.
    /// </summary>
    private void SendCardsToDrop(ServerEvent pEvent)
    {
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        Player[] aReceiverList = null;
        if (lIter.MoveNext())
        {
            aReceiverList = (Player[])lIter.Current;
        }

        // No initialized or type filter is applied before mDroppedCards is read, so every entry in
        // the array needs it set.
        foreach (Player aPlayerInGame in aReceiverList)
        {
            GenDualShortVec lMsg = new GenDualShortVec();
            short[] aSuites = new short[aPlayerInGame.mDroppedCards.Length];
            short[] aRanks = new short[aPlayerInGame.mDroppedCards.Length];
            for (int i = 0; i < aPlayerInGame.mDroppedCards.Length; i++)
            {
                aSuites[i] = aPlayerInGame.mDroppedCards[i].mSuite;
                aRanks[i] = aPlayerInGame.mDroppedCards[i].mVal;
            }
            lMsg.mShortVec1 = aSuites;
            lMsg.mShortVec2 = aRanks;
            // A human gets a numbered message. A bot gets its id followed by the same suit and
            // rank arrays.
            if (aPlayerInGame.mPlayerType == Player.HUMANPLAYER)
            {
                lMsg.mMsgNumber = GetMessageIndex(aPlayerInGame.mPlayerID);
                SendEnqueueMessageToClient(aPlayerInGame.mPlayerID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
            }
            else
            {
                ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                lAddEvent.mParams.AddLast(aPlayerInGame.mPlayerID);
                lAddEvent.mParams.AddLast(aSuites);
                lAddEvent.mParams.AddLast(aRanks);
                mEventManager.AddEvent(lAddEvent);
            }
        }
    }

    private void SendVariationText(ServerEvent pEvent)
    {
        // Parameters, in order: receivers, spectators, variation index.
        PlrMsgData[] aReceiverList = null;
        PlrMsgData[] aSpectatorList = null;
        int aIndex = -1;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aReceiverList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSpectatorList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            // The index must be stored as a boxed short. It is widened to int for GenIntData.
            aIndex = (short)lIter.Current;
        }

        foreach (PlrMsgData aReceiveID in aReceiverList)
        {
            GenIntData lTxtMsg = new GenIntData();
            lTxtMsg.mVal = aIndex;
            lTxtMsg.mMsgNumber = GetMessageIndex(aReceiveID.mPlayerID);
            SendEnqueueMessageToClient(aReceiveID.mPlayerID, pEvent.mID, lTxtMsg, lTxtMsg.mMsgNumber, true);
        }

        GenIntData lTxtSpecMsg = new GenIntData();
        lTxtSpecMsg.mVal = aIndex;
        lTxtSpecMsg.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
        // Human spectators share one MsgBroadCastID message. Bot spectators each get an event with
        // their id and the index.
        foreach (PlrMsgData aSpectatorData in aSpectatorList)
        {
            if (aSpectatorData.mPlayerType == Player.HUMANPLAYER)
            {
                SendEnqueueMessageToClient(aSpectatorData.mPlayerID, pEvent.mID, lTxtSpecMsg, lTxtSpecMsg.mMsgNumber, true);
            }
            else
            {
                ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                lAddEvent.mParams.AddLast(aSpectatorData.mPlayerID);
                lAddEvent.mParams.AddLast(aIndex);
                mEventManager.AddEvent(lAddEvent);
            }
        }
    }

    private void SendRebuyOptions(ServerEvent pEvent)
    {
        // Parameter: one refill entry per receiver, holding the maximum, minimum and total cash.
        PlayerCashRefillData[] lReceiverDataList = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            lReceiverDataList = (PlayerCashRefillData[])lIter.Current;
        }

        for (int i = 0; i < lReceiverDataList.Length; i++)
        {
            ServerSendsRebuyOptions lMsg = new ServerSendsRebuyOptions();
            lMsg.mBetMax = lReceiverDataList[i].mMaxCash;
            lMsg.mBetMin = lReceiverDataList[i].mMinCash;
            lMsg.mTotalCash = lReceiverDataList[i].mTotalCash;
            // A human gets a numbered message. A bot gets an event with the maximum, minimum and
            // total, in that order.
            if (lReceiverDataList[i].mPlayerType == Player.HUMANPLAYER)
            {
                lMsg.mMsgNumber = GetMessageIndex(lReceiverDataList[i].mPlayerID);
                SendEnqueueMessageToClient(lReceiverDataList[i].mPlayerID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
            }
            else
            {
                ServerEvent lAddEvent = new ServerEvent(InternalMsgIDs.MsgNoticeServerProtocol, pEvent.mID);
                lAddEvent.mParams.AddLast(lReceiverDataList[i].mPlayerID);
                lAddEvent.mParams.AddLast(lMsg.mBetMax);
                lAddEvent.mParams.AddLast(lMsg.mBetMin);
                lAddEvent.mParams.AddLast(lMsg.mTotalCash);
                mEventManager.AddEvent(lAddEvent);
            }
        }
    }

    private void SendPlayerLeftRoom(ServerEvent pEvent)
    {
        // Parameters, in order: receivers, spectators, seat index of the player who left. Both
        // lists are required.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        PlrMsgData[] aReceiverList = null;
        PlrMsgData[] aSpectConnList = null;
        int aPlrIx = -1;
        if (lIter.MoveNext())
        {
            aReceiverList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSpectConnList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlrIx = (int)lIter.Current;
        }

        foreach (PlrMsgData aPlayerID in aReceiverList)
        {
            GenIntData lMsg = new GenIntData();
            lMsg.mVal = aPlrIx;
            lMsg.mMsgNumber = GetMessageIndex(aPlayerID.mPlayerID);
            SendEnqueueMessageToClient(aPlayerID.mPlayerID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
        }

        // Spectators share one MsgBroadCastID message carrying the same seat index.
        GenIntData lMsgSpct = new GenIntData();
        lMsgSpct.mVal = aPlrIx;
        lMsgSpct.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
        foreach (PlrMsgData aPlayerData in aSpectConnList)
        {
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, lMsgSpct, lMsgSpct.mMsgNumber, true);
        }
    }

    private void SendPlayerGotupFromTable(ServerEvent pEvent)
    {
        // Same layout and sending as the left-room handler, for a player getting up from the
        // table.
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        PlrMsgData[] aReceiverList = null;
        PlrMsgData[] aSpectConnList = null;
        int aPlrIx = -1;
        if (lIter.MoveNext())
        {
            aReceiverList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSpectConnList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlrIx = (int)lIter.Current;
        }

        foreach (PlrMsgData aPlayerID in aReceiverList)
        {
            GenIntData lMsg = new GenIntData();
            lMsg.mVal = aPlrIx;
            lMsg.mMsgNumber = GetMessageIndex(aPlayerID.mPlayerID);
            SendEnqueueMessageToClient(aPlayerID.mPlayerID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
        }

        GenIntData lMsgSpct = new GenIntData();
        lMsgSpct.mVal = aPlrIx;
        lMsgSpct.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
        foreach (PlrMsgData aPlayerData in aSpectConnList)
        {
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, lMsgSpct, lMsgSpct.mMsgNumber, true);
        }
    }

    private void SendLoadSceneToPlayer(ServerEvent pEvent)
    {
        // Parameters, in order: receiver id, lobby type. The lobby type must be a boxed short.
        string aReceiverID = string.Empty;
        short aLobbyType = -1;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aReceiverID = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aLobbyType = (short)lIter.Current;
        }
        GenShortData lMsg = new GenShortData();
        lMsg.mMsgNumber = GetMessageIndex(aReceiverID);
        lMsg.mVal = aLobbyType;
        SendEnqueueMessageToClient(aReceiverID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
    }

    private void SendChatText(ServerEvent pEvent)
    {
        // Parameters, in order: receivers, spectators, text lines, sender seat, sender name,
        // timer. Both lists are required.
        PlrMsgData[] aReceiverList = null;
        PlrMsgData[] aSpectatorList = null;
        string[] aTxtLst = null;
        int aSender = -1;
        string aSenderName = string.Empty;
        float aTimer = 0.0f;

        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aReceiverList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSpectatorList = (PlrMsgData[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aTxtLst = (string[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSender = (int)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aSenderName = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aTimer = (float)lIter.Current;
        }

        // Each receiver gets its own numbered GenText. All of them share the text array.
        foreach (PlrMsgData aPlayerData in aReceiverList)
        {
            GenText aMsg = new GenText();
            aMsg.mText = aTxtLst;
            aMsg.mSender = aSender;
            aMsg.mSenderName = aSenderName;
            aMsg.mTimer = aTimer;
            aMsg.mMsgNumber = GetMessageIndex(aPlayerData.mPlayerID);
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
        }
        // One GenText under MsgBroadCastID serves all spectators.
        GenText aMsgSpect = new GenText();
        aMsgSpect.mText = aTxtLst;
        aMsgSpect.mSender = aSender;
        aMsgSpect.mSenderName = aSenderName;
        aMsgSpect.mTimer = aTimer;
        aMsgSpect.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
        foreach (PlrMsgData aPlayerData in aSpectatorList)
        {
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aMsgSpect, aMsgSpect.mMsgNumber, true);
        }
    }

    private void SendPlayerPlayStats1(ServerEvent pEvent)
    {
        // Fixed slots. Strings hold name and id. Longs hold cash and biggest win. Ints hold the
        // first statistic, plays, wins and position. The float holds the win figure, and the short
        // holds the most chosen game id.
        GenMiscVec aRecv = new GenMiscVec();
        aRecv.mStrings = new string[2];
        aRecv.mFloats = new float[1];
        aRecv.mInts = new int[4];
        aRecv.mLongs = new long[2];
        aRecv.mShorts = new short[1];
        aRecv.mToken = string.Empty;


        string aReceiverID = string.Empty;
        Player aPlayer = null;
        PlrGameData aGameData = null;
        int aPlrPosition = -1;


        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        // Parameters, in order: receiver id, player seat, game data, position. The game data is
        // read only on the human path.
        if (lIter.MoveNext())
        {
            aReceiverID = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlayer = (Player)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aGameData = (PlrGameData)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlrPosition = (int)lIter.Current;
        }

        if (aPlayer.mPlayerType == Player.HUMANPLAYER)
        {
            aRecv.mStrings[0] = aPlayer.mDisplayName;
            aRecv.mStrings[1] = aPlayer.mPlayerID;
            aRecv.mLongs[0] = aGameData.mChipsMoney;
            // Integer division. Example: 250 wins gives 2 and 99 gives 0.
            aRecv.mInts[0] = aGameData.mWins / 100;
            aRecv.mInts[1] = aGameData.mTotalPlayed;
            aRecv.mInts[2] = aGameData.mWins;
            aRecv.mInts[3] = aPlrPosition;
            // For humans this is the plain ratio. Example: 30 wins in 120 games gives 0.25; none, 0.
            aRecv.mFloats[0] = aGameData.mTotalPlayed == 0 ? 0 : (float)aGameData.mWins / (float)aGameData.mTotalPlayed;
            aRecv.mLongs[1] = aGameData.mBiggestWin;

            short MaxPlayForGameType = -1;
            short MaxPlayGameID = -1;
            // The first entry seeds the choice. After that, only a strictly higher chosen count
            // replaces it, so ties keep the entry met first. An empty table leaves -1.
            foreach (KeyValuePair<short, PlrGameData.PlrGameStats> gameStat in aGameData.mGameStats)
            {
                PlrGameData.PlrGameStats stat = gameStat.Value;
                if (stat.mChosen > MaxPlayForGameType || MaxPlayGameID == -1)
                {
                    MaxPlayForGameType = (short)stat.mChosen;
                    MaxPlayGameID = gameStat.Key;
                }
            }

            aRecv.mShorts[0] = MaxPlayGameID;
        }
        else
        {
            // For bots the figures are random. Range(int, int) excludes its maximum, so wins fall
            // in 0 to 1599, and plays are at least wins.
            int winMax = UnityEngine.Random.Range(0, 1600);
            // Example: 40 wins adds between 0 and 819 extra plays, giving 40 to 859 plays.
            int plsMax = winMax + UnityEngine.Random.Range(0, 20 + (winMax * 20));
            long biggestWin = 1000 + UnityEngine.Random.Range(0, 9000000);

            aRecv.mStrings[0] = aPlayer.mDisplayName;
            aRecv.mStrings[1] = aPlayer.mPlayerID;
            aRecv.mLongs[0] = aPlayer.mCashTotal;
            // The bot first statistic divides by 20. The human one divides by 100.
            aRecv.mInts[0] = winMax / 20;
            aRecv.mInts[1] = plsMax;
            aRecv.mInts[2] = winMax;
            aRecv.mInts[3] = aPlrPosition;
            // For bots the figure is a percentage, not a ratio. Example: 40 wins in 200 plays
            // gives 20.
            aRecv.mFloats[0] = (float)winMax * 100 / (float)plsMax;
            aRecv.mLongs[1] = biggestWin;

            short MaxPlayForGameType = -1;
            short MaxPlayGameID = -1;
            // The most chosen game comes from the seat's own stats, with the same tie rule as the
            // human path.
            foreach (KeyValuePair<short, PlayerGameTypeStats> gameStat in aPlayer.mGameStats)
            {
                if (gameStat.Value.mChosen > MaxPlayForGameType || MaxPlayGameID == -1)
                {
                    MaxPlayForGameType = gameStat.Value.mChosen;
                    MaxPlayGameID = gameStat.Key;
                }
            }

            aRecv.mShorts[0] = MaxPlayGameID;
        }

        // Numbered for the receiver, which is not necessarily the player described.
        aRecv.mMsgNumber = GetMessageIndex(aReceiverID);
        SendEnqueueMessageToClient(aReceiverID, pEvent.mID, aRecv, aRecv.mMsgNumber, true);
    }

    private void SavePlayerData(ServerEvent pEvent)
    {
        // Parameter: seat array. Nothing is sent here.
        Player[] aPlayerList = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aPlayerList = (Player[])lIter.Current;
        }
        foreach (Player lPlayer in aPlayerList)
        {
            // Only initialized human seats are saved. Bots and empty seats are skipped.
            if (lPlayer.mIsInitialized == false || lPlayer.mPlayerType == Player.COMPUTERPLAYER)
                continue;
            mServer.UpdatePlayerData(lPlayer);
        }
    }

    private void ServerSendRatholeData(ServerEvent pEvent)
    {
        // Parameters, in order: receiver id, minimum cash, stored as a boxed long.
        long lRatholeMinCash = -1;
        string aReceiverID = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();

        if (lIter.MoveNext())
        {
            aReceiverID = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lRatholeMinCash = (long)lIter.Current;
        }

        GenIntData lMsg = new GenIntData();
        // GenIntData holds an int, so the long is narrowed.
        lMsg.mVal = (int)lRatholeMinCash;
        lMsg.mMsgNumber = GetMessageIndex(aReceiverID);
        SendEnqueueMessageToClient(aReceiverID, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
    }

    private void ServerSendMessageString(ServerEvent pEvent)
    {
        // Parameters, in order: receiver, message, status code, then optionally arguments and a
        // timer. The receiver is either a single id string or a receiver list.
        string lMessage = string.Empty;
        string aReceiverPlayerId = null;
        PlrMsgData[] aReceiverList = null;
        string[] args = new string[1];
        args[0] = string.Empty;
        short lMsgStatusCode = -1;
        float lTimer = -1.0f;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();

        if (lIter.MoveNext())
        {
            // Any value that is not a string must be a receiver list, or the cast throws.
            if (lIter.Current is string)
            {
                aReceiverPlayerId = (string)lIter.Current;
            }
            else
            {
                aReceiverList = (PlrMsgData[])lIter.Current;
            }
        }
        if (lIter.MoveNext())
        {
            lMessage = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            // The status code must be a boxed short.
            lMsgStatusCode = (short)lIter.Current;
        }

        // Optional Params
        if (lIter.MoveNext())
        {
            args = (string[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lTimer = (float)lIter.Current;
        }
        // A single id gets one numbered message. A list gives each receiver its own numbered
        // message with shared arguments.
        if (aReceiverList == null)
        {
            ServerSendsMessageString aMsgString = new ServerSendsMessageString();
            aMsgString.mMessage = lMessage;
            aMsgString.mStatusCode = lMsgStatusCode;
            aMsgString.mMsgNumber = GetMessageIndex(aReceiverPlayerId);
            aMsgString.mArgs = args;
            aMsgString.mTimer = lTimer;
            SendEnqueueMessageToClient(aReceiverPlayerId, pEvent.mID, aMsgString, aMsgString.mMsgNumber, true);
        }
        else
        {
            foreach (PlrMsgData aReceiver in aReceiverList)
            {
                ServerSendsMessageString aMsgString = new ServerSendsMessageString();
                aMsgString.mMessage = lMessage;
                aMsgString.mStatusCode = lMsgStatusCode;
                aMsgString.mMsgNumber = GetMessageIndex(aReceiver.mPlayerID);
                aMsgString.mArgs = args;
                aMsgString.mTimer = lTimer;
                SendEnqueueMessageToClient(aReceiver.mPlayerID, pEvent.mID, aMsgString, aMsgString.mMsgNumber, true);
            }
        }
    }

    private void SendRoomConfig(ServerEvent pEvent)
    {
        // Lists start empty, so a missing list parameter gives a zero-length array below. The
        // buy-in arrays instead stay null.
        List<byte> aTableStates = new List<byte>();
        List<float> aRakeValues = new List<float>();
        List<short> aRakeMax = new List<short>();
        List<short> aBlindMins = new List<short>();
        List<short> aBlindRounds = new List<short>();
        List<ulong> aPotMax = new List<ulong>();
        long[] aBuyInMaxs = null;
        short[] aBuyInMinxs = null;
        string aReceiver = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        // Parameters, in order: receiver, table states, rake values, rake maximums, blind
        // minimums, blind rounds, pot maximums, buy-in maximums, buy-in minimums.
        if (lIter.MoveNext())
        {
            aReceiver = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aTableStates = (List<byte>)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aRakeValues = (List<float>)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aRakeMax = (List<short>)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aBlindMins = (List<short>)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aBlindRounds = (List<short>)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPotMax = (List<ulong>)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aBuyInMaxs = (long[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aBuyInMinxs = (short[])lIter.Current;
        }

        // Move into arrays and Send off
        RoomConfigData lMsg = new RoomConfigData();
        lMsg.mTableState = new byte[aTableStates.Count];
        lMsg.mRakeValues = new float[aRakeValues.Count];
        lMsg.mRakeMax = new short[aRakeMax.Count];
        lMsg.mBlindMin = new short[aBlindMins.Count];
        lMsg.mBlindRounds = new short[aBlindRounds.Count];
        lMsg.mPotMax = new ulong[aPotMax.Count];
        lMsg.mMaxBuyIns = aBuyInMaxs;
        lMsg.mBuyInMinxs = aBuyInMinxs;
        lMsg.mMsgNumber = GetMessageIndex(aReceiver);

        // Each list is copied into an array sized from its count.
        aTableStates.CopyTo(lMsg.mTableState);
        aRakeValues.CopyTo(lMsg.mRakeValues);
        aRakeMax.CopyTo(lMsg.mRakeMax);
        aBlindMins.CopyTo(lMsg.mBlindMin);
        aBlindRounds.CopyTo(lMsg.mBlindRounds);
        aPotMax.CopyTo(lMsg.mPotMax);

        SendEnqueueMessageToClient(aReceiver, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
    }

    private void SendPassChange(ServerEvent pEvent)
    {
        // Parameters, in order: receiver id, success flag. Without a flag the reply reports
        // failure.
        bool lIsChangeSuccess = false;
        string aReceiver = null;

        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aReceiver = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            lIsChangeSuccess = (bool)lIter.Current;
        }

        ServerSendsPassChanged lMsg = new ServerSendsPassChanged();
        lMsg.mIsPassChangeSuccess = lIsChangeSuccess;
        lMsg.mMsgNumber = GetMessageIndex(aReceiver);
        SendEnqueueMessageToClient(aReceiver, pEvent.mID, lMsg, lMsg.mMsgNumber, true);
    }

    private void SendTableOptions(ServerEvent pEvent)
    {
        // Parameters, in order: receiver id, room config, maximum buy-in. A missing config keeps
        // the value built with -1.
        string ReceiverPlayerID = null;
        RoomConfig.RoomConfigData m_RoomConfigData = new RoomConfig.RoomConfigData(-1);
        long buyInMax = 0;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            ReceiverPlayerID = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            m_RoomConfigData = (RoomConfig.RoomConfigData)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            buyInMax = (long)lIter.Current;
        }

        ServerSendsTableOptions aMsg = new ServerSendsTableOptions();
        aMsg.mRake = m_RoomConfigData.mRake;
        aMsg.mRakeMax = m_RoomConfigData.mRakeMax;
        aMsg.mSeenRoundMode = m_RoomConfigData.mSeenRoundMode;
        aMsg.mTpBlindRoundMode = m_RoomConfigData.mTpBlindRoundMode;
        // The bet raise limit goes into the mTPMaxChaal field.
        aMsg.mTPMaxChaal = m_RoomConfigData.mTPBetRaiseLimit;
        aMsg.mTpMaxSeenRounds = m_RoomConfigData.mTpMaxSeenRounds;
        aMsg.mBlindRounds = m_RoomConfigData.mBlindRounds;
        aMsg.mBuyMaxMode = m_RoomConfigData.mBuyMaxMode;
        aMsg.mMinBet = m_RoomConfigData.mMinBet;
        aMsg.mBetLevel = m_RoomConfigData.mBetLevel;
        aMsg.mMinBuyInX = m_RoomConfigData.mMinBuyInX;
        aMsg.mPotMax = m_RoomConfigData.mPotMax;
        aMsg.mBuyInMax = buyInMax;
        aMsg.mMsgNumber = GetMessageIndex(ReceiverPlayerID);
        SendEnqueueMessageToClient(ReceiverPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
    }

    private void SendTableOptionsPrivate(ServerEvent pEvent)
    {
        // Builds the same message as SendTableOptions. Only the event id taken from pEvent
        // differs.
        string ReceiverPlayerID = null;
        RoomConfig.RoomConfigData m_RoomConfigData = new RoomConfig.RoomConfigData(-1);
        long buyInMax = 0;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            ReceiverPlayerID = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            m_RoomConfigData = (RoomConfig.RoomConfigData)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            buyInMax = (long)lIter.Current;
        }

        ServerSendsTableOptions aMsg = new ServerSendsTableOptions();
        aMsg.mRake = m_RoomConfigData.mRake;
        aMsg.mRakeMax = m_RoomConfigData.mRakeMax;
        aMsg.mSeenRoundMode = m_RoomConfigData.mSeenRoundMode;
        aMsg.mTpBlindRoundMode = m_RoomConfigData.mTpBlindRoundMode;
        aMsg.mTPMaxChaal = m_RoomConfigData.mTPBetRaiseLimit;
        aMsg.mTpMaxSeenRounds = m_RoomConfigData.mTpMaxSeenRounds;
        aMsg.mBlindRounds = m_RoomConfigData.mBlindRounds;
        aMsg.mBuyMaxMode = m_RoomConfigData.mBuyMaxMode;
        aMsg.mMinBet = m_RoomConfigData.mMinBet;
        aMsg.mBetLevel = m_RoomConfigData.mBetLevel;
        aMsg.mMinBuyInX = m_RoomConfigData.mMinBuyInX;
        aMsg.mPotMax = m_RoomConfigData.mPotMax;
        aMsg.mBuyInMax = buyInMax;
        aMsg.mMsgNumber = GetMessageIndex(ReceiverPlayerID);
        SendEnqueueMessageToClient(ReceiverPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
    }

    private void SendTeenPattiGameStats(ServerEvent pEvent)
    {
        // Parameters, in order: stats array, receiver list. The stats come first here, unlike most
        // handlers.
        PlrMsgData[] aReceiverList = null;
        object[] aStatArr = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aStatArr = (object[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aReceiverList = (PlrMsgData[])lIter.Current;
        }
        // At least 7 entries are needed. Shorter or missing stats send nothing.
        if (aStatArr == null || aStatArr.Length < 7)
        {
            return;
        }

        foreach (PlrMsgData aPlayerData in aReceiverList)
        {
            ServerSendsTPGameStats aMsg = new ServerSendsTPGameStats();
            // Entries 0 and 1 must be boxed ints, narrowed to short. Entry 2 is a long, and
            // entries 4 and 6 are strings. Entries 3 and 5 are not read.
            aMsg.mBlindRound = (short)(int)aStatArr[0];
            aMsg.mSeenRound = (short)(int)aStatArr[1];
            aMsg.mPotMax = (long)aStatArr[2];
            aMsg.mBlindRoundEndsAtPlayer = (string)aStatArr[4];
            aMsg.mSeenRoundEndsAtPlayer = (string)aStatArr[6];
            aMsg.mMsgNumber = GetMessageIndex(aPlayerData.mPlayerID);
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
        }
    }

    private void SendConnectedStatus(ServerEvent pEvent)
    {
        // Parameters, in order: status array, receiver list.
        PlrMsgData[] aReceiverList = null;
        object[] aStatArr = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aStatArr = (object[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aReceiverList = (PlrMsgData[])lIter.Current;
        }
        // At least 3 entries are needed. Otherwise nothing is sent.
        if (aStatArr == null || aStatArr.Length < 3)
        {
            return;
        }

        foreach (PlrMsgData aPlayerData in aReceiverList)
        {
            GenShortVec aMsg = new GenShortVec();
            // The array length follows the status array, so any slots past index 2 stay 0.
            aMsg.mShortVec = new short[aStatArr.Length];
            aMsg.mShortVec[0] = (short)aStatArr[0];
            // Entry 1 is a boxed float truncated toward zero. Example: 2.7 gives 2. Entries 0 and
            // 2 must be boxed shorts.
            aMsg.mShortVec[1] = (short)(float)aStatArr[1];
            aMsg.mShortVec[2] = (short)aStatArr[2];
            aMsg.mMsgNumber = GetMessageIndex(aPlayerData.mPlayerID);
            SendEnqueueMessageToClient(aPlayerData.mPlayerID, pEvent.mID, aMsg, aMsg.mMsgNumber, true);
        }
    }

    private void SendRequestForGameOptions(ServerEvent pEvent)
    {
        // Parameters, in order: game type, player index, options, receiver, others waiting. The
        // options and the others list are required.
        short aGameType = -1;
        short aPlrIndex = -1;
        object[] aOptionsList = null;
        PlrMsgData aRecieverID = new PlrMsgData(string.Empty, -1);
        PlrMsgData[] aOtherRecieverIds = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aGameType = (short)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlrIndex = (short)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aOptionsList = (object[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aRecieverID = (PlrMsgData)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aOtherRecieverIds = (PlrMsgData[])lIter.Current;
        }

        int[] aCounts = new int[5];

        // The first pass counts options by type to size the arrays. Options of any other type,
        // such as bool or double, are left out of both passes.
        foreach (object option in aOptionsList)
        {
            if (option is short)
                aCounts[0]++;
            else if (option is int)
                aCounts[1]++;
            else if (option is long)
                aCounts[2]++;
            else if (option is float)
                aCounts[3]++;
            else if (option is string)
                aCounts[4]++;
        }
        GenMiscVec lRecv = new GenMiscVec();
        // Shorts reserve two leading slots for game type and player index. Every other array gets
        // one spare slot, so none is empty. Example: options {short 3, float 15, int 2} give
        // shorts {type, index, 3}, floats {15, 0}, ints {2, 0}, one long 0 and one null string.
        lRecv.mShorts = new short[aCounts[0] + 2];
        lRecv.mInts = new int[aCounts[1] + 1];
        lRecv.mLongs = new long[aCounts[2] + 1];
        lRecv.mFloats = new float[aCounts[3] + 1];
        lRecv.mStrings = new string[aCounts[4] + 1];

        // The counters are reused as write positions. The short position starts at 2, past the
        // reserved slots.
        aCounts[0] = 2;
        for (int i = 1; i < aCounts.Length; i++)
        {
            aCounts[i] = 0;
        }

        lRecv.mShorts[0] = aGameType;
        lRecv.mShorts[1] = aPlrIndex;

        // The second pass writes each option in list order into the array of its type.
        foreach (object option in aOptionsList)
        {
            if (option is short)
                lRecv.mShorts[aCounts[0]++] = (short)option;
            else if (option is int)
                lRecv.mInts[aCounts[1]++] = (int)option;
            else if (option is long)
                lRecv.mLongs[aCounts[2]++] = (long)option;
            else if (option is float)
                lRecv.mFloats[aCounts[3]++] = (float)option;
            else if (option is string)
                lRecv.mStrings[aCounts[4]++] = (string)option;
        }

        lRecv.mMsgNumber = GetMessageIndex(aRecieverID.mPlayerID);
        SendEnqueueMessageToClient(aRecieverID.mPlayerID, pEvent.mID, lRecv, lRecv.mMsgNumber, true);

        foreach (PlrMsgData plrIter in aOtherRecieverIds)
        {
            ServerSendsWaitMsg lMsg = new ServerSendsWaitMsg();
            lMsg.mPlrIx = aPlrIndex;
            // The waiting message's time is the first float option, or 0 when there is none.
            lMsg.mMoveTime = lRecv.mFloats[0];
            lMsg.mMessage = "Game.PickingVariantOptions";
            lMsg.mMsgNumber = GetMessageIndex(plrIter.mPlayerID);
            SendEnqueueMessageToClient(plrIter.mPlayerID, ServerEventIDs.ServerSendsWaitMess, lMsg, lMsg.mMsgNumber, true);
        }

    }

    private void SendGameOptionsInfo(ServerEvent pEvent)
    {
        // Parameters, in order: game type, player index, options, receiver list. The options are
        // packed exactly as in SendRequestForGameOptions.
        short aGameType = -1;
        short aPlrIndex = -1;
        object[] aOptionsList = null;
        PlrMsgData[] aReceiverIDList = null;
        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aGameType = (short)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aPlrIndex = (short)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aOptionsList = (object[])lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aReceiverIDList = (PlrMsgData[])lIter.Current;
        }

        int[] aCounts = new int[5];

        foreach (object option in aOptionsList)
        {
            if (option is short)
                aCounts[0]++;
            else if (option is int)
                aCounts[1]++;
            else if (option is long)
                aCounts[2]++;
            else if (option is float)
                aCounts[3]++;
            else if (option is string)
                aCounts[4]++;
        }
        GenMiscVec lRecv = new GenMiscVec();
        lRecv.mShorts = new short[aCounts[0] + 2];
        lRecv.mInts = new int[aCounts[1] + 1];
        lRecv.mLongs = new long[aCounts[2] + 1];
        lRecv.mFloats = new float[aCounts[3] + 1];
        lRecv.mStrings = new string[aCounts[4] + 1];

        aCounts[0] = 2;
        for (int i = 1; i < aCounts.Length; i++)
        {
            aCounts[i] = 0;
        }

        lRecv.mShorts[0] = aGameType;
        lRecv.mShorts[1] = aPlrIndex;

        foreach (object option in aOptionsList)
        {
            if (option is short)
                lRecv.mShorts[aCounts[0]++] = (short)option;
            else if (option is int)
                lRecv.mInts[aCounts[1]++] = (int)option;
            else if (option is long)
                lRecv.mLongs[aCounts[2]++] = (long)option;
            else if (option is float)
                lRecv.mFloats[aCounts[3]++] = (float)option;
            else if (option is string)
                lRecv.mStrings[aCounts[4]++] = (string)option;
        }

        // Each receiver gets its own GenMiscVec under MsgBroadCastID. All of them share the packed
        // arrays.
        foreach (PlrMsgData aPlrIdIter in aReceiverIDList)
        {
            GenMiscVec lRecvLocal = new GenMiscVec();
            lRecvLocal.mShorts = lRecv.mShorts;
            lRecvLocal.mInts = lRecv.mInts;
            lRecvLocal.mLongs = lRecv.mLongs;
            lRecvLocal.mFloats = lRecv.mFloats;
            lRecvLocal.mStrings = lRecv.mStrings;
            lRecvLocal.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
            SendEnqueueMessageToClient(aPlrIdIter.mPlayerID, pEvent.mID, lRecvLocal, lRecvLocal.mMsgNumber, true);
        }
    }

    private void SendPlayerTip(ServerEvent pEvent)
    {
        // Parameters, in order: tipping player id, tipped seat, amount, receiver list. Only the
        // seat and the amount are put in the message.
        string aTipperPlayerID = string.Empty;
        short aTippedPlrIx = -1;
        long aTipAmount = -1;
        PlrMsgData[] aReceiverList = null;

        IEnumerator lIter = pEvent.mParams.GetEnumerator();
        if (lIter.MoveNext())
        {
            aTipperPlayerID = (string)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aTippedPlrIx = (short)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aTipAmount = (long)lIter.Current;
        }
        if (lIter.MoveNext())
        {
            aReceiverList = (PlrMsgData[])lIter.Current;
        }

        GenMiscVec lRecv = new GenMiscVec();
        // The seat and the amount fill single-entry arrays. The int, float and string arrays hold
        // one default entry each.
        lRecv.mShorts = new short[] { aTippedPlrIx };
        lRecv.mInts = new int[1];
        lRecv.mLongs = new long[] { aTipAmount };
        lRecv.mFloats = new float[1];
        lRecv.mStrings = new string[1];

        // Every receiver gets its own message under MsgBroadCastID, sharing the same arrays.
        foreach (PlrMsgData aReceiverID in aReceiverList)
        {
            GenMiscVec lRecvLocal = new GenMiscVec();
            lRecvLocal.mShorts = lRecv.mShorts;
            lRecvLocal.mInts = lRecv.mInts;
            lRecvLocal.mLongs = lRecv.mLongs;
            lRecvLocal.mFloats = lRecv.mFloats;
            lRecvLocal.mStrings = lRecv.mStrings;
            lRecvLocal.mMsgNumber = InternalMsgIDs.MsgBroadCastID;
            SendEnqueueMessageToClient(aReceiverID.mPlayerID, pEvent.mID, lRecvLocal, lRecvLocal.mMsgNumber, true);
        }
    }
}
