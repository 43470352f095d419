/*
 * Internal enum telling a Default button container from an Extra one.
 */
namespace DRARITEC.UI
{
	internal enum ButtonContainerType
	{
		Default,
		Extra
	}
}
