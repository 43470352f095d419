/*
 * Categories that IStatSender.SendEvent files each statistics event under.
 */
namespace DRARITEC.Statistics
{
	public enum Category
	{
		UI,
		Map,
		Minigames,
		InApp,
		Banners
	}
}
