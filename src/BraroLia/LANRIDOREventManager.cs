/*
 * Lets code send named notifications without holding references to each other. Listeners register
 * a UnityAction under a string, and triggering that string runs every listener registered under
 * it. One lazily created instance holds the map from name to UnityEvent, and each static method
 * reaches it through Instance, so the first call to any of them creates it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BraroLia
{
    public class LANRIDOREventManager
    {
        private readonly Dictionary<string, UnityEvent> eventDictionary;
        public static LANRIDOREventManager instance = null;

        private LANRIDOREventManager()
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }

        public static LANRIDOREventManager Instance
        {
            get
            {
                // The manager is created on first access and then reused.
                return instance ?? (instance = new LANRIDOREventManager());
            }
        }

        public static void AddEventListener(string eventName, UnityAction listener)
        {
            UnityEvent thisEvent = null;
            if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.AddListener(listener);
            }
            else
            {
                thisEvent = new UnityEvent();
                thisEvent.AddListener(listener);
                // The first listener for a name creates its UnityEvent, and later listeners for
                // that name are added to the same one.
                Instance.eventDictionary.Add(eventName, thisEvent);
            }
        }

        public static void RemoveEventListener(string eventName, UnityAction listener)
        {

            UnityEvent thisEvent = null;
            if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                // Removing from an unknown name does nothing, and an emptied UnityEvent stays in
                // the dictionary.
                thisEvent.RemoveListener(listener);
            }
        }

        public static void TriggerEvent(string eventName)
        {
            UnityEvent thisEvent = null;
            // Triggering a name that has no registered listeners is silently ignored.
            if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.Invoke();
            }
        }
    }
}
