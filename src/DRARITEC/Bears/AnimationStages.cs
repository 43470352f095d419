/*
 * Three animation stages an animation can be in: Enter, Cycle and Exit.
 */
namespace DRARITEC.Bears
{
	public enum AnimationStages
	{
		Enter,
		Cycle,
		Exit
	}
}
