/*
 * Drives a colour order shown by a cat character. SetTarget fills the order and shows it with the
 * dishes, and each earned tile the order takes feeds the cat. Once the order is full, it
 * disappears and the cat finishes; the finish animation's callback then leaves the mode through
 * the mission manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheshireMode : MonoBehaviour
{
    private int[] m_OrderType;
    private int m_OrderQuantity;

    public CheshireOrder m_Order;
    public Transform m_OrdersTaget;
    public Cheshire m_Cheshire;

    public GameObject m_Dishes;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetTarget(int[] orderType, int orderQuantity)
    {
        m_OrderType = orderType;
        m_OrderQuantity = orderQuantity;
        m_Order.SetOrder(TileType.COLOR, m_OrderType, m_OrderQuantity);
        m_Order.gameObject.SetActive(true);

        m_Dishes.SetActive(true);
    }

    public bool IsCompleted()
    {
        bool res = true;
        if (!m_Order.IsCompleted())
        {
            res = false;
        }
        return res;
    }

    public void Enable()
    {
        gameObject.SetActive(true);
        m_Cheshire.Reset();
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public bool OnTileEarn(TileType type, int color)
    {
        bool res = false;
        if (m_Order.Take(type, color))
        {
            m_Cheshire.Feed();
            res = true;
        }
        // Completion is checked after every earn, including earns the order did not take.
        if (m_Order.IsCompleted())
        {
            m_Order.Disappear();
            m_Cheshire.FinishOrder();
        }
        return res;
    }

    public bool WillBeEarn(TileType type, int color, ref Vector3 targetPos)
    {
        if (m_Order.WillTake(type, color))
        {
            // Matching tiles fly to the order anchor, shifted one unit along negative z.
            targetPos = m_OrdersTaget.position + new Vector3(0, 0, -1);
            return true;
        }
        return false;
    }

    public void OnOrderEndFinishAnim(int id)
    {
        GameManager.Instance.MissionMgrInstance.ExitCheshrieMode();
    }

    public void RunOutOfMoves()
    {

    }
}
