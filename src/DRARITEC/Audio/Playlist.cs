/*
 * Four playlist choices, with several activities grouped under a single value.
 */
namespace DRARITEC.Audio
{
	public enum Playlist
	{
		Default,
		PlasticOrPuzzleOrHidden,
		CleanOrWearing,
		FishingOrPhoto
	}
}
