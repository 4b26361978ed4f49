using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Panel for getting lives by asking friends, buying a refill with coins, or watching a rewarded
/// video.
/// </summary>
public class UIAskForLives : MonoBehaviour 
{
	public UIPopup m_PanelAskFriends;
	public UIPopup m_UIShop;

	private bool m_WaitToInvite;

	public UIPopup m_InvitePopup;

	public Text m_CostText;
	public FlyCoin m_FlyCoin;
	public UIMessageBox m_MessageBox;

	public bool m_IsWaitingAds;

    public UIPopup m_OzPopup;

	void Awake()
	{
		// DataSyncComplete finishes a pending ask after login. LivesChange updates the cost text.
		// OnWatchSuccess grants the video reward.
		EventManager.StartListening("DataSyncComplete", OnFBLogined);
		EventManager.StartListening("LivesChange", Refresh);
		EventManager.StartListening("OnWatchSuccess", OnWatchSuccess);
    }

	void OnDestroy()
	{
		EventManager.StopListening("DataSyncComplete", OnFBLogined);
		EventManager.StopListening("LivesChange", Refresh);
		EventManager.StopListening("OnWatchSuccess", OnWatchSuccess);
	}

	// Use this for initialization
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	// When press ask friend
	public void OnAskFriend()
	{
		SoundManager.Instance.PlayButtonClick();
		OnClose();

        // If never logged in to facebook
        if (ProfileManager.Instance.IsFacebookLogined() == false) 
		{
			// Login facebook to ask for lives
			ProfileManager.Instance.LoginFacebook(null);
			// Remembers the request so OnFBLogined opens the ask panel once data sync completes.
			m_WaitToInvite = true;

		}
		else // User logined facebook before
		{
			// Show the popup panel to ask for lives
			m_PanelAskFriends.Show();

			// This panel is used for asking lives
			m_PanelAskFriends.GetComponent<UIPanelAsk>().ShowAsAskLives();
		}
	}

	// When press buy
	public void OnBuy()
	{
		int currentLives = GameManager.Instance.GetLives();
		// Costs 20 coins per missing life, up to five. Two lives left costs 60; full lives costs
		// 0.
		int price = Mathf.Clamp(5 - currentLives,0,5) * 20;//20 coins for one live.
        SoundManager.Instance.PlayButtonClick();
            
        if (GameManager.Instance.GetCoin() >= price)
		{
			// AddLives is called five times whatever the price was.
			GameManager.Instance.AddLives();
            GameManager.Instance.AddLives();
            GameManager.Instance.AddLives();
            GameManager.Instance.AddLives();
            GameManager.Instance.AddLives();

            GameManager.Instance.UseCoin(price);
                
			StartCoroutine(coShowFlyCoin(-price));
		}
		else
		{
			m_UIShop.Show();
		}
	}

	// Watch the video for a live
	public void OnWatchVideo()
	{
		SoundManager.Instance.PlayButtonClick();
		
		if (Heyzap.HZIncentivizedAd.IsAvailable())
		{
			Heyzap.HZIncentivizedAd.Show();
			// Only an ad started from this panel grants a life in OnWatchSuccess; the flag is
			// cleared once used.
			m_IsWaitingAds = true;
		}
		else
		{
			m_MessageBox.Show("Sorry, there is no video avaiable at the moment.");
		}
    }

	public void OnWatchSuccess()
	{
		if (m_IsWaitingAds)
		{
			GameManager.Instance.AddLives();
			OnClose();
            m_IsWaitingAds = false;
        }
	}

	// Close the panel
	public void OnClose()
	{
		SoundManager.Instance.PlayButtonClick();
		GetComponent<UIPopup>().Hide();

        // With no lives left after closing, m_OzPopup is shown instead.
        if (GameManager.Instance.GetLives() == 0)
        {
            m_OzPopup.Show();
          
        }
    }

	// OnCallback from facebook SDK
	public void OnFBLogined()
	{
		if (m_WaitToInvite)
		{
			m_WaitToInvite = false;

			m_PanelAskFriends.Show();
			m_PanelAskFriends.GetComponent<UIPanelAsk>().ShowAsAskLives();
        }
	}

	// Refresh the cost
	public void Refresh()
	{
		int currentLives = GameManager.Instance.GetLives();
		int remainLives = Mathf.Clamp(5 - currentLives,0,5);

		if (remainLives == 0)
		{
			m_CostText.text = "You already have full lives!!!";
		}
		else
		{
			m_CostText.text = "Refill +" + remainLives + " lives for " + (remainLives * 20) + " coins";
		}
    }

	IEnumerator coShowFlyCoin(int amount)
	{
		m_FlyCoin.SetAmount(amount);
		m_FlyCoin.gameObject.SetActive(true);

		// Keeps the coin animation visible for one second before closing.
		yield return Yielders.Get(1.0f);

		m_FlyCoin.gameObject.SetActive(false);
		OnClose();
	}
}
