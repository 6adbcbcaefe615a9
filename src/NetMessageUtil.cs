/*
 * Turns incoming Unity networking messages into ServerEvent objects for the rest of the client.
 * CreateServerEvent is the one public entry: it compares the message type with NetworkMessageIDs
 * constants and then either decodes the body inline or hands it to a private helper. Most branches
 * read a typed MpokerMsg body, ask ClientMessageSender whether its message number should be
 * processed, record that number with TryAddMessageNoToAck, and return null when processing is
 * refused. Decoded values go into the event's constructor payload and mParams in a fixed order.
 * Acknowledgements, unlisted types and refused messages yield null, and Texas round-start data is
 * written into a shared cache instead.
 */
using UnityEngine;
using UnityEngine.Networking;
/// <summary>
/// Holds no state of its own. Calling these methods still changes two outside stores: the
/// message-number records in ClientMessageSender, which are updated even when null is returned, and
/// the play parameters held by GenLocalDataCache.
/// </summary>
public static class NetMessageUtil
{
    /// <summary>
    /// Builds an event whose mID is the raw message type and adds no payload. Helpers that use it
    /// append every value to mParams themselves, so the first parameter is whatever they add first.
    /// It does not touch the message body, so it can be called before or after ReadMessage.
    /// </summary>
    static ServerEvent CreateEvent(NetworkMessage pMsg)
    {
        return new ServerEvent()
        {
            mID = pMsg.msgType
        };
    }

