/*
 * Disposable statistics sender for registration, login, scene starts, categorized events with
 * key/value data, and purchases with their start time.
 */
using System;
using System.Collections.Generic;
using DRARITEC.IAP;

namespace DRARITEC.Statistics
{
	public interface IStatSender : IDisposable
	{
		void Init();

		void SendRegistration();

		void SendLogin();

		void SceneStart(string location);

		void SendEvent(string eventName, Category category, IDictionary<string, object> data);

		void SendPurchase(IProduct product, DateTime purchaseStartTime);
	}
}
