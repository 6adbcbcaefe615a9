/*
 * Suit codes 0 to 3; MPCS_NumSuits is their count, for sizing arrays or looping.
 */
using UnityEngine;

public class MpCardSuites
{
    public const short MPCS_Diamond = 0;
    public const short MPCS_Spade   = 1;
    public const short MPCS_Club    = 2;
    public const short MPCS_Heart   = 3;

    public const short MPCS_NumSuits = 4;
}
