namespace DRARITEC.NotificationAndroid
{
    /// <summary>
    /// Schedules local notifications with Android's alarm service.
    /// </summary>
    public static class NotificationAndroidService
    {
        /// <summary>
        /// The alarm service is reached directly, so there is nothing to set up.
        /// </summary>
        public static void Init()
        {
        }

        /// <summary>
        /// Schedules the notification for its Time, sets its NotificationId and gives it.
        /// </summary>
        public static int Create(Notification notification)
        {
            notification.NotificationId = AndroidAlarmService.Schedule(notification.Message, notification.Time);
            return notification.NotificationId;
        }

        public static void CancelScheduledNotification(int notificationId)
        {
            AndroidAlarmService.Cancel(notificationId);
        }

        public static void CancelAllScheduledNotifications()
        {
            AndroidAlarmService.CancelAll();
        }
    }
}
