/*
 * Receives the table's server events, unpacks each event's parameters into a list and dispatches
 * them by message ID to the portraits, pot, dealer, dialogs and move handlers. Several handlers
 * share per-hand state: the own seat, the own cards, per-seat cash and bets, the sat-out opponents
 * and the spawned bet panels. New-game events reset that state. Handlers are registered in Start
 * and removed in OnDestroy. Texas or Teen Patti behaviour is chosen by whether the Teen Patti
 * interaction handler is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// The table's root (the interaction handlers find it on PlayUIObj; the SfxPlayer sits beside it).
/// Registers for the table's events with the MpEventManager and hands each to the script that shows
/// it. Seats are the server's seat indexes: the own seat comes with the opponent data (155), and an
/// opponent's portrait is its place clockwise after the own seat.
/// </summary>
public class PlayUIInitUI : MonoBehaviour
{
	public LangLocalizationManager Localizer;
	public PlayUIInteractionHandler InteractionHandler;
	public PlayUIInteractionHandlerTeenPatti InteractionHandlerTP;
	public PlayPlayerPortrait PlayerPortrait;
	public PlayPlayerOpponentPortrait[] OpponentPortraits;
	public PlayUITexasHoldemUI CommunityCards;
	public PlayUIPOT Pot;
	public GameObject BetPanelPrefab;
	public PlayUIDealerHandler Dealer;
	public PlayUIWinTextBig WinText;
	public PlayUIInfoBig InfoBig;
	public PlayUIVariationChooser VariationChooser;
	public PlayUIVariationOptionsChooser VariationOptions;
	public PlayUIJokerInfoDisplay JokerInfo;
	public PlayUITeenPattiInfo TeenPattiInfo;
	public PlayUICardPickHandler CardPick;
	public PlayUIRebuyDialog RebuyDialog;
	public GameUIChatPanelHandler ChatPanel;
	public CanvasGroup SideShowDialog;
	public Text SideShowText;

	/// <summary>
	/// The table events this root shows (NetworkMessageIDs).
	/// </summary>
	private static readonly int[] mTableEvents = {
		NetworkMessageIDs.ServerSendOppData, NetworkMessageIDs.ServerSendPerRoundData, NetworkMessageIDs.ServerSendPickGameType, NetworkMessageIDs.ServerSendRoundDataTexas,
		NetworkMessageIDs.ServerSendDealCards, NetworkMessageIDs.ServerSendStartMove, NetworkMessageIDs.ServerSendMultipleMovesTexas, NetworkMessageIDs.ServerSendSingleMoveTexas,
		NetworkMessageIDs.ServerSendsCommunityCards, NetworkMessageIDs.ServerSendsBettingRoundDone, NetworkMessageIDs.ServerSendsShowCards, NetworkMessageIDs.ServerSendsWinners,
		NetworkMessageIDs.ServerSendsNewGameStart, NetworkMessageIDs.ServerSendsStopMove, NetworkMessageIDs.ServerSendsMovingPlrId, NetworkMessageIDs.ServerSendsPickCardsToDrop,
		NetworkMessageIDs.ServerSendsWaitMsg, NetworkMessageIDs.ServerSendsStopWait, NetworkMessageIDs.ServerSendsCardsToDrop, NetworkMessageIDs.ServerSendsVariationText,
		NetworkMessageIDs.ServerSendsChatText, NetworkMessageIDs.ServerSendsRebuyOptions, NetworkMessageIDs.ServerSendsMessageString, NetworkMessageIDs.ServerSendsTPGameStats,
		NetworkMessageIDs.ServerSendsPlayerConnectedStatus, NetworkMessageIDs.ServerSendsGameOptionsRequest, NetworkMessageIDs.ServerSendsGameOptionsInfo, NetworkMessageIDs.ServerSendsDealerTip,
		NetworkMessageIDs.ServerSendsPlayerStandsUP, NetworkMessageIDs.ServerSendsPlayerLeftRoom, NetworkMessageIDs.ServerSendsStartMoveTeenPatti, NetworkMessageIDs.ServerSendsMultipleMovesTeenPatti,
		NetworkMessageIDs.ServerSendsSingleMoveTeenPatti, NetworkMessageIDs.ServerSendsBootAmountCollected, NetworkMessageIDs.ServerSendsPlayerSeenCards, NetworkMessageIDs.ServerSendsSideShowMessage,
		NetworkMessageIDs.ServerSendsFoldPlayer, NetworkMessageIDs.ServerSendsBlindRoundsEnded };

	/// <summary>
	/// Found by tag in Start; it stays null if Start never ran, and OnDestroy checks for that.
	/// </summary>
	private MpEventManager mEventManager;
	private LanguageManager mLangManager;
	/// <summary>
	/// Stays -1 until opponent data brings a seat of 0 or more; while it is -1, Opponent uses seat
	/// numbers directly as portrait indexes.
	/// </summary>
	private int mOwnSeat = -1;
	/// <summary>
	/// Null when the own seat got no cards this hand; OnDeal, OnWinner and OnSeen check this before
	/// using the cards.
	/// </summary>
	private MpPlayingCard[] mOwnCards;
	/// <summary>
	/// Panels spawned by OnMoves; they glide to the pot when a betting round is done, or are
	/// destroyed at a new game. Unity reports destroyed entries as null, so loops over this list
	/// skip them.
	/// </summary>
	private List<GameObject> mBetPanels = new List<GameObject>();
	/// <summary>
	/// Seconds left before the side-show dialog is hidden; Update counts it down.
	/// </summary>
	private float mSideShowTimer;
	/// <summary>
	/// Each seat's cash and, at Texas, its bet in the betting round (a move's bet is the round's total).
	/// </summary>
	private long[] mSeatCash;
	/// <summary>
	/// Teen Patti keeps every entry at 0, so each of its move amounts is deducted from cash in
	/// full.
	/// </summary>
	private long[] mSeatBets;
	/// <summary>
	/// Opponents not playing this hand (seated after it began): they get no cards at its deal.
	/// </summary>
	private List<PlayPlayerOpponentPortrait> mSatOut = new List<PlayPlayerOpponentPortrait>();

	void Start()
	{
		// Provides the localized texts for messages, hand names and the side-show prompt.
		mLangManager = Localizer.GetLangManager();
		CommunityCards.Init();
		// One slot per portrait plus the own seat, indexed by server seat number, so seats must
		// lie in 0..OpponentPortraits.Length; with 4 portraits, seats 0 to 4.
		mSeatCash = new long[OpponentPortraits.Length + 1];
		mSeatBets = new long[OpponentPortraits.Length + 1];
		// Needs an object tagged MpClientEventManager that carries an MpEventManager when Start
		// runs; otherwise GetComponent is called on null.
		mEventManager = GameObject.FindGameObjectWithTag("MpClientEventManager").GetComponent<MpEventManager>();
		// Every ID goes to the same handler, and the switch in OnServerEvent tells the IDs apart.
		foreach (int lID in mTableEvents)
			mEventManager.RegisterHandler(lID, OnServerEvent);
	}

	void OnDestroy()
	{
		// Nothing was registered if Start never ran.
		if (mEventManager == null)
			return;
		// Each ID is unregistered so the manager stops calling into this destroyed object.
		foreach (int lID in mTableEvents)
			mEventManager.UnRegisterHandler(lID, OnServerEvent);
	}

	void Update()
	{
		// A timer of zero or less means no dialog is pending; at expiry only the alpha is reset.
		if (mSideShowTimer > 0.0f)
		{
			mSideShowTimer -= Time.deltaTime;
			if (mSideShowTimer <= 0.0f)
				SideShowDialog.alpha = 0.0f;
		}
	}

	private bool IsTeenPatti()
	{
		// The mode depends on whether InteractionHandlerTP is assigned in the inspector.
		return InteractionHandlerTP != null;
	}

	private string Money(long pCash)
	{
		return GenMiscHelpers.FormatMoney(pCash, true, 1000);
	}

	/// <summary>
	/// The opponent portrait of a seat; null for the own seat or a seat past the portraits.
	/// </summary>
	private PlayPlayerOpponentPortrait Opponent(int pSeat)
	{
		// Negative seats and the own seat have no opponent portrait.
		if (pSeat < 0 || pSeat == mOwnSeat)
			return null;
		int aSeats = OpponentPortraits.Length + 1;
		// Example with 4 portraits (5 seats) and own seat 3: seat 4 gives (4-3+5)%5-1 = 0, seat 0
		// gives 1, and seat 2 gives 3.
		int aIx = mOwnSeat < 0 ? pSeat : (pSeat - mOwnSeat + aSeats) % aSeats - 1;
		// Catches seats beyond the portraits, for example seat 4 with 4 portraits while the own
		// seat is still unknown.
		if (aIx < 0 || aIx >= OpponentPortraits.Length)
			return null;
		return OpponentPortraits[aIx];
	}

	/// <summary>
	/// Returns the portrait object of the own seat or of an opponent, or null for an unmapped seat.
	/// </summary>
	private GameObject SeatObject(int pSeat)
	{
		if (pSeat == mOwnSeat)
			return PlayerPortrait.gameObject;
		PlayPlayerOpponentPortrait aOpp = Opponent(pSeat);
		return aOpp != null ? aOpp.gameObject : null;
	}

	private void SetCash(int pSeat, long pCash)
	{
		// The cash is stored even when no portrait shows the seat, because OnMoves computes new
		// cash from this value.
		mSeatCash[pSeat] = pCash;
		if (pSeat == mOwnSeat)
			PlayerPortrait.SetCashText(Money(pCash));
		else if (Opponent(pSeat) != null)
			Opponent(pSeat).SetCashText(Money(pCash));
	}

	/// <summary>
	/// Builds pCount cards from the parallel suit and rank arrays starting at pFrom; both arrays
	/// need pFrom+pCount entries.
	/// </summary>
	private static MpPlayingCard[] MakeCards(short[] pSuits, short[] pRanks, int pFrom, int pCount)
	{
		MpPlayingCard[] aCards = new MpPlayingCard[pCount];
		for (int i = 0; i < pCount; i++)
			aCards[i] = new MpPlayingCard(pSuits[pFrom + i], pRanks[pFrom + i]);
		return aCards;
	}

	private static Sprite[] CardSprites(MpPlayingCard[] pCards)
	{
		Sprite[] aSprites = new Sprite[pCards.Length];
		for (int i = 0; i < pCards.Length; i++)
			aSprites[i] = GenMiscHelpers.GetCardSprite(pCards[i], false);
		return aSprites;
	}

	private void OnServerEvent(ServerEvent pEvent)
	{
		// Copies the parameters into a list so the cases below can read them by position.
		List<object> aParams = new List<object>();
		IEnumerator lIter = pEvent.mParams.GetEnumerator();
		while (lIter.MoveNext())
			aParams.Add(lIter.Current);

		// Each case unboxes parameters by position, and unboxing needs the exact type, so a boxed
		// int read as short throws InvalidCastException.
		switch (pEvent.mID)
		{
			// Parameter 3 of the opponent data is not read.
			case NetworkMessageIDs.ServerSendOppData: OnOpponentData((int)aParams[0], (short[])aParams[1], (string[])aParams[2], (long[])aParams[4], (short[])aParams[5]); break;
			case NetworkMessageIDs.ServerSendPerRoundData:
			{
				// Parallel arrays: seat numbers and the cash for each seat.
				short[] aIx = (short[])aParams[0];
				long[] aCash = (long[])aParams[1];
				for (int i = 0; i < aIx.Length; i++)
					SetCash(aIx[i], aCash[i]);
				break;
			}
			case NetworkMessageIDs.ServerSendPickGameType: VariationChooser.AskUserForChoice((short[])aParams[0], (float)aParams[1]); break;
			case NetworkMessageIDs.ServerSendRoundDataTexas: OnRoundStart(); break;
			case NetworkMessageIDs.ServerSendDealCards: OnDeal((int)aParams[0]); break;
			// Builds the Texas move options from seven parameters and starts the own move timer
			// with them.
			case NetworkMessageIDs.ServerSendStartMove:
			{
				MpAllowedMoveData aData = new MpAllowedMoveData();
				aData.mAllowedMoves.AddRange((short[])aParams[0]);
				aData.mMoveTime = (float)aParams[1];
				aData.mCallBetValue = (long)aParams[2];
				aData.mMaxRaise = (long)aParams[3];
				aData.mMinimumRaise = (long)aParams[4];
				aData.mRaiseIncrement = (long)aParams[5];
				aData.mGameCashLeft = (long)aParams[6];
				InteractionHandler.StartMoveTimer(aData.mMoveTime, aData);
				break;
			}
			case NetworkMessageIDs.ServerSendMultipleMovesTexas:
			case NetworkMessageIDs.ServerSendSingleMoveTexas:
			case NetworkMessageIDs.ServerSendsMultipleMovesTeenPatti:
			// All four move messages share handling; when a fourth parameter is present it is the
			// pot, and ShowPot ignores negative values.
			case NetworkMessageIDs.ServerSendsSingleMoveTeenPatti: OnMoves((short[])aParams[0], (short[])aParams[1], (long[])aParams[2]); if (aParams.Count > 3) ShowPot((long)aParams[3]); break;
			case NetworkMessageIDs.ServerSendsCommunityCards:
				CommunityCards.AddCards((MpPlayingCard[])aParams[0]);
				CommunityCards.ShowCommunityCards();
				break;
			case NetworkMessageIDs.ServerSendsBettingRoundDone:
				// The bet panels glide to the pot over 0.5 s; the bets are cleared so the next
				// betting round's move totals start from zero.
				ShowPot((long)aParams[0]);
				foreach (GameObject lPanel in mBetPanels)
					if (lPanel != null)
						lPanel.GetComponent<PlayUIBetDisplayPanel>().MoveToPot(Pot.gameObject, 0.5f);
				mBetPanels.Clear();
				System.Array.Clear(mSeatBets, 0, mSeatBets.Length);
				break;
			case NetworkMessageIDs.ServerSendsBootAmountCollected: ShowPot((long)aParams[0]); break;
			case NetworkMessageIDs.ServerSendsShowCards: OnShowCards((short[])aParams[0], (short[])aParams[1], (short[])aParams[2]); break;
			// Parameter 2 of the winner message is not read.
			case NetworkMessageIDs.ServerSendsWinners: OnWinner((short)aParams[0], (short)aParams[1], (MpPlayingCard[])aParams[3], (string)aParams[4], (long)aParams[5], (int[])aParams[6]); break;
			case NetworkMessageIDs.ServerSendsNewGameStart: OnNewGame(); break;
			case NetworkMessageIDs.ServerSendsStopMove:
				if (IsTeenPatti()) InteractionHandlerTP.HidePlayUI(); else InteractionHandler.HidePlayUI();
				PlayerPortrait.HideMoveTimer();
				break;
			case NetworkMessageIDs.ServerSendsMovingPlrId:
				// Only opponents get a timer here; the own timer starts with the move-start
				// messages.
				if (Opponent((int)aParams[0]) != null)
					Opponent((int)aParams[0]).ShowMoveTimer((float)aParams[1]);
				break;
			case NetworkMessageIDs.ServerSendsPickCardsToDrop: CardPick.Show((MpPlayingCard[])aParams[0], (int)aParams[1], (float)aParams[2]); break;
			// Parameter 2 is a localization key and parameter 1 the display time.
			case NetworkMessageIDs.ServerSendsWaitMsg: InfoBig.ShowInfo(mLangManager.GetTextValue((string)aParams[2]), (float)aParams[1]); break;
			case NetworkMessageIDs.ServerSendsStopWait: InfoBig.HideInfo(); break;
			case NetworkMessageIDs.ServerSendsCardsToDrop: PlayerPortrait.RemoveCards((MpPlayingCard[])aParams[0]); break;
			case NetworkMessageIDs.ServerSendsVariationText: InfoBig.ShowInfo(mLangManager.GetTextValue(NetGameUtil.GetGameVariationStringID((int)aParams[0])), 3.0f); break;
			case NetworkMessageIDs.ServerSendsChatText: OnChat((string[])aParams[0], (int)aParams[1], (string)aParams[2], (float)aParams[3]); break;
			case NetworkMessageIDs.ServerSendsRebuyOptions: RebuyDialog.SetupBuyDialog((long)aParams[0], (long)aParams[1], (long)aParams[2]); break;
			case NetworkMessageIDs.ServerSendsMessageString:
			{
				// Localizes the message first and then fills in its arguments; a timer of zero or
				// less falls back to 3 s.
				MpokerMsg.ServerSendsMessageString aMsg = (MpokerMsg.ServerSendsMessageString)aParams[0];
				string aText = mLangManager.GetTextValue(aMsg.mMessage);
				if (aMsg.mArgs != null && aMsg.mArgs.Length > 0)
					aText = string.Format(aText, aMsg.mArgs);
				InfoBig.ShowInfo(aText, aMsg.mTimer > 0.0f ? aMsg.mTimer : 3.0f);
				break;
			}
			case NetworkMessageIDs.ServerSendsTPGameStats: TeenPattiInfo.SetupStatsDisplay((MpokerMsg.ServerSendsTPGameStats)aParams[0], true, 0.3f); break;
			case NetworkMessageIDs.ServerSendsPlayerConnectedStatus:
			{
				short[] aVec = (short[])aParams[0];
				// The array holds {connected flag, value, seat}; a flag of 1 means connected.
				if (Opponent(aVec[2]) != null)
					Opponent(aVec[2]).SetConnectedStatus(aVec[0] == 1, aVec[1], mLangManager.GetTextValue("Game.Offline"));
				break;
			}
			case NetworkMessageIDs.ServerSendsGameOptionsRequest:
			{
				short[] aShorts = (short[])aParams[0];
				// The first short is passed on its own and again inside the full array.
				VariationOptions.Setup(aShorts[0], aShorts, (int[])aParams[1], (long[])aParams[2], (float[])aParams[3], (string[])aParams[4]);
				VariationOptions.Show();
				break;
			}
			case NetworkMessageIDs.ServerSendsGameOptionsInfo: OnVariantOptionsInfo((short[])aParams[0], (int[])aParams[1], (long[])aParams[2]); break;
			case NetworkMessageIDs.ServerSendsDealerTip: Dealer.SetTipTimer(0.5f); break;
			case NetworkMessageIDs.ServerSendsPlayerStandsUP:
			case NetworkMessageIDs.ServerSendsPlayerLeftRoom:
			{
				// A seat that stands up or leaves is cleared on screen, and its empty status text
				// keeps OnDeal from dealing to it.
				PlayPlayerOpponentPortrait aOpp = Opponent((int)aParams[0]);
				if (aOpp != null)
				{
					aOpp.SetStatusText(string.Empty);
					aOpp.SetCashText(string.Empty);
					aOpp.HideAll();
					aOpp.FadeBlindStatus(false, 0.3f);
				}
				break;
			}
			case NetworkMessageIDs.ServerSendsStartMoveTeenPatti:
			{
				// The Teen Patti move options come from ten parameters, including the limits that
				// apply after the player has seen the cards.
				TPAllowedMoveData aData = new TPAllowedMoveData();
				aData.mAllowedMoves.AddRange((short[])aParams[0]);
				aData.mMoveTime = (float)aParams[1];
				aData.mMaxRaise = (long)aParams[2];
				aData.mMinimumRaise = (long)aParams[3];
				aData.mRaiseIncrement = (long)aParams[4];
				aData.mGameCashLeft = (long)aParams[5];
				aData.mMaxRaiseSeen = (long)aParams[6];
				aData.mMinimumRaiseSeen = (long)aParams[7];
				aData.mPlayerStatus = (short)aParams[8];
				aData.mRaiseIncrementSeen = (long)aParams[9];
				InteractionHandlerTP.StartMoveTimerTeenPatti(aData.mMoveTime, aData);
				break;
			}
			case NetworkMessageIDs.ServerSendsPlayerSeenCards: OnSeen((int)aParams[0]); break;
			case NetworkMessageIDs.ServerSendsSideShowMessage:
				// Only the first entry of the name array is shown; parameter 2 is the display
				// time.
				SideShowText.text = ((string[])aParams[0])[0] + ": " + mLangManager.GetTextValue("UI.TeenPatti.SideShowRequested");
				SideShowDialog.alpha = 1.0f;
				mSideShowTimer = (float)aParams[2];
				break;
			case NetworkMessageIDs.ServerSendsFoldPlayer:
				// Dims the own cards and hides the Teen Patti move UI, so it needs
				// InteractionHandlerTP to be assigned.
				PlayerPortrait.DimAllCards();
				InteractionHandlerTP.HidePlayUI();
				break;
			// Only logged; no UI changes.
			case NetworkMessageIDs.ServerSendsBlindRoundsEnded: GenLog.Log("{0}: blind rounds ended", GetType().Name); break;
		}
	}

	private void OnOpponentData(int pOwnSeat, short[] pSeats, string[] pNames, long[] pCash, short[] pStatus)
	{
		// A negative own seat keeps the seat known from earlier.
		if (pOwnSeat >= 0)
			mOwnSeat = pOwnSeat;
		for (int i = 0; i < pSeats.Length; i++)
		{
			// Seat -1: no opponents; the entry is the receiver itself.
			if (pSeats[i] < 0)
			{
				PlayerPortrait.SetCashText(Money(pCash[i]));
				continue;
			}
			// Seats without a portrait are skipped, so their names and cash are not stored.
			PlayPlayerOpponentPortrait aOpp = Opponent(pSeats[i]);
			if (aOpp == null)
				continue;
			aOpp.SetStatusText(pNames[i]);
			SetCash(pSeats[i], pCash[i]);
			// Opponents not in the playing state are skipped at the next deal; OnNewGame empties
			// this list.
			if (pStatus[i] != MpPlayerStateInRoom.MPPSR_Playing)
				mSatOut.Add(aOpp);
			// In Teen Patti the opponents start with the blind status shown.
			if (IsTeenPatti())
				aOpp.FadeBlindStatus(true, 0.3f);
		}
	}

	/// <summary>
	/// 158 leaves the round start in the cache: the own cards and cash.
	/// </summary>
	private void OnRoundStart()
	{
		// SetCash indexes mSeatCash by the own seat, so opponent data must have set it before this
		// runs.
		ServerPlayParam aParam = GenLocalDataCache.GetPlayParamServer();
		SetCash(mOwnSeat, aParam.mGameCash);
		// Reset first so that a round without cards leaves the own seat out of the deal.
		mOwnCards = null;
		if (aParam.mCards == null || aParam.mCards.Length == 0)
			return;
		mOwnCards = aParam.mCards;
		PlayerPortrait.AddCards(mOwnCards);
		// Teen Patti is played blind until the player sees the cards (304).
		if (IsTeenPatti())
			PlayerPortrait.SetCardSpritesToCardBack(mOwnCards.Length);
		// The cards are shown after the backs are set, so Teen Patti never shows the faces here.
		PlayerPortrait.ShowCards();
	}

	private void OnDeal(int pDealer)
	{
		// Collects the portraits that receive cards; the own seat is included only when it holds
		// cards.
		List<GameObject> aTargets = new List<GameObject>();
		if (mOwnCards != null)
			aTargets.Add(PlayerPortrait.gameObject);
		foreach (PlayPlayerOpponentPortrait lOpp in OpponentPortraits)
		{
			// An empty status text marks an empty seat.
			if (lOpp.StatusText.text.Length == 0 || mSatOut.Contains(lOpp))
				continue;
			lOpp.ShowCards();
			// Dealt as many as the own seat; all the slots when it is not dealt in.
			for (int i = mOwnCards != null ? mOwnCards.Length : lOpp.CardsHeld.Length; i < lOpp.CardsHeld.Length; i++)
				lOpp.CardsHeld[i].GetComponent<Animator>().SetInteger("CardState", (int)IcAnimState.IC_ANIM_OFF);
			aTargets.Add(lOpp.gameObject);
		}
		// The dealer animation runs only if some seat receives cards.
		if (aTargets.Count > 0)
			Dealer.DealCards(aTargets);
		// The dealer's seat is only logged.
		GameObject aDealerSeat = SeatObject(pDealer);
		GenLog.Log("{0}: dealer at seat {1}{2}", GetType().Name, pDealer, aDealerSeat != null ? " (" + aDealerSeat.name + ")" : "");
	}

	private void OnMoves(short[] pMovers, short[] pTypes, long[] pCash)
	{
		for (int i = 0; i < pMovers.Length; i++)
		{
			int aSeat = pMovers[i];
			GameObject aSeatObj = SeatObject(aSeat);
			if (aSeatObj == null)
				continue;
			PlayPlayerOpponentPortrait aOpp = Opponent(aSeat);
			if (aOpp != null)
				aOpp.HideMoveTimer();
			// The move amount is the round's total, so the previous bet is added back: cash 1000,
			// earlier bet 100, new total 300 gives 1000-300+100 = 800.
			SetCash(aSeat, mSeatCash[aSeat] - pCash[i] + mSeatBets[aSeat]);
			mSeatBets[aSeat] = IsTeenPatti() ? 0 : pCash[i];

			// A new panel is spawned for each move and parented to the mover's portrait.
			GameObject aPanelObj = Instantiate(BetPanelPrefab, aSeatObj.transform.position, Quaternion.identity);
			aPanelObj.transform.SetParent(aSeatObj.transform, false);
			PlayUIBetDisplayPanel aPanel = aPanelObj.GetComponent<PlayUIBetDisplayPanel>();
			bool aFolded;
			if (IsTeenPatti())
			{
				aPanel.SetupTeenPatti(new Vector2(0.0f, 40.0f), pTypes[i], pCash[i], null, Localizer.gameObject);
				// Packing in Teen Patti, like folding in Texas, dims the mover's cards.
				aFolded = pTypes[i] == TPBetType.TPBT_PACK;
			}
			else
			{
				aPanel.Setup(new Vector2(0.0f, 40.0f), pTypes[i], pCash[i], null, Localizer.gameObject);
				aFolded = pTypes[i] == MpBetType.MPBT_Fold;
			}
			mBetPanels.Add(aPanelObj);

			if (aFolded)
			{
				if (aOpp != null)
					aOpp.DimAllCards();
				else
					PlayerPortrait.DimAllCards();
			}
		}
	}

	private void ShowPot(long pPot)
	{
		// A negative pot means there is no pot value to show.
		if (pPot < 0)
			return;
		Pot.SetText(Money(pPot));
		Pot.Fade(true, 0.3f);
	}

	private void OnShowCards(short[] pSeats, short[] pRanks, short[] pSuits)
	{
		if (pSeats.Length == 0)
			return;
		// The ranks are split evenly among the seats: 2 seats and 6 ranks give 3 cards each; any
		// remainder is dropped.
		int aPerSeat = pRanks.Length / pSeats.Length;
		for (int i = 0; i < pSeats.Length; i++)
		{
			// The own seat is skipped, since only opponents reveal their cards here.
			PlayPlayerOpponentPortrait aOpp = Opponent(pSeats[i]);
			if (aOpp == null)
				continue;
			MpPlayingCard[] aCards = MakeCards(pSuits, pRanks, i * aPerSeat, aPerSeat);
			aOpp.SetupHandCards(aCards, CardSprites(aCards));
			aOpp.ShowFinalHand();
		}
	}

	private void OnWinner(short pSeat, short pHandType, MpPlayingCard[] pCards, string pName, long pGameCash, int[] pJokerSubs)
	{
		// The hand name's key comes from the Teen Patti or the five-card rank table.
		string aHand = mLangManager.GetTextValue(IsTeenPatti() ? TPHandRanks.ToString(pHandType) : MpPokerHandRank5.ToString(pHandType));
		WinText.ShowWinText(pName, aHand, 4.0f, 0.5f);
		// The cash is set before the card check, so it updates even when no cards come.
		SetCash(pSeat, pGameCash);
		if (pCards == null || pCards.Length == 0)
			return;
		// In Texas the winning cards are highlighted among the community cards.
		if (!IsTeenPatti())
			CommunityCards.HighlightWinningCards(pCards);
		if (pSeat == mOwnSeat)
		{
			if (mOwnCards != null)
				PlayerPortrait.HighlightWinningCards(pCards);
		}
		else if (Opponent(pSeat) != null && IsTeenPatti())
		{
			Opponent(pSeat).SetupHandCards(pCards, CardSprites(pCards));
			Opponent(pSeat).ShowFinalHand();
			Opponent(pSeat).HighlightWinningCards(pCards, pJokerSubs);
		}
	}

	private void OnNewGame()
	{
		CommunityCards.HideAll();
		Pot.SetText(string.Empty);
		PlayerPortrait.HideAll();
		mOwnCards = null;
		mSatOut.Clear();
		// Bets, sat-out opponents and own cards are reset so no state carries over into the next
		// hand.
		System.Array.Clear(mSeatBets, 0, mSeatBets.Length);
		foreach (PlayPlayerOpponentPortrait lOpp in OpponentPortraits)
		{
			lOpp.HideAll();
			lOpp.HideFinalHand();
			if (IsTeenPatti())
				lOpp.SetSeenStatus(false);
		}
		// Destroys the panels that were not already moved to the pot.
		foreach (GameObject lPanel in mBetPanels)
			if (lPanel != null)
				Destroy(lPanel);
		mBetPanels.Clear();
	}

	private void OnSeen(int pSeat)
	{
		if (pSeat == mOwnSeat)
		{
			if (mOwnCards != null)
			{
				// Adds the own cards again and shows them, after OnRoundStart showed only their
				// backs.
				PlayerPortrait.AddCards(mOwnCards);
				PlayerPortrait.ShowCards();
			}
			// Switches the move handler to the seen-player options.
			InteractionHandlerTP.SwitchPlayerToSeen();
		}
		else if (Opponent(pSeat) != null)
		{
			Opponent(pSeat).SetSeenStatus(true);
		}
	}

	/// <summary>
	/// 188: the options the table plays with. Shorts are {game type, dealer, show at show, joker
	/// count}, longs the jokers' opening values; close-to sends its number as the first int.
	/// </summary>
	private void OnVariantOptionsInfo(short[] pShorts, int[] pInts, long[] pLongs)
	{
		// Close-to sends its number as the first int rather than as joker values.
		if (pShorts[0] == (short)MPGameTypes.GT36_CloseTo)
		{
			JokerInfo.Setup(pInts[0]);
			JokerInfo.Show();
		}
		else if (pShorts.Length >= 4)
		{
			// The joker count is one less than the number of longs: 3 longs give 2, so pLongs[1]
			// is passed and the third value is -1.
			int aJokers = pLongs.Length - 1;
			JokerInfo.Setup(pLongs[0], aJokers > 1 ? pLongs[1] : -1, aJokers > 2 ? pLongs[2] : -1, pShorts[2]);
			JokerInfo.Show();
		}
	}

	private void OnChat(string[] pText, int pSender, string pSenderName, float pTimer)
	{
		// The chat words are joined with single spaces.
		string aLine = string.Join(" ", pText);
		// The own line is already in the log (the chat panel echoes it when sending).
		if (pSender != mOwnSeat)
			ChatPanel.ReceivedChatData(pSenderName + ": " + aLine + "\n");
		// Both the own seat and opponents show the line as a bubble for pTimer seconds.
		if (pSender == mOwnSeat)
			PlayerPortrait.StartShowingChat(aLine, pTimer);
		else if (Opponent(pSender) != null)
			Opponent(pSender).StartShowingChat(aLine, pTimer);
	}
}
