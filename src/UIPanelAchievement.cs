/*
 * Builds the achievement list from the quest manager's quests in three passes: completed but
 * unclaimed first, then incomplete, then completed and claimed. Each pass adds one slot per
 * matching quest, stacked 220 units apart, and grows the scroll root to fit. Refresh destroys the
 * old slots before building again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelAchievement : MonoBehaviour {
	
	public GameObject m_AchievementPrefab;
	public RectTransform m_Root;

	List<GameObject> m_SlotList = new List<GameObject> ();

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void RefreshQuestList () {
		QuestManager questMgrInstance = ProfileManager.Instance.questManager;
		int actualSize = questMgrInstance.m_QuestList.Count;
		int numQuest = 0;
		for (int i = 0; i < actualSize; i++) {
			if (questMgrInstance.m_QuestList [i].IsCompleted () && !questMgrInstance.m_QuestList [i].claimed) {
				GameObject newAchievementSlot = GameObject.Instantiate <GameObject> (m_AchievementPrefab, Vector3.zero, Quaternion.identity);
				RectTransform rt = newAchievementSlot.GetComponent <RectTransform> ();
				rt.SetParent (m_Root);
				rt.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				// Slot n sits at y = -110 - n * 220: the first at -110, the second at -330.
				rt.anchoredPosition = new Vector2 (0, -110 - numQuest * 220);
				newAchievementSlot.GetComponent<UIAchievement> ().SetQuest (questMgrInstance.m_QuestList [i]);
				// The root's height follows the latest slot index n, 300 + n * 220; three slots
				// give 300 + 2 * 220 = 740.
				m_Root.sizeDelta = new Vector2 (m_Root.sizeDelta.x, 300 + numQuest * 220);
				m_SlotList.Add (newAchievementSlot.gameObject);
				numQuest++;
			}
		}

		for (int i = 0; i < actualSize; i++) {
			if (!questMgrInstance.m_QuestList [i].IsCompleted ()) {
				GameObject newAchievementSlot = GameObject.Instantiate <GameObject> (m_AchievementPrefab, Vector3.zero, Quaternion.identity);
				RectTransform rt = newAchievementSlot.GetComponent <RectTransform> ();
				rt.SetParent (m_Root);
				rt.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				rt.anchoredPosition = new Vector2 (0, -110 - numQuest * 220);
				newAchievementSlot.GetComponent<UIAchievement> ().SetQuest (questMgrInstance.m_QuestList [i]);
				m_Root.sizeDelta = new Vector2 (m_Root.sizeDelta.x, 300 + numQuest * 220);
				m_SlotList.Add (newAchievementSlot.gameObject);
				numQuest++;
			}
		}

		for (int i = 0; i < actualSize; i++) {
			// A quest that is claimed but not completed matches none of the three passes and gets
			// no slot.
			if (questMgrInstance.m_QuestList [i].IsCompleted () && questMgrInstance.m_QuestList [i].claimed) {
				GameObject newAchievementSlot = GameObject.Instantiate <GameObject> (m_AchievementPrefab, Vector3.zero, Quaternion.identity);
				RectTransform rt = newAchievementSlot.GetComponent <RectTransform> ();
				rt.SetParent (m_Root);
				rt.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				rt.anchoredPosition = new Vector2 (0, -110 - numQuest * 220);
				newAchievementSlot.GetComponent<UIAchievement> ().SetQuest (questMgrInstance.m_QuestList [i]);
				m_Root.sizeDelta = new Vector2 (m_Root.sizeDelta.x, 300 + numQuest * 220);
				m_SlotList.Add (newAchievementSlot.gameObject);
				numQuest++;
			}
		}
	}

	public void Refresh () {
		// The slots are built again each time, so they follow the quests' display order as it is
		// now.
		for (int i = 0; i < m_SlotList.Count; i++) {
			Destroy (m_SlotList [i]);
		}
		m_SlotList.Clear ();
		RefreshQuestList ();
	}

	public void PlayCloseSound () {
		SoundManager.Instance.PlayButtonClick ();
	}
}
