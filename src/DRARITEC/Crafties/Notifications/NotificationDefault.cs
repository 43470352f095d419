/*
 * IRemoveNotification that only logs the message when created and whose RemoveNotification does
 * nothing.
 */
using DRARITEC.NotificationAndroid;
using UnityEngine;

namespace DRARITEC.Crafties.Notifications
{
    class NotificationDefault : IRemoveNotification
    {
        public NotificationDefault(Notification notification)
        {
            Debug.Log("Add Notification: " + notification.Message);
        }

        public void RemoveNotification()
        {
        }
    }
}
