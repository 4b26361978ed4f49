/*
 * Turns a mouse or touch swipe that starts near this object into one of four direction events.
 * Update polls the pointer: a press within 1.15 world units starts tracking, the first move beyond
 * 0.30 units from that start fires the event for the dominant axis, and a release ends tracking.
 * The drag handler interfaces have empty bodies, so all detection happens in Update.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIDragSensor : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public UnityEvent onDragUp;
    public UnityEvent onDragDown;
    public UnityEvent onDragLeft;
    public UnityEvent onDragRight;

    public Vector2 m_startPos;

    private bool m_Touching = false;

    public Vector3 m_StartTouch;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!m_Touching)
            {
                Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                Vector3 newPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 0.0f));
                // The object's z is copied so the distance check measures only the x/y offset.
                newPos.z = transform.position.z;

                if ((newPos - transform.position).magnitude < 1.15f)
                {
                    m_Touching = true;
                    m_StartTouch = newPos;
                }
            }
        }

        if (m_Touching)
        {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            Vector3 newPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 0.0f));
            newPos.z = transform.position.z;

            // Check if beyond distance
            if ((newPos - m_StartTouch).magnitude > 0.30f)
            {
                // Tracking ends as soon as a direction fires, so one press yields at most one
                // event.
                m_Touching = false;

                Vector3 delta = newPos - m_StartTouch;
                // Ties go to the vertical branch: a move of (0.3, 0.3) fires up.
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    // Horizontal
                    if (delta.x > 0.0f)
                        OnDrapRight();
                    else
                        OnDragLeft();
                }
                else
                {
                    // Vertical
                    if (delta.y > 0.0f)
                        OnDrapUp();
                    else
                        OnDragDown();
                }
            }
        }

        // Releasing before the 0.30 threshold is crossed cancels the swipe without any event.
        if (Input.GetMouseButtonUp(0))
        {
            if (m_Touching)
            {
                m_Touching = false;
            }
        }
    }

    #region Touching
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }
    #endregion

    #region Callback

    public void OnDrapUp()
    {
        // Each callback checks for a missing UnityEvent before invoking it.
        if (onDragUp != null)
        {
            onDragUp.Invoke();
        }
    }

    public void OnDragDown()
    {
        if (onDragDown != null)
        {
            onDragDown.Invoke();
        }
    }

    public void OnDragLeft()
    {
        if (onDragLeft != null)
        {
            onDragLeft.Invoke();
        }
    }

    public void OnDrapRight()
    {
        if (onDragRight != null)
        {
            onDragRight.Invoke();
        }
    }
    #endregion
}
