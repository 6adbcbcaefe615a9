/*
 * Static, non-const defaults; PlayerBetSettings uses BetRank, BetMin, PlaySpeed and TableSize as
 * fallbacks when loading.
 */
using UnityEngine;

public class MpDefaults
{
    public static long StartingCash = 10000;

    public static long BetMin  = 1;
    public static int  BetRank = 2;
    public static int PlaySpeed = 1;
    public static int TableSize = 5;

    public static int StartingClientIDBot = 999999;

    public static float ConnectionTimeOut = 50.0f;
}
