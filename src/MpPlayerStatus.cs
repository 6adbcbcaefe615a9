/*
 * Presence codes: offline, online, or playing.
 */
using UnityEngine;

public class MpPlayerStatus
{
    public const short MPPS_Offline = 0;
    public const short MPPS_OnLine = 1;
    public const short MPPS_Playing = 2;
}
