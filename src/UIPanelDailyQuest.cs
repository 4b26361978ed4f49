/*
 * Builds one row per quest in the quest manager's list on Start, stacked 180 units apart under the
 * root, and grows the root's height to fit; the rows are built only once.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIPanelDailyQuest : MonoBehaviour {
	public GameObject m_QuestPrefab;
	public RectTransform m_Root;
	private List<GameObject> m_RowList = new List<GameObject>();
	// Use this for initialization
	void Start () {
		RefreshQuestList();
	}

	public void OnEnable()
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void RefreshQuestList()
	{
		QuestManager qManager = ProfileManager.Instance.questManager;
		int amount = qManager.m_QuestList.Count;
		for(int i=0;i<amount;i++)
		{
			GameObject go = Instantiate(m_QuestPrefab, Vector3.zero, Quaternion.identity);
			RectTransform rt = go.GetComponent<RectTransform>();
			
			rt.SetParent(m_Root);
			rt.localScale = new Vector3(1f,1f,1f);
			// Row i sits at y = -100 - 180i, so row 2 is at -460, and the root ends 300 +
			// 180·(count-1) tall.
			rt.anchoredPosition = new Vector2(0,-100-i*180);
			go.GetComponent<UIQuest>().SetQuest(qManager.m_QuestList[i]);
			m_Root.sizeDelta = new Vector2(m_Root.sizeDelta.x, 300 + i*180);
			
			m_RowList.Add(go);
		}
	}
}
