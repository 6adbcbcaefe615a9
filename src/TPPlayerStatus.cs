/*
 * Teen Patti player status codes; they share the TPBT_ prefix with TPBetType but not its values.
 */
using UnityEngine;

public class TPPlayerStatus
{
    public const short TPBT_SEEN     = 0;
    public const short TPBT_BLIND    = 1;
    public const short TPBT_PACK     = 2;
    public const short TPBT_SLIDESHOW_REQUESTED  = 3;
    public const short TPBT_DEALER   = 4;
    
    public const short TPBT_TotalBetStates = 5;
}
