/*
 * Delays EventManager triggers, either by a number of frames or by a number of seconds. New
 * requests go into a pending list, and the start of each Update moves them into the active list. A
 * request made inside a listener callback therefore waits for the next Update. Each active counter
 * counts down once per Update. When it reaches its limit, its event name is triggered and the
 * counter is removed.
 */
using UnityEngine;
using System.Collections.Generic;


public class EventCounter
{
    public EventCounterType m_Type;
    public int frameLeft;
    public float timeLeft;
    public string eventName;
}


public class EventWaiter : MonoBehaviour
{
    static EventWaiter m_sInstance = null;
    public static EventWaiter Instance
    {
        get
        {
            return m_sInstance;
        }
    }

    void Awake()
    {
        m_sInstance = this;
    }

    List<EventCounter> m_EventList = new List<EventCounter>();
    /// <summary>
    /// A staging list: counters added while Update is looping do not join m_EventList until the
    /// next Update.
    /// </summary>
    List<EventCounter> m_ToAddEventList = new List<EventCounter>();


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //DO add event to list
        for (int i = 0; i < m_ToAddEventList.Count; ++i)
        {
            m_EventList.Add(m_ToAddEventList[i]);
        }
        m_ToAddEventList.Clear();


        // The index only advances when nothing was removed, because RemoveAt shifts the following
        // counter into slot i.
        for (int i = 0; i < m_EventList.Count; )
        {
            bool erased = false;
            EventCounter counter = m_EventList[i];
            if (counter.m_Type == EventCounterType.FRAME)
            {
                counter.frameLeft--;
                // A counter created by TriggerEventNextFrame starts at 1, so it fires on the first
                // Update that processes it.
                if (counter.frameLeft == 0)
                {
                    EventManager.TriggerEvent(counter.eventName);
                    m_EventList.RemoveAt(i);
                    erased = true;
                }
            }
            else
            {
                counter.timeLeft -= Time.deltaTime;
                // For example, 0.5 seconds at about 0.0167 seconds per frame fires on roughly the
                // 30th Update. A time of zero or less fires on the first Update.
                if (counter.timeLeft <= 0)
                {
                    EventManager.TriggerEvent(counter.eventName);
                    m_EventList.RemoveAt(i);
                    erased = true;
                }
            }

            if (!erased)
                ++i;
        }
    }

    public void TriggerEventNextFrame(string eventName)
    {
        EventCounter counter = new EventCounter();
        counter.m_Type = EventCounterType.FRAME;
        counter.frameLeft = 1;
        counter.eventName = eventName;
        m_ToAddEventList.Add(counter);
    }

    public void TriggerEventAfterSeconds(string eventName, float time)
    {
        EventCounter counter = new EventCounter();
        counter.m_Type = EventCounterType.TIME;
        counter.timeLeft = time;
        counter.eventName = eventName;
        m_ToAddEventList.Add(counter);
    }
}