    /// <summary>
    /// Each matching branch returns at once, so the mix of if and else-if does not change which
    /// branch runs: the first matching type wins. Returns null for an unlisted type, for a server
    /// acknowledgement, and whenever ShouldProcessMessage refuses the message number. Callers must
    /// therefore treat null as "nothing to handle", not as an error.
    /// </summary>
    public static ServerEvent CreateServerEvent(NetworkMessage pMsg)
    {
        if (pMsg.msgType == NetworkMessageIDs.ServerSendOppData)
            return NetMessageUtil.HandleOpponentDataReceived(pMsg);
        if (pMsg.msgType == NetworkMessageIDs.ServerSendPerRoundData)
            return NetMessageUtil.HandlePerRoundDataReceived(pMsg);
        if (pMsg.msgType == NetworkMessageIDs.ServerSendPickGameType)
        {
            // The pick request's game options become the constructor payload, and its pick time is
            // appended as the next parameter.
            MpokerMsg.ServerSendClientGamePickRequest aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendClientGamePickRequest>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            // ShouldProcessMessage is asked before TryAddMessageNoToAck records the number, so its
            // answer depends only on numbers recorded earlier. TryAddMessageNoToAck runs whether
            // or not the message will be processed, so a refused message still has its number
            // passed on. Most branches below repeat this pair of calls in this same order.
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, aMsg.mGameOptions);
            lServerEvent.mParams.AddLast(aMsg.mPickTime);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendRoundDataTexas)
            return NetMessageUtil.HandleTexasRoundDataReceived(pMsg);
        if (pMsg.msgType == NetworkMessageIDs.ServerSendSingleMoveTexas || pMsg.msgType == NetworkMessageIDs.ServerSendMultipleMovesTexas)
            return NetMessageUtil.HandleTexasHoldemMovesFromServer(pMsg);
        if (pMsg.msgType == NetworkMessageIDs.ServerSendStartMove)
            return NetMessageUtil.StartMove(pMsg);
        if (pMsg.msgType == NetworkMessageIDs.ServerSendDealCards)
            return NetMessageUtil.StartDealingCards(pMsg);
        if (pMsg.msgType == NetworkMessageIDs.ServerSendRatholeData)
        {
            // GenIntData carries one integer, mVal, which becomes the whole event payload. The
            // same message shape is decoded by several other branches and helpers further down.
            MpokerMsg.GenIntData aMsg = pMsg.ReadMessage<MpokerMsg.GenIntData>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            return new ServerEvent(pMsg.msgType, aMsg.mVal);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsMessageString)
        {
            MpokerMsg.ServerSendsMessageString aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsMessageString>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // The whole decoded message is the constructor payload, and its status code is also
            // appended on its own as the next parameter.
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, aMsg);
            lServerEvent.mParams.AddLast(aMsg.mStatusCode);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsCommunityCards)
            return GetCommunityCards(pMsg);
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsBettingRoundDone)
            return BettingRoundEnd(pMsg);
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsShowCards)
            return ShowTheCardsTexas(pMsg);
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsWinners)
            return ShowWinner(pMsg);
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsNewGameStart)
            return NewGameStart(pMsg);
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsPlayerLeftRoom)
            return PlayerLeftRoom(pMsg);
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsPlayerStandsUP)
            return PlayerBecomesObserver(pMsg);
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsStopMove || pMsg.msgType == NetworkMessageIDs.ServerSendsStopWait || pMsg.msgType == NetworkMessageIDs.ServerSendsVariationText)
        {
            // Stop-move, stop-wait and variation-text messages share this branch. The event keeps
            // the original msgType as its id, so readers can still tell the three apart even
            // though each payload is just mVal.
            MpokerMsg.GenIntData aMsg = pMsg.ReadMessage<MpokerMsg.GenIntData>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            return new ServerEvent(pMsg.msgType, aMsg.mVal);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsRoomStats)
        {
            // Room stats are logged at debug level on arrival, before the message-number check, so
            // the log line appears even for a message that is then refused.
            GenLog.LogDebug("CreateServerEvent(): Room Stats Recieved");
            MpokerMsg.ServerSendsRoomStats aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsRoomStats>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // Parameter order: mCurPlr as the constructor payload, then mMaxPlr, mRoomType,
            // mBetLvl and mNoOfActiveRooms. The order of the AddLast calls fixes each value's
            // position in mParams, so reordering them changes what any reader finds at each
            // position.
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, aMsg.mCurPlr);
            lServerEvent.mParams.AddLast(aMsg.mMaxPlr);
            lServerEvent.mParams.AddLast(aMsg.mRoomType);
            lServerEvent.mParams.AddLast(aMsg.mBetLvl);
            lServerEvent.mParams.AddLast(aMsg.mNoOfActiveRooms);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsMovingPlrId)
        {
            MpokerMsg.ServerSendsMovingPlrId aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsMovingPlrId>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // The payload is mPlrIx, followed by mMoveTime and then mData.
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, aMsg.mPlrIx);
            lServerEvent.mParams.AddLast(aMsg.mMoveTime);
            lServerEvent.mParams.AddLast(aMsg.mData);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsPickCardsToDrop)
        {
            MpokerMsg.ServerSendsDropCardData aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsDropCardData>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // mSuite and mRanks are parallel arrays: entry i of each becomes card i. The array
            // length comes from mSuite, so mRanks needs at least that many entries, and an empty
            // mSuite gives an empty card array, not null.
            MpPlayingCard[] lCards = new MpPlayingCard[aMsg.mSuite.Length];
            for (var lCardIx = 0; lCardIx < aMsg.mSuite.Length; lCardIx++)
            {
                lCards[lCardIx].mSuite = aMsg.mSuite[lCardIx];
                lCards[lCardIx].mVal = aMsg.mRanks[lCardIx];
                // CalcBits runs only after both mSuite and mVal are set, so it works from the
                // card's final suite and value.
                lCards[lCardIx].CalcBits();
            }
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, lCards);
            // mNumCardsToDrop is cast to int, so the stored parameter is an int rather than the
            // message field's own type. mMoveTime and mPlrs follow it in that order.
            lServerEvent.mParams.AddLast((int)aMsg.mNumCardsToDrop);
            lServerEvent.mParams.AddLast(aMsg.mMoveTime);
            lServerEvent.mParams.AddLast(aMsg.mPlrs);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsWaitMsg)
        {
            MpokerMsg.ServerSendsWaitMsg aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsWaitMsg>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // The wait message puts mPlrIx first, then mMoveTime, then the text in mMessage.
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, aMsg.mPlrIx);
            lServerEvent.mParams.AddLast(aMsg.mMoveTime);
            lServerEvent.mParams.AddLast(aMsg.mMessage);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsCardsToDrop)
        {
            MpokerMsg.GenDualShortVec aMsg = pMsg.ReadMessage<MpokerMsg.GenDualShortVec>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // GenDualShortVec carries two parallel short arrays: mShortVec1 gives each card's
            // suite and mShortVec2 its value. Arrays of length three give three cards. Length zero
            // gives an empty card array, and the event is still returned.
            MpPlayingCard[] lCards = new MpPlayingCard[aMsg.mShortVec1.Length];
            for (var lCardIx = 0; lCardIx < aMsg.mShortVec1.Length; lCardIx++)
            {
                lCards[lCardIx].mSuite = aMsg.mShortVec1[lCardIx];
                lCards[lCardIx].mVal = aMsg.mShortVec2[lCardIx];
                lCards[lCardIx].CalcBits();
            }
            return new ServerEvent(pMsg.msgType, lCards);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsChatText)
        {
            MpokerMsg.GenText aMsg = pMsg.ReadMessage<MpokerMsg.GenText>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // The chat text is the constructor payload, followed by mSender, mSenderName and
            // mTimer in that order.
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, aMsg.mText);
            lServerEvent.mParams.AddLast(aMsg.mSender);
            lServerEvent.mParams.AddLast(aMsg.mSenderName);
            lServerEvent.mParams.AddLast(aMsg.mTimer);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsSideShowMessage)
        {
            MpokerMsg.GenStringVec aMsg = pMsg.ReadMessage<MpokerMsg.GenStringVec>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // The whole string vector is the payload, followed by mStatusCode and then mTimer.
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, aMsg.mStrVec);
            lServerEvent.mParams.AddLast(aMsg.mStatusCode);
            lServerEvent.mParams.AddLast(aMsg.mTimer);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsRebuyOptions)
        {
            MpokerMsg.ServerSendsRebuyOptions aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsRebuyOptions>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // Rebuy options put mBetMin first, then mBetMax, then mTotalCash.
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, aMsg.mBetMin);
            lServerEvent.mParams.AddLast(aMsg.mBetMax);
            lServerEvent.mParams.AddLast(aMsg.mTotalCash);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendRoomConfig)
        {
            MpokerMsg.RoomConfigData aMsg = pMsg.ReadMessage<MpokerMsg.RoomConfigData>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // mTableState is the payload. Seven values follow in the order written below, ending
            // with mBuyInMinxs, and readers must use that same order.
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, aMsg.mTableState);
            lServerEvent.mParams.AddLast(aMsg.mRakeValues);
            lServerEvent.mParams.AddLast(aMsg.mRakeMax);
            lServerEvent.mParams.AddLast(aMsg.mBlindMin);
            lServerEvent.mParams.AddLast(aMsg.mBlindRounds);
            lServerEvent.mParams.AddLast(aMsg.mPotMax);
            lServerEvent.mParams.AddLast(aMsg.mMaxBuyIns);
            lServerEvent.mParams.AddLast(aMsg.mBuyInMinxs);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsPlayerPlayStats1)
        {
            MpokerMsg.GenMiscVec aMsg = pMsg.ReadMessage<MpokerMsg.GenMiscVec>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // Play stats put mInts first and mShorts last, whereas HandleGenMiscVec puts mShorts
            // first. Readers of these event types must look for the same GenMiscVec fields at
            // different positions.
            ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, aMsg.mInts);
            lServerEvent.mParams.AddLast(aMsg.mLongs);
            lServerEvent.mParams.AddLast(aMsg.mFloats);
            lServerEvent.mParams.AddLast(aMsg.mStrings);
            lServerEvent.mParams.AddLast(aMsg.mShorts);
            return lServerEvent;

        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsPassChanged)
        {
            MpokerMsg.ServerSendsPassChanged aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsPassChanged>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // The payload is the single mIsPassChangeSuccess field.
            return new ServerEvent(pMsg.msgType, aMsg.mIsPassChangeSuccess);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsTableOptions)
        {
            // Public and private table options decode the same message type into the same layout,
            // with the whole message as payload. Only the event id tells them apart.
            MpokerMsg.ServerSendsTableOptions aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsTableOptions>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            return new ServerEvent(pMsg.msgType, aMsg);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsPrivateTableOptions)
        {
            MpokerMsg.ServerSendsTableOptions aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsTableOptions>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            return new ServerEvent(pMsg.msgType, aMsg);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsTPGameStats)
        {
            // The whole decoded stats message is the payload, so readers take its fields directly
            // from that object.
            MpokerMsg.ServerSendsTPGameStats aMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsTPGameStats>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            return new ServerEvent(pMsg.msgType, aMsg);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsPlayerConnectedStatus)
        {
            MpokerMsg.GenShortVec aMsg = pMsg.ReadMessage<MpokerMsg.GenShortVec>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // Connected status is passed on as the raw short vector, with no further decoding
            // here.
            return new ServerEvent(pMsg.msgType, aMsg.mShortVec);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsGameOptionsRequest)
        {
            // Options requests, options info and dealer tips all decode a GenMiscVec into the same
            // layout: mShorts, mInts, mLongs, mFloats, mStrings.
            return NetMessageUtil.HandleGameOptionsRequestFromServer(pMsg);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsGameOptionsInfo)
        {
            return NetMessageUtil.HandleGenMiscVec(pMsg);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsDealerTip)
        {
            return NetMessageUtil.HandleGenMiscVec(pMsg);			
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsAck)
        {
            // Acknowledgements skip the ShouldProcessMessage check and produce no event. The
            // acknowledged numbers go to AckReceivedStore, and control then falls through to the
            // final return null.
            MpokerMsg.GenShortVec aMsg = pMsg.ReadMessage<MpokerMsg.GenShortVec>();
            GenLog.Assert(aMsg != null, "aMsg != null");
            ClientMessageSender.AckReceivedStore(aMsg.mShortVec);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsStartMoveTeenPatti)
        {
            return StartMoveTeenPatti(pMsg);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsPlayerSeenCards)
        {
            return HandlePlayerSeenStatusMsg(pMsg);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsBlindRoundsEnded)
        {
            // Unlike its neighbours, this branch has no null assert. It builds the event with
            // CreateEvent and appends mVal as the first parameter, instead of passing it to the
            // ServerEvent constructor.
            MpokerMsg.GenIntData aMsg = pMsg.ReadMessage<MpokerMsg.GenIntData>();
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(aMsg.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(aMsg.mMsgNumber);
            if (!lShouldProcess)
                return null;
            ServerEvent lServerEvent = CreateEvent(pMsg);
            lServerEvent.mParams.AddLast(aMsg.mVal);
            return lServerEvent;
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsSingleMoveTeenPatti || pMsg.msgType == NetworkMessageIDs.ServerSendsMultipleMovesTeenPatti)
        {
            return HandleTeenPattiMovesFromServer(pMsg);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsBootAmountCollected)
        {
            return BootAmountCollect(pMsg);
        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsFoldPlayer)
        {
            return PlayerFolded(pMsg);
        }
        // Reached for any message type not listed above, and after an acknowledgement has been
        // stored.
        return null;
    }

    /// <summary>
    /// Checks and records the message number before building the event. It then appends six values
    /// in a fixed order: mCurPlayerIx, mIx, mName, mPicID, mCash and mPlayingStatus.
    /// </summary>
    static ServerEvent HandleOpponentDataReceived(NetworkMessage pMsg)
    {
        var lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsOpponentData>();
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        var lServerEvent = CreateEvent(pMsg);
        if (lServerEvent == null)
            return null;
        lServerEvent.mParams.AddLast(lMsg.mCurPlayerIx);
        lServerEvent.mParams.AddLast(lMsg.mIx);
        lServerEvent.mParams.AddLast(lMsg.mName);
        lServerEvent.mParams.AddLast(lMsg.mPicID);
        lServerEvent.mParams.AddLast(lMsg.mCash);
        lServerEvent.mParams.AddLast(lMsg.mPlayingStatus);
        return lServerEvent;
    }

    /// <summary>
    /// Builds the event before the message-number check. If the check refuses the message, that
    /// event is dropped and null is returned, so the only lasting effect is the number recorded by
    /// TryAddMessageNoToAck. An accepted message gets mIx and then mCash.
    /// </summary>
    static ServerEvent HandlePerRoundDataReceived(NetworkMessage pMsg)
    {
        var lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsPerRoundData>();
        var lServerEvent = CreateEvent(pMsg);
        if (lServerEvent == null)
            return null;
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        lServerEvent.mParams.AddLast(lMsg.mIx);
        lServerEvent.mParams.AddLast(lMsg.mCash);
        return lServerEvent;
    }

    /// <summary>
    /// Decodes the Texas round-start message into the shared play parameters rather than into the
    /// event.
    /// </summary>
    static ServerEvent HandleTexasRoundDataReceived(NetworkMessage pMsg)
    {
        var lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendClientTexasRoundStart>();

        // The assert guards the parallel-array rule used below: card i takes suite mSuite[i] and
        // number mCardNum[i], so both arrays must be the same length.
        GenLog.Assert(lMsg.mCardNum.Length == lMsg.mSuite.Length, "aMsg.mCardNum.Length == aMsg.mSuite.Length");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        // Fields are written into the object returned by GetPlayParamServer, and only after the
        // message-number check passes, so a refused message leaves that cache as it was. Later
        // readers see bet, cash, game type, bet type, room state and blind status from this round.
        var lPlayIParam = GenLocalDataCache.GetPlayParamServer();
        lPlayIParam.mBet = lMsg.mBet;
        lPlayIParam.mGameCash = lMsg.mCashBuyIn;
        lPlayIParam.mGameType = lMsg.mGameType;
        lPlayIParam.mPlayerBetType = lMsg.mBetType;
        lPlayIParam.mPlayerStateInRoom = lMsg.mPlayerStateInRoom;
        lPlayIParam.mBlindStatus = lMsg.mBlindStatus;
        // This is cleared first, so a round with no dealt cards leaves null and not the previous
        // round's cards. An empty card list, or the server's single -1 card for a seat without
        // cards, gives null, not an empty array.
        lPlayIParam.mCards = null;
        if (lMsg.mCardNum.Length > 0 && lMsg.mCardNum[0] >= 0)
        {
            lPlayIParam.mCards = new MpPlayingCard[lMsg.mCardNum.Length];
            for (var lIx = 0; lIx < lMsg.mCardNum.Length; lIx++)
            {
                // Cards here go through the two-argument MpPlayingCard constructor. The other card
                // builders in this file set mSuite and mVal by hand and call CalcBits.
                lPlayIParam.mCards[lIx] = new MpPlayingCard(lMsg.mSuite[lIx], lMsg.mCardNum[lIx]);
            }
        }
        // A new event is built that carries only the message id. The round details reach the rest
        // of the client through the cache written above, not through mParams.
        return CreateEvent(pMsg);
    }

    /// <summary>
    /// Turns both Texas move messages into three parallel arrays, appended in order: mover ids, bet
    /// types, bet cashes. A single move with mover 3, bet type 2 and cash 500 becomes {3}, {2} and
    /// {500}. That is the same shape a one-entry multiple-move message gives, so readers handle
    /// both types alike.
    /// </summary>
    static ServerEvent HandleTexasHoldemMovesFromServer(NetworkMessage pMsg)
    {
        // The event is built before the body is read. If the message is then refused, the event is
        // dropped and null is returned.
        var lEvent = CreateEvent(pMsg);
        short[] lMoverIds = null;
        short[] lBetTypes = null;
        long[] lBetCashes = null;
        if (pMsg.msgType == NetworkMessageIDs.ServerSendSingleMoveTexas)
        {
            var lMoveSingle = pMsg.ReadMessage<MpokerMsg.ServerSendsMoveSingle>();
            GenLog.Assert(lMoveSingle != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMoveSingle.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(lMoveSingle.mMsgNumber);
            if (!lShouldProcess)
                return null;

            lMoverIds = new[]
                { lMoveSingle.mMoverId};
            lBetTypes = new[]
                { lMoveSingle.mBetType};
            lBetCashes = new[]
                { lMoveSingle.mBetCash };

        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendMultipleMovesTexas)
        {
            var lMovesMultiple = pMsg.ReadMessage<MpokerMsg.ServerSendsMovesMultiple>();
            GenLog.Assert(lMovesMultiple != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMovesMultiple.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(lMovesMultiple.mMsgNumber);
            if (!lShouldProcess)
                return null;
            // The multiple-move arrays are passed on as they are, not copied, and index i of each
            // array describes the same move.
            lMoverIds = lMovesMultiple.mMoverId;
            lBetTypes = lMovesMultiple.mBetType;
            lBetCashes = lMovesMultiple.mBetCash;
        }
        // Both known types fill all three arrays. A call with any other type would append three
        // nulls.
        lEvent.mParams.AddLast(lMoverIds);
        lEvent.mParams.AddLast(lBetTypes);
        lEvent.mParams.AddLast(lBetCashes);
        return lEvent;
    }

    static ServerEvent StartDealingCards(NetworkMessage pMsg)
    {
        // The deal-cards event carries only mVal as its payload.
        var lMsg = pMsg.ReadMessage<MpokerMsg.GenIntData>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        return new ServerEvent(pMsg.msgType, lMsg.mVal);
    }

    static ServerEvent HandlePlayerSeenStatusMsg(NetworkMessage pMsg)
    {
        // Same layout as the other GenIntData events, but with no null assert before mMsgNumber is
        // read.
        var lMsg = pMsg.ReadMessage<MpokerMsg.GenIntData>();
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        return new ServerEvent(pMsg.msgType, lMsg.mVal);
    }

    static ServerEvent StartMoveTeenPatti(NetworkMessage pMsg)
    {
        // Teen Patti move data leaves out Texas's mCallBetValue and adds fields of its own, so the
        // two StartMove layouts cannot be read with one index scheme.
        var lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsMoveDataTeenPatti>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        var lEvent = CreateEvent(pMsg);
        // Ten values are appended in this order: mAllowedMoves, mMoveTime, mMaxRaise,
        // mMinimumRaise, mRaiseIncrement, mGameCashLeft, mMaxRaiseSeen, mMinRaiseSeen,
        // mPlayerStatus, mRaiseIncrementSeen. Inserting a value shifts every later position.
        lEvent.mParams.AddLast(lMsg.mAllowedMoves);
        lEvent.mParams.AddLast(lMsg.mMoveTime);
        lEvent.mParams.AddLast(lMsg.mMaxRaise);
        lEvent.mParams.AddLast(lMsg.mMinimumRaise);
        lEvent.mParams.AddLast(lMsg.mRaiseIncrement);
        lEvent.mParams.AddLast(lMsg.mGameCashLeft);
        lEvent.mParams.AddLast(lMsg.mMaxRaiseSeen);
        lEvent.mParams.AddLast(lMsg.mMinRaiseSeen);
        lEvent.mParams.AddLast(lMsg.mPlayerStatus);
        lEvent.mParams.AddLast(lMsg.mRaiseIncrementSeen);

        return lEvent;
    }

    /// <summary>
    /// Uses the same array layout as the Texas move handler, plus a fourth parameter, the pot cash.
    /// For a multiple-move message that is one pot value, not one per move.
    /// </summary>
    static ServerEvent HandleTeenPattiMovesFromServer(NetworkMessage pMsg)
    {
        var lEvent = CreateEvent(pMsg);
        short[] lMoverIds = null;
        short[] lBetTypes = null;
        long[] lBetCashes = null;
        // -1 is kept only if neither branch runs. Both known message types overwrite it with the
        // message's mPotCash.
        long lPotCash = -1;
        if (pMsg.msgType == NetworkMessageIDs.ServerSendsSingleMoveTeenPatti)
        {
            var lMoveSingle = pMsg.ReadMessage<MpokerMsg.ServerSendsMoveSingle>();
            GenLog.Assert(lMoveSingle != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMoveSingle.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(lMoveSingle.mMsgNumber);
            if (!lShouldProcess)
                return null;

            lMoverIds = new[]
                { lMoveSingle.mMoverId};
            lBetTypes = new[]
                { lMoveSingle.mBetType};
            lBetCashes = new[]
                { lMoveSingle.mBetCash };
            lPotCash = lMoveSingle.mPotCash;

        }
        else if (pMsg.msgType == NetworkMessageIDs.ServerSendsMultipleMovesTeenPatti)
        {
            var lMovesMultiple = pMsg.ReadMessage<MpokerMsg.ServerSendsMovesMultiple>();
            GenLog.Assert(lMovesMultiple != null, "aMsg != null");
            bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMovesMultiple.mMsgNumber);
            ClientMessageSender.TryAddMessageNoToAck(lMovesMultiple.mMsgNumber);
            if (!lShouldProcess)
                return null;
            lMoverIds = lMovesMultiple.mMoverId;
            lBetTypes = lMovesMultiple.mBetType;
            lBetCashes = lMovesMultiple.mBetCash;
            lPotCash = lMovesMultiple.mPotCash;
        }
        lEvent.mParams.AddLast(lMoverIds);
        lEvent.mParams.AddLast(lBetTypes);
        lEvent.mParams.AddLast(lBetCashes);
        lEvent.mParams.AddLast(lPotCash);
        return lEvent;
    }

    static ServerEvent StartMove(NetworkMessage pMsg)
    {
        // The Texas start-move event gets seven values after the id: mAllowedMoves, mMoveTime,
        // mCallBetValue, mMaxRaise, mMinimumRaise, mRaiseIncrement, mGameCashLeft.
        var lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsMoveDataTexas>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        // The event is created only after the message-number check, so a refused message builds
        // nothing.
        var lEvent = CreateEvent(pMsg);
        lEvent.mParams.AddLast(lMsg.mAllowedMoves);
        lEvent.mParams.AddLast(lMsg.mMoveTime);
        lEvent.mParams.AddLast(lMsg.mCallBetValue);
        lEvent.mParams.AddLast(lMsg.mMaxRaise);
        lEvent.mParams.AddLast(lMsg.mMinimumRaise);
        lEvent.mParams.AddLast(lMsg.mRaiseIncrement);
        lEvent.mParams.AddLast(lMsg.mGameCashLeft);
        return lEvent;
    }

    static ServerEvent GetCommunityCards(NetworkMessage pMsg)
    {
        // Builds cards from the parallel arrays mSuite and mCardNum. The length of mCardNum sets
        // the count, so an empty list gives an event holding an empty array.
        var lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsCommunityCards>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        MpPlayingCard[] lCards = new MpPlayingCard[lMsg.mCardNum.Length];
        for (var lIx = 0; lIx < lMsg.mCardNum.Length; lIx++)
        {
            lCards[lIx].mSuite = lMsg.mSuite[lIx];
            lCards[lIx].mVal = lMsg.mCardNum[lIx];
            lCards[lIx].CalcBits();
        }

        var lEvent = CreateEvent(pMsg);
        // The cards are the first and only entry in mParams, not the constructor payload, because
        // this event comes from CreateEvent.
        lEvent.mParams.AddLast(lCards);
        return lEvent;
    }

    static ServerEvent BootAmountCollect(NetworkMessage pMsg)
    {
        // Reads the same message type as BettingRoundEnd and uses only its mPotCash, so the two
        // events differ only in their id.
        MpokerMsg.ServerSendsBettingRoundDone lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsBettingRoundDone>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        return new ServerEvent(pMsg.msgType, lMsg.mPotCash);
    }

    static ServerEvent PlayerFolded(NetworkMessage pMsg)
    {
        MpokerMsg.GenIntData lMsg = pMsg.ReadMessage<MpokerMsg.GenIntData>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        return new ServerEvent(pMsg.msgType, lMsg.mVal);
    }

    static ServerEvent BettingRoundEnd(NetworkMessage pMsg)
    {
        // The event payload is the pot total taken from the round-done message.
        var lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsBettingRoundDone>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        return new ServerEvent(pMsg.msgType, lMsg.mPotCash);
    }

    static ServerEvent ShowTheCardsTexas(NetworkMessage pMsg)
    {
        //extract the message
        var lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsShowCards>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        // Passes the raw mRanks and mSuite arrays after mPlrIx, ranks first, without building
        // MpPlayingCard values, unlike ShowWinner.
        var lServerEvent = new ServerEvent(pMsg.msgType, lMsg.mPlrIx);
        lServerEvent.mParams.AddLast(lMsg.mRanks);
        lServerEvent.mParams.AddLast(lMsg.mSuite);
        return lServerEvent;
    }

    static ServerEvent ShowWinner(NetworkMessage pMsg)
    {
        // The winner event is mPlrIx followed by mHandType, mWinCash, the built cards, mName,
        // mGameCash and mJokerSubs.
        var lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsWinners>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        MpPlayingCard[] lCards = new MpPlayingCard[lMsg.mSuite.Length];
        for (var lIx = 0; lIx < lMsg.mRanks.Length; lIx++)
        {
            // Card i takes suite mSuite[i] and rank mRanks[i]. CalcBits runs once both are set.
            lCards[lIx].mSuite = lMsg.mSuite[lIx];
            lCards[lIx].mVal = lMsg.mRanks[lIx];
            lCards[lIx].CalcBits();
        }
        var lServerEvent = new ServerEvent(pMsg.msgType, lMsg.mPlrIx);
        lServerEvent.mParams.AddLast(lMsg.mHandType);
        lServerEvent.mParams.AddLast(lMsg.mWinCash);
        lServerEvent.mParams.AddLast(lCards);
        lServerEvent.mParams.AddLast(lMsg.mName);
        lServerEvent.mParams.AddLast(lMsg.mGameCash);
        lServerEvent.mParams.AddLast(lMsg.mJokerSubs);

        return lServerEvent;
    }

    static ServerEvent NewGameStart(NetworkMessage pMsg)
    {
        var lMsg = pMsg.ReadMessage<MpokerMsg.ServerSendsNewGameStart>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        // The payload is mPlrIx, and mPlayerStates is the only extra parameter.
        var lServerEvent = new ServerEvent(pMsg.msgType, lMsg.mPlrIx);
        lServerEvent.mParams.AddLast(lMsg.mPlayerStates);
        return lServerEvent;
    }

    static ServerEvent PlayerLeftRoom(NetworkMessage pMsg)
    {
        var lMsg = pMsg.ReadMessage<MpokerMsg.GenIntData>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        // The payload is mVal from the player-left message.
        return new ServerEvent(pMsg.msgType, lMsg.mVal);
    }

    static ServerEvent PlayerBecomesObserver(NetworkMessage pMsg)
    {
        var lMsg = pMsg.ReadMessage<MpokerMsg.GenIntData>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
        {
            return null;
        }
        // The payload is mVal, the same single-integer layout as the player-left event.
        return new ServerEvent(pMsg.msgType, lMsg.mVal);
    }


    static ServerEvent HandleGameOptionsRequestFromServer(NetworkMessage pMsg)
    {
        MpokerMsg.GenMiscVec lMsg = pMsg.ReadMessage<MpokerMsg.GenMiscVec>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        // The request layout is mShorts as payload, then mInts, mLongs, mFloats and mStrings.
        ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, lMsg.mShorts);
        lServerEvent.mParams.AddLast(lMsg.mInts);
        lServerEvent.mParams.AddLast(lMsg.mLongs);
        lServerEvent.mParams.AddLast(lMsg.mFloats);
        lServerEvent.mParams.AddLast(lMsg.mStrings);
        return lServerEvent;
    }

    /// <summary>
    /// Shared by options-info and dealer-tip messages, so both event types have the same parameter
    /// positions. The layout is the same as HandleGameOptionsRequestFromServer, but not the same as
    /// the play-stats branch.
    /// </summary>
    static ServerEvent HandleGenMiscVec(NetworkMessage pMsg)
    {
        MpokerMsg.GenMiscVec lMsg = pMsg.ReadMessage<MpokerMsg.GenMiscVec>();
        GenLog.Assert(lMsg != null, "aMsg != null");
        bool lShouldProcess = ClientMessageSender.ShouldProcessMessage(lMsg.mMsgNumber);
        ClientMessageSender.TryAddMessageNoToAck(lMsg.mMsgNumber);
        if (!lShouldProcess)
            return null;
        ServerEvent lServerEvent = new ServerEvent(pMsg.msgType, lMsg.mShorts);
        lServerEvent.mParams.AddLast(lMsg.mInts);
        lServerEvent.mParams.AddLast(lMsg.mLongs);
        lServerEvent.mParams.AddLast(lMsg.mFloats);
        lServerEvent.mParams.AddLast(lMsg.mStrings);
        return lServerEvent;
    }
}
