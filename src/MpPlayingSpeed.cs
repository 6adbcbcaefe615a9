/*
 * Play speed codes; the total of 3 bounds the speed check in PlayParam.IsOk.
 */
using UnityEngine;

public class MpPlayingSpeed
{
    public const short MPPS01_Normal = 0;
    public const short MPPS02_Slow   = 1;
    public const short MPPS03_Fast   = 2;

    public const short MPPS99_TotalPlayingSpeeds = 3;
}
