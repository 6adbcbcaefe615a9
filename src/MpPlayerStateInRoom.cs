/*
 * Codes for a player's place in a room: four observer kinds, then playing; the total bounds
 * validation.
 */
using UnityEngine;

public class MpPlayerStateInRoom
{
    public const short MPPSR_Observer   = 0;
    public const short MPPSR_ObserverSeated = 1;
    public const short MPPSR_ObserverNoCash = 2;
    public const short MPPSR_ObserverRefilling = 3;
    public const short MPPSR_Playing    = 4;

    public const short MPPSR_TotalStates = 5;
}
