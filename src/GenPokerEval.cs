using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Poker evaluator for the Texas family: the best five-card hand of the cards a variant allows,
/// typed with MpPokerHandRank5 and scored so that a higher score wins; the eight-or-better low
/// hand for Hi-Lo; and the random deals and winner picks of the bots' simulations.
/// </summary>
public class GenPokerEval {
	public struct PokerWinnerData {
		public PokerEvalResult mResult;
		public int mWinnerID;
	}

	/// <summary>
	/// Game types are GT01_Texas_Holdem plus the room type (NetGameRoom.Init), so the room type
	/// codes tell the variants apart.
	/// </summary>
	private static short RoomTypeOf(short pGameType) {
		return (short)(pGameType - (short)MPGameTypes.GT01_Texas_Holdem);
	}

	/// <summary>
	/// Omaha and Omaha Hi-Lo play exactly two hole cards with exactly three community cards.
	/// </summary>
	public static bool UsesTwoHoleCards(short pGameType) {
		short lRoomType = RoomTypeOf(pGameType);
		return lRoomType == MpRoomTypes.MPRT02_FourCardOmaha || lRoomType == MpRoomTypes.MPRT03_OmahaHiLo;
	}

	public static bool IsHiLo(short pGameType) {
		return RoomTypeOf(pGameType) == MpRoomTypes.MPRT03_OmahaHiLo;
	}

	/// <summary>
	/// Hole cards dealt: three in Crazy Pineapple (one is dropped), four in the Omahas and in More
	/// Irish (two are dropped), two otherwise.
	/// </summary>
	public static int NumHoleCards(short pGameType) {
		short lRoomType = RoomTypeOf(pGameType);
		if(lRoomType == MpRoomTypes.MPRT01_TexasCrazyPineApple) { return 3; }
		if(lRoomType == MpRoomTypes.MPRT02_FourCardOmaha || lRoomType == MpRoomTypes.MPRT03_OmahaHiLo || lRoomType == MpRoomTypes.MPRT030_MoreIrish) { return 4; }
		return 2;
	}

	/// <summary>
	/// Ace (rank 0) ranks highest as 13; the others keep their rank, 2 being 1 and K 12.
	/// </summary>
	private static int HighRank(MpPlayingCard pCard) {
		return pCard.mVal == 0 ? 13 : pCard.mVal;
	}

	/// <summary>
	/// Type and score of up to five cards. The score holds the hand type above five 4-bit ranks in
	/// order of significance (groups first, then kickers; a straight only by its top card), so a
	/// higher type always wins and equal hands score the same.
	/// </summary>
	private static ulong Score5(MpPlayingCard[] pCards, out short pType) {
		int[] counts = new int[14];
		int mask = 0;
		bool flush = pCards.Length == 5;
		for(int i = 0; i < pCards.Length; i++) {
			counts[HighRank(pCards[i])]++;
			mask |= 1 << HighRank(pCards[i]);
			if(pCards[i].mSuite != pCards[0].mSuite) { flush = false; }
		}

		int top = 0;
		if(pCards.Length == 5) {
			for(int r = 13; r >= 5 && top == 0; r--) {
				if(((mask >> (r - 4)) & 0x1F) == 0x1F) { top = r; }
			}
			// Wheel: A-2-3-4-5, topped by the five.
			if(top == 0 && mask == ((1 << 13) | 0x1E)) { top = 4; }
		}

		ulong ranks = 0;
		int used = 0;
		int first = 0;
		int second = 0;
		for(int c = 5; c >= 1; c--) {
			for(int r = 13; r >= 1; r--) {
				if(counts[r] != c) { continue; }
				if(first == 0) { first = c; }
				else if(second == 0) { second = c; }
				for(int k = 0; k < c && used < 5; k++, used++) {
					ranks = (ranks << 4) | (uint)r;
				}
			}
		}
		ranks <<= 4 * (5 - used);
		if(top > 0) { ranks = (ulong)top << 16; }

		pType = MpPokerHandRank5.HighCard;
		if(top > 0 && flush) { pType = top == 13 ? MpPokerHandRank5.RoyalFlush : MpPokerHandRank5.StraightFlush; }
		else if(first >= 4) { pType = MpPokerHandRank5.Quads; }
		else if(first == 3 && second >= 2) { pType = MpPokerHandRank5.FullHouse; }
		else if(flush) { pType = MpPokerHandRank5.Flush; }
		else if(top > 0) { pType = MpPokerHandRank5.Straight; }
		else if(first == 3) { pType = MpPokerHandRank5.ThreeOfAKind; }
		else if(first == 2 && second == 2) { pType = MpPokerHandRank5.TwoPair; }
		else if(first == 2) { pType = MpPokerHandRank5.OnePair; }

		return ((ulong)pType << 20) | ranks;
	}

