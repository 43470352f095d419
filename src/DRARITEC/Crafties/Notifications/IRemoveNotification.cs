/*
 * Single-method contract for objects that can remove their notification.
 */
namespace DRARITEC.Crafties.Notifications
{
	public interface IRemoveNotification
	{
		void RemoveNotification();
	}
}
