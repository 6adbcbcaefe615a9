/// <summary>
/// Game (variation) codes. The Texas family runs in MpRoomTypes order from 0 (NetGameRoom.Init adds
/// the room type to GT01_Texas_Holdem), the two OFCP codes follow, and the Teen Patti codes
/// GT30_Royal..GT38_FoldingJokers are contiguous (TeenPattiEngine.PickVariation's range), 9..17 as
/// the dealer's-choice room offers them. Codes below GT30_Royal are the nine Gtype0..8 stats slots.
/// </summary>
public enum MPGameTypes
{
	GT01_Texas_Holdem = 0,
	GT01_Texas_Holdem_CrazyPineapple = 1,
	GT030_MoreIrish = 4,
	GT05_StepPyramid = 6,
	GT20_OFCP = 7,
	GT20_OFCPPineApple = 8,
	GT30_Royal = 9,
	GT31_Muflis = 10,
	GT32_Fix_Alter = 11,
	GT33_1Assume = 12,
	GT34_1Discard = 13,
	GT35_LittiJoker = 14,
	GT36_CloseTo = 15,
	GT37_FixedJoker = 16,
	GT38_FoldingJokers = 17,
}
