/*
 * Checks the local reminders scheduled when the game is paused, read back from
 * AndroidAlarmService.Scheduled. The first test checks their number, text, spacing and allowed
 * hours, and that a second pause replaces the whole set with new ids. The second test checks that
 * removing one extra notification leaves the reminders untouched.
 */
using System;
using System.Linq;
using DRARITEC.Crafties.Notifications;
using DRARITEC.NotificationAndroid;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void PauseSchedulesFiveLocalizedRemindersAndASecondPauseReplacesThem()
        {
            Game.Start();
            var main = GameObject.Find("GameMain");
            var texts = new[] { "The bears miss you! Come and play.", "New games are waiting on the map!", "Time for an adventure with the bears!" };

            var paused = DateTime.Now;
            main.SendMessage("OnApplicationPause", true);

            var first = AndroidAlarmService.Scheduled.ToArray();
            var days = new[] { 1, 2, 3, 7, 30 };
            Assert.Equal(days.Length, first.Length);
            // Between 21:00 and 9:00, a reminder is expected to move to 9 o'clock, up to twelve
            // hours later. Otherwise it must fall within five seconds of the pause time plus its
            // day offset, and between 9 and 20 o'clock. For example, a pause at 22:30 puts the day
            // 1 reminder at 9 o'clock two mornings later, 10.5 hours past the raw time.
            var quiet = paused.Hour >= 21 || paused.Hour < 9;
            for (int i = 0; i < days.Length; i++)
            {
                Assert.Contains(first[i].Message, texts);
                // Every reminder keeps the first one's clock time, shifted by whole days. Offsets
                // 1, 2, 3, 7 and 30 give gaps of 0, 1, 2, 6 and 29 days from the first.
                Assert.Equal(first[0].Time.AddDays(days[i] - 1), first[i].Time);
                Assert.InRange(first[i].Time - paused.AddDays(days[i]), TimeSpan.Zero, quiet ? TimeSpan.FromHours(12) : TimeSpan.FromSeconds(5));
                Assert.InRange(first[i].Time.Hour, 9, quiet ? 9 : 20);
            }

            main.SendMessage("OnApplicationPause", true);
            Assert.Equal(days.Length, AndroidAlarmService.Scheduled.Count);
            // The new set must share no id with the first, so the old alarms were replaced rather
            // than kept alongside.
            Assert.DoesNotContain(AndroidAlarmService.Scheduled, n => first.Any(f => f.Id == n.Id));
        }

        [Fact]
        public void RemovingOneReminderCancelsOnlyItsOwnId()
        {
            Game.Start();
            GameObject.Find("GameMain").SendMessage("OnApplicationPause", true);
            var reminders = AndroidAlarmService.Scheduled.Select(n => n.Id).ToArray();

            // Constructing the NotificationAndroid schedules it at once, so the count grows by one
            // before it is removed.
            var extra = new NotificationAndroid(new Notification { Message = "extra", Time = DateTime.Now.AddDays(1) });
            Assert.Equal(reminders.Length + 1, AndroidAlarmService.Scheduled.Count);
            extra.RemoveNotification();

            Assert.Equal(reminders, AndroidAlarmService.Scheduled.Select(n => n.Id));
        }
    }
}