	/// <summary>
	/// Evaluates up to five cards (see Score5); mBestHand lists them in order of significance.
	/// </summary>
	public static PokerEvalResult Eval5(MpPlayingCard[] pCards) {
		PokerEvalResult res = new PokerEvalResult();
		res.mHandScore = Score5(pCards, out res.mHandType);

		int[] counts = new int[14];
		for(int i = 0; i < pCards.Length; i++) {
			counts[HighRank(pCards[i])]++;
		}
		MpPlayingCard[] order = (MpPlayingCard[])pCards.Clone();
		System.Array.Sort<MpPlayingCard>(order, delegate(MpPlayingCard a, MpPlayingCard b) {
			int ca = counts[HighRank(a)];
			int cb = counts[HighRank(b)];
			if(ca != cb) { return cb - ca; }
			return HighRank(b) - HighRank(a);
		});
		if((res.mHandType == MpPokerHandRank5.Straight || res.mHandType == MpPokerHandRank5.StraightFlush) && HighRank(order[0]) == 13 && HighRank(order[1]) == 4) {
			// The wheel's ace goes last.
			MpPlayingCard ace = order[0];
			System.Array.Copy(order, 1, order, 0, 4);
			order[4] = ace;
		}
		res.mBestHand = order;
		return res;
	}

	/// <summary>
	/// Eight-or-better low of up to five cards: five different ranks of eight or lower, the ace
	/// lowest. Lower cards give a higher score; a hand that does not qualify scores 0 with type
	/// None.
	/// </summary>
	public static PokerEvalResult EvalLow5(MpPlayingCard[] pCards) {
		PokerEvalResult res = new PokerEvalResult();
		res.mHandType = MpPokerHandRank5.None;
		res.mHandScore = 0;
		res.mBestHand = null;

		if(pCards.Length != 5) { return res; }
		int seen = 0;
		for(int i = 0; i < pCards.Length; i++) {
			int rank = pCards[i].mVal + 1;
			if(rank > 8 || (seen & (1 << rank)) != 0) { return res; }
			seen |= 1 << rank;
		}

		MpPlayingCard[] order = (MpPlayingCard[])pCards.Clone();
		System.Array.Sort<MpPlayingCard>(order, delegate(MpPlayingCard a, MpPlayingCard b) { return b.mVal - a.mVal; });
		ulong packed = 0;
		for(int i = 0; i < order.Length; i++) {
			packed = (packed << 4) | (uint)(order[i].mVal + 1);
		}

		res.mHandType = MpPokerHandRank5.HighCard;
		res.mHandScore = 0xFFFFFUL - packed;
		res.mBestHand = order;
		return res;
	}

	/// <summary>
	/// The five-card hands a player may make: exactly two hole and three community cards when
	/// pTwoHoleCards, any five of all the cards otherwise (all of them if there are fewer).
	/// </summary>
	private static List<MpPlayingCard[]> GetHands(MpPlayingCard[] pHole, MpPlayingCard[] pBoard, bool pTwoHoleCards) {
		if(pTwoHoleCards && pHole.Length >= 2 && pBoard.Length >= 3) {
			List<List<MpPlayingCard[]>> parts = new List<List<MpPlayingCard[]>>();
			parts.Add(NetGameUtil.GetCombinations(pHole, 2));
			parts.Add(NetGameUtil.GetCombinations(pBoard, 3));
			return NetGameUtil.GetCombinations(parts);
		}

		MpPlayingCard[] all = new MpPlayingCard[pHole.Length + pBoard.Length];
		pHole.CopyTo(all, 0);
		pBoard.CopyTo(all, pHole.Length);
		if(all.Length <= 5) {
			List<MpPlayingCard[]> one = new List<MpPlayingCard[]>();
			one.Add(all);
			return one;
		}
		return NetGameUtil.GetCombinations(all, 5);
	}

