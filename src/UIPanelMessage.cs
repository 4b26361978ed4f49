/*
 * Lists pending requests from the profile manager as rows, shows a no-message text when there are
 * none, and handles the player's answer to one request. CreateRequestList destroys the old rows
 * before building new ones, so it can run on Start, on Refresh and whenever FBMessageUpdated
 * fires. OnFinishRequest acts on a send-life or ask-life request, marks it finished, animates its
 * row away and closes the gap.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIPanelMessage : MonoBehaviour {
	public GameObject m_RequestPrefab;
	public RectTransform m_Root;
	public GameObject   m_NoMessageText;
	private List<GameObject> m_RequestList = new List<GameObject>();
	public UIMessageBox m_MessageBox;

		// Use this for initialization
	void Start () {
		// The event is raised before this panel listens, so the first list here comes from the
		// direct call below.
		EventManager.TriggerEvent("FBMessageUpdated");
		EventManager.StartListening("FBMessageUpdated",new UnityEngine.Events.UnityAction(OnFBMessageUdpated));
		CreateRequestList();
	}

	void OnDestroy () {
		EventManager.StopListening("FBMessageUpdated",new UnityEngine.Events.UnityAction(OnFBMessageUdpated));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Refresh()
	{
		 CreateRequestList();
	}

	private void CreateRequestList()
	{

		for(int i=0;i<m_RequestList.Count;i++)
		{
			Destroy(m_RequestList[i]);
		}
		m_RequestList.Clear();


		int amount = ProfileManager.Instance.GetRequestCount();
		for(int i=0;i<amount;i++)
		{

			Request rq = ProfileManager.Instance.GetRequestByIndex(i);
			GameObject go = Instantiate(m_RequestPrefab, Vector3.zero, Quaternion.identity);
			RectTransform rt = go.GetComponent<RectTransform>();
			go.transform.SetParent(m_Root.transform);
			rt.localScale = new Vector3(1f,1f,1f);
			// Row i is placed at y = -100 - 180i, and the root height is set to 300 + 180i.
			rt.anchoredPosition = new Vector2(0,-100-i*180);
			rt.sizeDelta = new Vector2(705,180);
			go.transform.localPosition = new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,0);
			go.GetComponent<UIRequest>().SetInfo(rq);
			m_Root.sizeDelta = new Vector2(m_Root.sizeDelta.x, 300 + i*180);

			m_RequestList.Add(go);

		}

		if(amount==0)
		{
			m_NoMessageText.gameObject.SetActive(true);
		}else
		{
			m_NoMessageText.gameObject.SetActive(false);
		}
	}

	public void OnFinishRequest(GameObject go, Request rq)
	{

		// A received life is turned down with a message when lives are already at the maximum. An
		// ask for a life is answered by sending one back to the sender.
		if(rq.data.Equals("SendLive"))
		{
			if(GameManager.Instance.GetLives()>=GameManager.Instance.m_MaxLIves)
			{
				m_MessageBox.Show("Save it for later, you lives is full already.");
			}else
			{
				GameManager.Instance.AddLives();
			}
		}else if(rq.data.Equals("AskLive"))
		{
			ProfileManager pm = ProfileManager.Instance;
			List<string> friendIDs = new List<string>();
			friendIDs.Add(rq.from);
			
			pm.SendLives(friendIDs);
		}
		ProfileManager.Instance.FinishRequest(rq);
		for(int i=0;i<m_RequestList.Count;i++)
		{
			if(m_RequestList[i]==go)
			{
				iTween.ScaleTo(m_RequestList[i],iTween.Hash("scale",new Vector3(0,0,0),"time",0.3f,"easeType","easeInSine"));
				// The chosen row scales to zero while each later row moves to the world position
				// of the row before it. The row object is destroyed half a second later, after the
				// 0.3 second tweens.
				for(int j=i+1;j<m_RequestList.Count;j++)
				{
					iTween.MoveTo(m_RequestList[j],iTween.Hash("position",m_RequestList[j-1].transform.position,"time",0.3f,"easeType","easeInSine"));
				}
			
				m_RequestList.RemoveAt(i);
				break;
			}
		}

		EventManager.TriggerEvent("AchievementChange");
		Destroy(go,0.5f);
	}

	public void PlayCloseSound()
	{
		SoundManager.Instance.PlayButtonClick();
	}

	public void OnFBMessageUdpated()
	{
		CreateRequestList();
	}
}
