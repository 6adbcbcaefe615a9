/*
 * Teen Patti move codes and their localization keys.
 */
using UnityEngine;

public class TPBetType
{
    public const short TPBT_NONE      = 0;
    public const short TPBT_BET       = 1;
    public const short TPBT_SIDESHOW  = 2;
    public const short TPBT_PACK      = 3;
    public const short TPBT_SHOW      = 4;
    public const short TPBT_SEECARDS  = 5;
    public const short TPBT_BOOTAMT   = 6;
    public const short TPBT_ALLIN     = 7;

    /// <summary>
    /// Maps a move to a localization key; PACK shares "UI.Fold" and ALLIN shares "UI.AllIn" with
    /// the poker keys. Codes outside 0..7 return the literal "Illegal BetType", which is not a key.
    /// </summary>
    public static string ToStr(short pBetType)
    {
        switch (pBetType)
        {
            case TPBetType.TPBT_NONE:           return "UI.Unknown";
            case TPBetType.TPBT_BET:            return "UI.Bet";
            case TPBetType.TPBT_SIDESHOW:       return "UI.Slideshow";
            case TPBetType.TPBT_PACK:           return "UI.Fold";
            case TPBetType.TPBT_SHOW:           return "UI.Show";
            case TPBetType.TPBT_SEECARDS:       return "UI.SeeCards";
            case TPBetType.TPBT_BOOTAMT:        return "UI.TeenPatti.MoveTypeBoot";
            case TPBetType.TPBT_ALLIN:          return "UI.AllIn";
            default: return "Illegal BetType";
        }
    }
}
