/// <summary>
/// Teen Patti limits reported with the rake.
/// </summary>
public struct MpTeenPattiJSONData
{
	public long mMaxPotLimit;
	public long mMaxPlrBetLimit;
}
