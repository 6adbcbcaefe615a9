/// <summary>
/// How a player authenticates. Stored as an int in PlayerPrefs ("mPrevLoginType", -1 when none;
/// "FB-1;Phone-2;Email-3") and sent as ClientAuthInfoID.mThirdPartyIDType.
/// </summary>
public enum PlrAuthType
{
	PlrAuthByToken = 0,
	PlrAuthByFBID = 1,
	PlrAuthByMachineID = 2,
	PlrAuthByEmail = 3,
	PlrAuthByName = 4,
	PlrAuthByWeChatID = 5,
}
