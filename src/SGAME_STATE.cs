/// <summary>
/// States of the jump loop. HOME is first, so the character starts on the home screen.
/// </summary>
public enum SGAME_STATE
{
	HOME,
	IDLE,
	CHARGING,
	JUMPING,
	MOVING,
	DIE,
	SHOP
}
