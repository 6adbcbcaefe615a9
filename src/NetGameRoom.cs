/*
 * Hosts one server-side card-game room. Init maps the room type to a game type, creates the
 * matching engine and registers SendMessage as the engine's outgoing channel. Incoming client
 * input is queued by EnqueueMessage under a lock. Each Unity Update advances the engine, runs bot
 * management for Texas-family rooms, drains that queue into HandleMessage (which forwards moves
 * and requests to the engine) and polls pending rake uploads. SendMessage turns each engine
 * message ID and its loosely typed payload into a ServerEvent with recipients drawn from mRoom's
 * seats and observers, and passes it to the event manager. Init must run before AddPlayer, which
 * asserts that an engine exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Class representing a network game room: runs the room's game engine and relays its messages as server events.
public class NetGameRoom : MonoBehaviour
{
  //Message queued for handling by the room
  public class RoomMsgQueue
  {
    /// <summary>
    /// Compared in HandleMessage against client message IDs, because one payload type such as
    /// GenIntData or GenMiscVec carries several different requests.
    /// </summary>
    public int mMsgID;
    /// <summary>
    /// Payload whose runtime type HandleMessage tests first to pick a branch; a type matching no
    /// branch is dropped without effect.
    /// </summary>
    public object mMsg;
    /// <summary>
    /// Sender's ID, matched against the seat IDs in mRoom.mPlayers to find the seat index the
    /// engine expects.
    /// </summary>
    public string mPlayerID;
    /// <summary>
    /// The parameter order (player, ID, payload) differs from the field order; EnqueueMessage
    /// passes the arguments in this order.
    /// </summary>
    public RoomMsgQueue(string pPlayerID, int pMsgID, object pMsg)
    {
      mPlayerID = pPlayerID;
      mMsgID = pMsgID;
      mMsg = pMsg;
    }
  }

  /// <summary>
  /// Running totals of bets and rake, added up by SendRakeToServer over the players it includes in
  /// a report.
  /// </summary>
  public struct EarningTotalStats
  {
    public long mTotalBets;
    public long mTotalRake;

    /// <summary>
    /// Both totals start at zero, so SendRakeToServer's sums begin from nothing on each report.
    /// </summary>
    public EarningTotalStats( long pBets)
    {
      mTotalBets = 0;
      mTotalRake = 0;
    }
  }

  /// <summary>
  /// Serializable so that JsonUtility.ToJson in SendRakeToServer writes its public fields; the
  /// field names become the JSON keys of the rake report, so renaming a field changes what the
  /// receiving servers get.
  /// </summary>
  [Serializable ]
  public struct DataToJson
  {
    //Array of Player Rake data
    public PlayerDataToDOJson[] Players;
    /// <summary>
    /// Copied from MpRake.mPreflop for each report.
    /// </summary>
    public short mPreflop;
    public long mMaxRake;
    public double mRakePercent;
    public long mTotalRakeUncap;
    /// <summary>
    /// Set to -1 by SendRakeToServer and overwritten only for teen patti variant game types; the
    /// same holds for mMaxPlrBetLimit.
    /// </summary>
    public long mMaxPotLimit;
    public long mMaxPlrBetLimit;
    public int mGameType;
  }

  /// <summary>
  /// One entry per player who passes SendRakeToServer's bet test; the field names are serialized as
  /// JSON keys.
  /// </summary>
  [Serializable]
  public struct PlayerDataToDOJson
  {
    /// <summary>
    /// Taken from MpRake.mPlayerIDs at the same position as the matched bet, since the rake arrays
    /// run in parallel.
    /// </summary>
    public string player_id;
    //Matched bet amount.
    public long amt;
    //Amount each player contributed to the rake given amount bet.
    public long contribution;
    //Pot win amount (for display purposes)
    public long mPotWin;
  }


  //Data
  Room mRoom;
  /// <summary>
  /// Null until Init runs, and it stays null for room types that neither engine branch covers; most
  /// entry points check it before use.
  /// </summary>
  IGameEngine mGameEngine;
  /// <summary>
  /// Receives every ServerEvent this room builds; nothing here sends on the network directly.
  /// </summary>
  MpEventManager mEvManager;

  /// <summary>
  /// Shared by EnqueueMessage and the drain in Update, so the queue is never changed and read at
  /// the same time.
  /// </summary>
  System.Object mMsgQueueLock = new System.Object();
  /// <summary>
  /// Holds client input until the next Update, so the engine only sees input at a frame boundary.
  /// </summary>
  Queue<RoomMsgQueue> mMessageQueue = new Queue<RoomMsgQueue>();
  /// <summary>
  /// Rake upload requests still in flight; Update logs any that end with an error and removes each
  /// finished one.
  /// </summary>
  LinkedList<WWW> mWWWObjs = new LinkedList<WWW>();

  /// <summary>
  /// Seconds left until ManageBots acts again; it counts down by the frame delta.
  /// </summary>
  float mAddPlayerTimer = 4.0f;
  /// <summary>
  /// Starts at 4 and is replaced in Init by a random cap on how many occupants ManageBots fills
  /// with bots.
  /// </summary>
  int mMaxBotNum = 4;

  //Methods
  void Update()
  {
    // The engine advances before queued input is applied, so input handled below in this frame
    // reaches the engine after its timing step.
    if (mGameEngine != null)
    {
      mGameEngine.Update(Time.deltaTime);
    }

    // Bots play only the Texas family's messages.
    if (mGameEngine is TexasVariantsEngine)
      ManageBots(Time.deltaTime);

    // The whole drain runs inside the lock, so EnqueueMessage callers on other threads wait until
    // it finishes. Because C# locks are reentrant, anything enqueued on this thread during
    // HandleMessage is dequeued in this same loop.
    lock (mMsgQueueLock)
    {
      while (mMessageQueue.Count > 0)
      {
        HandleMessage(mMessageQueue.Dequeue());
      }
    }
    // The next node is saved before removal, because Remove detaches cur and clears its Next link.
    LinkedListNode<WWW> cur = mWWWObjs.First;
    while (cur != null)
    {
      LinkedListNode<WWW> next = cur.Next;
      // Requests that are not finished stay in the list and are checked again next frame.
      if (cur.Value.isDone)
      {
        if (!string.IsNullOrEmpty(cur.Value.error))
          GenLog.LogError("{0}: Failed to upload data to server: {1}", this.GetType().Name, cur.Value.error);
        mWWWObjs.Remove(cur);
      }
      cur = next;
    }
  }

  /// <summary>
  /// Must run before players are added. It picks a game type from the room type, then an engine
  /// family, and wires the engine's output to SendMessage.
  /// </summary>
  public void Init(MpEventManager pEvManager, Room pRoom)
  {
    mEvManager = pEvManager;
    mRoom = pRoom;

    mGameEngine = null;
    // Default for any room type that matches no branch below.
    MPGameTypes gameType = MPGameTypes.GT01_Texas_Holdem;
    // Room types below StepPyramid map by offset: the room type value is added to
    // GT01_Texas_Holdem, for example a room type of 2 gives the enum value two past GT01. This
    // relies on the two numbering schemes lining up.
    if (pRoom.mRoomType < MpRoomTypes.MPRT05_StepPyramid)
    {
      gameType += pRoom.mRoomType;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT05_StepPyramid)
    {
      gameType = MPGameTypes.GT05_StepPyramid;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT07_OFCP || pRoom.mRoomType == MpRoomTypes.MPRT09_OFCPVariation)
    {
      // The OFCP and OFCP variation room types share one game type.
      gameType = MPGameTypes.GT20_OFCP;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT08_OFCPPineapple)
    {
      gameType = MPGameTypes.GT20_OFCPPineApple;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT10_RoyalTeenPatti)
    {
      gameType = MPGameTypes.GT30_Royal;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT11_Muflis)
    {
      gameType = MPGameTypes.GT31_Muflis;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT12_Fix_Alter)
    {
      gameType = MPGameTypes.GT32_Fix_Alter;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT13_1Assume)
    {
      gameType = MPGameTypes.GT33_1Assume;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT14_1Discard)
    {
      gameType = MPGameTypes.GT34_1Discard;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT15_Litti)
    {
      gameType = MPGameTypes.GT35_LittiJoker;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT16_CloseTo)
    {
      gameType = MPGameTypes.GT36_CloseTo;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT17_FixedJoker)
    {
      gameType = MPGameTypes.GT37_FixedJoker;
    }
    else if (pRoom.mRoomType == MpRoomTypes.MPRT18_FoldingJokers)
    {
      gameType = MPGameTypes.GT38_FoldingJokers;
    }
    else if( pRoom.mRoomType == MpRoomTypes.MPRT30_VariationTeenPatti)
    {
      gameType = MPGameTypes.GT30_Royal;
    }

    // Room types up to StepPyramid get the Texas engine and room types from RoyalTeenPatti upward
    // get the teen patti engine. Any room type in between gets no engine, which leaves mGameEngine
    // null so the guarded calls elsewhere do nothing.
    if (pRoom.mRoomType <= MpRoomTypes.MPRT05_StepPyramid)
    {
      mGameEngine = new TexasVariantsEngine();
      mGameEngine.Init(pRoom, gameType);
      // From here on, every message the engine emits comes back through SendMessage below.
      mGameEngine.AddMessageSender(this.SendMessage);
    }
    else if (pRoom.mRoomType >= MpRoomTypes.MPRT10_RoyalTeenPatti)
    {
      mGameEngine = new TeenPattiEngine();
      mGameEngine.Init(pRoom, gameType);
      mGameEngine.AddMessageSender(this.SendMessage);
    }

    // Caps bots at one plus a random draw bounded by 1 and the previous cap minus one; for
    // example, a draw of 2 gives a cap of 3. Calling Init again would draw against the reduced
    // cap.
    mMaxBotNum = 1 + UtilRNG.Rand(1, mMaxBotNum - 1);
  }

  /// <summary>
  /// Nonzero buy-in-max and auto-rebuy values in the request become true flags. The first assert
  /// requires the room not to already be over capacity.
  /// </summary>
  public bool AddPlayer(NetGameServer.AuthenticatedPlayer pPlayer, PlrGameData pGameData, MpokerMsg.ClientRequestsRoom pMatchRequest, MPMatchDataExtra pMatchData)
  {
    GenLog.Assert(mRoom.mPlayersInRoom <= mRoom.mRoomSize);
    GenLog.Assert(mGameEngine != null);
    return mGameEngine.AddPlayer(pPlayer.mPlayerID, pGameData.mChipsMoney, pGameData.mAraMoney, pPlayer.mName, pPlayer.mConnectionID, pPlayer.mPlayerType, pMatchRequest.mBuyInMax != 0, pMatchRequest.mAutoReBuy != 0, pMatchData);
  }

  /// <summary>
  /// A bot gets a tenth of its total cash as its refill amount (5000 gives 500), has first-time
  /// refill set to -1 and has both flags on. Its numeric ID goes where the human overload passes
  /// the connection ID.
  /// </summary>
  public bool AddPlayer(BotData pBotData)
  {
    MPMatchDataExtra matchData = new MPMatchDataExtra();
    matchData.mFirstTimeRefill = -1;
    matchData.mRefilCash = pBotData.mCashTotal/10;
    
    return mGameEngine.AddPlayer(pBotData.mIDStr, pBotData.mCashTotal, 0, pBotData.mDisplayName, pBotData.mIDNum, pBotData.mPlayerType, true, true, matchData);
  }

  public void PlayerDisconnected(string pPlayerID)
  {
    if (mGameEngine != null)
    {
      mGameEngine.PlayerDisconnected(pPlayerID);
    }
  }

  public void ReConnectPlayer(string pPlayerID, int pNewConnID)
  {
    if (mGameEngine != null)
    {
      mGameEngine.ReconnectPlayer(pPlayerID);
    }
  }

  /// <summary>
  /// Both RemovePlayer overloads end up removing by player ID.
  /// </summary>
  public void RemovePlayer(NetGameServer.AuthenticatedPlayer pPlayer)
  {
    if (mGameEngine != null)
    {
      mGameEngine.RemovePlayer(pPlayer.mPlayerID);
    }
  }

  public void RemovePlayer(string pPlayerID)
  {
    if (mGameEngine != null)
    {
      mGameEngine.RemovePlayer(pPlayerID);
    }
  }

  /// <summary>
  /// Safe to call while Update is draining, because both sides take mMsgQueueLock; the message is
  /// handled on the next Update.
  /// </summary>
  public void EnqueueMessage(System.Object pMsg, int pMsgType, string pPlayerID)
  {
    lock (mMsgQueueLock)
    {
      mMessageQueue.Enqueue(new RoomMsgQueue(pPlayerID, pMsgType, pMsg));
    }
  }

  //Methods

  //Get a List of all players (and observers) in the room who should receive the given message, optionally but excluding the player with the given ID
  private List<PlrMsgData> GetRecipientPlayerIDs(bool pIncludeObservers, bool pIncludeBots, string pIDToExclude)
  {
    List<PlrMsgData> playerIDs = new List<PlrMsgData>();
    foreach (Player p in mRoom.mPlayers)
    {
      if (string.IsNullOrEmpty(p.mPlayerID))
      {
        continue;
      }
      if (p.mPlayerType == Player.HUMANPLAYER || pIncludeBots)
      {
        if (p.mPlayerID != pIDToExclude)
        {
          playerIDs.Add(new PlrMsgData(p.mPlayerID, p.mPlayerType));
        }
      }
    }

    // Observers are appended as they are, without the exclusion or bot filters.
    if (pIncludeObservers && mRoom.mObservers.Count > 0)
    {
      playerIDs.AddRange(mRoom.mObservers);
    }

    return playerIDs;
  }

  //Get a List of all players (not including observers) in the room who should receive the given message, optionally but excluding the player with the given ID
  private List<PlrMsgData> GetRecipientPlayerIDs(string pPlayerIDToExclude, bool pIncludeBots)
  {
    List<PlrMsgData> playerIDs = new List<PlrMsgData>();

    foreach (Player p in mRoom.mPlayers)
    {
      if (!p.mIsInitialized || string.IsNullOrEmpty(p.mPlayerID))
      {
        continue;
      }
      if (p.mPlayerID != pPlayerIDToExclude)
      {
        if (pIncludeBots || p.mPlayerType == Player.HUMANPLAYER)
        {
          playerIDs.Add(new PlrMsgData(p.mPlayerID, p.mPlayerType));
        }
      }
    }
    return playerIDs;
  }

  private List<Player> GetPlayers(int pPlayerIxToExclude, bool pIncludeBots)
  {
    List<Player> players = new List<Player>();

    for (int i = 0; i < mRoom.mPlayers.Length; ++i)
    {
      if (string.IsNullOrEmpty(mRoom.mPlayers[i].mPlayerID) || i == pPlayerIxToExclude)
      {
        continue;
      }
      if (pIncludeBots || mRoom.mPlayers[i].mPlayerType == Player.HUMANPLAYER)
      {
        players.Add(mRoom.mPlayers[i]);
      }
    }
    return players;
  }

  /// <summary>
  /// Returns the seat indexes, as shorts, of occupied seats that the engine reports as pot
  /// contenders. The list is empty when there is no engine.
  /// </summary>
  private List<short> GetPlayingPlayerIndexes(string pPlrIDToExclude, bool pIncludeBots)
  {
    List<short> playerIxs = new List<short>();
    if (mGameEngine == null)
    {
      return playerIxs;
    }

    for (int i = 0; i < mRoom.mPlayers.Length; ++i)
    {
      Player p = mRoom.mPlayers[i];

      if (p.mPlayerID != null && p.mPlayerID != string.Empty && p.mPlayerID != pPlrIDToExclude)
      {
        if (pIncludeBots || p.mPlayerType == Player.HUMANPLAYER)
        {
          if (mGameEngine.PlayerIsAPotContender(i))
          {
            playerIxs.Add((short)i);
          }
        }
      }
    }
    return playerIxs;
  }

  /// <summary>
  /// Collects only seated computer players, plus the observers when asked for them.
  /// </summary>
  private List<PlrMsgData> GetBotIds(bool pIncludeObservers)
  {
    List<PlrMsgData> botIDs = new List<PlrMsgData>();

    foreach (Player p in mRoom.mPlayers)
    {
      if (p.mPlayerID != null && p.mPlayerID != string.Empty && p.mPlayerType == Player.COMPUTERPLAYER)
      {
        botIDs.Add(new PlrMsgData(p.mPlayerID, p.mPlayerType));
      }
    }

    if (pIncludeObservers && mRoom.mObservers.Count > 0)
    {
      botIDs.AddRange(mRoom.mObservers);
    }

    return botIDs;
  }

  //Get the observers of the room
  private List<PlrMsgData> GetObservers()
  {
    return mRoom.mObservers;
  }


  //Get the index of the player with the given ID
  public int GetPlayerIndexFromID(string pPlayerID)
  {
    if (string.IsNullOrEmpty(pPlayerID))
    {
      return -1;
    }

    for (int i = 0; i < mRoom.mPlayers.Length; ++i)
    {
      if (mRoom.mPlayers[i].mPlayerID == pPlayerID)
      {
        return i;
      }
    }
    return -1;
  }

  /// <summary>
  /// Runs only when the countdown has expired. A room with no humans has all its bots removed.
  /// Below the bot cap one bot is added; with more than four occupants and at least one non-human,
  /// one bot is removed.
  /// </summary>
  private void ManageBots(float pDt)
  {
    mAddPlayerTimer -= pDt;
    if (mAddPlayerTimer > 0)
    {
      return;
    }

    int humanCount = 0;
    foreach (Player p in mRoom.mPlayers)
    {
      if (p.mPlayerType == Player.HUMANPLAYER)
        ++humanCount;
    }
    //Room with only bots
    if (humanCount == 0)
    {
      // One REMOVEBOT event is sent per counted occupant, and each event carries the whole room
      // for the receiver to act on.
      if (mRoom.mPlayersInRoom > 0)
      {
        //Remove bots
        for (int i = 0; i < mRoom.mPlayersInRoom; ++i)
        {
          SendMessage(NetworkMessageIDs.SERVERMSG_REMOVEBOT, -1);
        }
      }
      //Reset length of time until next bot added.
      mAddPlayerTimer = 4.0f;
      return;
    }

    // For example, with a cap of 3 and 2 occupants, one ADDBOT event is sent and the next check
    // waits 3 to 20 seconds. The remove branch below does not reset the timer, so once expired the
    // checks run every frame.
    if (mRoom.mPlayersInRoom < mMaxBotNum)
    {
      //Not mimimum players for poker game yet: add bot
      SendMessage(NetworkMessageIDs.SERVERMSG_ADDBOT, -1);

      //!Randomly delay adding bot
      mAddPlayerTimer = UtilRNG.Rand(3, 20);
    }
    //!If more than 4 players only allow bot to be removed
    //!if not all players are human.
    else if (mRoom.mPlayersInRoom > 4
        && humanCount < mRoom.mPlayersInRoom)
    {
      SendMessage(NetworkMessageIDs.SERVERMSG_REMOVEBOT, -1);
    }
  }

  //Interface to allow message to be sent to network IDs either directly or indirectly via events
  public void SendMessage(short pMsgType, System.Object pObjData)
  {
    if (pMsgType == NetworkMessageIDs.SERVERMSG_SENDBLINDINFO)
    {
      ServerEvent pEvent = new ServerEvent();
      pEvent.mID = NetworkMessageIDs.SERVERMSG_SENDBLINDINFO;
      // The payload is the new player's seat index as a boxed int.
      int newPlayerIx = (int)pObjData;

      pEvent.mParams.AddLast(mRoom.mPlayers);
      pEvent.mParams.AddLast(mRoom.mObservers);
      pEvent.mParams.AddLast(newPlayerIx);
      pEvent.mParams.AddLast(true);

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_PLAYERPOS)
    {
      ServerEvent pEvent = new ServerEvent();
      short[] newPlayerOrder = null;
      int playerIx = -1;
      // The payload is either a full new seat order (short[]) or one seat index (boxed int). A
      // negative index with no array sends only the players and observers.
      if (pObjData is short[])
      {
        newPlayerOrder = (short[])pObjData;
      }
      else
      {
        playerIx = (int)pObjData;
      }

      pEvent.mID = NetworkMessageIDs.SERVERMSG_PLAYERPOS;

      pEvent.mParams.AddLast(mRoom.mPlayers);
      pEvent.mParams.AddLast(mRoom.mObservers.ToArray());

      if (playerIx >= 0)
      {
        pEvent.mParams.AddLast((short)playerIx);
      }
      else if (newPlayerOrder != null)
      {
        pEvent.mParams.AddLast(newPlayerOrder);
      }
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_VARIATIONPICKTIME)
    {
      // Only pair[1], the picker's seat index, is read here.
      object[] pair = (object[])pObjData;
      //int pPlayerIx, int pPickerIx
      int pPickerIx = (int)pair[1];

      short[] variationTypes = null;

      // A step pyramid room offers five room types to choose from, and a variation teen patti room
      // offers nine game types.
      if (mRoom.mRoomType == MpRoomTypes.MPRT05_StepPyramid)
      {
        variationTypes = new short[5];
        int v = 0;
        variationTypes[v++] = MpRoomTypes.MPRT01_TexasHoldem;
        variationTypes[v++] = MpRoomTypes.MPRT02_FourCardOmaha;
        variationTypes[v++] = MpRoomTypes.MPRT03_OmahaHiLo;

        variationTypes[v++] = MpRoomTypes.MPRT030_MoreIrish;
        variationTypes[v++] = MpRoomTypes.MPRT01_TexasCrazyPineApple;
      }
      else if (mRoom.mRoomType == MpRoomTypes.MPRT30_VariationTeenPatti)
      {
        variationTypes = new short[9];
        int v = 0;
        variationTypes[v++] = (short)MPGameTypes.GT30_Royal;
        variationTypes[v++] = (short)MPGameTypes.GT31_Muflis;
        variationTypes[v++] = (short)MPGameTypes.GT32_Fix_Alter;
        variationTypes[v++] = (short)MPGameTypes.GT33_1Assume;
        variationTypes[v++] = (short)MPGameTypes.GT34_1Discard;
        variationTypes[v++] = (short)MPGameTypes.GT35_LittiJoker;
        variationTypes[v++] = (short)MPGameTypes.GT36_CloseTo;
        variationTypes[v++] = (short)MPGameTypes.GT37_FixedJoker;
        variationTypes[v++] = (short)MPGameTypes.GT38_FoldingJokers;
      }

      // Any other room type leaves variationTypes null and trips this assert.
      GenLog.Assert(variationTypes != null);
      string pickerPlayerID = mRoom.mPlayers[pPickerIx].mPlayerID;

      ServerEvent anEventData = new ServerEvent(NetworkMessageIDs.SERVERMSG_VARIATIONPICKTIME, pPickerIx);

      anEventData.mParams.AddLast(new PlrMsgData(pickerPlayerID, mRoom.mPlayers[pPickerIx].mPlayerType));
      anEventData.mParams.AddLast(mGameEngine.mAllowedMoveTime);
      // Other humans get the notice without the picker, who is addressed separately through the
      // PlrMsgData above.
      anEventData.mParams.AddLast(GetRecipientPlayerIDs(pickerPlayerID, false).ToArray());
      anEventData.mParams.AddLast(mRoom.mObservers.ToArray());
      anEventData.mParams.AddLast(variationTypes);
      mEvManager.AddEvent(anEventData);

      GenLog.Log("Server: VARIATIONPICKTIME: {0}", mGameEngine.mAllowedMoveTime);

    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_SENDMSGTEXTPLAYER)
    {
      if (pObjData is MpokerMsg.ServerSendsMessageString)
      {
        MpokerMsg.ServerSendsMessageString textMsg = (MpokerMsg.ServerSendsMessageString)pObjData;
        ServerEvent pEvent = new ServerEvent(pMsgType);
        // A seat index of -1 broadcasts to seated humans and observers; any other index addresses
        // that one seat's player ID.
        if (textMsg.mPlayerIx == -1)
        {
          pEvent.mParams.AddLast(GetRecipientPlayerIDs(true, false, string.Empty).ToArray());
        }
        else
        {
          pEvent.mParams.AddLast(mRoom.mPlayers[textMsg.mPlayerIx].mPlayerID);
        }
        pEvent.mParams.AddLast(textMsg.mMessage);
        pEvent.mParams.AddLast(textMsg.mStatusCode);
        if (textMsg.mArgs != null)
        {
          pEvent.mParams.AddLast(textMsg.mArgs);
        }
        // Args and timer are appended only when present (non-null args, positive timer), so the
        // receiver must handle a varying parameter count.
        if (textMsg.mTimer > 0)
        {
          pEvent.mParams.AddLast(textMsg.mTimer);
        }
        mEvManager.AddEvent(pEvent);
      }
      else
      {
        PlrMsgData[] playerIDs = null;
        // List form: data[0] holds recipients, either as seat indexes or as ready PlrMsgData, and
        // data[1] holds the text message. Any other data[0] leaves the recipients null.
        List<object> data = (List<object>)pObjData;
        if (data[0] is int[])
        {
          int[] playerIxs = (int[])data[0];
          playerIDs = new PlrMsgData[playerIxs.Length];
          for (int i = 0; i < playerIxs.Length; ++i)
          {
            playerIDs[i].mPlayerID = mRoom.mPlayers[playerIxs[i]].mPlayerID;
            // Recipients given by seat index are all marked human, whatever their seat's actual
            // type.
            playerIDs[i].mPlayerType = Player.HUMANPLAYER;
          }
        }
        else if (data[0] is PlrMsgData[])
        {
          playerIDs = (PlrMsgData[])data[0];
        }
        MpokerMsg.ServerSendsMessageString textMsg = (MpokerMsg.ServerSendsMessageString)data[1];

        ServerEvent pEvent = new ServerEvent(pMsgType, playerIDs);

        pEvent.mParams.AddLast(textMsg.mMessage);
        pEvent.mParams.AddLast(textMsg.mStatusCode);
        if (textMsg.mArgs != null)
        {
          pEvent.mParams.AddLast(textMsg.mArgs);
        }
        if (textMsg.mTimer > 0)
        {
          pEvent.mParams.AddLast(textMsg.mTimer);
        }
        mEvManager.AddEvent(pEvent);
      }
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_SETPLAYERCHIPSMONEY)
    {
      ServerEvent pEvent = new ServerEvent();
      pEvent.mID = NetworkMessageIDs.SERVERMSG_SETPLAYERCHIPSMONEY;

      pEvent.mParams.AddLast(mRoom.mPlayers);
      // Carries the engine's current bet and its game type as an int along with all seats.
      pEvent.mParams.AddLast(mGameEngine.mBet);

      pEvent.mParams.AddLast((int)mGameEngine.mGameType);

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_SHOWBUTTONS)
    {
      // The payload is the dealer seat as a boxed int, sent to seated humans and observers.
      int pDealerIx = (int)pObjData;
      ServerEvent pEvent = new ServerEvent(pMsgType);

      pEvent.mParams.AddLast(GetRecipientPlayerIDs(true, false, string.Empty).ToArray());
      pEvent.mParams.AddLast(pDealerIx);

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_TIPSDEALER)
    {
      TPAllowedMoveData pAllowedData = (TPAllowedMoveData)pObjData;

      // Addressed to the seat the engine currently has as mover.
      Player p = mRoom.mPlayers[mGameEngine.mMoverIx];
      ServerEvent pEvent = new ServerEvent(pMsgType);

      pEvent.mParams.AddLast(new PlrMsgData(p.mPlayerID, p.mPlayerType));
      pEvent.mParams.AddLast(pAllowedData);

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_YOURTURNTIPSDEALER)
    {
      int pPlrIx = (int)pObjData;

      // Every seated human and observer is told whose dealer-tip turn it is.
      List<PlrMsgData> recipients = GetRecipientPlayerIDs(true, false, string.Empty);

      ServerEvent pEvent = new ServerEvent(pMsgType, recipients.ToArray());
      pEvent.mParams.AddLast(pPlrIx);

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_PLAYERBACKFROMBREAK)
    {
      // Unboxing needs a boxed short here; a boxed int payload would throw.
      short pPlrIx = (short)pObjData;
      Player p = mRoom.mPlayers[pPlrIx];

      ServerEvent pEvent = new ServerEvent(pMsgType);

      pEvent.mParams.AddLast(new PlrMsgData(p.mPlayerID, p.mPlayerType));

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_PLAYERBREAK)
    {
      string pPlayerID = (string)pObjData;

      ServerEvent pEvent = new ServerEvent();
      pEvent.mID = pMsgType;

      pEvent.mParams.AddLast(pPlayerID);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_ADDCOMMCARDREQUEST)
    {
      // pair[0] is the movers' seat indexes and pair[1] a boxed long amount; the ADDCARDREQUEST
      // branch below expects a boxed short in pair[0] instead.
      object[] pair = (object[])pObjData;
      short[] pMoverIxs = (short[])pair[0];


      ServerEvent pEvent = new ServerEvent();
      pEvent.mID = pMsgType;
      pEvent.mParams.AddLast(mRoom.mPlayers);
      pEvent.mParams.AddLast(pMoverIxs);
      pEvent.mParams.AddLast((long)pair[1]);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_ADDCARDREQUEST)
    {
      object[] pair = (object[])pObjData;
      short pMoverIx = (short)pair[0];

      ServerEvent pEvent = new ServerEvent();
      pEvent.mID = pMsgType;
      pEvent.mParams.AddLast(mRoom.mPlayers);
      pEvent.mParams.AddLast(pMoverIx);
      pEvent.mParams.AddLast((long)pair[1]);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_YOURANTEBETREQUEST)
    {
      MpAllowedMoveData pAllowedData = (MpAllowedMoveData)pObjData;

      Player p = mRoom.mPlayers[mGameEngine.mMoverIx];
      ServerEvent pEvent = new ServerEvent(pMsgType);

      pEvent.mParams.AddLast(new PlrMsgData(p.mPlayerID, p.mPlayerType));
      pEvent.mParams.AddLast(pAllowedData);

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_ADDPLAYERCARDSCOMMANDREQUEST)
    {
      short[] pPlrIxs = (short[])pObjData;

      ServerEvent pEvent = new ServerEvent();
      pEvent.mID = pMsgType;
      pEvent.mParams.AddLast(mRoom.mPlayers);
      pEvent.mParams.AddLast(pPlrIxs);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_ADDPLAYERCARDREQUEST)
    {
      short pPlrIx = (short)pObjData;

      ServerEvent pEvent = new ServerEvent();
      pEvent.mID = pMsgType;
      pEvent.mParams.AddLast(mRoom.mPlayers);
      pEvent.mParams.AddLast(pPlrIx);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_ADDBESTCARDSREQUEST)
    {
      MpPlayingCard[] pCommCards = (MpPlayingCard[])pObjData;

      ServerEvent pEvent = new ServerEvent();
      pEvent.mID = pMsgType;
      pEvent.mParams.AddLast(mRoom.mPlayers);
      pEvent.mParams.AddLast(pCommCards);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_SENDMINRAISE)
    {
      // Unboxing needs a boxed ulong, matching SERVERMSG_CREATESIDEPOTENTRIES below.
      ulong pPotCash = (ulong)pObjData;

      ServerEvent pEvent = new ServerEvent(pMsgType, mRoom.mPlayers);
      pEvent.mParams.AddLast(pPotCash);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_ADDPLAYERCARDS)
    {
      PlrMsgData[] pPlayerIDs = null;
      short[] pPlrIxs = null;
      // A short[] payload sends the listed seats' cards to every initialized human seat and to
      // observers. An object[] payload sends them only to the seats in pair[1], with a one-element
      // default array in place of observers.
      bool includeObservers = true;
      if (pObjData is short[])
      {
        pPlrIxs = (short[])pObjData;
        pPlayerIDs = GetRecipientPlayerIDs(string.Empty, false).ToArray();
      }
      else if (pObjData is object[])
      {
        includeObservers = false;
        object[] pair = (object[])pObjData;
        pPlrIxs = (short[])pair[0];
        short[] pPlayersToSend = (short[])pair[1];

        pPlayerIDs = new PlrMsgData[pPlayersToSend.Length];
        for (int i = 0; i < pPlayersToSend.Length; ++i)
        {
          pPlayerIDs[i].mPlayerID = mRoom.mPlayers[pPlayersToSend[i]].mPlayerID;
          pPlayerIDs[i].mPlayerType = mRoom.mPlayers[pPlayersToSend[i]].mPlayerType;
        }
      }


      // The arrays are sized from the first listed seat's card count. For example, 3 seats with 2
      // cards each gives 6 slots, and card k of the j-th listed seat lands at j*2+k.
      int arrSize = pPlrIxs.Length * mRoom.mPlayers[pPlrIxs[0]].mCards.Length;
      short[] suites = new short[arrSize];
      short[] vals = new short[arrSize];

      int cardIx = 0;
      foreach (short ix in pPlrIxs)
      {
        Player p = mRoom.mPlayers[ix];

        for (int i = 0; i < p.mCards.Length; ++i)
        {
          suites[cardIx] = p.mCards[i].mSuite;
          vals[cardIx] = p.mCards[i].mVal;
          cardIx++;
        }
      }

      ServerEvent pEvent = new ServerEvent(pMsgType, pPlayerIDs);
      if (includeObservers)
      {
        pEvent.mParams.AddLast(mRoom.mObservers.ToArray());
      }
      else
      {
        pEvent.mParams.AddLast(new PlrMsgData[1]);
      }
      pEvent.mParams.AddLast(pPlrIxs);
      pEvent.mParams.AddLast(vals);
      pEvent.mParams.AddLast(suites);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_POTWINNER)
    {
      MpPotWinner potWinner = (MpPotWinner)pObjData;

      GenLog.Log("Server: Winner: {0}, Winnings: {1}, Winning Cards: {2}", potWinner.mIx, potWinner.mWinnings, NetGameUtil.DumpToString(potWinner.mHand.mBestHand));

      // The best hand is split into parallel suit and value arrays with the same card order.
      int numSuites = potWinner.mHand.mBestHand.Length;
      short[] pSuites = new short[numSuites];
      short[] pVals = new short[numSuites];
      for (int i = 0; i < numSuites; ++i)
      {
        pSuites[i] = potWinner.mHand.mBestHand[i].mSuite;
        pVals[i] = potWinner.mHand.mBestHand[i].mVal;
      }

      ServerEvent pEvent = new ServerEvent(pMsgType, mRoom.mPlayers);
      // With no observers, an array of one entry with an empty ID and type -1 is sent, so the
      // event always has an observers parameter.
      if (mRoom.mObservers.Count > 0)
      {
        pEvent.mParams.AddLast(mRoom.mObservers.ToArray());
      }
      else
      {
        pEvent.mParams.AddLast(new PlrMsgData[] { new PlrMsgData(string.Empty, -1) });
      }

      pEvent.mParams.AddLast(potWinner.mIx);
      pEvent.mParams.AddLast(potWinner.mHand.mHandType);
      pEvent.mParams.AddLast(potWinner.mWinnings);
      pEvent.mParams.AddLast(pSuites);
      pEvent.mParams.AddLast(pVals);
      pEvent.mParams.AddLast(mRoom.mPlayers[potWinner.mIx].mCashGame);

      // Joker substitutions and jokers are appended only when non-null, making the parameter count
      // vary.
      if (potWinner.mJokerSubs != null)
      {
        pEvent.mParams.AddLast(potWinner.mJokerSubs);
      }
      if (potWinner.mJokers != null)
      {
        pEvent.mParams.AddLast(potWinner.mJokers);
      }

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_ADDCOMMUNITYCARDS)
    {
      // Unlike most branches, this one includes bots, and the contender indexes include bot seats
      // too.
      ServerEvent pEvent = new ServerEvent(pMsgType, GetRecipientPlayerIDs(string.Empty, true).ToArray());
      pEvent.mParams.AddLast(GetObservers().ToArray());
      pEvent.mParams.AddLast(GetPlayingPlayerIndexes(string.Empty, true).ToArray());
      pEvent.mParams.AddLast(mRoom.mPlayers);
      mEvManager.AddEvent(pEvent);

    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_SENDSPECIALBUYIN)
    {
      int pPlrIx = (int)pObjData;
      ServerEvent pEvent = new ServerEvent(pMsgType, mRoom.mPlayers[pPlrIx].mPlayerID);
      pEvent.mParams.AddLast(mRoom.mPlayers[pPlrIx].mPlayerType);

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_YOURTURNSHOWCARDS)
    {
      int pPlrIx = -1;
      short[] pCards = null;
      // The object[] form carries the seat index and the cards to show. The int form uses the
      // current mover when the index is negative.
      if (pObjData is object[])
      {
        object[] pair = (object[])pObjData;
        pPlrIx = (int)pair[0];
        pCards = (short[])pair[1];
      }
      else
      {
        pPlrIx = (int)pObjData;
        if (pPlrIx < 0)
        {
          pPlrIx = mGameEngine.mMoverIx;
        }
      }
      // The acting player is excluded from the recipients, who are the other humans plus the
      // observers.
      string pPlayerID = mRoom.mPlayers[pPlrIx].mPlayerID;
      ServerEvent pEvent = new ServerEvent(pMsgType, GetRecipientPlayerIDs(pPlayerID, false).ToArray());
      pEvent.mParams.AddLast(GetObservers().ToArray());

      pEvent.mParams.AddLast(pPlrIx);
      pEvent.mParams.AddLast(mGameEngine.mAllowedMoveTime);

      if (pCards != null)
      {
        pEvent.mParams.AddLast(pCards);
      }

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_YOURTURN)
    {
      int pPlrIx = (int)pObjData;

      // Recipients are the seats the engine reports as pot contenders, with no human filter, so
      // bot seats are included.
      List<Player> pPlayers = new List<Player>();
      for (int i = 0; i < mRoom.mPlayers.Length; ++i)
      {
        if (mGameEngine.PlayerIsAPotContender(i))
        {
          pPlayers.Add(mRoom.mPlayers[i]);
        }
      }

      ServerEvent pEvent = new ServerEvent(pMsgType, pPlayers.ToArray());
      pEvent.mParams.AddLast(pPlrIx);
      pEvent.mParams.AddLast(mGameEngine.mAllowedMoveTime);

      pEvent.mParams.AddLast(GetPlayingPlayerIndexes(string.Empty, true).ToArray());

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_YOURTURNPAYSPECIALBUYIN)
    {
      int pPlrIx = (int)pObjData;
      // Only exactly -1 is replaced by the current mover here, whereas the show-cards branch
      // replaces any negative index.
      if (pPlrIx == -1)
      {
        pPlrIx = mGameEngine.mMoverIx;
      }
      string pPlayerID = mRoom.mPlayers[pPlrIx].mPlayerID;
      ServerEvent pEvent = new ServerEvent(pMsgType, GetRecipientPlayerIDs(pPlayerID, false).ToArray());
      pEvent.mParams.AddLast(GetObservers().ToArray());
      pEvent.mParams.AddLast(pPlrIx);

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_SHOWDOWN)
    {
      // Sends the contending seats' Player objects, from which the receiver reads their state.
      List<Player> pPlayers = new List<Player>();
      for (int i = 0; i < mRoom.mPlayers.Length; ++i)
      {
        if (mGameEngine.PlayerIsAPotContender(i))
        {
          pPlayers.Add(mRoom.mPlayers[i]);
        }
      }

      ServerEvent pEvent = new ServerEvent(pMsgType, pPlayers.ToArray());
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_RESETCARDS)
    {
      ServerEvent pEvent = new ServerEvent(pMsgType, GetRecipientPlayerIDs(string.Empty, false).ToArray());
      // The bot IDs plus observers are sent alongside the human recipients, followed by the game
      // type as a short.
      pEvent.mParams.AddLast(GetBotIds(true).ToArray());
      pEvent.mParams.AddLast((short)(MPGameTypes)pObjData);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_SENDPLAYERCASHREFILLINFO)
    {
      PlayerCashRefillData[] pPlrRefillData = (PlayerCashRefillData[])pObjData;

      ServerEvent pEvent = new ServerEvent(pMsgType, pPlrRefillData);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_REMOVEPLAYER)
    {
      int pPlrIx = (int)pObjData;
      ServerEvent pEvent = new ServerEvent(pMsgType, GetRecipientPlayerIDs(string.Empty, false).ToArray());
      pEvent.mParams.AddLast(GetObservers().ToArray());
      pEvent.mParams.AddLast(pPlrIx);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_ADDPLAYER)
    {
      int pPlrIx = (int)pObjData;
      ServerEvent pEvent = new ServerEvent(pMsgType, GetRecipientPlayerIDs(string.Empty, false).ToArray());
      pEvent.mParams.AddLast(GetObservers().ToArray());
      pEvent.mParams.AddLast(pPlrIx);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_CLIENTCONNECTIONINFO)
    {
      string[] pArgs = (string[])pObjData;
      ServerEvent pEvent = new ServerEvent(pMsgType, pArgs[0]);
      // Convert.ToInt16 throws FormatException for non-numeric text and OverflowException outside
      // the short range.
      pEvent.mParams.AddLast(System.Convert.ToInt16(pArgs[1]));

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_CREATESIDEPOTENTRIES)
    {
      ulong pCommulativeBetAmt = (ulong)pObjData;

      ServerEvent pEvent = new ServerEvent(pMsgType, mRoom.mPlayers);
      pEvent.mParams.AddLast(pCommulativeBetAmt);

      mEvManager.AddEvent(pEvent);

    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_SENDRAKEINFO)
    {
      // Produces no event; pData[0] is the MpRake and pData[1] whether zero-bet winners are
      // reported.
      object[] pData = (object[])pObjData;
      MpRake pRake = (MpRake)pData[0];
      SendRakeToServer(pRake, (bool)pData[1]);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_CHECKSTARTGAME)
    {
      ServerEvent pEvent = new ServerEvent(pMsgType, mRoom.mPlayers);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_BOTLOGINDATA)
    {
      ServerEvent pEvent = new ServerEvent(pMsgType, mRoom);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_REMOVEBOT)
    {
      // Carries the whole room, which is the form ManageBots relies on when it asks for removals.
      ServerEvent pEvent = new ServerEvent(pMsgType, mRoom);
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_BOTMSGTOSERVER)
    {
      string playerID = (string)pObjData;
      ServerEvent pEvent = new ServerEvent(pMsgType, playerID);
      pEvent.mParams.AddLast(true);

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_YOURTURNNOTIFY)
    {
      //int pPlrIx, int pPlrToNotify : 2 players are needed for this message to be useful.
      object[] pair = (object[])pObjData;
      int pPlrIx = (int)pair[0];
      int pPlrToNotify = (int)pair[1];
      // Addressed only to the player being notified, showing the mover's display name and allowed
      // move time.
      string playerID = mRoom.mPlayers[pPlrToNotify].mPlayerID;

      ServerEvent pEvent = new ServerEvent(NetworkMessageIDs.SERVERMSG_YOURTURNNOTIFY, playerID);
      pEvent.mParams.AddLast(mRoom.mPlayers[pPlrIx].mDisplayName);
      pEvent.mParams.AddLast(mGameEngine.mAllowedMoveTime);
      mEvManager.AddEvent(pEvent);

    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_DROPSTART)
    {
      object[] pData = (object[])pObjData;

      // The engine's object[] is passed through unchanged, followed by seated humans and
      // observers; DROPEND does the same.
      ServerEvent pEvent = new ServerEvent(pMsgType, pData);
      pEvent.mParams.AddLast(GetRecipientPlayerIDs(true, false, string.Empty).ToArray());
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_DROPEND)
    {
      object[] pData = (object[])pObjData;

      ServerEvent pEvent = new ServerEvent(pMsgType, pData);
      pEvent.mParams.AddLast(GetRecipientPlayerIDs(true, false, string.Empty).ToArray());
      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_DROPCARDS)
    {
      object[] pData = (object[])pObjData;

      // pData is gameType (boxed short), dealer seat (boxed short) and a variation object[]. The
      // dealer is excluded from the broadcast and named separately.
      short gameType = (short)pData[0];
      short dealerIx = (short)pData[1];
      object[] pVar = (object[])pData[2];

      ServerEvent pEvent = new ServerEvent(pMsgType, gameType);
      pEvent.mParams.AddLast(dealerIx);
      pEvent.mParams.AddLast(pVar);
      pEvent.mParams.AddLast(new PlrMsgData(mRoom.mPlayers[dealerIx].mPlayerID, mRoom.mPlayers[dealerIx].mPlayerType));
      pEvent.mParams.AddLast(GetRecipientPlayerIDs(true, false, mRoom.mPlayers[dealerIx].mPlayerID).ToArray());

      mEvManager.AddEvent(pEvent);

    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_SWAPCARDS)
    {
      object[] pData = (object[])pObjData;

      // Same payload shape as DROPCARDS, but here everyone including the dealer receives the
      // broadcast.
      short gameType = (short)pData[0];
      short dealerIx = (short)pData[1];
      object[] pVar = (object[])pData[2];

      ServerEvent pEvent = new ServerEvent(pMsgType, gameType);
      pEvent.mParams.AddLast(dealerIx);
      pEvent.mParams.AddLast(pVar);
      pEvent.mParams.AddLast(GetRecipientPlayerIDs(true, false, string.Empty).ToArray());

      mEvManager.AddEvent(pEvent);
    }
    else if (pMsgType == NetworkMessageIDs.SERVERMSG_REMOVECOMMUNITYCARDSONCE)
    {
      object[] pData = (object[])pObjData;
      // The payload must be boxed as string, short and long exactly, in that order.
      string pPlayerID = (string)pData[0];
      short pPlrIx = (short)pData[1];
      long pTipAmount = (long)pData[2];

      ServerEvent pEvent = new ServerEvent(pMsgType, pPlayerID);
      pEvent.mParams.AddLast(pPlrIx);
      pEvent.mParams.AddLast(pTipAmount);
      pEvent.mParams.AddLast(GetRecipientPlayerIDs(true, false, string.Empty).ToArray());

      mEvManager.AddEvent(pEvent);
    }
    else
    {
      GenLog.LogWarning(this.GetType().Name + ": SendMessage(): Warning: no provision for sending message of type: " + pMsgType);
    }
  }

  //Handles a queued message from a player or bot
  public void HandleMessage(RoomMsgQueue pMsg)
  {
    if (pMsg.mMsg is MpokerMsg.ClientMove)
    {
      if (mGameEngine != null)
      {
        MpokerMsg.ClientMove moveMsg = (MpokerMsg.ClientMove)pMsg.mMsg;
        for (int i = 0; i < mRoom.mPlayers.Length; ++i)
        {
          if (pMsg.mPlayerID == mRoom.mPlayers[i].mPlayerID)
          {
            mGameEngine.HandleMove(moveMsg.mMoveType, moveMsg.mBetValue, i, false);
            break;
          }
        }
      }

    }
    else if (pMsg.mMsg is MpokerMsg.GenIntData)
    {
      MpokerMsg.GenIntData pInt = (MpokerMsg.GenIntData)pMsg.mMsg;
      if (pMsg.mMsgID == (int)NetworkMessageIDs.Client.ClientPickedVariations)
      {
        if (mGameEngine != null)
        {
          mGameEngine.PickVariation(pInt.mVal, false);
        }
      }
      else if (pMsg.mMsgID == (int)NetworkMessageIDs.Client.ClientWantsSeeCards)
      {
        for (int i = 0; i < mRoom.mPlayers.Length; ++i)
        {

          if (mRoom.mPlayers[i].mPlayerID == pMsg.mPlayerID)
          {
            // Only the see-cards request is passed the sender's seat index; the side-show requests
            // rely on the player ID.
            mGameEngine.PlayerRequest(pMsg.mPlayerID, "SeeCards", i);
            break;
          }
        }
      }
      else if (pMsg.mMsgID == (int)NetworkMessageIDs.Client.ClientWantsSideShow)
      {
        mGameEngine.PlayerRequest(pMsg.mPlayerID, "SideShow", null);
      }
      else if (pMsg.mMsgID == (int)NetworkMessageIDs.Client.ClientSideShowResponds)
      {
        mGameEngine.PlayerRequest(pMsg.mPlayerID, "SideShowResult", pInt.mVal);
      }

    }
    else if (pMsg.mMsg is MpokerMsg.GenMiscVec)
    {
      MpokerMsg.GenMiscVec pVec = (MpokerMsg.GenMiscVec)pMsg.mMsg;
      if (pMsg.mMsgID == (int)NetworkMessageIDs.Client.ClientWantsToLeaveRoom)
      {
        //! Player Leave Room
        if (mGameEngine != null)
        {
          mGameEngine.RemovePlayer(pMsg.mPlayerID);
        }
      }
      else if (pMsg.mMsgID == (int)NetworkMessageIDs.Client.ClientWantsToSitOut)
      {
        if (mGameEngine != null)
        {
          mGameEngine.PlayerStandsUp(pMsg.mPlayerID);
        }
      }
      else if (pMsg.mMsgID == (int)NetworkMessageIDs.Client.ClientSendsGameOptions)
      {
        if (mGameEngine != null)
        {
          // The five arrays are packed in the fixed order shorts, ints, longs, floats, strings for
          // the engine to read by position.
          object[] data = new object[5] { pVec.mShorts, pVec.mInts, pVec.mLongs, pVec.mFloats, pVec.mStrings };
          mGameEngine.PlayerRequest(pMsg.mPlayerID, "ClientSendsGameOptions", data);
        }
      }
      else if (pMsg.mMsgID == (int)NetworkMessageIDs.Client.ClientSendsTipsDealer)
      {
        if (mGameEngine != null)
        {
          object[] data = new object[5] { pVec.mShorts, pVec.mInts, pVec.mLongs, pVec.mFloats, pVec.mStrings };
          mGameEngine.PlayerRequest(pMsg.mPlayerID, "ClientSendsTipsDealer", data);
        }
      }
    }
    else if (pMsg.mMsg is MpokerMsg.GenDualShortVec)
    {
      MpokerMsg.GenDualShortVec pData = (MpokerMsg.GenDualShortVec)pMsg.mMsg;
      if (pMsg.mMsgID == (int)NetworkMessageIDs.Client.ClientDropCard)
      {
        if (mGameEngine != null)
        {
          mGameEngine.HandleCardDrop(pMsg.mPlayerID, pData.mShortVec1, pData.mShortVec2);
        }
      }
    }
    else if (pMsg.mMsg is MpokerMsg.GenText)
    {
      MpokerMsg.GenText pData = (MpokerMsg.GenText)pMsg.mMsg;
      if (pMsg.mMsgID == (int)NetworkMessageIDs.Client.ClientWantsToSendBubbleText)
      {
        int plrIx = GetPlayerIndexFromID(pMsg.mPlayerID);
        // An observer (stood up, not seated) has no seat to show the bubble at.
        if (plrIx < 0)
          return;

        // The bubble goes to seated humans, the sender included, and to observers, with the
        // sender's seat index and display name.
        ServerEvent pEvent = new ServerEvent(NetworkMessageIDs.SERVERMSG_SENDBUBBLETEXT, GetRecipientPlayerIDs(string.Empty, false).ToArray());
        pEvent.mParams.AddLast(GetObservers().ToArray());
        pEvent.mParams.AddLast(pData.mText);
        pEvent.mParams.AddLast(plrIx);
        pEvent.mParams.AddLast(mRoom.mPlayers[plrIx].mDisplayName);
        pEvent.mParams.AddLast(20.0f);
        mEvManager.AddEvent(pEvent);
      }
    }
    else if (pMsg.mMsg is MpokerMsg.ClientSendsReBuyInfo)
    {
      MpokerMsg.ClientSendsReBuyInfo buyInMsg = (MpokerMsg.ClientSendsReBuyInfo)pMsg.mMsg;
      mGameEngine.RefillPlayerCash(pMsg.mPlayerID, buyInMsg.mBuyInCash, buyInMsg.mAutoReBuy);
    }
    else if (pMsg.mMsg is MpokerMsg.GenMiscMsgHolder)
    {
      MpokerMsg.GenMiscMsgHolder pData = (MpokerMsg.GenMiscMsgHolder)pMsg.mMsg;

      GenLog.Log("Client: NetGameRoom: Message Received: {0}", NetworkMessageIDs.ToStr(pData.mMsgID));

      if (pData.mMsgID == (int)NetworkMessageIDs.Client.ClientSendsState)
      {
        string[] stateNames =
        {
        "Logo",
        "Login",
        "Game Selection",
        "Main Menu",
        "GamePlay"
      };

        MpokerMsg.GenShortData sstateData = (MpokerMsg.GenShortData)pData.mMsg;
        // mVal indexes stateNames, with 0 as "Logo" through 4 as "GamePlay".
        GenLog.Log("Client: NetGameRoom: {0}: State {1}", NetworkMessageIDs.ToStr(pData.mMsgID), stateNames[sstateData.mVal]);
      }
      else if (pData.mMsgID == (int)NetworkMessageIDs.Client.ClientArrowTicked)
      {
        // The seat is matched by the holder's mPlrID rather than the queued sender ID, and the
        // loop does not stop, so every matching seat gets the flag.
        if (mGameEngine != null)
        {
          for (int i = 0; i < mRoom.mPlayers.Length; ++i)
          {
            if (mRoom.mPlayers[i].mPlayerID == pData.mPlrID)
            {
              MpokerMsg.GenIntData configMsg = (MpokerMsg.GenIntData)pData.mMsg;
              mRoom.mPlayers[i].mConfigFlag = configMsg.mVal;
            }
          }
        }
      }

    }
  }

  /// <summary>
  /// Reads parameters in order through one enumerator. A missing trailing parameter keeps its
  /// default, such as a move type of -1, a bet of -1 or null card vectors.
  /// </summary>
  public void HandleMessage(ServerEvent pEvent)
  {
    System.Collections.IEnumerator paramIter = pEvent.mParams.GetEnumerator();

    if (pEvent.mID == (int)NetworkMessageIDs.Client.ClientPickedVariations)
    {
      if (mGameEngine != null && paramIter.MoveNext())
      {
        mGameEngine.PickVariation((short)paramIter.Current, false);
      }

    }
    else if (pEvent.mID == (int)NetworkMessageIDs.Client.ClientMove)
    {
      if (mGameEngine != null)
      {
        string playerID = string.Empty;
        short pMoveType = -1;
        long betValue = -1;
        if (paramIter.MoveNext()) { playerID = (string)paramIter.Current; }
        if (paramIter.MoveNext()) { pMoveType = (short)(paramIter.Current); }
        if (paramIter.MoveNext()) { betValue = (long)(paramIter.Current); }

        for (int i = 0; i < mRoom.mPlayers.Length; ++i)
        {
          if (playerID == mRoom.mPlayers[i].mPlayerID)
          {
            mGameEngine.HandleMove(pMoveType, betValue, i, false);
            break;
          }
        }
      }

    }
    else if (pEvent.mID == (int)NetworkMessageIDs.Client.ClientDropCard)
    {

      if (mGameEngine != null)
      {
        string playerID = string.Empty;
        short[] pShortVec1 = null, pShortVec2 = null;
        if (paramIter.MoveNext()) { playerID = (string)paramIter.Current; }
        if (paramIter.MoveNext()) { pShortVec1 = (short[])paramIter.Current; }
        if (paramIter.MoveNext()) { pShortVec2 = (short[])paramIter.Current; }


        mGameEngine.HandleCardDrop(playerID, pShortVec1, pShortVec2);

      }
    }
  }

  /// <summary>
  /// Makes two passes over the matched bets, one to count the qualifying players and one to fill
  /// the JSON array, then posts the report to three URLs. For example, with bets [100, 0, 50], wins
  /// [0, 300, 0] and zero bets allowed, all three qualify; without zero bets only positions 0 and 2
  /// do, and they fill entries 0 and 1.
  /// </summary>
  public void SendRakeToServer(MpRake pRake, bool pAllowZeroBets)
  {
    //Count players who can be added to rake report
    int numPlayers = 0;
    // Position in MpRake's parallel arrays, advanced for every bet whether or not the player
    // qualifies.
    int x = 0;
    foreach (long betAmt in pRake.mPlayerMatchedBets)
    {
      // Must stay identical to the test in the second pass, or the array size will not match the
      // entries written. Negative bets never qualify.
      if (betAmt > 0 || (pAllowZeroBets && betAmt >= 0 && pRake.mPlayerPotWins[x] > 0))
      {
        ++numPlayers;
      }
      ++x;
    }


    // Serialize Raw Data to JSON;
    DataToJson json;
    json = new DataToJson();
    json.Players = new PlayerDataToDOJson[numPlayers];
    // Next free slot in json.Players; it lags x whenever a player is skipped.
    int plrIx = 0;
    x = 0;
    EarningTotalStats earningStats = new EarningTotalStats(0);
    foreach (long betAmt in pRake.mPlayerMatchedBets)
    {
      bool addRake = betAmt > 0 || (pAllowZeroBets && betAmt >= 0 && pRake.mPlayerPotWins[x] > 0);
      if (!addRake)
      {
        ++x;
        continue;
      }

      json.Players[plrIx] = new PlayerDataToDOJson();
      json.Players[plrIx].amt = betAmt;
      json.Players[plrIx].player_id = pRake.mPlayerIDs[x];
      json.Players[plrIx].contribution = pRake.mPlrRakes[x];
      json.Players[plrIx].mPotWin = pRake.mPlayerPotWins[x];

      //BEGIN ANALYTICS TEST CODE
      earningStats.mTotalBets += betAmt;
      earningStats.mTotalRake += pRake.mPlrRakes[x];
      //END ANALYTICS TEST CODE

      ++x;
      ++plrIx;
    }

    json.mPreflop = pRake.mPreflop;
    json.mMaxRake = pRake.mRakeMax;
    json.mRakePercent = pRake.mRakePercent;
    json.mTotalRakeUncap = pRake.mTotalRakeUncap;
    json.mGameType = pRake.mGameType;
    // -1 marks the pot and bet limits as not set for game types that carry no teen patti data.
    json.mMaxPotLimit = -1;
    json.mMaxPlrBetLimit = -1;





    if (NetGameUtil.IsGameTypeTeenPattiVariants(pRake.mGameType))
    {
      // Teen patti variant reports must carry MpTeenPattiJSONData in mGameSpecificData, or this
      // cast throws.
      MpTeenPattiJSONData pJsonGameData = (MpTeenPattiJSONData)pRake.mGameSpecificData;
      json.mMaxPotLimit = pJsonGameData.mMaxPotLimit;
      json.mMaxPlrBetLimit = pJsonGameData.mMaxPlrBetLimit;

    }

    // Pretty-printed JSON becomes the player_detail form field.
    string data = JsonUtility.ToJson(json, true);
    WWWForm form = new WWWForm();
    // The long total rake is cast to int, so values outside the int range wrap under the default
    // unchecked conversion.
    form.AddField("rack_amt", (int)pRake.mTotalRake);
    form.AddField("player_detail", data);

    GenLog.Log("{0} DataUpdate Sent: {1}", this.GetType().FullName, data);

    // The same form is posted to the first three configured upload URLs. A request that reports no
    // error at once is kept in mWWWObjs, so Update can log later failures and drop it when done.
    WWW jsonRakeWWW = new WWW(NetGameServer.mInstance.mRakeUploadURLs[0], form);

    //! Rakes Analytics
    if (!string.IsNullOrEmpty(jsonRakeWWW.error))
    {
      GenLog.LogError("{0}: Failed to upload data to server: {1}", this.GetType().Name, jsonRakeWWW.error);
    }
    else
    {
      mWWWObjs.AddLast(jsonRakeWWW);
    }


    // Second configured upload URL, handled like the first.
    WWW jsonRakeWWWRunscope = new WWW(NetGameServer.mInstance.mRakeUploadURLs[1], form);
    if (!string.IsNullOrEmpty(jsonRakeWWWRunscope.error))
    {
      GenLog.LogError("{0}: Failed to upload data to server: {1}", this.GetType().Name, jsonRakeWWWRunscope.error);
    }
    else
    {
      mWWWObjs.AddLast(jsonRakeWWWRunscope);
    }

    // Local host
    WWW jsonRakeWWWLocalHost = new WWW(NetGameServer.mInstance.mRakeUploadURLs[2], form);
    if (!string.IsNullOrEmpty(jsonRakeWWWLocalHost.error))
    {
      GenLog.LogError("{0}: Failed to upload data to server: {1}", this.GetType().Name, jsonRakeWWWLocalHost.error);
    }
    else
    {
      mWWWObjs.AddLast(jsonRakeWWWLocalHost);
    }
  }
}
