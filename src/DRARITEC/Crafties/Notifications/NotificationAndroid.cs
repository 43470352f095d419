/*
 * Wraps one Android notification: constructing an instance hands it to the service, and
 * RemoveNotification later cancels it by its id.
 */
using UnityEngine;

namespace DRARITEC.Crafties.Notifications
{
    public class NotificationAndroid : IRemoveNotification
    {
        private readonly DRARITEC.NotificationAndroid.Notification _notification;

        public NotificationAndroid(DRARITEC.NotificationAndroid.Notification notification)
        {
            _notification = notification;
            // Creation is a side effect of construction, so each new instance creates a
            // notification.
            DRARITEC.NotificationAndroid.NotificationAndroidService.Create(_notification);
        }

        public void RemoveNotification()
        {
            DRARITEC.NotificationAndroid.NotificationAndroidService.CancelScheduledNotification(_notification.NotificationId);
        }
    }
}
