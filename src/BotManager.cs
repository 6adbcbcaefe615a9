/*
 * Runs server-side poker bots. Other code queues server events for bots with EnqueueEvent. A
 * dedicated worker thread (RunBots, then HandleMessages) drains that queue and updates each bot's
 * BotData from the event parameters. For room lists, move prompts and draw prompts it builds a
 * reply by rewriting the incoming event in place. The reply is queued with a random delay, which
 * Update counts down on the engine thread before passing it to MpEventManager. Move decisions come
 * from Think, which estimates a win chance with a 1000-deal Monte Carlo simulation over the unseen
 * cards from GetMonteCarloDeck and passes it, with pot odds, to MakeMove.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Manager class for all bots on the server.
/// </summary>
public class BotManager : MonoBehaviour
{
    /// <summary>
    /// Our connection ID generator. We increment this each time a new bot is created.
    /// </summary>
    private int mNextConnectionID = 0;

    /// <summary>
    /// The main object of EventManager.
    /// </summary>
    public GameObject EventManagerObj;

    /// <summary>
    /// The event manager.
    /// </summary>
    private MpEventManager mEventManager;

    /// <summary>
    /// An incoming message for a bot.
    /// </summary>
    public class BotMessage
    {
        /// <summary>
        /// The message.
        /// </summary>
        public ServerEvent mMsg;

        /// <summary>
        /// Bot ID of the message.
        /// </summary>
        public string mBotID = string.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BotMessage(string pBotID, ServerEvent pMsg)
        {
            mBotID = pBotID;
            mMsg = pMsg;
        }
    }

    /// <summary>
    /// An outgoing message with a delay.
    /// </summary>
    public class OutMessage
    {
        /// <summary>
        /// Time delay.
        /// </summary>
        public float mDelay;

        /// <summary>
        /// The message.
        /// </summary>
        public ServerEvent mMsg;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OutMessage(float pDelay, ServerEvent pMsg)
        {
            mDelay = pDelay;
            mMsg = pMsg;
        }
    }

    /// <summary>
    /// Queue to hold incomming messages.
    /// </summary>
    LinkedList<BotMessage> mMessageQueue;

    /// <summary>
    /// Queue to hold outgoing messages.
    /// </summary>
    LinkedList<OutMessage> mOutQueue;

    /// <summary>
    /// Map of existing bots.
    /// </summary>
    Dictionary<string, BotData> mBots;

    /// <summary>
    /// The worker thread for bots.
    /// </summary>
    Thread mWorkerThread;
    /// <summary>
    /// Set by OnDestroy on the engine thread and read by RunBots on every pass; volatile so the
    /// worker sees the write without a lock. It is only checked between HandleMessages calls, so a
    /// pass that is already draining the queue finishes first.
    /// </summary>
    volatile bool mStopWorker;

    /// <summary>
    /// The in queue lock.
    /// </summary>
    object mInQueueLock;

    /// <summary>
    /// The out queue lock.
    /// </summary>
    object mOutQueueLock;

    /// <summary>
    /// The bot lock.
    /// </summary>
    object mBotLock;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        // Bot IDs count up from MpDefaults.StartingClientIDBot; CreateNewBot hands out the current
        // value and then increments it.
        mNextConnectionID = MpDefaults.StartingClientIDBot;

        // EventManagerObj must be assigned and carry an MpEventManager before Start, because
        // Update passes every due reply to it.
        mEventManager =  EventManagerObj.GetComponent<MpEventManager>();
        mMessageQueue = new LinkedList<BotMessage>();
        mOutQueue = new LinkedList<OutMessage>();
        mBots = new Dictionary<string, BotData>();
        // Each shared collection has its own lock object, and no method in this class holds two of
        // these locks at once.
        mInQueueLock = new object();
        mOutQueueLock = new object();
        mBotLock = new object();

        // RunBots runs on its own thread until OnDestroy, so the engine thread only meets it
        // through the three locked collections: the in-queue, the out-queue and the bot map.
        mWorkerThread = new Thread(RunBots);
        // The thread is created as a foreground thread and keeps looping until mStopWorker is set.
        mWorkerThread.Start();
    }

    /// <summary>
    /// OnDestroy()
    /// </summary>
    void OnDestroy()
    {
        // Thread.Abort throws on .NET (Core), so the worker loop is told to end.
        mStopWorker = true;
    }
    // Update is called once per frame
    void Update()
    {
        // Runs on the engine thread; holding the out-queue lock for the whole walk keeps
        // HandleMessages from appending while nodes are being removed.
        lock (mOutQueueLock)
        {
            var current = mOutQueue.First;
            while (current != null)
            {
                // Next is read before Remove, because removing a LinkedList node detaches it and
                // its Next becomes null.
                var next = current.Next;
                OutMessage outMsg = current.Value;
                // Each queued reply counts down its own delay in seconds. One queued with 3
                // seconds is released on the first frame where the accumulated deltaTime reaches
                // 3, about 180 frames at 60 fps.
                outMsg.mDelay -= Time.deltaTime;
                if (outMsg.mDelay <= 0f)
                {
                    // Replies that are due in the same frame go out in queue order, but a reply
                    // with a shorter delay that was queued later can still go out on an earlier
                    // frame.
                    mEventManager.AddEvent(outMsg.mMsg);
                    mOutQueue.Remove(current);
                }
                current = next;
            }
        }
    }

    /// <summary>
    /// Enqueues the event.
    /// </summary>
    public void EnqueueEvent(string pBotID, ServerEvent pEvent)
    {
        // Can be called from any thread; the message waits at the tail until the worker's next
        // HandleMessages pass takes it in FIFO order.
        lock (mInQueueLock)
        {
            mMessageQueue.AddLast(new BotMessage(pBotID, pEvent));
        }
    }

    /// <summary>
    /// Builds a bot without registering it, so AddBot must be called with the result before events
    /// for its ID can be handled. The numeric and string IDs share one value, e.g. a counter of
    /// 5000 gives mIDStr "5000" and display name "Player5000".
    /// </summary>
    public BotData CreateNewBot()
    {
        BotData retVal = new BotData();
        retVal.mIDNum = mNextConnectionID++;
        retVal.mIDStr = Convert.ToString(retVal.mIDNum);
        retVal.mPlayerType = Player.COMPUTERPLAYER;
        retVal.mDisplayName = "Player" + retVal.mIDStr;
        // The persona is a random integer from UtilRNG.Rand(0, 3) cast to BotPersonality; MakeMove
        // treats a value that matches none of its five personas as a decider of 1.0.
        retVal.mPersona = (BotPersonality)UtilRNG.Rand(0, 3);
        return retVal;
    }

    /// <summary>
    /// Returns null for an unknown ID. A bot passed to RemoveBot is still returned, with a blank
    /// mIDStr, until the worker's next cleanup drops it from the map.
    /// </summary>
    public BotData GetBotData(string pID)
    {
        BotData botData = null;
        if (mBots.TryGetValue(pID, out botData))
        {
            return botData;
        }
        else
        {
            return null;
        }
    }

    public void AddBot(BotData pBotData)
    {
        lock (mBotLock)
        {
            // Keyed on mIDStr. A duplicate ID is logged and the existing entry is kept, not
            // replaced.
            if (!mBots.ContainsKey(pBotData.mIDStr))
                mBots[pBotData.mIDStr] = pBotData;
            else
                GenLog.LogError("BotManager(): AddBot(): Bot with ID {0} already exists.",pBotData.mIDStr);
        }
    }

    /// <summary>
    /// Removal is deferred to the worker thread: the map entry stays until the next HandleMessages
    /// cleanup, and the blanked mIDStr is the marker that cleanup looks for.
    /// </summary>
    public void RemoveBot(string pBotID)
    {
        lock (mBotLock)
        {
            if (mBots.ContainsKey(pBotID))
            {
                // The empty mIDStr also makes HandleMessages drop any reply still being built for
                // this bot, at its final check before queuing.
                mBots[pBotID].mIDStr = string.Empty;
                mBots[pBotID].mIDNum = -1;
            }
            else
                GenLog.LogError("BotManager(): RemoveBot(): Bot with ID {0} doesn't exist.", pBotID);
        }

        //Mark any messages in our message queue for removal.
        //Thread marshalling here would be painful, so just mark messages for removal.
        lock (mInQueueLock)
        {
            // Queued messages for this bot get an empty bot ID, which HandleMessages skips after
            // dequeuing. A message the worker has already taken is not affected here.
            foreach (BotMessage msg in mMessageQueue)
            {
                if (msg.mBotID == pBotID)
                {
                    msg.mBotID = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Worker thread to compute results.
    /// </summary>
    void RunBots()
    {
        // The loop exits only between passes, once OnDestroy has set mStopWorker.
        while (!mStopWorker)
        {
            try
            {
                // Sleep(0) gives up the rest of the time slice between passes; apart from that the
                // loop polls continuously, even when the queue is empty.
                Thread.Sleep(0);

                //message handling.
                HandleMessages();
            }
            catch (Exception e)
            {
                // An exception ends only the current pass. The message that threw was already
                // dequeued and is lost, and the loop carries on. A parameter boxed as the wrong
                // type, such as an int where (long) is cast, surfaces here as an
                // InvalidCastException.
                GenLog.LogError("RunBots(): Error: {0}\nTargetSite:{1}\nStackTrace:\n{2}", e.Message, e.TargetSite, e.StackTrace);
            }
        }
    }

    /// <summary>
    ///  Handle messages being sent to all our bots...
    /// </summary>
    void HandleMessages()
    {
        //cleanup
        lock (mBotLock)
        {
            // The keys are copied first because removing from a Dictionary while enumerating its
            // Keys throws.
            List<string> botIDs = new List<string>(mBots.Keys);
            foreach (string botID in botIDs)
            {
                // A blank mIDStr is the removal mark set by RemoveBot; the dictionary key still
                // holds the original ID.
                if (mBots[botID].mIDStr == string.Empty)
                    mBots.Remove(botID);
            }
        }

        // Starts at 1 only so the loop is entered. The real count is read under the lock on each
        // iteration, and the loop ends through the break when the queue is empty.
        int messageCount = 1;
        while (messageCount > 0)
        {
            //loop through messages until there's no more...
            BotMessage botMessage = null;

            //extract bot msg.
            lock (mInQueueLock)
            {
                messageCount = mMessageQueue.Count;
                if (messageCount == 0)
                    break;

                botMessage = mMessageQueue.First.Value;
                // Messages are taken one at a time and the lock is released before handling, so
                // EnqueueEvent and RemoveBot are not blocked while a bot runs Think.
                mMessageQueue.RemoveFirst();

                // This continue leaves the lock and re-tests messageCount, which still holds the
                // count before removal (at least 1), so draining goes on.
                if (botMessage.mBotID == String.Empty)
                {
                    //This guy is scheduled for removal so we skip.
                    continue;
                }
            }

            // Guards against a null entry in the queue; such an entry is logged and skipped.
            if (botMessage == null)
            {
                GenLog.LogError("BotManager(): HandleMessages(): NULL Message in message queue!");
                continue;
            }

            BotData botData = null;
            lock (mBotLock)
            {
                // Messages for an ID that was never added are logged and discarded. Messages for a
                // removed bot that cleanup has not dropped yet are skipped quietly in the branch
                // below.
                if (!mBots.TryGetValue(botMessage.mBotID, out botData))
                {
                    GenLog.LogError("BotManager(): HandleMessages(): Bot not found for message(ID {0} MsgID {1})!", botMessage.mBotID, botMessage.mMsg.mID);
                    continue;
                }
                else if (botData.mIDStr == string.Empty)
                {
                    //mark for removal.
                    continue;
                }
            }

            //Construct reply
            ServerEvent replyMsg = botMessage.mMsg;

            //do message specific stuff...
            GenLog.LogDebug("Bot {0}: Received event: {1}({2})", botMessage.mBotID, NetworkMessageIDs.ToStr(replyMsg.mID), replyMsg.mID);

            // The incoming event object doubles as the reply: the cases that answer read their
            // parameters through this enumerator first, then clear mParams and rewrite mID in
            // place. Parameters are read by position, so each case's sequence of MoveNext calls
            // must match the sender's layout.
            IEnumerator serverEventEnumerator = replyMsg.mParams.GetEnumerator();
            // timeBias becomes the reply's delay in seconds for Update; it stays 0 for the cases
            // that send nothing.
            float timeBias = 0;
            switch (replyMsg.mID)
            {
                // Snapshots carry nothing a bot uses, so they get no reply.
                case NetworkMessageIDs.SnapshotHostToClient:
                    {
                        replyMsg = null;
                    }
                    break;
                case NetworkMessageIDs.UpdateClientHost:
                    {
                        Int16[] availableRooms = null;
                        float lobbyGameTimeout = 0;
                        if (serverEventEnumerator.MoveNext())
                            availableRooms = (Int16[])serverEventEnumerator.Current;
                        if (serverEventEnumerator.MoveNext())
                            lobbyGameTimeout = (float)serverEventEnumerator.Current;
                        // Picks a random entry from the room list. A missing room array leaves
                        // availableRooms null and throws here, which ends the pass in RunBots'
                        // handler.
                        Int16 joinRoom = availableRooms[UtilRNG.Rand(0, availableRooms.Length - 1)];

                        replyMsg.mID = NetworkMessageIDs.UpdateServerHost;
                        replyMsg.mParams.Clear();
                        replyMsg.mParams.AddLast(ClientMsgTypes.JoinGameRoomRequest);
                        replyMsg.mParams.AddLast(botData.mRoom);
                        replyMsg.mParams.AddLast(joinRoom);
                        // The reply delay scales with the lobby timeout: a timeout of 30 seconds
                        // gives UtilRNG.Rand(2, 6).
                        timeBias = UtilRNG.Rand(2, (int)(lobbyGameTimeout / 5));
                    }
                    break;
                case NetworkMessageIDs.ServerSendMinBuyinTexas:
                    {
                        Int16[] asuiteVals = null;
                        Int16[] arankVals = null;
                        // Parameter order: minimum bet, game cash, total cash, three unused
                        // values, game type, then the suit and rank arrays of the bot's hand.
                        if (serverEventEnumerator.MoveNext())
                            botData.mMinBet = (long)serverEventEnumerator.Current;

                        if (serverEventEnumerator.MoveNext())
                            botData.mCashGame = (long)serverEventEnumerator.Current;

                        if (serverEventEnumerator.MoveNext())
                            botData.mCashTotal = (long)serverEventEnumerator.Current;

                        // These three MoveNext calls skip the fourth to sixth parameters, which
                        // the bot does not use.
                        serverEventEnumerator.MoveNext();
                        serverEventEnumerator.MoveNext();
                        serverEventEnumerator.MoveNext();

                        if (serverEventEnumerator.MoveNext())
                            botData.mGameType = (Int16)serverEventEnumerator.Current;

                        if (serverEventEnumerator.MoveNext())
                            asuiteVals = (Int16[])serverEventEnumerator.Current;

                        if (serverEventEnumerator.MoveNext())
                            arankVals = (Int16[])serverEventEnumerator.Current;

                        GenLog.Assert(asuiteVals.Length == arankVals.Length, "aSuite.Length == aVal.Length");
                        // The hand is rebuilt from scratch each time this event arrives.
                        botData.mHandCards.Clear();

                        for (int i = 0; i < asuiteVals.Length && i < arankVals.Length; i++)
                        {
                            // A -1 in either array ends the hand: suits {0, 2, -1} with ranks {5,
                            // 11, -1} give two cards.
                            if (asuiteVals[i] == -1 || arankVals[i] == -1)
                                break;

                            //Add card to mHandCards
                            botData.mHandCards.Add(new MpPlayingCard(asuiteVals[i], arankVals[i]));
                        }

                        replyMsg = null;
                    }
                    break;
                case NetworkMessageIDs.ServerSendMultipleMovesTexas:
                    {
                        long[] aPreFlopBets = null;
                        Int16[] aPlayerIDs = null;

                        if (serverEventEnumerator.MoveNext())
                            aPreFlopBets = (long[])serverEventEnumerator.Current;

                        //Add blind bets to Opponent bets...
                        if (serverEventEnumerator.MoveNext())
                            aPlayerIDs = (Int16[])serverEventEnumerator.Current;

                        // The third parameter overwrites the array read from the second, so the
                        // player IDs actually used are the third parameter's.
                        if (serverEventEnumerator.MoveNext())
                            aPlayerIDs = (Int16[])serverEventEnumerator.Current;

                        for (int i = 0; i < aPlayerIDs.Length; ++i)
                        {
                            // mOpponentBets is indexed by player ID and grown with zero entries on
                            // demand. With 1 entry and player ID 3 it grows to 4, and only index 3
                            // gets the bet. aPreFlopBets must be at least as long as aPlayerIDs.
                            while (botData.mOpponentBets.Count <= aPlayerIDs[i])
                            {
                                botData.mOpponentBets.Add(0);
                            }

                            botData.mOpponentBets[aPlayerIDs[i]] = aPreFlopBets[i];
                        }

                        GenLog.LogDebug("ServerSendMultipleMovesTexas: Bot: {0}, PotCash {1}", botData.mIDStr, botData.mPotCash);
                        replyMsg = null;
                    }
                    break;
                case NetworkMessageIDs.ServerSendSingleMoveTexas:
                    {
                        long aBet = -1;
                        Int16 aPlayer = -1;
                        if (serverEventEnumerator.MoveNext())
                            aBet = (long)serverEventEnumerator.Current;

                        if (serverEventEnumerator.MoveNext())
                            aPlayer = (Int16)serverEventEnumerator.Current;

                        // As in the multiple-move case, the third parameter replaces the second as
                        // the player ID.
                        if (serverEventEnumerator.MoveNext())
                            aPlayer = (Int16)serverEventEnumerator.Current;

                        // The bet list is grown with zeros until the player ID is a valid index,
                        // as in the multiple-move case.
                        while (botData.mOpponentBets.Count <= aPlayer)
                        {
                            botData.mOpponentBets.Add(0);
                        }

                        botData.mOpponentBets[aPlayer] = aBet;
                        GenLog.LogDebug("ServerSendSingleMoveTexas: Bot: {0}, PotCash {1}", botData.mIDStr, botData.mPotCash);
                        replyMsg = null;
                    }
                    break;
                case NetworkMessageIDs.ServerSendEnableMovesTexas:
                    {
                        MpAllowedMoveData allowedMoves = null;
                        if (serverEventEnumerator.MoveNext())
                            //specifics of allowed moves
                            allowedMoves = (MpAllowedMoveData)serverEventEnumerator.Current;

                        // Think runs the full simulation here on the worker thread. The chosen
                        // amount is added to mBetAccu, which ResetRound clears.
                        KeyValuePair<Int16, long> botMove = Think(botData, allowedMoves);

                        botData.mBetAccu += botMove.Value;

                        // The reply waits a random time bounded by a fifth of the allowed move
                        // time: 20 seconds gives UtilRNG.Rand(2, 4).
                        timeBias = UtilRNG.Rand(2, (int)(allowedMoves.mMoveTime / 5));
                        // The reply carries the move type and amount from Think; Check and Fold
                        // carry an amount of 0.
                        replyMsg.mID = NetworkMessageIDs.UpdateServerHost;
                        replyMsg.mParams.Clear();
                        replyMsg.mParams.AddLast(ClientMsgTypes.PlayerMove);
                        replyMsg.mParams.AddLast(botData.mRoom);
                        replyMsg.mParams.AddLast(botData.mIDStr);
                        replyMsg.mParams.AddLast(botMove.Key);
                        replyMsg.mParams.AddLast(botMove.Value);
                    }
                    break;
                case NetworkMessageIDs.ServerSendFlopsTexas:
                    {
                        Int16[] aSuites = null;
                        Int16[] aRanks = null;

                        if (serverEventEnumerator.MoveNext())
                            aSuites = (Int16[])serverEventEnumerator.Current;

                        if (serverEventEnumerator.MoveNext())
                            aRanks = (Int16[])serverEventEnumerator.Current;

                        GenLog.Assert(aSuites.Length == aRanks.Length, "aSuite.Length == aRank.Length");
                        // Each such event adds one array to mCommunityCards, so Think's game state
                        // is 1 plus the number of these events seen in the current hand.
                        MpPlayingCard[] communityCards = new MpPlayingCard[aSuites.Length];

                        for (int i = 0; i < aSuites.Length; i++)
                        {
                            communityCards[i] = new MpPlayingCard(aSuites[i], aRanks[i]);
                        }

                        botData.mCommunityCards.Add(communityCards);

                        replyMsg = null;
                    }
                    break;
                case NetworkMessageIDs.ServerSendsBettingRoundDone:
                    {
                        //aPot
                        if (serverEventEnumerator.MoveNext())
                            botData.mPotCash = (long)serverEventEnumerator.Current;

                        GenLog.LogDebug("ServerSendsBettingRoundDone: Bot: {0}, PotCash {1}", botData.mIDStr, botData.mPotCash);

                        // Opponent bets are zeroed for the next round, but the list keeps its
                        // length; the pot value just read is what Think uses in its pot odds.
                        for (int i = 0; i < botData.mOpponentBets.Count; ++i)
                        {
                            botData.mOpponentBets[i] = 0;
                        }

                        replyMsg = null;
                    }
                    break;
                case NetworkMessageIDs.ResetRound:
                    {
                        // Clears all per-hand state, including mBluffing, which otherwise stays
                        // set across MakeMove calls for the rest of the hand.
                        botData.mLastBet = 0;
                        botData.mBetAccu = 0;
                        botData.mPotCash = 0;
                        botData.mBluffing = false;

                        botData.mHandCards.Clear();
                        botData.mCommunityCards.Clear();
                        for (int i = 0; i < botData.mOpponentBets.Count; ++i)
                        {
                            botData.mOpponentBets[i] = 0;
                        }

                        replyMsg = null;
                    }
                    break;
                case NetworkMessageIDs.ServerSendDrawCardsTexas:
                    {
                        Int16 aNumCards = -1;
                        if (serverEventEnumerator.MoveNext())
                            botData.mTimer = (float)serverEventEnumerator.Current;

                        if (serverEventEnumerator.MoveNext())
                            aNumCards = (Int16)serverEventEnumerator.Current;

                        Int16[] availableSuites = null;
                        Int16[] availableVals = null;
                        if (serverEventEnumerator.MoveNext())
                            availableSuites = (Int16[])serverEventEnumerator.Current;

                        if (serverEventEnumerator.MoveNext())
                            availableVals = (Int16[])serverEventEnumerator.Current;

                        GenLog.Assert(availableSuites.Length == availableVals.Length, "aSuite.Length == aRank.Length");
                        // Both arrays go to NetGameUtil.Shuffle together, and the first aNumCards
                        // positions are then taken as the cards to draw. An aNumCards larger than
                        // the arrays throws during the copy.
                        NetGameUtil.Shuffle(availableSuites, availableVals);
                        Int16[] selectedSuites = new Int16[aNumCards];
                        Int16[] selectedVals = new Int16[aNumCards];

                        for (int i = 0; i < aNumCards; i++)
                        {
                            selectedSuites[i] = availableSuites[i];
                            selectedVals[i] = availableVals[i];
                        }

                        // The delay uses the timer read as the first parameter: 15 seconds gives
                        // UtilRNG.Rand(2, 3).
                        timeBias = UtilRNG.Rand(2, (int)(botData.mTimer / 5));
                        replyMsg.mID = NetworkMessageIDs.UpdateServerHost;
                        replyMsg.mParams.Clear();
                        replyMsg.mParams.AddLast(ClientMsgTypes.PlayerDrawCards);
                        replyMsg.mParams.AddLast(botData.mRoom);
                        replyMsg.mParams.AddLast(botData.mIDStr);
                        replyMsg.mParams.AddLast(selectedSuites);
                        replyMsg.mParams.AddLast(selectedVals);
                    }
                    break;
                case NetworkMessageIDs.ServerSendDiscardCardsTexas:
                    {
                        Int16[] availableSuites = null;
                        Int16[] availableVals = null;
                        if (serverEventEnumerator.MoveNext())
                            availableSuites = (Int16[])serverEventEnumerator.Current;

                        if (serverEventEnumerator.MoveNext())
                            availableVals = (Int16[])serverEventEnumerator.Current;

                        GenLog.Assert(availableSuites.Length == availableVals.Length, "aSuite.Length == aRank.Length");

                        // Each listed card removes at most one hand card, the first with an equal
                        // suit and value; listed cards that are not in the hand are ignored.
                        for (int i = 0; i < availableSuites.Length; i++)
                        {
                            for (int j = 0; j < botData.mHandCards.Count; j++)
                            {
                                if (availableSuites[i] == botData.mHandCards[j].mSuite)
                                {
                                    if (availableVals[i] == botData.mHandCards[j].mVal)
                                    {
                                        botData.mHandCards.RemoveAt(j);
                                        break;
                                    }
                                }
                            }
                        }

                        replyMsg = null;
                    }
                    break;
                case NetworkMessageIDs.ClientHostRequestGameTypeChangeByGameType:
                    {
                        if (serverEventEnumerator.MoveNext())
                        {
                            // The parameter is unboxed to int, so it must arrive as a boxed int.
                            GenLog.Log("Bot{0} now playing {1}", botData.mIDStr, NetGameUtil.GetGameVariationStringID((int)serverEventEnumerator.Current));
                        }
                        replyMsg = null;
                    }
                    break;
                case NetworkMessageIDs.ClientHostRequestGameTypeChangeByGameId:
                    {
                        replyMsg = null;
                    }
                    break;
                default:
                    {
                        // Unknown message IDs are logged and get no reply.
                        GenLog.LogError("{0}: HandleMessages(): Unable to Handle Message: {1}({2})", GetType().FullName,NetworkMessageIDs.ToStr(replyMsg.mID), replyMsg.mID);
                        replyMsg = null;
                    }
                    break;
            }

            // Only UpdateClientHost, ServerSendEnableMovesTexas and ServerSendDrawCardsTexas leave
            // a reply. It is dropped if RemoveBot ran while it was being built.
            if (replyMsg != null && botData.mIDStr != string.Empty)
            {
                lock (mOutQueueLock)
                {
                    // Queued with timeBias as its delay; Update on the engine thread sends it once
                    // that time has passed.
                    mOutQueue.AddLast(new OutMessage(timeBias, replyMsg));
                }
            }
        }
    }

    /// <summary>
    /// Returns the move type and chip amount for the bot's turn. The win chance comes from
    /// simulation, and pot odds, stack ratio and game state come from BotData and pAllowedMoves.
    /// MakeMove picks the move type, and this method turns it into an amount.
    /// </summary>
    public KeyValuePair<Int16, long> Think(BotData pBotData, MpAllowedMoveData pAllowedMoves)
    {
        MpPlayingCardDeck botDeck = GetMonteCarloDeck(pBotData);
        // The deck holds only the cards that are neither in the bot's hand nor among the community
        // cards. It is shuffled once, and every simulated deal calls InitCardCounter on that same
        // deck.
        NetGameUtil.Shuffle(botDeck);

        List<MpPlayingCard[]> handCards = new List<MpPlayingCard[]>();
        List<MpPlayingCard[]> studCardsForSim = new List<MpPlayingCard[]>();

        // Alternative monte carlo/player given hands...
        // Score all hands for all opponents using sets of random samples
        //	and reduce variance arising from random simulation...
        MPGameTypes aGameType = (MPGameTypes)pBotData.mGameType;
        float playerwincount = 0.0f;
        // Runs 1000 deals; the win chance below divides by the same 1000, so the two numbers must
        // change together.
        pBotData.mSimcounter = 1000;

        while (pBotData.mSimcounter > 0)
        {
            botDeck.InitCardCounter();
            handCards.Clear();

            // The bot's own hand is always entry 0, so a winner ID of 0 below means the bot won
            // that deal.
            handCards.Add(pBotData.mHandCards.ToArray());

            for (int i = 0; i < pAllowedMoves.mNumOpponents; ++i)
            {
                // Adds one random hand per opponent, drawn from the bot's deck.
                handCards.Add(GenPokerEval.DealCardsRandomForSim(pBotData.mGameType, botDeck));
            }

            studCardsForSim.Clear();
            // The known community cards are kept, and the rest of the board is dealt randomly for
            // this deal.
            studCardsForSim.AddRange(pBotData.mCommunityCards);

            GenPokerEval.DealAllCommunityCardsRandomSim(pBotData.mGameType, botDeck, studCardsForSim);

            GenPokerEval.PokerWinnerData winner;
            // These three game types use the Texas evaluator; every other type goes through the
            // variant evaluator along with its game type.
            if (aGameType == MPGameTypes.GT01_Texas_Holdem || aGameType == MPGameTypes.GT01_Texas_Holdem_CrazyPineapple || aGameType == MPGameTypes.GT030_MoreIrish)
                winner = GenPokerEval.EvalTexasSim(handCards, studCardsForSim);
            else
                winner = GenPokerEval.EvalTexasVariantsSim(handCards, studCardsForSim, pBotData.mGameType);

            if (winner.mWinnerID == 0)
                playerwincount += 1.0f;

            pBotData.mSimcounter--;
        }

        //Decision's time!
        long potOdds = pAllowedMoves.mCallBetValue;
        // The price to play is the call amount, falling back to the minimum raise and then to 1,
        // so the ratios below never use 0 or a negative value.
        if (potOdds <= 0)
        {
            potOdds = pAllowedMoves.mMinimumRaise;
        }

        if (potOdds <= 0)
        {
            potOdds = 1;
        }

        long opponentBetPotValue = 0;
        foreach (long bet in pBotData.mOpponentBets)
        {
            opponentBetPotValue += bet;
        }

        //Compute each relevant chance...
        float winChance = playerwincount / 1000.0f;
        // Example: a call of 20, a pot of 100 and opponent bets of 40 give 20 / 160 = 0.125.
        float potOddsChance = (float)potOdds / (float)(pBotData.mPotCash + opponentBetPotValue + potOdds);
        // Cost relative to the bot's game cash; with mCashGame at 0 the float division gives
        // infinity rather than throwing.
        float moneyPotRatio = (float)potOdds / (float)pBotData.mCashGame;
        // 1 with no community cards, rising by one for each community-card event.
        Int16 gameState = (Int16)(1 + pBotData.mCommunityCards.Count);

        BotMove actualMove = MakeMove(pBotData, winChance, potOddsChance, moneyPotRatio, gameState, pAllowedMoves.mAllowedMoves.ToArray());
        long actualBetting = 0;

        if (actualMove.mMoveType == MpBetType.MPBT_Call)
        {
            actualBetting = pAllowedMoves.mCallBetValue;
        }
        else if (actualMove.mMoveType == MpBetType.MPBT_Raise)
        {
            // Example: a minimum raise of 40, scale 2 and increment 10 give 60, which is then
            // capped at mMaxRaise.
            actualBetting = pAllowedMoves.mMinimumRaise + (actualMove.mBetScale * pAllowedMoves.mRaiseIncrement);
            if (actualBetting > pAllowedMoves.mMaxRaise)
            {
                actualBetting = pAllowedMoves.mMaxRaise;
            }
        }

        // Check and Fold leave the amount at 0 as expected; a zero or negative Call or Raise
        // amount is logged but still returned.
        if (actualBetting <= 0)
        {
            if (actualMove.mMoveType == MpBetType.MPBT_Call || actualMove.mMoveType == MpBetType.MPBT_Raise)
            {
                GenLog.LogError("**<==== Error!: Bot ID {0}, Bot Bet: {1}, Move {2}, BetUptoNow: {3} ====>**",
                    pBotData.mIDNum, actualBetting, actualMove.mMoveType, pBotData.mLastBet);
            }
        }

        return new KeyValuePair<Int16, long>(actualMove.mMoveType, actualBetting);
    }

    /// <summary>
    /// Gets the monte carlo deck fo the bot.
    /// </summary>
    MpPlayingCardDeck GetMonteCarloDeck(BotData pBotData)
    {
        // Counts the unseen cards: 52 minus the hand and every community card, e.g. 2 in hand and
        // 3 on the board leave 47.
        int deckCardNum = 52 - pBotData.mHandCards.Count;

        foreach (MpPlayingCard[] cardCollection in pBotData.mCommunityCards)
        {
            deckCardNum -= cardCollection.Length;
        }

        GenLog.Assert(deckCardNum > 0, "GetMonteCarloDeck(): aDeckCardNum > 0");

        // availableCards starts as the list of known cards; each one is removed when matched, so
        // it is used only once.
        LinkedList<MpPlayingCard> availableCards = new LinkedList<MpPlayingCard>(pBotData.mHandCards);

        foreach (MpPlayingCard[] cardCollection in pBotData.mCommunityCards)
        {
            foreach (MpPlayingCard card in cardCollection)
            {
                availableCards.AddLast(card);
            }
        }

        MpPlayingCardDeck deck = new MpPlayingCardDeck();
        deck.mCards = new MpPlayingCard[deckCardNum];

        // populate deck list.
        int currentIndex = 0;
        // Suits 0 to 3 and values 0 to 12 are enumerated. A known card outside those ranges, or a
        // duplicate known card, is never matched, so one card more than deckCardNum is written and
        // the array write throws.
        for (Int16 i = 0; i <= 3; ++i)
        {
            for (Int16 j = 0; j < 13; ++j)
            {
                bool validCard = true;
                foreach (MpPlayingCard aCard in availableCards)
                {
                    if (aCard.mSuite == i && aCard.mVal == j)
                    {
                        // The removal inside the foreach is followed by an immediate break, so the
                        // enumerator is never advanced after the list changes.
                        availableCards.Remove(aCard);
                        validCard = false;
                        break;
                    }
                }

                if (validCard)
                {
                    //transform indexes to remove used cards.
                    deck.mCards[currentIndex++] = new MpPlayingCard(i, j);
                }
            }
        }

        GenLog.Assert(currentIndex == deckCardNum, "aCIx == aDeckCardNum");
        return deck;
    }

    #region CPU Thinking

    /// <summary>
    /// Chooses a move type from a persona-adjusted ratio of win chance to pot odds, a random roll
    /// and the allowed moves. The result defaults to Fold with bet scale 1, and the method may set
    /// mBluffing on pBotData.
    /// </summary>
    BotMove MakeMove(BotData pBotData, float pWinChance, float pPotOdds, float pMoneyRatio, Int16 pGameState, Int16[] pAllowedMoves)
    {
        float moveDecider = 1.0f;
        float aPotOddsChance = pPotOdds;
        // Win chance per unit of pot odds: 0.3 against 0.125 gives 2.4.
        float winChanceGambled = pWinChance / aPotOddsChance;
        float aCallOdds = 1.0f;

        if (pBotData.mPersona == BotPersonality.Aggressive)
        {
            moveDecider = winChanceGambled * 1.5f;
            aCallOdds = 1.2f;
        }
        else if (pBotData.mPersona == BotPersonality.Balanced)
        {
            moveDecider = winChanceGambled;
        }
        else if (pBotData.mPersona == BotPersonality.Cautious)
        {
            moveDecider = winChanceGambled / 1.2f;
            aCallOdds = 0.9f;
        }
        else if (pBotData.mPersona == BotPersonality.Gambler)
        {
            // Gambler divides by the square root of the pot odds and Novice by the square root of
            // the money ratio; any other persona keeps the decider at 1.0.
            moveDecider = winChanceGambled / (float)Math.Sqrt(pPotOdds);
        }
        else if (pBotData.mPersona == BotPersonality.Novice)
        {
            moveDecider = winChanceGambled / (float)Math.Sqrt(pMoneyRatio);
        }

        bool aCallIsValid = false;
        bool aRaiseIsValid = false;
        bool aCheckIsValid = false;

        // get data from allowed move
        foreach (Int16 move in pAllowedMoves)
        {
            if (move == MpBetType.MPBT_Call)
            {
                aCallIsValid = true;

            }
            else if (move == MpBetType.MPBT_Raise)
            {
                aRaiseIsValid = true;
            }
            else if (move == MpBetType.MPBT_Check)
            {
                aCheckIsValid = true;
            }
        }

        BotMove aMoveToMake;
        aMoveToMake = new BotMove();
        aMoveToMake.mMoveType = MpBetType.MPBT_Fold;
        aMoveToMake.mBetScale = 1;

        //MoveCounter
        Int16 moveRatio = (Int16)((pWinChance - 0.50f) / 0.15f);
        // moveRatio is the raise scale for strong hands: a win chance of 0.83 gives 0.33 / 0.15
        // truncated to 2, and any win chance below 0.65 gives 0.
        if (moveRatio < 0) moveRatio = 0;

        // Aggressive scales the roll up by 1.2 and Cautious scales it down by 0.9, so the same
        // draw lands higher or lower against the thresholds below.
        int aNum = (int)(UtilRNG.Rand(1, 100) * aCallOdds);
        // Weakest band: call if possible, otherwise fold, unless the bot is bluffing or the roll
        // is above 97. A bluff raises or checks and keeps mBluffing set until ResetRound, so later
        // decisions in the hand take the bluff branch too.
        if (moveDecider <= 0.8f)
        {
            // If the bot is bluffing but neither a raise nor a check is allowed, the default Fold
            // stands.
            if (pBotData.mBluffing || aNum > 97)
            {
                if (aRaiseIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Raise;
                    pBotData.mBluffing = true;
                }
                else if (aCheckIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Check;
                    pBotData.mBluffing = true;
                }
            }
            else if (aCallIsValid)
            {
                aMoveToMake.mMoveType = MpBetType.MPBT_Call;
            }
            else
            {
                aMoveToMake.mMoveType = MpBetType.MPBT_Fold;
            }
        }
        else if (moveDecider <= 1.10f)
        {
            // Middle band: bluff above 93, call or check above 80, otherwise call or fold. After a
            // roll above 80 with neither call nor check allowed, the default Fold stands.
            if (pBotData.mBluffing || aNum > 93)
            {
                if (aRaiseIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Raise;
                    pBotData.mBluffing = true;
                }
                else if (aCheckIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Check;
                    pBotData.mBluffing = true;
                }
            }
            else if (aNum > 80)
            {
                if (aCallIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Call;
                }
                else if (aCheckIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Check;
                }
            }
            else if (aCallIsValid)
            {
                aMoveToMake.mMoveType = MpBetType.MPBT_Call;
            }
            else
            {
                aMoveToMake.mMoveType = MpBetType.MPBT_Fold;
            }
        }
        else if (moveDecider <= 1.3f)
        {
            // Strong band: above 60, raise by moveRatio or else check or call. At 60 or below,
            // mostly check, with a call under 10 only while fewer than three community-card events
            // have arrived.
            if (aNum > 60)
            {
                if (aRaiseIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Raise;
                    // Raises in this band and the next use moveRatio, which may be 0 and then
                    // gives a raise of exactly the minimum in Think; bluff raises keep a scale of
                    // 1.
                    aMoveToMake.mBetScale = moveRatio;
                }
                else if (aCheckIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Check;
                }
                else if (aCallIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Call;
                }
                else
                {
                    GenLog.LogError("MakeMove(): Cannot Raise/Call/Check!");
                }
            }
            else
            {
                if (aCallIsValid && aNum < 10 && pGameState < 4)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Call;
                }
                else
                {
                    if (aCheckIsValid)
                    {
                        aMoveToMake.mMoveType = MpBetType.MPBT_Check;
                    }
                    else if (aRaiseIsValid)
                    {
                        aMoveToMake.mMoveType = MpBetType.MPBT_Raise;
                        aMoveToMake.mBetScale = moveRatio;
                    }
                    else
                    {
                        GenLog.LogError("MakeMove(): Cannot Raise/Call/Check!");
                    }
                }
            }
        }
        else
        {
            // Strongest band (decider above 1.3): same shape as the band above but with thresholds
            // of 30 and 5, so raises come far more often.
            if (aNum > 30)
            {
                if (aRaiseIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Raise;
                    aMoveToMake.mBetScale = moveRatio;
                }
                else if (aCheckIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Check;
                }
                else if (aCallIsValid)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Call;
                }
                else
                {
                    GenLog.LogError("MakeMove(): Cannot Raise/Call/Check!");
                }
            }
            else
            {
                if (aCallIsValid && aNum < 5 && pGameState < 4)
                {
                    aMoveToMake.mMoveType = MpBetType.MPBT_Call;
                }
                else
                {
                    if (aCheckIsValid)
                    {
                        aMoveToMake.mMoveType = MpBetType.MPBT_Check;
                    }
                    else if (aRaiseIsValid)
                    {
                        aMoveToMake.mMoveType = MpBetType.MPBT_Raise;
                        aMoveToMake.mBetScale = moveRatio;
                    }
                    else
                    {
                        GenLog.LogError("MakeMove(): Cannot Raise/Call/Check!");
                    }
                }
            }
        }

        // Logs one warning-level line per decision with the decider, move, scale, win chance,
        // persona, hand and roll.
        GenLog.LogWarning("**<======== Bot {8} ({4}) Decider: {0},  Move: {1}, Bluffing: {6}, Winchance: {3}, BetScale: {2} , Cards: ({5}), aNum {7} ========>**",
            moveDecider, MpBetType.ToStr(aMoveToMake.mMoveType), aMoveToMake.mBetScale, pWinChance,
            pBotData.mPersona, NetGameUtil.DumpToString(pBotData.mHandCards.ToArray()), pBotData.mBluffing, aNum, pBotData.mIDStr);

        return aMoveToMake;
    }

    #endregion
}
