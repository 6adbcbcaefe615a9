/// <summary>
/// Cash settings a player brings into a room besides the buy-in; -1 means unset.
/// </summary>
public class MPMatchDataExtra
{
	public long mFirstTimeRefill;
	public long mRefilCash;
}
