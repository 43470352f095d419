// Stand-in for the Google Analytics v3 Unity plugin's GoogleAnalyticsV3 component.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A plain stand-in for the analytics service: it sends nothing and keeps every hit in Hits for
/// tests to read. Hit types: "session" (Action "start" or "stop"), "screenview" (Label is the
/// screen name) and "event" (Category, Action, Label, Value as given).
/// </summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
    public class Hit
    {
        public string Type;
        public string Category;
        public string Action;
        public string Label;
        public long Value;
    }

    [NonSerialized]
    public List<Hit> Hits = new List<Hit>();

    /// <summary>The GAv3 object tracks the whole run, so it is kept across scenes.</summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void StartSession()
    {
        Hits.Add(new Hit { Type = "session", Action = "start" });
    }

    public void StopSession()
    {
        Hits.Add(new Hit { Type = "session", Action = "stop" });
    }

    public void LogScreen(string title)
    {
        Hits.Add(new Hit { Type = "screenview", Label = title });
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Hits.Add(new Hit { Type = "event", Category = eventCategory, Action = eventAction, Label = eventLabel, Value = value });
    }
}
