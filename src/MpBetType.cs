/*
 * Numeric bet-action codes for poker play and their localization keys.
 */
using UnityEngine;

public class MpBetType
{
    public const short MPBT_None       = 0;
    public const short MPBT_Check      = 1;
    public const short MPBT_Call       = 2;
    public const short MPBT_Raise      = 3;
    public const short MPBT_SmallBlind = 4;
    public const short MPBT_BigBlind   = 5;
    public const short MPBT_Fold       = 6;
    public const short MPBT_AllIn      = 7;

    /// <summary>
    /// Count of codes, used as the exclusive upper bound when ServerPlayParam validates a bet type.
    /// </summary>
    public const short MPBT_TotalBetTypes = 8;

    /// <summary>
    /// Returns a localization key, not display text; codes outside 0..7 return the literal "Illegal
    /// BetType", which is not a key.
    /// </summary>
    public static string ToStr(short pBetType)
    {
        switch (pBetType)
        {
            case MpBetType.MPBT_None:       return "UI.Unknown";
            case MpBetType.MPBT_Check:      return "UI.Check";
            case MpBetType.MPBT_Call:       return "UI.Call";
            case MpBetType.MPBT_Raise:      return "UI.Raise";
            case MpBetType.MPBT_SmallBlind: return "UI.SmallBlind";
            case MpBetType.MPBT_BigBlind:   return "UI.BigBlind";
            case MpBetType.MPBT_Fold:       return "UI.Fold";
            case MpBetType.MPBT_AllIn:      return "UI.AllIn";
            default: return "Illegal BetType";
        }
    }

}
