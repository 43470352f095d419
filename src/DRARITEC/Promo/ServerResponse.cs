/*
 * Serializable set of promo request outcomes, the value IUserInterface.ShowMessagePopup receives
 * to report a result.
 */
using System;

namespace DRARITEC.Promo
{
	[Serializable]
	public enum ServerResponse
	{
		PromoNotFound,
		PromoAlredyActivated,
		PromoSuccessfullyActivated,
		PromoEmpty,
		NoInternet,
		PromoServerError,
		PromoNotValidScheme
	}
}
