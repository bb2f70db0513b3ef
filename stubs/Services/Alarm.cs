// Stand-in for the device's local notifications (Alarm); plain replacement: what is registered is kept in Alarm.Registered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
    public static class Alarm
    {
        public class Entry
        {
            public string key, message;
            public DateTime fireTime;
        }

        // Not device API: the alarms registered and not yet unregistered, for tests to read.
        public static readonly List<Entry> Registered = new List<Entry>();

        static Alarm()
        {
            Engine.Resetting += () => Registered.Clear();
        }

        public static void Register(string key, string title, string message, DateTime fireTime, bool repeat)
        {
            Debug.Log("Alarm.Register " + key + " at " + fireTime + (repeat ? " (repeat)" : "") + ": " + title + " - " + message);
            Registered.Add(new Entry { key = key, message = message, fireTime = fireTime });
        }

        public static void AllUnregister()
        {
            Debug.Log("Alarm.AllUnregister");
            Registered.Clear();
        }
    }
}
