/*
 * Drives the client's table scenes without any server. The constructor resets the engine, points
 * persistentDataPath at a fresh temp folder and creates the tagged event-manager and disabled
 * GameClient objects, kept across scene loads. It then gives ClientMessageSender an unconnected
 * NetworkClient and registers the scenes. Each test loads a table with Sit, feeds server events
 * through Event and presses UI handlers directly. Results are read from Text, Image, Animator and
 * CanvasGroup objects found by path. What the client sends is read back with Sent from
 * ClientMessageSender's store of messages awaiting an ack.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The table scenes as `host client` builds them, fed the events NetMessageUtil makes of the
/// server's messages: what their Texts/Images show and what ClientMessageSender sends (an
/// unconnected client keeps each message in its resend store).
/// </summary>
[Collection("Engine")]
public class TableTests : IDisposable
{
	readonly MpEventManager mEvents;

	public TableTests()
	{
		EngineLoop.Reset();
		// A new folder for each test, so local data cached by one test never reaches the next.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tabletests-" + Guid.NewGuid().ToString("N"));
		GenLocalDataCache.Init();
		GameObject aEm = new GameObject("MpClientEventManager");
		aEm.tag = "MpClientEventManager";
		mEvents = aEm.AddComponent<MpEventManager>();
		// Both objects survive the LoadScene that Sit performs.
		UnityEngine.Object.DontDestroyOnLoad(aEm);
		GameObject aNc = new GameObject("NetworkClient");
		aNc.tag = "NetworkClient";
		// The GameClient component exists (RebuyDialogBuysBackIn sets a field on it) but is
		// disabled.
		aNc.AddComponent<GameClient>().enabled = false;
		UnityEngine.Object.DontDestroyOnLoad(aNc);
		// The client never connects, so each sent message stays in the awaiting-ack store, where
		// Sent reads it.
		ClientMessageSender.Init(new NetworkClient());
		ClientScenes.Register();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}

	/// <summary>
	/// Each frame advances engine time by 0.05 s, with no real-time sleep; 20 frames make one
	/// second of game time.
	/// </summary>
	static void Tick(int pFrames = 1)
	{
		for (int i = 0; i < pFrames; i++)
			EngineLoop.Tick(0.05f);
	}

	static GameObject Find(string pPath) { return ClientHost.Find(pPath); }

	static T Get<T>(string pPath) where T : Component { return Find(pPath).GetComponent<T>(); }
	static string Text(string pPath) { return Get<Text>(pPath).text; }
	static string Lang(string pKey) { return SmartLocalization.LanguageManager.Instance.GetTextValue(pKey); }

	/// <summary>The table scene, seated at pOwnSeat with one opponent (pName) at pOppSeat.</summary>
	void Sit(string pScene, int pOwnSeat, int pOppSeat, string pName)
	{
		SceneManager.LoadScene(pScene);
		// Two frames let the loaded scene build its objects before the first event arrives.
		Tick(2);
		Event(NetworkMessageIDs.ServerSendOppData, pOwnSeat, new short[] { (short)pOppSeat }, new string[] { pName }, new string[] { "" }, new long[] { 500 }, new short[] { 1 });
	}

	/// <summary>
	/// Parameters are queued in the order given, and the handler takes them in that order. The
	/// literal suffixes (L, f, short casts) fix the type each value is boxed as. One frame then
	/// lets the event be handled.
	/// </summary>
	void Event(int pID, params object[] pParams)
	{
		ServerEvent aEvent = new ServerEvent();
		aEvent.mID = (short)pID;
		foreach (object lParam in pParams)
			aEvent.mParams.AddLast(lParam);
		mEvents.AddEvent(aEvent);
		Tick();
	}

	static T Sent<T>(short pMsgID) where T : MessageBase
	{
		// Takes the last stored message with the ID in the store's enumeration order.
		// Enumerable.Last throws when no message with that ID was sent.
		return (T)ClientMessageSender.mMessagesAwaitingAck.Values.Last(m => m.mMessageID == pMsgID).mMsg;
	}

	static MpPlayingCard[] Cards(params short[] pSuitRank)
	{
		// Values come in suit, rank pairs, so Cards(0, 12, 1, 12) gives two cards. A trailing odd
		// value is dropped by the integer division.
		MpPlayingCard[] aCards = new MpPlayingCard[pSuitRank.Length / 2];
		for (int i = 0; i < aCards.Length; i++)
			aCards[i] = new MpPlayingCard(pSuitRank[2 * i], pSuitRank[2 * i + 1]);
		return aCards;
	}

	[Fact]
	public void TexasHandShowsCardsPotMovesAndWinner()
	{
		// Own seat 2 and Bob at seat 3: Bob appears as Opponent1.
		Sit(GameClient.TexasTableScene, 2, 3, "Bob");
		Assert.Equal("Bob", Text("PlayUI/Seats/Opponent1/Name"));

		// The round event carries no parameters; it takes its cards and cash from this cached
		// object, which must be filled first.
		ServerPlayParam aRound = GenLocalDataCache.GetPlayParamServer();
		aRound.mCards = Cards(0, 12, 1, 12);
		aRound.mGameCash = 400;
		Event(NetworkMessageIDs.ServerSendRoundDataTexas);
		Assert.Equal("400", Text("PlayUI/Seats/Player/Cash"));
		Assert.Equal("cards_12", Get<Image>("PlayUI/Seats/Player/Cards/Card0").sprite.name);
		Assert.Equal(1, Get<Animator>("PlayUI/Seats/Player/Cards/Card1").GetInteger("CardState"));
		// Bob sat down after the hand began: no cards; Cy plays: as many as the own seat.
		Event(NetworkMessageIDs.ServerSendOppData, 2, new short[] { 4 }, new string[] { "Cy" }, new string[] { "" }, new long[] { 500 }, new short[] { 4 });
		Event(NetworkMessageIDs.ServerSendDealCards, 2);
		Assert.Equal(0, Get<Animator>("PlayUI/Seats/Opponent1/Cards/Card0").GetInteger("CardState"));
		Assert.Equal(1, Get<Animator>("PlayUI/Seats/Opponent2/Cards/Card1").GetInteger("CardState"));
		Assert.Equal(0, Get<Animator>("PlayUI/Seats/Opponent2/Cards/Card2").GetInteger("CardState"));

		// The cast makes the card array a single event parameter instead of letting it spread out
		// as the params array.
		Event(NetworkMessageIDs.ServerSendsCommunityCards, (object)Cards(2, 0, 3, 5, 0, 9));
		Assert.Equal("cards_26", Get<Image>("PlayUI/Community/Deal1/Card0").sprite.name);
		Assert.Equal((int)MpCardState.communityShow, Get<Animator>("PlayUI/Community/Deal1/Card0").GetInteger("CardState"));
		// The pot shows the value passed with the betting-round event.
		Event(NetworkMessageIDs.ServerSendsBettingRoundDone, 60L);
		Assert.Equal("60", Text("PlayUI/Pot/Text"));

		// Call: button 1 sends a call of the call value.
		Event(NetworkMessageIDs.ServerSendStartMove, new short[] { MpBetType.MPBT_Call, MpBetType.MPBT_Raise, MpBetType.MPBT_Fold }, 10.0f, 20L, 500L, 40L, 20L, 500L);
		Assert.Contains("20", Text("PlayUI/PlayButtons/Button1/Label"));
		// Button 1 is the call; the label checked above shows the call value of 20.
		Get<PlayUIInteractionHandler>("PlayUI/Interaction").OnPlayButtonPress(1);
		Tick();
		MpokerMsg.ClientMove aMove = Sent<MpokerMsg.ClientMove>(NetworkMessageIDs.ClientSendsMoveTexas);
		Assert.Equal(MpBetType.MPBT_Call, aMove.mMoveType);
		Assert.Equal(20L, aMove.mBetValue);

		// Raise: the first press opens the slider, the second sends its value.
		Event(NetworkMessageIDs.ServerSendStartMove, new short[] { MpBetType.MPBT_Call, MpBetType.MPBT_Raise, MpBetType.MPBT_Fold }, 10.0f, 20L, 500L, 40L, 20L, 500L);
		PlayUIInteractionHandler aHandler = Get<PlayUIInteractionHandler>("PlayUI/Interaction");
		aHandler.OnPlayButtonPress(0);
		Assert.Equal(Lang("UI.Confirm"), Text("PlayUI/PlayButtons/Button0/Label"));
		// Setting the value does not notify the slider handler, so OnSliderValChanged is called by
		// hand before the confirming press.
		Get<Slider>("PlayUI/BetSlider/Slider").value = 2;
		Get<PlayUIBetSlider>("PlayUI/BetSlider").OnSliderValChanged();
		aHandler.OnPlayButtonPress(0);
		Tick();
		aMove = Sent<MpokerMsg.ClientMove>(NetworkMessageIDs.ClientSendsMoveTexas);
		Assert.Equal(MpBetType.MPBT_Raise, aMove.mMoveType);
		Assert.Equal(42L, aMove.mBetValue);
		Assert.Equal("42", Text("PlayUI/BetSlider/Value"));

		// An opponent's move puts its bet by the seat; the winner is named with the hand.
		Event(NetworkMessageIDs.ServerSendSingleMoveTexas, new short[] { 3 }, new short[] { MpBetType.MPBT_Call }, new long[] { 42L });
		Assert.Equal("42", Text("PlayUI/Seats/Opponent1/BetPanel(Clone)/Panel_BG/Text_ChipAmount"));
		// Bob's cash drops by his bet: 500 - 42 = 458.
		Assert.Equal("458", Text("PlayUI/Seats/Opponent1/Cash"));
		Event(NetworkMessageIDs.ServerSendsWinners, (short)3, MpPokerHandRank5.OnePair, 144L, Cards(0, 9, 3, 9), "Bob", 644L, new int[] { -1 });
		// Twelve frames (0.6 s) give the win display time to run.
		Tick(12);
		Assert.Equal("Bob", Text("PlayUI/WinText/Name"));
		Assert.Equal(Lang(MpPokerHandRank5.ToString(MpPokerHandRank5.OnePair)), Text("PlayUI/WinText/Hand"));
		Assert.Equal("644", Text("PlayUI/Seats/Opponent1/Cash"));
		Assert.Equal((int)MpCardState.highlight, Get<Animator>("PlayUI/Community/Deal1/Card2").GetInteger("CardState"));
	}

	[Fact]
	public void TexasCheckToggleFoldsWhenCheckIsNotAllowedAndTimeRunsOut()
	{
		Sit(GameClient.TexasTableScene, 0, 1, "Bob");
		// With the check toggle on and a check not allowed, the client must fold for the player
		// once the time runs out.
		Get<Toggle>("PlayUI/AutoPlay/Toggle2").isOn = true;
		Event(NetworkMessageIDs.ServerSendStartMove, new short[] { MpBetType.MPBT_Call, MpBetType.MPBT_Raise, MpBetType.MPBT_Fold }, 1.0f, 20L, 500L, 40L, 20L, 500L);
		// Thirty frames are 1.5 s, past the 1.0 s move time sent above.
		Tick(30);
		Assert.Equal(MpBetType.MPBT_Fold, Sent<MpokerMsg.ClientMove>(NetworkMessageIDs.ClientSendsMoveTexas).mMoveType);
	}

	[Fact]
	public void TexasWinnerIsHighlightedWhenADealHoldsMoreCardsThanItsSlots()
	{
		Sit(GameClient.TexasTableScene, 0, 1, "Bob");
		GenLocalDataCache.GetPlayParamServer().mCards = Cards(0, 12, 1, 12);
		Event(NetworkMessageIDs.ServerSendRoundDataTexas);
		Event(NetworkMessageIDs.ServerSendsCommunityCards, (object)Cards(2, 0, 3, 5, 0, 9));
		// Two cards for the turn's one slot.
		Event(NetworkMessageIDs.ServerSendsCommunityCards, (object)Cards(2, 12, 3, 12));
		// Four winning cards, while the turn's extra card had no slot; the own card still gets the
		// win animation.
		Event(NetworkMessageIDs.ServerSendsWinners, (short)0, MpPokerHandRank5.Quads, 144L, Cards(0, 12, 1, 12, 2, 12, 3, 12), "Me", 644L, new int[] { -1 });
		Assert.Equal((int)IcAnimState.IC_ANIM_WIN, Get<Animator>("PlayUI/Seats/Player/Cards/Card0").GetInteger("CardState"));
	}

	[Fact]
	public void TeenPattiButtonsSendTheirMovesAndSideShowIsAnswered()
	{
		Sit(GameClient.TeenPattiTableScene, 0, 1, "Ann");
		Event(NetworkMessageIDs.ServerSendsTPGameStats, new MpokerMsg.ServerSendsTPGameStats { mBlindRound = 2, mBlindRoundEndsAtPlayer = "Ann", mSeenRound = -1, mSeenRoundEndsAtPlayer = "NA", mPotMax = 1000 });
		Assert.Equal("2", Text("PlayUI/RoundInfo/Blind/RoundsLeft"));
		Assert.Equal("Ann", Text("PlayUI/RoundInfo/Blind/EndsAt"));

		// Allowed: bet, pack, show, see cards (no side show). Each button is the move it shows.
		object[] aTurn = { new short[] { TPBetType.TPBT_BET, TPBetType.TPBT_PACK, TPBetType.TPBT_SHOW, TPBetType.TPBT_SEECARDS }, 10.0f, 8L, 2L, 2L, 400L, 16L, 4L, (short)1, 4L };
		// 1 Discard: four cards, played blind until seen; the table's bet is 10.
		GenLocalDataCache.GetPlayParamServer().mCards = Cards(0, 1, 1, 2, 2, 3, 3, 4);
		GenLocalDataCache.GetPlayParamServer().mBet = 10;
		Event(NetworkMessageIDs.ServerSendRoundDataTexas);
		// The own seat has seen its cards, so the fourth card now shows its face.
		Event(NetworkMessageIDs.ServerSendsPlayerSeenCards, 0);
		Assert.Equal("cards_43", Get<Image>("PlayUI/Seats/Player/Cards/Card3").sprite.name);
		Event(NetworkMessageIDs.ServerSendsStartMoveTeenPatti, aTurn);
		// Button 2 is the side show, which this turn does not allow; button 3 (show) is active.
		Assert.False(Get<CanvasGroup>("PlayUI/PlayButtons/Button2").interactable);
		Assert.True(Get<CanvasGroup>("PlayUI/PlayButtons/Button3").interactable);
		PlayUIInteractionHandlerTeenPatti aHandler = Get<PlayUIInteractionHandlerTeenPatti>("PlayUI/Interaction");
		aHandler.OnPlayButtonPress(3);
		Tick();
		MpokerMsg.ClientMove aMove = Sent<MpokerMsg.ClientMove>(NetworkMessageIDs.ClientSendsMoveTexas);
		Assert.Equal(TPBetType.TPBT_SHOW, aMove.mMoveType);
		// The show goes out with the value 2 that the turn template carries.
		Assert.Equal(2L, aMove.mBetValue);

		Event(NetworkMessageIDs.ServerSendsStartMoveTeenPatti, aTurn);
		aHandler.OnPlayButtonPress(1);
		// Button 1 (see cards) sends the card-seen message at once, without a frame in between.
		Assert.Equal(1, Sent<MpokerMsg.GenIntData>(NetworkMessageIDs.ClientSendsPlayerCardSeen).mVal);
		aHandler.OnPlayButtonPress(4);
		Tick();
		Assert.Equal(TPBetType.TPBT_PACK, Sent<MpokerMsg.ClientMove>(NetworkMessageIDs.ClientSendsMoveTexas).mMoveType);

		// Slider opened, then a side show asked: the next turn's chaal opens the slider anew, at this turn's (seen) range.
		Event(NetworkMessageIDs.ServerSendsStartMoveTeenPatti, aTurn);
		aHandler.OnPlayButtonPress(0);
		aHandler.OnPlayButtonPress(2);
		// Changes index 8 of the template before the next turn is sent.
		aTurn[8] = (short)0;
		Event(NetworkMessageIDs.ServerSendsStartMoveTeenPatti, aTurn);
		aHandler.OnPlayButtonPress(0);
		aHandler.OnPlayButtonPress(0);
		Tick();
		// The second press confirms the slider and sends a chaal of 4.
		Assert.Equal(4L, Sent<MpokerMsg.ClientMove>(NetworkMessageIDs.ClientSendsMoveTexas).mBetValue);

		Event(NetworkMessageIDs.ServerSendsSideShowMessage, new string[] { "Ann" }, (short)0, 5.0f);
		Assert.StartsWith("Ann", Text("PlayUI/SideShow/Text"));
		Assert.Equal(1.0f, Get<CanvasGroup>("PlayUI/SideShow").alpha);
		// Accepting the side show sends 1.
		aHandler.OnSideShowAcceptedOrDeclined(true);
		Assert.Equal(1, Sent<MpokerMsg.GenIntData>(NetworkMessageIDs.ClientSendsSideShowResult).mVal);

		// Dealer tip: the table's bet is offered and goes out (658); the tip's echo (189) has the dealer thank.
		aHandler.OnDealerClicked();
		Assert.Equal("10", Text("PlayUI/DealerTip/Tip"));
		aHandler.OnPlayerTipsDealer();
		// The tip sent is the table's bet of 10 set in the cached round data above.
		Assert.Equal(10L, Sent<MpokerMsg.GenMiscVec>(NetworkMessageIDs.ClientSendsTipsDealer).mLongs[0]);
		Event(NetworkMessageIDs.ServerSendsDealerTip, new short[] { 0 }, new int[1], new long[] { 10L }, new float[1], new string[1]);
		// Twelve frames give the dealer's thanks time to appear in the bubble.
		Tick(12);
		Assert.NotEqual(string.Empty, Text("PlayUI/Dealer/Bubble/Text_Chat"));

		// The dealer's variant options (187): Litti's opening value, sent back on OK.
		Event(NetworkMessageIDs.ServerSendsGameOptionsRequest, new short[] { (short)MPGameTypes.GT35_LittiJoker, 0, 1 }, new int[] { -1 }, new long[] { 2000L, 0L }, new float[] { 10.0f, 0.0f }, new string[] { "" });
		Assert.Equal(1.0f, Get<CanvasGroup>("PlayUI/VariationOptions/Litti").alpha);
		// OK sends back the option values as they stand, without any change made in the panel.
		Get<PlayUIVariationOptionsChooser>("PlayUI/VariationOptions").OnOkClicked();
		MpokerMsg.GenMiscVec aOptions = Sent<MpokerMsg.GenMiscVec>(NetworkMessageIDs.ClientSendsGameOptions);
		Assert.Equal((short)MPGameTypes.GT35_LittiJoker, aOptions.mShorts[0]);
		Assert.Equal(500L, aOptions.mLongs[0]);
	}

	[Fact]
	public void TeenPattiChaalSliderDoublesItsStepAfterEveryThirdStep()
	{
		Sit(GameClient.TeenPattiTableScene, 0, 1, "Ann");
		// Blind: chaal 10 to 100 in steps of 10, doubled after steps 3 and 6: 10, 20, 30, 40, 60, 80, 100.
		Event(NetworkMessageIDs.ServerSendsStartMoveTeenPatti, new short[] { TPBetType.TPBT_BET, TPBetType.TPBT_PACK }, 10.0f, 100L, 10L, 10L, 400L, 200L, 20L, (short)1, 20L);
		PlayUIInteractionHandlerTeenPatti aHandler = Get<PlayUIInteractionHandlerTeenPatti>("PlayUI/Interaction");
		// The first press opens the slider.
		aHandler.OnPlayButtonPress(0);
		Get<Slider>("PlayUI/BetSlider/Slider").value = 4;
		Get<PlayUIBetSlider>("PlayUI/BetSlider").OnSliderValChanged();
		// Slider position 4 counts into 10, 20, 30, 40, 60, so it shows 60.
		Assert.Equal("60", Text("PlayUI/BetSlider/Value"));
		aHandler.OnPlayButtonPress(0);
		Tick();
		Assert.Equal(60L, Sent<MpokerMsg.ClientMove>(NetworkMessageIDs.ClientSendsMoveTexas).mBetValue);
	}

	[Fact]
	public void TexasDealersChoiceAndCardDropPicksAreSent()
	{
		Sit(GameClient.TexasTableScene, 0, 1, "Bob");
		// Two variants offered with a 5 s choice time.
		Event(NetworkMessageIDs.ServerSendPickGameType, new short[] { (short)MPGameTypes.GT01_Texas_Holdem, (short)MPGameTypes.GT05_StepPyramid }, 5.0f);
		Tick();
		Toggle[] aItems = Find("PlayUI/VariationChooser/List").GetComponentsInChildren<Toggle>();
		Assert.Equal(2, aItems.Length);
		// Picks the second toggle, Step Pyramid, before OK.
		aItems[1].isOn = true;
		Get<PlayUIVariationChooser>("PlayUI/VariationChooser").OnOkClicked();
		Assert.Equal((int)MPGameTypes.GT05_StepPyramid, Sent<MpokerMsg.GenIntData>(NetworkMessageIDs.ClientSendsVariationPick).mVal);

		Event(NetworkMessageIDs.ServerSendsPickCardsToDrop, Cards(0, 1, 1, 2, 2, 3), 1, 5.0f, new short[] { 0, 1 });
		PlayUICardPickHandler aPick = Get<PlayUICardPickHandler>("PlayUI/CardPick");
		// Picks card index 2, which is (2, 3); the drop message carries its suit in mShortVec1 and
		// its rank in mShortVec2.
		aPick.OnClick(2);
		aPick.OnOk();
		MpokerMsg.GenDualShortVec aDrop = Sent<MpokerMsg.GenDualShortVec>(NetworkMessageIDs.ClientSendsCardPickToDrop);
		Assert.Equal(new short[] { 2 }, aDrop.mShortVec1);
		Assert.Equal(new short[] { 3 }, aDrop.mShortVec2);
	}

	[Fact]
	public void VariationInfoGoesWithTheListAtTheNextChoice()
	{
		Sit(GameClient.TexasTableScene, 0, 1, "Bob");
		short[] aVariants = { (short)MPGameTypes.GT01_Texas_Holdem, (short)MPGameTypes.GT05_StepPyramid };
		Event(NetworkMessageIDs.ServerSendPickGameType, aVariants, 5.0f);
		Tick();
		// Opens the info panel for the second listed variant.
		Get<PlayUIVariationInfoPanel>("PlayUI/VariationChooser/List/Variation(Clone)#1").ToggleVariationInfo(1);
		Assert.NotNull(Find("PlayUI/VariationChooser/VariationInfo(Clone)"));
		// A new choice list must remove the info panel that is still open.
		Event(NetworkMessageIDs.ServerSendPickGameType, aVariants, 5.0f);
		Tick(2);
		Assert.Null(Find("PlayUI/VariationChooser/VariationInfo(Clone)"));
	}

	[Fact]
	public void CardDropUnselectLeavesNoGapAndOkSendsOnce()
	{
		Sit(GameClient.TexasTableScene, 0, 1, "Bob");
		Event(NetworkMessageIDs.ServerSendsPickCardsToDrop, Cards(0, 1, 1, 2, 2, 3, 3, 4), 3, 1.0f, new short[] { 0, 1 });
		PlayUICardPickHandler aPick = Get<PlayUICardPickHandler>("PlayUI/CardPick");
		// Clicks 0, 1, 0, 2, 3: the second click on 0 removes it, leaving 1, 2, 3 in order, with
		// no gap where 0 was.
		aPick.OnClick(0);
		aPick.OnClick(1);
		aPick.OnClick(0);
		aPick.OnClick(2);
		aPick.OnClick(3);
		aPick.OnOk();
		Assert.Equal(new short[] { 1, 2, 3 }, Sent<MpokerMsg.GenDualShortVec>(NetworkMessageIDs.ClientSendsCardPickToDrop).mShortVec1);
		// Past the pick's time: no second pick goes out.
		Tick(30);
		Assert.Single(ClientMessageSender.mMessagesAwaitingAck.Values, m => m.mMessageID == NetworkMessageIDs.ClientSendsCardPickToDrop);
	}

	[Fact]
	public void RebuyDialogBuysBackIn()
	{
		// With the refill button turned off, the table must not show it.
		Find("NetworkClient").GetComponent<GameClient>().mRefillButtonShow = false;
		Sit(GameClient.TexasTableScene, 0, 1, "Bob");
		Assert.False(Find("PlayUI/Refill").activeInHierarchy);
		// Minimum 200, maximum 400 and a balance of 10000, which shows with a thousands separator.
		Event(NetworkMessageIDs.ServerSendsRebuyOptions, 200L, 400L, 10000L);
		Assert.Equal("200", Text("PlayUI/Rebuy/Min"));
		Assert.Equal("400", Text("PlayUI/Rebuy/Max"));
		Assert.EndsWith(": 10,000", Text("PlayUI/Rebuy/Balance"));
		Get<Slider>("PlayUI/Rebuy/Slider").value = 300;
		// Button 1 sends the slider's value of 300 as the buy-in.
		Get<PlayUIRebuyDialog>("PlayUI/Rebuy").OnButtonClick(1);
		Assert.Equal(300L, Sent<MpokerMsg.ClientSendsReBuyInfo>(NetworkMessageIDs.ClientSendsReBuyInfo).mBuyInCash);
	}

	[Fact]
	public void ChatLinesGoOutAndComeIn()
	{
		Sit(GameClient.TeenPattiTableScene, 0, 1, "Ann");
		Get<InputField>("PlayUI/Chat/Input").text = "hello";
		// Submitting the input sends its text and also adds it to the local log.
		Get<GameUIChatPanelHandler>("PlayUI/Chat").OnTextEnteredInEntry(Find("PlayUI/Chat/Input"));
		Tick();
		Assert.Equal("hello", Sent<MpokerMsg.GenText>(NetworkMessageIDs.ClientSendsChatText).mText[0]);
		Assert.Contains("hello", Text("PlayUI/Chat/Log"));

		// An incoming line shows in the log as "name: text" and in a bubble by the sender's seat.
		Event(NetworkMessageIDs.ServerSendsChatText, new string[] { "hi" }, 1, "Ann", 5.0f);
		Assert.Contains("Ann: hi", Text("PlayUI/Chat/Log"));
		Assert.Equal("hi", Text("PlayUI/Seats/Opponent1/ChatBubble(Clone)/Text_Chat"));
		// A tap followed by one frame sets the bubble's animation state to 0.
		EngineLoop.Tap();
		Tick();
		Assert.Equal(0, Get<Animator>("PlayUI/Seats/Opponent1/ChatBubble(Clone)").GetInteger("Animstate"));
	}

	[Fact]
	public void OpponentProfileShowsStatsAndAddsFriend()
	{
		Sit(GameClient.TexasTableScene, 0, 1, "Bob");
		PlayUIPlayerProfileShort aProfile = Get<PlayUIPlayerProfileShort>("PlayUI/ProfileShort");
		// Opening the profile of seat 1 requests that seat's stats with value 1.
		aProfile.OnShowDialog(1);
		Assert.Equal(1, Sent<MpokerMsg.GenIntData>(NetworkMessageIDs.ClientRequestsPlayerPlayStats).mVal);

		Event(NetworkMessageIDs.ServerSendsPlayerPlayStats1, new int[] { 2, 10, 4, 1 }, new long[] { 5000L, 700L }, new float[] { 0.4f }, new string[] { "Bob", "id42" }, new short[] { 0 });
		Assert.Equal("Bob", Text("PlayUI/ProfileShort/Name"));
		Assert.Equal("id42", Text("PlayUI/ProfileShort/ID"));
		Assert.Equal("10", Text("PlayUI/ProfileShort/HandsPlayed"));
		// Button 1 sends a friend request carrying the ID shown in the profile.
		aProfile.OnButtonClick(1);
		Assert.Equal("id42", Sent<MpokerMsg.GenStringVec>(NetworkMessageIDs.ClientRequestsAddFriend).mStrVec[0]);
	}
}
