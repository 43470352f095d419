/*
 * Names each minigame kind; MinigameBase keeps one in _miniGame.
 */
namespace DRARITEC.Bears
{
	public enum MiniGame
	{
		None,
		EraserAutumn,
		EraserSnow,
		Constructor,
		Plastic,
		HiddenObj,
		Fishing,
		PhotoHunting,
		Wearing,
		EraserStones,
		HiddenFoxyObj
	}
}
