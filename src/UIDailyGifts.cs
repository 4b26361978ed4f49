/*
 * When the panel starts, marks every gift box with the day count from the daily gift profile.
 * coTest steps all boxes through days 1 to 7, one per second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIDailyGifts : MonoBehaviour 
{
	public UIGiftBox[] m_UIGiftBox;
	
	// Use this for initialization
	void Start () 
	{
		for(int i = 0; i < m_UIGiftBox.Length; i++)
		{
			m_UIGiftBox[i].SetCurrentDay(ProfileManager.Instance.dailyGift.GetDayCount());
		}
	}

	// Update is called once per frame
	void Update () 
	{
	}

	IEnumerator coTest()
	{
		for (int i = 1; i <= 7; ++i)
		{
			for(int k = 0; k < m_UIGiftBox.Length; k++)
			{
				m_UIGiftBox[k].SetCurrentDay(i);
			}
			yield return Yielders.Get(1.0f);
		}
	}


    public void PlayCloseSound()
    {
        SoundManager.Instance.PlayButtonClick();
    }
}
