/*
 * Runs the rescue-the-friends goal of a level. SetTarget records how many friends must be freed,
 * resets the freed count and lays out one avatar per friend in a row above the board. Each
 * OnFairyRelease call counts one rescue and sends the released tile flying to the first free
 * avatar of the same friend; once the flight ends, that avatar breaks. The avatar list and
 * m_Spawned are parallel lists filled together, and SetFairyType hands their identities out, in
 * order, to fairies placed on the board. The green and red counters change only through the add
 * and remove calls, and every change redraws the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossMode : MonoBehaviour
{
    private GameObject m_BossModeUI;

    private Text m_GreenLeftText;
    private Text m_RedLeftText;

    private int m_GreenLeft = 0;
    private int m_RedLeft = 0;

    public Queen m_Queen;

    private int m_Target;

    private int m_Cracked;

    public GameObject m_FairyPrefab;
    /// <summary>
    /// Avatars in creation order; m_Spawned[i] is true once the identity of m_FairyList[i] has been
    /// handed out by SetFairyType.
    /// </summary>
    List<Fairy> m_FairyList = new List<Fairy>();
    List<bool> m_Spawned = new List<bool>();

    private StyleText m_TextOrderLeft;

    public int Target
    {
        get
        {
            return m_Target;
        }
        set
        {
            m_Target = value;
        }
    }

    public int Cracked
    {
        get
        {
            return m_Cracked;
        }
        set
        {
            m_Cracked = value;
        }
    }
    // Use this for initialization
    void Awake()
    {
        Setup();
    }

    void Start()
    {

    }

    /// <summary>
    /// Setup runs in Awake, so GameManager.Instance and its UIIngameInstance must already be set.
    /// The Boss, Boss/GreenLeft, Boss/RedLeft and OrderBar/StyleText children must exist under that
    /// canvas.
    /// </summary>
    void Setup()
    {
        Transform canvasTransform = GameManager.Instance.UIIngameInstance.transform;
        m_BossModeUI = canvasTransform.Find("Boss").gameObject;
        m_GreenLeftText = canvasTransform.Find("Boss/GreenLeft").GetComponent<Text>();
        m_RedLeftText = canvasTransform.Find("Boss/RedLeft").GetComponent<Text>();
        m_BossModeUI.SetActive(true);

        m_TextOrderLeft = canvasTransform.transform.Find("OrderBar/StyleText").GetComponent<StyleText>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Enable()
    {
        gameObject.SetActive(true);
        m_BossModeUI.SetActive(true);
    }

    public bool IsCompleted(bool isMoveLeft)
    {
        // The level is complete only when the freed count equals the target exactly; isMoveLeft is
        // not read.
        return (m_Target == m_Cracked);
    }

    public void SetTarget(int target)
    {
        m_Target = target;
        // Resetting the count before RefreshText makes the order bar show the full target, e.g. 5
        // for a target of 5. CreateFairyList appends to the existing lists rather than replacing
        // them.
        m_Cracked = 0;
        RefreshText();
        CreateFairyList();
    }

    void RefreshText()
    {
        m_GreenLeftText.text = m_GreenLeft.ToString();
        m_RedLeftText.text = m_RedLeft.ToString();
        if (m_TextOrderLeft != null)
        {
            // Shows friends still to free.
            m_TextOrderLeft.SetText((m_Target - m_Cracked).ToString());
            // The bar's GameObject must carry an Animator with a trigger named exactly as written
            // here.
            m_TextOrderLeft.GetComponent<Animator>().SetTrigger("Hightlight");
        }
    }

    public void OnGreenRemoved()
    {
        m_GreenLeft--;
        RefreshText();
    }

    public void OnRedRemoved()
    {
        m_RedLeft--;
        RefreshText();
    }

    public void AddRedJelly()
    {
        m_RedLeft++;
        RefreshText();
    }

    public void AddGreenJelly()
    {
        m_GreenLeft++;
        RefreshText();
    }

    public void RunOutOfMoves()
    {

    }

    public void MakeAMove(Vector3 position, int direction)
    {
        m_Queen.MakeAMove(position, direction);
    }

    public void PlayWinAnimation()
    {
        m_Queen.SetWinTrigger();
    }

    public void PlayLoseAnimation()
    {
        m_Queen.SetLoseTrigger();
    }

    public int GetGreenLeft()
    {
        return m_GreenLeft;
    }

    public int GetRedLeft()
    {
        return m_RedLeft;
    }

    public void OnFairyRelease(Tile tile)
    {
        // The count rises even when no available avatar matches the tile's friend; in that case
        // the tile does not fly.
        m_Cracked++;
        RefreshText();
        for (int i = 0; i < m_FairyList.Count; ++i)
        {
            if (m_FairyList[i].IsAvaiable && m_FairyList[i].IsMatch(tile.m_Fairy))
            {
                tile.StartFlyToTarget(m_FairyList[i].transform.position, 0.0f, -1, true);
                StartCoroutine(WaitFairyReach(tile, m_FairyList[i]));
                // Marking the avatar unavailable sends a later rescue of the same friend to the
                // next matching avatar.
                m_FairyList[i].IsAvaiable = false;
                break;
            }
        }
    }

    /// <summary>
    /// Polls once per frame end until the tile lands, so the avatar breaks and the sound plays only
    /// on arrival.
    /// </summary>
    IEnumerator WaitFairyReach(Tile tile, Fairy fairy)
    {
        while (tile.IsFlying)
        {
            yield return Yielders.EndOfFrame;
        }
        fairy.BreakAvatar();
        //sound

        SoundManager.Instance.PlayFriendRescued();
    }

    void CreateFairyList()
    {
        Vector3 startPos = new Vector3(0.0f, 3.8f, 0.0f);
        // Centres a row with 1.17 spacing on x = 0. For a target of 3, x starts at -(3*1.17/2 -
        // 0.585) = -1.17, giving avatars at -1.17, 0 and 1.17.
        startPos.x -= m_Target * 1.17f / 2.0f - 0.585f;

        List<int> virtualList = new List<int>();

        for (int i = 1; i <= 6; ++i)
        {
            virtualList.Add(i);
        }

        List<int> facebookList = new List<int>();
        // Friend indices are drawn without repeats; once they run out, the remaining avatars take
        // virtual types.
        if (ProfileManager.Instance)
        {
            for (int i = 0; i < ProfileManager.Instance.GetFriendCount(); ++i)
            {
                facebookList.Add(i);
            }
        }

        for (int i = 0; i < m_Target; ++i)
        {
            GameObject fairyTmp = GameObject.Instantiate(m_FairyPrefab, startPos + new Vector3(i * 1.17f, 0.0f, 0.0f), Quaternion.identity);
            m_FairyList.Add(fairyTmp.GetComponent<Fairy>());

            if (facebookList.Count > 0)
            {
                int randIndex = UnityEngine.Random.Range(0, facebookList.Count);
                fairyTmp.GetComponent<Fairy>().SetFacebookFriend(ProfileManager.Instance.GetFriendByIndex(facebookList[randIndex]).id);
                facebookList.RemoveAt(randIndex);
            }
            else
            {
                // The six virtual types refill only when used up, so no type repeats within each
                // run of six avatars.
                if (virtualList.Count == 0)
                {
                    for (int v = 1; v <= 6; ++v)
                    {
                        virtualList.Add(v);
                    }
                }
                int randIndex = UnityEngine.Random.Range(0, virtualList.Count);
                fairyTmp.GetComponent<Fairy>().SetVirtualFriend(virtualList[randIndex]);
                virtualList.RemoveAt(randIndex);
            }
            fairyTmp.GetComponent<Fairy>().SetAsAvatar();
            m_Spawned.Add(false);
        }
    }

    public void SetFairyType(Fairy fairy)
    {
        // Gives the first unused avatar identity to a board fairy; after all identities are used,
        // the fairy is left unchanged.
        for (int i = 0; i < m_Spawned.Count; ++i)
        {
            if (m_Spawned[i] == false)
            {
                m_Spawned[i] = true;
                if (m_FairyList[i].m_IsFacebookFriend)
                {
                    fairy.SetFacebookFriend(m_FairyList[i].m_Uid);
                }
                else
                {
                    fairy.SetVirtualFriend(m_FairyList[i].m_Type);
                }
                break;
            }
        }
    }

    public float GetProgress()
    {
        // With a target of zero, this float division yields NaN or infinity rather than throwing.
        return (float)m_Cracked / (float)m_Target;
    }
}
