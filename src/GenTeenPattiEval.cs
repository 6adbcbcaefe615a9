/*
 * Classifies three-card hands into rank categories and turns each into a numeric score whose order
 * matches hand strength. It also picks the best or worst hand from a list of candidates and
 * expands a hand containing wild cards into the hands those cards could stand for. A separate path
 * scores how close a number spelled by the cards' digits comes to a target. Evaluation flows from
 * Eval3WithJokers or Eval2 through CreateHandsWithJoker to the list form of Eval3, and from there
 * to FindHandTypeTeenPatti3 and HandScore3. Those two methods reuse static scratch arrays, so Init
 * must run first, and calls share that state.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenTeenPattiEval {
	/// <summary>
	/// Card count per suit index 0..3, refilled on each FindHandTypeTeenPatti3 call.
	/// </summary>
	private static short[] mSuites;
	/// <summary>
	/// Card count per rank index 0..12, refilled on each FindHandTypeTeenPatti3 call.
	/// </summary>
	private static short[] mRanks;
	/// <summary>
	/// Indexed by how many cards share a rank; after the scan, slot 1 holds the longest run of
	/// consecutive single ranks instead of a plain count.
	/// </summary>
	private static short[] mCounters5;
	/// <summary>
	/// Tie-break bonus added to Color and PureSequence scores, looked up by the suit of the hand's
	/// first card.
	/// </summary>
	private static int[] mSuiteScores;
	/// <summary>
	/// Holds one hand's three ranks, with rank 0 remapped, sorted ascending for HandScore3.
	/// </summary>
	private static short[] mCardRanksArr3;
	private static List<MpPlayingCard[]> mCombis;
	private static List<MpPlayingCard> mScratch;

	/// <summary>
	/// Allocates the scratch arrays and the suit bonus table; FindHandTypeTeenPatti3 and HandScore3
	/// fail on the null arrays until this has run.
	/// </summary>
	public static void Init() {
		mSuites = new short[4];
		mRanks = new short[13];
		mCounters5 = new short[5];
		mSuiteScores = new int[4];
		// The bonus ranks suit 1 highest, then suits 0, 2 and 3, giving bonuses of 4, 3, 2 and 1.
		mSuiteScores[1] = 4;
		mSuiteScores[0] = 3;
		mSuiteScores[2] = 2;
		mSuiteScores[3] = 1;
		mCardRanksArr3 = new short[3];
	}

	/// <summary>
	/// Returns the hand category. Suits must be 0..3 and ranks 0..12, because both are used
	/// directly as array indexes.
	/// </summary>
	public static short FindHandTypeTeenPatti3(MpPlayingCard[] pHand) {
		GenLog.Assert(pHand.Length == 3);
		mSuites[0] = 0;
		mSuites[1] = 0;
		mSuites[2] = 0;
		mSuites[3] = 0;

		mCounters5[0] = 0; mCounters5[1] = 0; mCounters5[2] = 0; mCounters5[3] = 0; mCounters5[4] = 0;
		// The arrays are static and shared, so counts from the previous hand are cleared first.
		for(int i = 0; i < mRanks.Length; i++) { mRanks[i] = 0; }
		for(int i = 0; i < pHand.Length; i++) {
			mSuites[pHand[i].mSuite]++;
			mRanks[pHand[i].mVal]++;
		}
		// Walks the ranks in order. A rank with no card, or with two or more cards, resets the run
		// in slot 1 unless three in a row have already been seen. For ranks 4,5,6 the run grows
		// 1,2,3 and later empty ranks cannot reset it.
		for(int i = 0; i < mRanks.Length; i++) {
			mCounters5[mRanks[i]]++;
			if(mRanks[i] != 1) {
				if(mCounters5[1] < 3) { mCounters5[1] = 0; }
			}
			// Lets rank 0 follow rank 12. For ranks 11,12,0 the run is 2 when the scan ends, and
			// the single card at rank 0 makes it 3. Ranks 12,0,1 do not count: the run resets at
			// rank 2 and reaches only 1 at rank 12.
			if(i == 12) {
				if(mCounters5[1] == 2 && mRanks[0] == 1) {
		 			mCounters5[1]++;
		 		}
			}
		}

		bool flushFlag = false;
		if(mSuites[0] == 3 || mSuites[1] == 3 || mSuites[2] == 3 || mSuites[3] == 3) {
			flushFlag = true;
		}

		// Checks run in a fixed order: sequence (pure when suited) first, then color, then three
		// of a kind, then pair. A hand meeting several tests takes the first one that matches.
		if(mCounters5[1] == 3) {
			if(flushFlag) { return TPHandRanks.PureSequence; } 
			return TPHandRanks.Sequence;
		}
		if(flushFlag) { return TPHandRanks.Color; }
		if(mCounters5[3] == 1) { return TPHandRanks.ThreeOfAKind; }
		if(mCounters5[2] == 1) { return TPHandRanks.Pair; }
		return TPHandRanks.HighCard;
	}

	/// <summary>
	/// Builds the score as type*10^7 plus the sorted ranks in weighted digits. Example: ranks
	/// 12,0,11 become 12,13,11, which sort to 11,12,13, giving type*10^7 + 13*100000 + 12*1000 +
	/// 11*10 = type*10^7 + 1312110. A 0,1,2 run becomes 1,2,13 and scores with 13 as its top card.
	/// </summary>
	private static ulong HandScore3(short pHandType, MpPlayingCard[] pCards) {
		ulong score = 0;
		for(int i = 0; i < mCardRanksArr3.Length; i++) {
			mCardRanksArr3[i] = pCards[i].mVal;
			// Rank 0 is remapped to 13 so it outranks rank 12 in scoring. FindHandTypeTeenPatti3
			// still sees it as 0.
			if(mCardRanksArr3[i] == 0) {
				mCardRanksArr3[i] = 13;
			}
		}
		System.Array.Sort<short>(mCardRanksArr3);

		if(pHandType == TPHandRanks.ThreeOfAKind) {
			// Card ranks in descending order: A > K > Q > J > 10
			score = (ulong)((pHandType * 10000000) + (mCardRanksArr3[2] * 100000) + (mCardRanksArr3[1] * 1000) + (mCardRanksArr3[0] * 10));
		}
		else if(pHandType == TPHandRanks.PureSequence) {
			// Card ranks in descending order: A > K > Q > J > 10
			score = (ulong)((pHandType * 10000000) + (mCardRanksArr3[2] * 100000) + (mCardRanksArr3[1] * 1000) + (mCardRanksArr3[0] * 10) + mSuiteScores[pCards[0].mSuite]);
		}
		else if(pHandType == TPHandRanks.Sequence) {
			// Card ranks in descending order: A > K > Q > J > 10
			score = (ulong)((pHandType * 10000000) + (mCardRanksArr3[2] * 100000) + (mCardRanksArr3[1] * 1000) + (mCardRanksArr3[0] * 10));
		}
		else if(pHandType == TPHandRanks.Color) {
			// Card ranks in descending order: A > K > Q > J > 10
			score = (ulong)((pHandType * 10000000) + (mCardRanksArr3[2] * 100000) + (mCardRanksArr3[1] * 1000) + (mCardRanksArr3[0] * 10) + mSuiteScores[pCards[0].mSuite]);
		}
		else if(pHandType == TPHandRanks.Pair) {
			// After sorting, the pair sits either in the two low slots or the two high slots. The
			// paired rank fills the 10^5 digit and the odd card the 10 digit, so any higher pair
			// beats any kicker.
			if(mCardRanksArr3[0] == mCardRanksArr3[1]) {
				score = (ulong)((pHandType * 10000000) + (mCardRanksArr3[0] * 100000) + (mCardRanksArr3[2] * 10));
			}
			else if(mCardRanksArr3[1] == mCardRanksArr3[2]) {
				score = (ulong)((pHandType * 10000000) + (mCardRanksArr3[1] * 100000) + (mCardRanksArr3[0] * 10));
			}
		}
		else if(pHandType == TPHandRanks.HighCard) {
			// Card ranks in descending order: A > K > Q > J > 10
			score = (ulong)((pHandType * 10000000) + (mCardRanksArr3[2] * 100000) + (mCardRanksArr3[1] * 1000) + (mCardRanksArr3[0] * 10));
		}
		// Hand types outside the listed branches, such as ThreeJokers or CloseTo, score 0.
		return score;
	}

	/// <summary>
	/// Scores one fixed hand. The result's best hand is the caller's own array.
	/// </summary>
	public static PokerEvalResult Eval3(MpPlayingCard[] pCards) {
		PokerEvalResult res = new PokerEvalResult();
		res.mHandType = FindHandTypeTeenPatti3(pCards);
		res.mHandScore = HandScore3(res.mHandType, pCards);
		res.mBestHand = pCards;

		return res;
	}

	/// <summary>
	/// Scores every candidate in one pass, tracking both the maximum and the minimum, and pEvalHigh
	/// chooses which one to return.
	/// </summary>
	public static PokerEvalResult Eval3(List<MpPlayingCard[]> pCardsList, bool pEvalHigh) {
		short highHandType = 0;
		ulong score = 0;
		ulong highScore = 0;
		int highCardIx = 0;

		short lowHandType = 0;
		ulong lowScore = 3100000000u; // Max possible value.
		int lowCardIx = 0;

		short handtype = 0;
		for(int i = 0; i < pCardsList.Count; i++) {
			// Rejects arrays shorter than two cards. FindHandTypeTeenPatti3 still asserts exactly
			// three.
			if(pCardsList[i].Length < 2) {
				string msg = string.Format("GenPokerEval: Eval3({0}): Number of cards < 3 ({1})", i, pCardsList[i].Length);
				GenLog.LogError(msg);
				throw new System.ArgumentException(msg);
			}
			handtype = FindHandTypeTeenPatti3(pCardsList[i]);
			score = HandScore3(handtype, pCardsList[i]);
			// Strict comparisons keep the earliest candidate when scores tie, for both the high
			// and the low pick.
			if(score > highScore) {
				highScore = score;
				highCardIx = i;
				highHandType = handtype;
			}
			if(score < lowScore) {
				lowScore = score;
				lowCardIx = i;
				lowHandType = handtype;
			}
		}
		// An empty list leaves both indexes at 0, so reading pCardsList[0] throws.
		PokerEvalResult res = new PokerEvalResult();
		if(pEvalHigh) {
			res.mHandScore = highScore;
			res.mHandType = highHandType;
			res.mBestHand = pCardsList[highCardIx];
		}
		else {
			res.mHandScore = lowScore;
			res.mHandType = lowHandType;
			res.mBestHand = pCardsList[lowCardIx];
		}
		return res;
	}

	/// <summary>
	/// Evaluates every three-card combination that NetGameUtil.GetCombinations returns for pCards,
	/// and returns the best or worst one.
	/// </summary>
	public static PokerEvalResult EvalCombi3(MpPlayingCard[] pCards, bool pEvalHigh) {
		return Eval3(NetGameUtil.GetCombinations(pCards, 3), pEvalHigh);
	}
	
	/// <summary>
	/// mHands lists the candidate hands. mMatchedHands gives, for each hand card, the joker index
	/// that claimed it or -1. mMatchedJokers gives, for each joker, the hand index it claimed or
	/// -1. mJokerMatches counts the claimed hand cards.
	/// </summary>
	public struct TpExtendedHandData {
		public List<MpPlayingCard[]> mHands;
		public int[] mMatchedHands;
		public int mJokerMatches;
		public int[] mMatchedJokers;
	}

	/// <summary>
	/// mResult is the chosen evaluation. mHandData and mJokerIx identify the joker set that
	/// produced it.
	/// </summary>
	public struct TpWinnerData {
		public PokerEvalResult mResult;
		public TpExtendedHandData mHandData;
		public int mWinnerID;
		public int mJokerIx;
	}

	/// <summary>
	/// Fixed returns the card itself. Alter returns its two rank neighbours in the same suit,
	/// wrapping so rank 0 sits between 12 and 1. Litti returns lower neighbour, the card, then
	/// upper neighbour. Example: rank 5 under Litti gives ranks 4,5,6.
	/// </summary>
	public static MpPlayingCard[] GetJokers(MpPlayingCard pCard, TpJokerTypes pJokerType) {
		if(pJokerType == TpJokerTypes.Fixed) {
			return new MpPlayingCard[] { pCard };
		}

		MpPlayingCard[] cards = new MpPlayingCard[2];
		if(pCard.mVal == 0) {
			cards[0] = new MpPlayingCard(pCard.mSuite, 12);
			cards[1] = new MpPlayingCard(pCard.mSuite, (short)(pCard.mVal + 1));
		}
		else if(pCard.mVal == 12) {
			cards[0] = new MpPlayingCard(pCard.mSuite, (short)(pCard.mVal - 1));
			cards[1] = new MpPlayingCard(pCard.mSuite, 0);
		}
		else {
			cards[0] = new MpPlayingCard(pCard.mSuite, (short)(pCard.mVal - 1));
			cards[1] = new MpPlayingCard(pCard.mSuite, (short)(pCard.mVal + 1));
		}
		if(pJokerType == TpJokerTypes.Alter) {
			return cards;
		}
		else if(pJokerType == TpJokerTypes.Litti) {
			return new MpPlayingCard[] { cards[0], pCard, cards[1] };
		}
		// Joker types other than the three handled return null.
		return null;
	}

	/// <summary>
	/// Builds the alternative joker sets for a game type. mJokers[n] lists the cards of set n, and
	/// mJokerCardIx[n] lists which generator cards fed it. Game types not handled return both lists
	/// empty.
	/// </summary>
	public static MpJokerData GenerateJokers(List<MpPlayingCard> pJokerGenerators, MPGameTypes pGameType) {
		MpJokerData data = new MpJokerData();
		data.mJokers = new List<MpPlayingCard[]>();
		data.mJokerCardIx = new List<short[]>();
		// Two sets are produced. The first treats generator 0 as fixed and generator 1 as alter;
		// the second swaps those roles. With no generators, both sets are still added, as empty
		// arrays.
		if(pGameType == MPGameTypes.GT32_Fix_Alter) {
			List<MpPlayingCard> jokers = new List<MpPlayingCard>();
			List<short> cardIx = new List<short>();
			
			if(pJokerGenerators.Count >= 1) {
				MpPlayingCard[] cards = GetJokers(pJokerGenerators[0], TpJokerTypes.Fixed);
				jokers.AddRange(cards);
				cardIx.AddRange( new short[] { 0 });
			}
			if(pJokerGenerators.Count >= 2) {
				MpPlayingCard[] cards = GetJokers(pJokerGenerators[1], TpJokerTypes.Alter);
				jokers.AddRange(cards);
				cardIx.AddRange( new short[] { 1 });
			}
			data.mJokers.Add(jokers.ToArray());
			data.mJokerCardIx.Add(cardIx.ToArray());

			// The lists are reused for the second set. The first set's ToArray copies are already
			// stored.
			jokers.Clear();
			cardIx.Clear();
			
			if(pJokerGenerators.Count >= 1) {
				MpPlayingCard[] cards = GetJokers(pJokerGenerators[0], TpJokerTypes.Alter);
				jokers.AddRange(cards);
				cardIx.AddRange( new short[] { 0 });
			}
			if(pJokerGenerators.Count >= 2) {
				MpPlayingCard[] cards = GetJokers(pJokerGenerators[1], TpJokerTypes.Fixed);
				jokers.AddRange(cards);
				cardIx.AddRange( new short[] { 1 });
			}
			data.mJokers.Add(jokers.ToArray());
			data.mJokerCardIx.Add(cardIx.ToArray());
		}
		else if(pGameType == MPGameTypes.GT35_LittiJoker) {
			List<MpPlayingCard> jokers = new List<MpPlayingCard>();
			List<short> cardIx = new List<short>();
			
			if(pJokerGenerators.Count >= 1) {
				MpPlayingCard[] cards = GetJokers(pJokerGenerators[0], TpJokerTypes.Litti);
				jokers.AddRange(cards);
				cardIx.AddRange( new short[] { 0 });
			}
			data.mJokers.Add(jokers.ToArray());
			data.mJokerCardIx.Add(cardIx.ToArray());
		}
		else if(pGameType == MPGameTypes.GT37_FixedJoker || pGameType == MPGameTypes.GT38_FoldingJokers){
			List<MpPlayingCard> jokers = new List<MpPlayingCard>();
			List<short> cardIx = new List<short>();
			if(pJokerGenerators.Count >= 1) {
				for(int i = 0; i < pJokerGenerators.Count; i++) {
					MpPlayingCard[] cards = GetJokers(pJokerGenerators[i], TpJokerTypes.Fixed);
					jokers.AddRange(cards);
					cardIx.AddRange( new short[] { (short)i });
				}
				data.mJokers.Add(jokers.ToArray());
				data.mJokerCardIx.Add(cardIx.ToArray());
			}
		}

		return data;
	}

	/// <summary>
	/// Index 0 of mHands starts as the original hand. Depending on the match count, it is then
	/// kept, replaced, or joined by substitute hands.
	/// </summary>
	public static TpExtendedHandData CreateHandsWithJoker(MpPlayingCard[] pHand, MpPlayingCard[] pJokers) {
		TpExtendedHandData extData = new TpExtendedHandData();
		extData.mHands = new List<MpPlayingCard[]>();
		extData.mHands.Add(pHand);
		extData.mMatchedHands = new int[pHand.Length];

		for(int i = 0; i < pHand.Length; i++) {
			extData.mMatchedHands[i] = -1;
		}

		extData.mJokerMatches = 0;
		int[] jokerMatch = new int[pJokers.Length];
		extData.mMatchedJokers = jokerMatch;
		for(int i = 0; i < pJokers.Length; i++) {
			jokerMatch[i] = -1;
			// Matches by rank only, ignoring suit. A hand card can be claimed once, but the inner
			// loop does not stop, so one joker can claim several hand cards of its rank. The match
			// count rises per hand card, and mMatchedJokers keeps the last index claimed.
			for(int j = 0; j < pHand.Length; j++) {
				if(pHand[j].mVal == pJokers[i].mVal && extData.mMatchedHands[j] == -1) {
					jokerMatch[i] = j;
					extData.mJokerMatches++;
					extData.mMatchedHands[j] = i;
				}
			}
		}

		GenLog.LogDebug("CreateHandsWithJoker(): Joker Matches: {0}", extData.mJokerMatches);

		// With no match, the only candidate is the original hand.
		if(extData.mJokerMatches == 0) {
			return extData;
		}

		// This loop only logs the claimed hand indexes.
		for(int i = 0; i < jokerMatch.Length; i++) {
			if(jokerMatch[i] == -1) {
				continue;
			}
			GenLog.LogDebug("{0}", jokerMatch[i]);
		}

		// Replaces the candidates with two preset hands. Eval3WithJokers does not score them; it
		// takes index 0 for the high result and index 1 for the low result.
		if(extData.mJokerMatches == 3) {
			extData.mHands.Clear();
			extData.mHands.Add(new MpPlayingCard[] { new MpPlayingCard(0, 0), new MpPlayingCard(0, 0), new MpPlayingCard(0, 0) });
			extData.mHands.Add(new MpPlayingCard[] { new MpPlayingCard(0, 1), new MpPlayingCard(1, 2), new MpPlayingCard(2, 4) });
			return extData;
		}
		else if(extData.mJokerMatches == 2) {
			// With two cards claimed, the first unclaimed hand card is the one the rest are built
			// around.
			int singleIx = -1;
			for(int i = 0; i < pHand.Length; i++) {
				if(extData.mMatchedHands[i] == -1) {
					singleIx = i;
					break;
				}
			}
			if(singleIx == -1) {
				return extData;
			}
			
			// Three copies of the unclaimed card in three different suits. Suits below 2 step up
			// and others step down, so every suit stays in 0..3. Example: suit 1 gives suits
			// 1,2,3.
			MpPlayingCard[] hand = new MpPlayingCard[pHand.Length];
			for(int i = 0; i < hand.Length; i++) {
				hand[i] = pHand[singleIx];
			}
			if(pHand[singleIx].mSuite < 2) {
				hand[1].mSuite = (short)(hand[0].mSuite + 1);
				hand[2].mSuite = (short)(hand[1].mSuite + 1);
			}
			else {
				hand[1].mSuite = (short)(hand[0].mSuite - 1);
				hand[2].mSuite = (short)(hand[1].mSuite - 1);
			}

			extData.mHands.Clear();
			extData.mHands.Add(hand);
			// The second candidate keeps those suits but changes the two other ranks. Single rank
			// 5 gives ranks 1 and 2, rank 3 gives 1 and 5, rank 0 gives 1 and 3, and rank 1 gives
			// 2 and 4.
			MpPlayingCard[] hand2 = new MpPlayingCard[pHand.Length];
			hand.CopyTo(hand2, 0);

			// The positions other than the unclaimed card, chosen so that card itself is never
			// rewritten.
			int secondIx = 1;
			int thirdIx = 2;
			if(singleIx == 1) {
				secondIx = 0;
				thirdIx = 2;
			}
			else if(singleIx == 2) {
				secondIx = 0;
				thirdIx = 1;
			}

			if(hand2[singleIx].mVal > 1) {
				hand2[secondIx].mVal = 1;
				if(hand2[singleIx].mVal > 3) {
					hand2[thirdIx].mVal = 2;
				}
				else {
					hand2[thirdIx].mVal = (short)(hand2[thirdIx].mVal + 2);
				}
			}
			else {
				hand2[secondIx].mVal = (short)(hand2[secondIx].mVal + 1);
				hand2[thirdIx].mVal = (short)(hand2[thirdIx].mVal + 3);
			}
			extData.mHands.Add(hand2);
			return extData;
		}
		else if(extData.mJokerMatches == 1) {
			// With one card claimed, singleIx is the position in the hand to be substituted.
			int singleIx = -1;
			for(int i = 0; i < jokerMatch.Length; i++) {
				if(jokerMatch[i] != -1) {
					singleIx = jokerMatch[i];
					break;
				}
			}
			if(singleIx == -1) {
				return extData;
			}

			// matchedIx becomes the suit shared by the two unclaimed cards, or -1 if their suits
			// differ. Example: suits 2,2,0 with singleIx 2 gives suit 2, but with singleIx 0 gives
			// -1.
			int matchedIx = -1;
			if(pHand[0].mSuite == pHand[1].mSuite) {
				if(singleIx == 2 || pHand[2].mSuite == pHand[1].mSuite) {
					matchedIx = pHand[0].mSuite;
				}
			}
			else if(pHand[0].mSuite == pHand[2].mSuite) {
				if(singleIx == 1 || pHand[0].mSuite == pHand[1].mSuite) {
					matchedIx = pHand[0].mSuite;
				}
			}
			else if(pHand[1].mSuite == pHand[2].mSuite) {
				if(singleIx == 0 || pHand[0].mSuite == pHand[1].mSuite) {
					matchedIx = pHand[1].mSuite;
				}
			}
			// Finds the lowest suit held by no hand card. With three cards and four suits, one is
			// always free.
			int extIx = -1;
			for(int j = 0; j < 4; j++) {
				extIx = j;
				foreach(MpPlayingCard card in pHand) {
					if(card.mSuite == j) {
						extIx = -1;
						break;
					}
				}
				if(extIx >= 0) {
					break;
				}
			}

			// For each rank, adds the card in the free suit, plus the card in the shared suit
			// unless the hand already holds it. Example: 13 free-suit cards plus 10 or 11
			// shared-suit cards.
			List<MpPlayingCard> replaceCards = new List<MpPlayingCard>();
			MpPlayingCard card2;
			for(int i = 0; i < 13; i++) {
				if(matchedIx >= 0) {
					bool found = false;
					card2 = new MpPlayingCard((short)matchedIx, (short)i);
					for(int j = 0; j < pHand.Length; j++) {
						if(pHand[j].mVal == card2.mVal && pHand[j].mSuite == card2.mSuite) {
							found = true;
						}
					}
					if(!found) {
						replaceCards.Add(card2);
					}
 				}
				card2 = new MpPlayingCard((short)extIx, (short)i);
				replaceCards.Add(card2);
			}
			GenLog.LogDebug("{0}: Replacement Cards: {1}", "CreateHandsWithJoker()", NetGameUtil.DumpToString(replaceCards.ToArray()));
			// Each substitute card yields one hand with only the claimed position changed. These
			// hands follow the original hand in mHands.
			foreach(MpPlayingCard replace in replaceCards) {
				MpPlayingCard[] hand = new MpPlayingCard[pHand.Length];
				for(int j = 0; j < pHand.Length; j++) {
					if(j != singleIx) {
						hand[j] = pHand[j];
					}
				}
				hand[singleIx] = replace;
				extData.mHands.Add(hand);
			}
		}
		return extData;
	}

	/// <summary>
	/// Tries every joker set and keeps the best result, or the worst when pHigherScoreWins is
	/// false. The first set is always taken, and later sets replace it only on a strict
	/// improvement. An empty pJokers returns a default result.
	/// </summary>
	public static TpWinnerData Eval3WithJokers(MpPlayingCard[] pPlrCards, List<MpPlayingCard[]> pJokers, bool pHigherScoreWins) {
		TpWinnerData result = new TpWinnerData();
		bool handScoreFlag = true;
		int jokerIx = 0;
		PokerEvalResult evalRes;
		evalRes.mHandScore = 0;

		GenLog.Log("==== Hand: {0} ====\n", NetGameUtil.DumpToString(pPlrCards));
		foreach(MpPlayingCard[] joker in pJokers) {
			GenLog.Log("Jokers: {0}", NetGameUtil.DumpToString(joker));
			TpExtendedHandData handData = CreateHandsWithJoker(pPlrCards, joker);
			GenLog.Log("Hands Created With Joker (Matches: {0}) : ", handData.mJokerMatches);
 			foreach(MpPlayingCard[] hand in handData.mHands) {
 				GenLog.Log("{0}", NetGameUtil.DumpToString(hand));
 			}
 			// Three claimed cards skip scoring and use fixed scores with the preset hands from
 			// CreateHandsWithJoker.
 			if(handData.mJokerMatches == 3) {
 				if(pHigherScoreWins) {
					evalRes.mHandType = TPHandRanks.ThreeJokers;
 					evalRes.mHandScore = 320000000;
 					evalRes.mBestHand = handData.mHands[0];
 				}
 				else {
 					evalRes.mHandType = TPHandRanks.HighCard;
 					evalRes.mHandScore = 260000000;
 					evalRes.mBestHand = handData.mHands[1];
 				}
 			}
 			else {
				evalRes = Eval3(handData.mHands, pHigherScoreWins);
			}

			if(handScoreFlag) {
				result.mResult = evalRes;
				result.mJokerIx = jokerIx;
				result.mHandData = handData;
			}
			else if(pHigherScoreWins) {
				if(evalRes.mHandScore > result.mResult.mHandScore) {
					result.mResult = evalRes;
					result.mJokerIx = jokerIx;
					result.mHandData = handData;
				}
			}
			else {
				if(evalRes.mHandScore < result.mResult.mHandScore) {
					result.mResult = evalRes;
					result.mJokerIx = jokerIx;
					result.mHandData = handData;
				}
			}
			jokerIx++;
			handScoreFlag = false;
		}
		return result;
	}

	/// <summary>
	/// Completes a two-card hand. The third card takes the lowest suit and the lowest rank absent
	/// from both cards. That card is then used as a single fixed joker, so every substitute for it
	/// gets scored.
	/// </summary>
	public static TpWinnerData Eval2(MpPlayingCard[] pPlrCards, bool pHigherScoreWins) {
		GenLog.Assert(pPlrCards.Length == 2, "pPlrCards.Length {0} == 2 : Cards: {1} ", pPlrCards.Length, NetGameUtil.DumpToString(pPlrCards));
		MpPlayingCard[] npc = new MpPlayingCard[] { pPlrCards[0], pPlrCards[1], pPlrCards[0] };

		int suitIx = -1;
		for(int j = 0; j < 4; j++) {
			suitIx = j;
			for(int i = 0; i < pPlrCards.Length; i++) {
				if(pPlrCards[i].mSuite == j) {
					suitIx = -1;
					break;
				}
			}
			if(suitIx > -1) {
				break;
			}
		}
		int rankIx = -1;
		for(int i = 0; i < 13; i++) {
			rankIx = i;
			for(int j = 0; j < pPlrCards.Length; j++) {
				if(pPlrCards[j].mVal == (short)i) {
					rankIx = -1;
					break;
				}
			}
			if(rankIx > -1) {
				break;
			}
		}
		// Example: cards (0,0) and (1,5) give suit 2 and rank 1, so the added card is (2,1). The
		// rank is unused by the other cards, so only position 2 is claimed.
		npc[2] = new MpPlayingCard((short)suitIx, (short)rankIx);
		List<MpPlayingCard[]> jokers = new List<MpPlayingCard[]>();
		jokers.Add(new MpPlayingCard[] { npc[2] });
		return Eval3WithJokers( npc, jokers, pHigherScoreWins);
	}

	/// <summary>
	/// Scores the three cards as a three-digit number formed in the best order. The score rises as
	/// the number nears pCloseTo. pCards must hold exactly three cards.
	/// </summary>
	public static TpWinnerData EvalCloseTo(int pCloseTo, MpPlayingCard[] pCards, bool pEvalHigh) {
		int closeTo = pCloseTo;
		int[] closeToArr = new int[3];
		// Splits pCloseTo into hundreds, tens and units, keeping only the last three digits. That
		// split feeds only the length assert.
		for(int i = closeToArr.Length - 1; i >= 0; i--) {
			closeToArr[i] = closeTo % 10;
			closeTo = closeTo / 10;
		}

		int[] cards = new int[pCards.Length];

		GenLog.Assert(pCards.Length == closeToArr.Length, "pCards.Length ({0}) == aCloseTo.Length ({1})", pCards.Length, closeToArr.Length);
		// Ranks 0..8 become digits 1..9, and ranks 9..12 become 0.
		for(int i = 0; i < cards.Length; i++) {
			cards[i] = pCards[i].mVal + 1;
			if(cards[i] > 9) {
				cards[i] = 0;
			}
		}

		// high is the largest distance from pCloseTo to 0 or to 999. This keeps closeVal at 0 or
		// above for numbers in 0..999. Example: pCloseTo 250 gives high 749, and number 205 scores
		// 749 - 45 = 704.
		int high = pCloseTo;
		if((999 - pCloseTo) > high) {
			high = 999 - pCloseTo;
		}
		int highestCloseVal = -1;
		int[] bestIx = new int[cards.Length];
		// Digits of each permutation are read in order as a decimal number, so 5,0,2 becomes 502.
		List<int[]> combi3 = NetGameUtil.GetPermutations3(cards);
		foreach(int[] comb in combi3) {
			int number = 0;
			for(int i = 0; i < comb.Length; i++) {
				number += comb[i];
				if(i < (comb.Length - 1)) {
					number *= 10;
				}
			}
			int closeVal = high - Mathf.Abs(pCloseTo - number);
			// Strict comparison keeps the first permutation among ties; starting below 0, even a
			// permutation with closeVal 0 is taken.
			if(closeVal > highestCloseVal) {
				highestCloseVal = closeVal;
				bestIx = comb;
			}
		}

		// Maps each digit of the chosen order back to a card position, skipping positions already
		// used by earlier digits. Example: digits 5,0,0 for cards 5,0,0 map to positions 0,1,2,
		// because the second 0 passes over the taken position 1.
		int[] matchIx = new int[cards.Length];
		for(int i = 0; i < bestIx.Length; i++) {
			int closeNo = bestIx[i];
			for(int k = 0; k < bestIx.Length; k++) {
				if(cards[k] == closeNo) {
					bool found = false;
					for(int l = 0; l < i; l++) {
						if(matchIx[l] == k) {
							found = true;
							break;
						}
					}
					if(found) {
						continue;
					}
					matchIx[i] = k;
					break;
				}
			}
		}
		MpPlayingCard[] matchCards = new MpPlayingCard[pCards.Length];

		// Reorders the cards into the chosen order, then overwrites matchIx with the digit values.
		// mMatchedHands therefore holds digits, not positions.
		for(int i = 0; i < pCards.Length; i++) {
			matchCards[i] = pCards[matchIx[i]];
			matchIx[i] = cards[matchIx[i]];
		}
 		PokerEvalResult res = new PokerEvalResult();
 		res.mHandScore = (ulong)highestCloseVal;
 		res.mBestHand = matchCards;
 		res.mHandType = TPHandRanks.CloseTo;
 		TpWinnerData result = new TpWinnerData();
 		result.mResult = res;
 		result.mHandData = new TpExtendedHandData();
 		result.mHandData.mMatchedHands = matchIx;
		return result;
	}

	/// <summary>
	/// Logs joker expansions for five sample cards, then runs CreateHandsWithJoker on hand and
	/// joker pairs that give 1, 1, 2, 2 and 3 matched cards.
	/// </summary>
	public static void TestEval() {
		MpPlayingCard[] cards = new MpPlayingCard[] {
			new MpPlayingCard(0, 0),
			new MpPlayingCard(3, 12),
			new MpPlayingCard(1, 1),
			new MpPlayingCard(2, 11),
			new MpPlayingCard(0, 3)
		};
		foreach(MpPlayingCard card in cards) {
			GenLog.Log("Card: {0}, Fixed Joker: {1}, Alter Joker: {2}, Litti Joker: {3}", 
				NetGameUtil.DumpToString(card), 
				NetGameUtil.DumpToString(GetJokers(card, TpJokerTypes.Fixed)), 
				NetGameUtil.DumpToString(GetJokers(card, TpJokerTypes.Alter)), 
				NetGameUtil.DumpToString(GetJokers(card, TpJokerTypes.Litti)));
		}

		MpPlayingCard[] cards2 = new MpPlayingCard[] {
			new MpPlayingCard(0, 0),
			new MpPlayingCard(3, 12),
			new MpPlayingCard(1, 1),
		};
		MpPlayingCard[] joker2 = new MpPlayingCard[] {
			new MpPlayingCard(3, 12),
		};
		// Hand ranks 0,12,1 against a rank 12 joker: one claimed card, so the substitute hands
		// replace position 1.
		TpExtendedHandData extData = CreateHandsWithJoker(cards2, joker2);
		GenLog.Log("TestEval(): Hand: {0}, Joker: {1}:\nMatches: {2}\nExtended Hands:", 
			NetGameUtil.DumpToString(cards2),
			NetGameUtil.DumpToString(joker2),
			extData.mJokerMatches);
			foreach(MpPlayingCard[] card in extData.mHands) {
			GenLog.Log(NetGameUtil.DumpToString(card));
		}

		GenLog.Log("\n======================= SPACE =======================\n");

		cards2 = new MpPlayingCard[] {
			new MpPlayingCard(0, 0),
			new MpPlayingCard(0, 12),
			new MpPlayingCard(1, 1),
		};
		joker2 = new MpPlayingCard[] {
			new MpPlayingCard(1, 1),
		};
		extData = CreateHandsWithJoker(cards2, joker2);
		GenLog.Log("TestEval(): Hand: {0}, Joker: {1}:\nMatches: {2}\nExtended Hands:", 
			NetGameUtil.DumpToString(cards2),
			NetGameUtil.DumpToString(joker2),
			extData.mJokerMatches);
			foreach(MpPlayingCard[] card in extData.mHands) {
			GenLog.Log(NetGameUtil.DumpToString(card));
		}

		GenLog.Log("\n======================= SPACE =======================\n");

		cards2 = new MpPlayingCard[] {
			new MpPlayingCard(0, 0),
			new MpPlayingCard(0, 12),
			new MpPlayingCard(1, 1),
		};
		joker2 = new MpPlayingCard[] {
			new MpPlayingCard(1, 1),
			new MpPlayingCard(0, 12),
		};
		// Two jokers of ranks 1 and 12 claim two cards, leaving rank 0 at position 0 as the card
		// the hands are built around.
		extData = CreateHandsWithJoker(cards2, joker2);
		GenLog.Log("TestEval(): Hand: {0}, Joker: {1}:\nMatches: {2}\nExtended Hands:", 
			NetGameUtil.DumpToString(cards2),
			NetGameUtil.DumpToString(joker2),
			extData.mJokerMatches);
			foreach(MpPlayingCard[] card in extData.mHands) {
			GenLog.Log(NetGameUtil.DumpToString(card));
		}

		GenLog.Log("\n======================= SPACE =======================\n");

		cards2 = new MpPlayingCard[] {
			new MpPlayingCard(3, 3),
			new MpPlayingCard(2, 12),
			new MpPlayingCard(1, 1),
		};
		joker2 = new MpPlayingCard[] {
			new MpPlayingCard(1, 1),
			new MpPlayingCard(2, 12),
		};
		extData = CreateHandsWithJoker(cards2, joker2);
		GenLog.Log("TestEval(): Hand: {0}, Joker: {1}:\nMatches: {2}\nExtended Hands:", 
			NetGameUtil.DumpToString(cards2),
			NetGameUtil.DumpToString(joker2),
			extData.mJokerMatches);
			foreach(MpPlayingCard[] card in extData.mHands) {
			GenLog.Log(NetGameUtil.DumpToString(card));
		}

		GenLog.Log("\n======================= SPACE =======================\n");

		cards2 = new MpPlayingCard[] {
			new MpPlayingCard(3, 0),
			new MpPlayingCard(2, 12),
			new MpPlayingCard(1, 1),
		};
		joker2 = new MpPlayingCard[] {
			new MpPlayingCard(1, 1),
			new MpPlayingCard(3, 0),
			new MpPlayingCard(2, 12),
		};
		// Jokers matching all three ranks produce the two preset hands.
		extData = CreateHandsWithJoker(cards2, joker2);
		GenLog.Log("TestEval(): Hand: {0}, Joker: {1}:\nMatches: {2}\nExtended Hands:", 
			NetGameUtil.DumpToString(cards2),
			NetGameUtil.DumpToString(joker2),
			extData.mJokerMatches);
		foreach(MpPlayingCard[] card in extData.mHands) {
			GenLog.Log(NetGameUtil.DumpToString(card));
		}

	}
}
