/// <summary>
/// Codes for the three betting-limit styles: no limit, pot limit and fixed limit.
/// </summary>
public class MpBettingLimitType
{
    public const short MPBL_NoLimit = 0;
    public const short MPBL_PotLimit = 1;
    public const short MPBL_FixedLimit = 2;
}