	/// <summary>
	/// Best high hand of a player for the game type.
	/// </summary>
	public static PokerEvalResult EvalHigh(MpPlayingCard[] pHole, MpPlayingCard[] pBoard, short pGameType) {
		MpPlayingCard[] best = null;
		ulong bestScore = 0;
		short type;
		foreach(MpPlayingCard[] hand in GetHands(pHole, pBoard, UsesTwoHoleCards(pGameType))) {
			ulong score = Score5(hand, out type);
			if(best == null || score > bestScore) {
				best = hand;
				bestScore = score;
			}
		}
		return Eval5(best);
	}

	/// <summary>
	/// Best eight-or-better low of a player for the game type (type None when there is none).
	/// </summary>
	public static PokerEvalResult EvalLow(MpPlayingCard[] pHole, MpPlayingCard[] pBoard, short pGameType) {
		PokerEvalResult best = EvalLow5(new MpPlayingCard[0]);
		foreach(MpPlayingCard[] hand in GetHands(pHole, pBoard, UsesTwoHoleCards(pGameType))) {
			PokerEvalResult res = EvalLow5(hand);
			if(res.mHandScore > best.mHandScore) {
				best = res;
			}
		}
		return best;
	}

	private static MpPlayingCard[] Flatten(List<MpPlayingCard[]> pCommunity) {
		List<MpPlayingCard> cards = new List<MpPlayingCard>();
		foreach(MpPlayingCard[] set in pCommunity) {
			cards.AddRange(set);
		}
		return cards.ToArray();
	}

	/// <summary>
	/// The index of the best high hand; the earliest wins among equal scores.
	/// </summary>
	private static PokerWinnerData EvalSim(List<MpPlayingCard[]> pHands, List<MpPlayingCard[]> pCommunity, short pGameType) {
		MpPlayingCard[] board = Flatten(pCommunity);
		PokerWinnerData winner = new PokerWinnerData();
		winner.mWinnerID = -1;
		for(int i = 0; i < pHands.Count; i++) {
			PokerEvalResult res = EvalHigh(pHands[i], board, pGameType);
			if(winner.mWinnerID < 0 || res.mHandScore > winner.mResult.mHandScore) {
				winner.mWinnerID = i;
				winner.mResult = res;
			}
		}
		return winner;
	}

	public static PokerWinnerData EvalTexasSim(List<MpPlayingCard[]> pHands, List<MpPlayingCard[]> pCommunity) {
		return EvalSim(pHands, pCommunity, (short)MPGameTypes.GT01_Texas_Holdem);
	}

	public static PokerWinnerData EvalTexasVariantsSim(List<MpPlayingCard[]> pHands, List<MpPlayingCard[]> pCommunity, short pGameType) {
		return EvalSim(pHands, pCommunity, pGameType);
	}

	/// <summary>
	/// A random hand of the variant's hole card count. The deck comes by value, so its draw
	/// counter does not carry over between calls; only the card order it swaps does.
	/// </summary>
	public static MpPlayingCard[] DealCardsRandomForSim(short pGameType, MpPlayingCardDeck pDeck) {
		MpPlayingCard[] cards = new MpPlayingCard[NumHoleCards(pGameType)];
		for(int i = 0; i < cards.Length; i++) {
			cards[i] = pDeck.GetNextCardRandom();
		}
		return cards;
	}

	/// <summary>
	/// Deals the streets still missing from pCommunity: the flop of three, the turn and the river.
	/// </summary>
	public static void DealAllCommunityCardsRandomSim(short pGameType, MpPlayingCardDeck pDeck, List<MpPlayingCard[]> pCommunity) {
		while(pCommunity.Count < 3) {
			MpPlayingCard[] cards = new MpPlayingCard[pCommunity.Count == 0 ? 3 : 1];
			for(int i = 0; i < cards.Length; i++) {
				cards[i] = pDeck.GetNextCardRandom();
			}
			pCommunity.Add(cards);
		}
	}
}
