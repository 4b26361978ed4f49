/*
 * Shows one quest as an achievement row and lets the player claim its reward. SetQuest copies the
 * title, description, count and reward into the texts, sizes the progress fill, and picks one of
 * three states: in progress, completed with a claim button, or claimed with the completed text and
 * trophy sprite. OnClaim acts on the quest kept by the last SetQuest call, so SetQuest must run
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievement : MonoBehaviour
{
    public RectTransform m_ImageProgress;
    public Text m_TextProgress;
    public Text m_TextTitle;
    public Text m_TextDescription;
    public GameObject m_ProgressBar;
    public Text m_TextCoin;

    private Quest m_Quest;

    public GameObject m_ClaimButton;
    public GameObject m_TextCompleted;

    public Image m_TropyImage;
    public Sprite m_TropyCompleted;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetQuest(Quest q)
    {
        m_TextDescription.text = q.GetDescription();
        m_TextTitle.text = q.title;
        m_TextProgress.text = q.collected + "/" + q.targetNumber;

        // The fraction is clamped, so collecting more than the target fills at most the full 193
        // units. For example, 3 of 4 gives 0.75 and a width of 144.75.
        float progress = Mathf.Clamp((float)q.collected / (float)q.targetNumber, 0.0f, 1.0f);

        // With nothing collected, the bar's parent is hidden instead of drawing a zero-width fill.
        if (q.collected > 0)
        {
            m_ImageProgress.transform.parent.gameObject.SetActive(true);
            m_ImageProgress.sizeDelta = new Vector2(193.0f * progress, m_ImageProgress.sizeDelta.y);
        }
        else
        {
            m_ImageProgress.transform.parent.gameObject.SetActive(false);
        }

        m_Quest = q;
        m_TextCoin.text = "" + q.reward;

        if (q.IsCompleted())
        {
            m_ProgressBar.gameObject.SetActive(false);
            if (q.claimed)
            {
                m_TextCompleted.SetActive(true); ;
                m_ClaimButton.gameObject.SetActive(false);
                m_TropyImage.sprite = m_TropyCompleted;
            }
            else
            {
                m_ClaimButton.gameObject.SetActive(true);
                m_TextCompleted.SetActive(false);
            }
        }
        else
        {
            m_ClaimButton.gameObject.SetActive(false);
            m_TextCompleted.SetActive(false);
        }
    }

    public void OnClaim()
    {
        SoundManager.Instance.PlayButtonClick();

        // The quest is marked claimed before saving so the stored state includes the claim. Then
        // the coins are granted and AchievementChange listeners are notified.
        m_Quest.claimed = true;
        ProfileManager.Instance.questManager.Save();

        m_ClaimButton.gameObject.SetActive(false);
        m_TextCompleted.SetActive(true);

         GameManager.Instance.AddCoin(m_Quest.reward);

        m_TropyImage.sprite = m_TropyCompleted;

        EventManager.TriggerEvent("AchievementChange");
    }
}
