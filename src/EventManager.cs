/*
 * Named events connect senders and listeners that never reference each other: listeners register
 * actions under a string, and triggering that string invokes every action registered under it. All
 * static calls go through the instance accessor, which finds the scene's EventManager on first
 * use, caches it and creates its dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;


public class EventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;

    private static EventManager eventManager;

    public static EventManager instance
    {
        get
        {
            // Unity's bool check on objects treats a destroyed manager as false, so a destroyed
            // manager is looked up again.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(EventManager)) as EventManager;

                if (eventManager)
                {
                    eventManager.Init();
                }
            }
            return eventManager;
        }
    }

    void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
    }

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        // The first listener for a name creates that name's UnityEvent, and later listeners are
        // added to the same event. There is no null check, so an EventManager must exist in the
        // scene.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        // Checks the cached field rather than instance, so removing a listener never searches the
        // scene and does nothing when no manager is cached.
        if (eventManager == null) return;
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;
        // A name that no listener ever registered is ignored without error.
        if (instance != null && instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
