/*
 * Selects one of three hero types; the first, Kesha, has underlying value zero.
 */
namespace DRARITEC.Bears
{
	public enum HeroTypes
	{
		Kesha,
		Clod,
		Fox
	}
}
