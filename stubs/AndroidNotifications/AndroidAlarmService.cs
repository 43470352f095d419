// Stand-in for Android's alarm service that posts scheduled local notifications (a device service).
using System;
using System.Collections.Generic;

/// <summary>
/// A plain stand-in for the device: it keeps the schedule in Scheduled for tests to read and
/// never fires. Ids are given in order and stay unique for the process.
/// </summary>
public static class AndroidAlarmService
{
    public class ScheduledNotification
    {
        public int Id;
        public string Message;
        public DateTime Time;
    }

    public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

    private static int _lastId;

    /// <summary>Schedules a notification and gives its id.</summary>
    public static int Schedule(string message, DateTime time)
    {
        _lastId++;
        Scheduled.Add(new ScheduledNotification { Id = _lastId, Message = message, Time = time });
        return _lastId;
    }

    public static void Cancel(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
    }

    public static void CancelAll()
    {
        Scheduled.Clear();
    }
}
