using System;

namespace DRARITEC
{
    public static class ExtensionMethods
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC; a local time is converted to UTC first.
        /// </summary>
        public static int ToUnixTimestamp(this DateTime dateTime)
        {
            return (int) (dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// Adds the callback to the button's onClick delegates.
        /// </summary>
        public static void AddListener(this UIButton button, EventDelegate.Callback callback)
        {
            EventDelegate.Add(button.onClick, callback);
        }
    }
}
