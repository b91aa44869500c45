/*
 * Keeps one static UnityEvent for each value of the two trigger enums, so that code firing a
 * trigger and code listening to it only share the enum value. VRTimedTriggerUI calls TriggerEvent;
 * other code subscribes with AddTriggerListener and unsubscribes with RemoveTriggerListener.
 * Overloads on enum type keep the one-shot and timed tables apart.
 */
using System.Collections.Generic;
using System;
using UnityEngine.Events;

namespace VRBase {
    public class VRTriggerManager {

        private static Dictionary<VRTriggerTypeOneShot, UnityEvent> baseEvents = new Dictionary<VRTriggerTypeOneShot, UnityEvent>();
        private static Dictionary<VRTriggerTypeTimed, UnityEvent> timedEvents = new Dictionary<VRTriggerTypeTimed, UnityEvent>();

        /// <summary>
        /// Fills both tables once, before first use, with every defined enum value, None included.
        /// After that, lookups fail only for values cast from numbers outside the enum.
        /// </summary>
        static VRTriggerManager() {
            foreach(var type in Enum.GetValues(typeof(VRTriggerTypeOneShot))) {
                baseEvents.Add((VRTriggerTypeOneShot)type,new UnityEvent());
            }
            foreach(var type in Enum.GetValues(typeof(VRTriggerTypeTimed))) {
                timedEvents.Add((VRTriggerTypeTimed)type,new UnityEvent());
            }
        }

        /// <summary>
        /// An unknown key is ignored and nothing fires; firing with no listeners does nothing.
        /// </summary>
        public static void TriggerEvent(VRTriggerTypeOneShot eventType) {
            if(baseEvents.ContainsKey(eventType)) {
                baseEvents[eventType].Invoke();
            }
        }

        public static void TriggerEvent(VRTriggerTypeTimed eventType) {
            if(timedEvents.ContainsKey(eventType)) {
                timedEvents[eventType].Invoke();
            }
        }

        /// <summary>
        /// Listeners stay until removed. Because the tables are static, they outlive scenes, so
        /// removal is the caller's job.
        /// </summary>
        public static void AddTriggerListener(VRTriggerTypeOneShot eventType, UnityAction listener) {
            UnityEvent thisEvent = null;
            if (baseEvents.TryGetValue(eventType, out thisEvent))
            {
                thisEvent.AddListener(listener);
            }
        }

        /// <summary>
        /// Removing a listener that was never added has no effect.
        /// </summary>
        public static void RemoveTriggerListener(VRTriggerTypeOneShot eventType, UnityAction listener) {
            UnityEvent thisEvent = null;
            if (baseEvents.TryGetValue(eventType, out thisEvent))
            {
                thisEvent.RemoveListener(listener);
            }
        }

        public static void AddTriggerListener(VRTriggerTypeTimed eventType, UnityAction listener) {
            UnityEvent thisEvent = null;
            if (timedEvents.TryGetValue(eventType, out thisEvent))
            {
                thisEvent.AddListener(listener);
            }
        }

        public static void RemoveTriggerListener(VRTriggerTypeTimed eventType, UnityAction listener) {
            UnityEvent thisEvent = null;
            if (timedEvents.TryGetValue(eventType, out thisEvent))
            {
                thisEvent.RemoveListener(listener);
            }
        }
    }
}
