/*
 * Codes for the hand evaluation mode: high, low, or split high-low.
 */
using UnityEngine;

public class MpEvalType
{
    public const short MPET_Hi   = 0;
    public const short MPET_Lo   = 1;
    public const short MPET_HiLo = 2;
}
