/*
 * Per-player blind and position codes; MPPBS_TotalBetStates is the count ServerPlayParam uses as
 * the upper bound.
 */
using UnityEngine;

public class MpPlayerBlindStatus
{
    public const short MPPBS_Normal     = 0;
    public const short MPPBS_BigBlind   = 1;
    public const short MPPBS_SmallBlind = 2;
    public const short MPPBS_Dealer     = 3;
    public const short MPPBS_AllIn      = 4;
    public const short MPPBS_Folded     = 5;

    public const short MPPBS_TotalBetStates = 6;
}
