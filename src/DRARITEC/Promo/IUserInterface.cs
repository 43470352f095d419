/*
 * UI hooks for promo codes: a popup for a ServerResponse or the code entry window.
 */
namespace DRARITEC.Promo
{
	public interface IUserInterface
	{
		void ShowMessagePopup(ServerResponse response);
		void ShowPromocodesEnterWindow();
	}
}
