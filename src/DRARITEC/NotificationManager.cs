/*
 * Schedules local reminder notifications: each time the app is paused or the manager is destroyed,
 * earlier ones are cancelled and five new ones are set for 1, 2, 3, 7 and 30 days ahead. The
 * manager persists across scenes and initializes the Android notification service on Awake.
 * Message texts are random localized picks from the first NotificationInfo's descriptions.
 */
using System;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using DRARITEC.Bears.InApp;

namespace DRARITEC
{
    [Serializable]
    public class NotificationInfo
    {
        public string Condition;
        public string[] Descriptions;
    }
}

namespace DRARITEC.Crafties.Notifications
{
    public class NotificationManager : SceneObject
    {
        [SerializeField]
        private NotificationInfo[] _notificationInfos;

        [Dependency]
        public InAppPurchaseManager InAppManager
        {
            private get;
            set;
        }

        public override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(this);
            Init();
        }

        public void Init()
        {
            DRARITEC.NotificationAndroid.NotificationAndroidService.Init();
            Debug.Log("NotificationManager Inited");
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
                InitReminder();
        }

        public void OnDestroy()
        {
            InitReminder();
        }


        public void InitReminder()
        {
    
            // Each message is drawn independently, so the same description can come up more than
            // once; the first NotificationInfo must exist and hold at least one description.
            var messages = new string[5];

            for (int i = 0; i < messages.Length; i++)
            {
                var rand = UnityEngine.Random.Range(0, _notificationInfos[0].Descriptions.Length);
                messages[i] = Localization.Get(_notificationInfos[0].Descriptions[rand]);
            }

            var now = DateTime.Now;

            // Times from 21:00 to 08:59 move to 9 o'clock with the minutes kept: at 22:xx, (22 +
            // 3) % 24 = 1 and |12 - 1| = 11 hours gives 09:xx the next day; at 05:xx, |12 - 8| = 4
            // gives 09:xx.
            if (now.Hour >= 21 || now.Hour < 9)
            {
                now = now.AddHours(Math.Abs(12 - (now.Hour + 3)%24));
            }

            // Cancelling first keeps repeated pauses from stacking duplicate reminders.
            RemoveAllNotifications();

            AddNotification(messages[0], now.AddDays(1));
            AddNotification(messages[1], now.AddDays(2));
            AddNotification(messages[2], now.AddDays(3));
            AddNotification(messages[3], now.AddDays(7));
            AddNotification(messages[4], now.AddDays(30));
        }

        private IRemoveNotification CreateNotification(DRARITEC.NotificationAndroid.Notification notification)
        {
            return new NotificationAndroid(notification);
        }

        private IRemoveNotification AddNotification(string message, DateTime dateTime)
        {
            var notification = new DRARITEC.NotificationAndroid.Notification
            {
                Message = message,
                Time = dateTime
            };
            return CreateNotification(notification);
        }

        public void RemoveAllNotifications()
        {
            DRARITEC.NotificationAndroid.NotificationAndroidService.CancelAllScheduledNotifications();
        }
    }
}
