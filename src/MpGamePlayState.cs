/*
 * Numeric codes for the steps of a round, running from waiting, through game selection and
 * dealing, to player moves and the end of the game.
 */
using UnityEngine;

public class MpGamePlayState
{
    public const short MPGPS_Waiting         = 0;
    public const short MPGPS_MsgRoundStart   = 1;
    public const short MPGPS_RequestGameSelection = 2;
    public const short MPGPS_WaitGameSelection = 3;
    public const short MPGPS_MsgGameData     = 4;
    public const short MPGPS_WaitCardDeal    = 5;
    public const short MPGPS_WaitGameStart   = 6;

    /// <summary>
    /// These codes cover player moves, round-end checks, showdown and starting a new game.
    /// </summary>
    public const short MPGPS_WaitPlrMove     = 7;
    public const short MPGPS_CheckBettingRoundEnded = 8;
    public const short MPGPS_SetupNextRound  = 9;
    public const short MPGPS_HandleGameEnd   = 10;
    public const short MPGPS_Show            = 11;
    public const short MPGPS_GameEnded       = 12;
    public const short MPGPS_StartNewGame    = 13;
    public const short MPGPS_GameVariationPicked = 14;

    /// <summary>
    /// Card-drop, side-show and variation-option steps, each with a request code, a wait code and a
    /// done or result code.
    /// </summary>
    public const short MPGPS_RequestCardDrop = 15;
    public const short MPGPS_WaitCardDrop    = 16;
    public const short MPGPS_CardDropDone    = 17;
    public const short MPGPS_RequestSideShow = 18;
    public const short MPGPS_WaitSideShowResponse = 19;
    public const short MPGPS_CardShowSideShowPlrs = 20;

    public const short MPGPS_RequestVariationOptions = 21; 
    public const short MPGPS_WaitVariationOptions = 22; 
    public const short MPGPS_ReceivedVariationOptions = 23; 

    /// <summary>
    /// Close and End sit apart from the sequential codes, so values 24 to 98 are unused.
    /// </summary>
    public const short MPGPS_Close = 99;

    public const short MPGPS_End             = 100;
}
