/*
 * Card-count bounds; the iteration limit is one above MP_CardMax.
 */
using UnityEngine;

public class MpCardLimits
{
    public const short MP_CardMax = 12;

    public const short MP_CardIterationLimit = 13;
}
