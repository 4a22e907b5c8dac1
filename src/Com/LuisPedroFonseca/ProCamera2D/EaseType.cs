/*
 * Easing curves to choose from; values follow declaration order, so EaseInOut is 0.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum EaseType
	{
		EaseInOut,
		EaseOut,
		EaseIn,
		Linear
	}
}
