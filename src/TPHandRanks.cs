/*
 * Teen Patti hand and result codes, numbered from 22 upward, with their localization keys.
 */
using UnityEngine;

public class TPHandRanks
{
    /// <summary>
    /// The codes below 26 map to generic keys, two of them shared with Texas hand texts.
    /// </summary>
    public const short None           = 22;
    public const short Royalties      = 23;

    public const short UnmatchedBet   = 24;
    public const short Folded         = 25;

    /// <summary>
    /// Hand codes rise from HighCard at 26 to ThreeJokers at 32.
    /// </summary>
    public const short HighCard       = 26;
    public const short Pair           = 27;
    public const short Color          = 28;
    public const short Sequence       = 29;
    public const short PureSequence   = 30;
    public const short ThreeOfAKind   = 31;	
    public const short ThreeJokers    = 32;

    public const short CloseTo        = 33;

    /// <summary>
    /// One past the last code; it has no case in ToString.
    /// </summary>
    public const short UpperLimit     = 34;

    
    /// <summary>
    /// A static overload that takes a code, separate from object.ToString; None maps to an
    /// empty-string key, and unknown codes, UpperLimit included, return "UI.Invalid".
    /// </summary>
    public static string ToString(short pHandType)
    {
        switch (pHandType)
        {
            case TPHandRanks.None:          return "Game.EmptyString";
            case TPHandRanks.Royalties:     return "Game.Royalties";
            case TPHandRanks.UnmatchedBet:  return "Game.TexasHand000_UnmatchedBet";
            case TPHandRanks.Folded:        return "Game.TexasHand000_OthersFolded";
            case TPHandRanks.HighCard:      return "Game.TeenPatti06_HighCard";
            case TPHandRanks.Pair:          return "Game.TeenPatti05_Pair";
            case TPHandRanks.Sequence:      return "Game.TeenPatti03_Sequence";
            case TPHandRanks.ThreeOfAKind:  return "Game.TeenPatti00_ThreeOfAKind";
            case TPHandRanks.PureSequence:  return "Game.TeenPatti01_PureSequence";
            case TPHandRanks.Color:         return "Game.TeenPatti04_Color";            
            case TPHandRanks.ThreeJokers:   return "Game.TeenPatti07_ThreeJokers";            
            case TPHandRanks.CloseTo:       return "Game.TeenPatti06_ClosestTo";
        }

        return "UI.Invalid";
    }
}
