/*
 * Room and game type codes, with the Texas and Omaha variants first and the Teen Patti variants
 * after them, plus a clamp for using a code as an array index.
 */
using UnityEngine;

public class MpRoomTypes
{
    public const short MPRT01_TexasHoldem = 0;
    public const short MPRT01_TexasCrazyPineApple = 1;
    
    public const short MPRT02_FourCardOmaha = 2;
    public const short MPRT03_OmahaHiLo = 3;
    public const short MPRT030_MoreIrish = 4;
    
    public const short MPRT04_KingsPlay = 5;
    public const short MPRT05_StepPyramid = 6;
    public const short MPRT06_Variation_Poker = 7;
    public const short MPRT07_OFCP = 8;
    public const short MPRT08_OFCPPineapple = 9;
    public const short MPRT09_OFCPVariation = 10;

    public const short MPRT10_RoyalTeenPatti = 11;
    public const short MPRT11_Muflis = 12;
    public const short MPRT12_Fix_Alter = 13;
    public const short MPRT13_1Assume = 14;
    public const short MPRT14_1Discard = 15;
    public const short MPRT15_Litti = 16;
    public const short MPRT16_CloseTo = 17;
    public const short MPRT17_FixedJoker = 18;
    public const short MPRT18_FoldingJokers = 19;
    /// <summary>
    /// Codes 20 to 39 have no name; the variation and custom types sit at 40 and 41.
    /// </summary>
    public const short MPRT30_VariationTeenPatti = 40;

    public const short MPRT900_Custom = 41;

    /// <summary>
    /// One past the highest code, so it also serves as the length of arrays indexed by room type,
    /// such as PlayerData's bet settings.
    /// </summary>
    public const short MPRT999_TotalGameTypes = 42;


    /// <summary>
    /// Values in 0..41 pass through unchanged, including unnamed ones such as 25; anything else,
    /// such as -1 or 42, becomes 0, the MPRT01_TexasHoldem index.
    /// </summary>
    public static int GetMatchSettingsIndex(short pMatchSetting)
    {
        if ((pMatchSetting >= MpRoomTypes.MPRT01_TexasHoldem) && (pMatchSetting < MpRoomTypes.MPRT999_TotalGameTypes))
        {
            return (int)pMatchSetting;
        }
        else
        {
            return 0;
        }
    }
}
