using System;

/// <summary>
/// The rules of one game family, driven by its room (NetGameRoom): players join and leave, moves
/// come in, and the engine sends what happens through its GEMessageSender.
/// </summary>
public interface IGameEngine
{
	int mMoverIx { get; }
	long mBet { get; }
	float mAllowedMoveTime { get; }
	MPGameTypes mGameType { get; }

	void Init(Room pRoom, MPGameTypes pGameType);
	void AddMessageSender(GEMessageSender pSender);
	void Update(float pDt);

	bool AddPlayer(string pPlayerID, long pCashBought, long pCashLoan, string pDisplayName, int pConnID, short pPlayerType, bool pBuyMax, bool pAutoRefill,
		MPMatchDataExtra pMatchData);
	void RemovePlayer(string pPlayerID);
	void PlayerStandsUp(string pPlayerID);
	void PlayerDisconnected(string pPlayerID);
	void ReconnectPlayer(string pPlayerID);
	bool PlayerIsAPotContender(int pIx);

	void HandleMove(short pMoveType, Int64 pPlayerBet, int pMoverIx, bool pTimedOut);
	void PickVariation(int pVarID, bool pTimedOut);
	void HandleCardDrop(string pPlayerID, short[] pCardSuite, short[] pCardRank);
	void RefillPlayerCash(string pPlayerID, long pCashValue, short pAutoRebuy);
	void PlayerRequest(string pPlayerID, string pRequestType, object pData);
}
