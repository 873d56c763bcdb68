/*
 * Keeps named events as multicast UnityAction delegates in a dictionary on an EventManager
 * component. The Events property finds that component, or creates it on a new object, at every
 * static call. StartListening combines a listener in, StopListening removes it, and TriggerEvent
 * calls whatever remains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MellaVia.Engine
{
    /// <summary>
    /// Events by name. The listeners live on a scene object, made on first use, so a new scene
    /// starts with none.
    /// </summary>
    public class EventManager : MonoBehaviour
    {
        private readonly Dictionary<string, UnityAction> _events = new Dictionary<string, UnityAction>();

        private static Dictionary<string, UnityAction> Events
        {
            get
            {
                var manager = FindObjectOfType<EventManager>();
                if (manager == null)
                {
                    manager = new GameObject("EventManager").AddComponent<EventManager>();
                }
                return manager._events;
            }
        }

        public static void StartListening(string eventName, UnityAction listener)
        {
            var events = Events;
            events.TryGetValue(eventName, out UnityAction listeners);
            // A missing name leaves listeners null, and null plus listener is the listener alone;
            // adding one listener twice makes it run twice.
            events[eventName] = listeners + listener;
        }

        public static void StopListening(string eventName, UnityAction listener)
        {
            var events = Events;
            if (events.TryGetValue(eventName, out UnityAction listeners))
            {
                // Removing the last listener leaves a null entry, which TriggerEvent's ?. skips.
                events[eventName] = listeners - listener;
            }
        }

        public static void TriggerEvent(string eventName)
        {
            if (Events.TryGetValue(eventName, out UnityAction listeners))
            {
                listeners?.Invoke();
            }
        }
    }
}
