using System.Collections.Generic;

public class BotData
{
	/// <summary>
	/// -1 and empty strings are the defaults before a bot is assigned.
	/// </summary>
	public int																	mIDNum = -1;
	public string																mIDStr  = string.Empty;
	public string																mDisplayName  = string.Empty;
	public short																mPlayerType = -1;
	public string																mPicURL = string.Empty;

	/// <summary>
	/// Null until assigned, as is mRoom.
	/// </summary>
	public BotPersonality														mPersona;									// Bot's Personality

	public float																mTimer = -1.0f;												// the bot's in-game timeout
	/// <summary>
	/// Amounts are long, so values beyond int range fit.
	/// </summary>
	public long																	mCashGame;													// current cash within game
	public long																	mCashTotal;													// starting cash for this game

	public short																mGameType;													// current game mode index
	public long																	mMinBet;													// minimum bet for current blind
	public long																	mLastBet;													// save opp last bet
	public long																	mBetAccu;													// accumulated bet this round
	public long																	mPotCash;													// Cash that bot places into pot
	public Room																	mRoom;
	public int																	mSimcounter;												// simulation counter
	public bool																	mBluffing;
	/// <summary>
	/// These lists are created with the object, so they start empty, not null.
	/// </summary>
	public List<MpPlayingCard>													mHandCards = new List<MpPlayingCard>();			// player hand cards
	public List<MpPlayingCard[]>												mCommunityCards = new List<MpPlayingCard[]>();	// detailed list of top cards

	public List<long>															mOpponentBets = new List<long>();				// opponents' last bets
}
