/// <summary>
/// Values of a card animator's "CardState" integer on the player portraits.
/// </summary>
public enum IcAnimState
{
	IC_ANIM_OFF = 0,
	IC_ANIM_SHOW = 1,
	IC_ANIM_DIM = 2,
	IC_ANIM_WIN = 3,
}
