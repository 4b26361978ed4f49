/*
 * Shows one booster or start booster for purchase, with its picture, description, price and the
 * player's coins, and buys three of it for coins. SetBoostID must run before OnBuy, because it
 * stores the type, id and price that the purchase coroutine reads. OnBuy either runs the purchase
 * coroutine or opens the shop popup when coins are short. A CoinChanged event keeps the coin label
 * current while the panel exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIPanelBooster : MonoBehaviour {
	public Image 	m_BoostImage;
	public Sprite[] m_BoostSprites;
	public Sprite[] m_StartBoostSprites;

	private int     m_BoostID;
	/// <summary>
	/// Only 0 and 1 are handled. For any other type the sprite, texts and price stay as they were,
	/// though the id and type are still stored.
	/// </summary>
	private int     m_Type;//0:boost 1:startBoost
	public Text 	m_BoostDescription;
	public StyleText m_BuyText;
	public Text 	m_CurrentCoinText;
	private int 	m_RequiredCoin;
	public UIPopup  m_ShopPopup;
	public UILevelInfo m_UILevelInfo;
	private UnityEngine.Events.UnityAction m_CoinChangeListener;
	public FlyCoin	m_FlyCoin;
	// Use this for initialization
	void Start () {
		m_CoinChangeListener = new UnityEngine.Events.UnityAction(OnCoinChange);
		EventManager.StartListening("CoinChanged", m_CoinChangeListener);
	}

	void OnDestroy () {
		EventManager.StopListening("CoinChanged", m_CoinChangeListener);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Ids start at 1, so id 1 reads index 0 of the sprite, description and price arrays.
	/// </summary>
	public void SetBoostID(int type,int id)
	{
		if(type==0)
		{
			m_BoostImage.sprite = m_BoostSprites[id-1];
			m_BoostDescription.text = GlobalConfig.BOOST_DES[id-1];
			m_CurrentCoinText.text = GameManager.Instance.GetCoin().ToString();
			
			m_BuyText.SetText("Buy 3 for "+GlobalConfig.BOOST[id-1]);
			m_RequiredCoin = GlobalConfig.BOOST[id-1];
		}
		else if(type==1)
		{
			m_BoostImage.sprite = m_StartBoostSprites[id-1];
			m_BoostDescription.text = GlobalConfig.START_BOOST_DES[id-1];
			m_CurrentCoinText.text = GameManager.Instance.GetCoin().ToString();
			
			m_BuyText.SetText("Buy 3 for "+GlobalConfig.START_BOOST[id-1]);
			m_RequiredCoin = GlobalConfig.START_BOOST[id-1];
		}
		m_BoostImage.SetNativeSize();
		m_BoostID = id;
		m_Type = type;
	}

	public void OnBuy()
	{
		SoundManager.Instance.PlayButtonClick();
		// A price equal to the coin count is enough: 100 coins buy a booster priced 100.
		if(GameManager.Instance.GetCoin()>=m_RequiredCoin)
		{
			StartCoroutine(coShowFlyCoin(-m_RequiredCoin));
		}else
		{
			m_ShopPopup.Show();
		}
	}

	public void OnCoinChange()
	{
		RefreshCoinText();
	}

	private void RefreshCoinText()
	{
		if(GameManager.Instance)
		{
			m_CurrentCoinText.text = GameManager.Instance.GetCoin().ToString();
		}
	}

	public void OnAddCoin()
	{
		m_ShopPopup.Show();
	}

	public void PlayCloseSound()
	{
		SoundManager.Instance.PlayButtonClick();
	}

	/// <summary>
	/// Grants the three items, hides this popup and spends the coins before the fly-coin appears.
	/// The amount passed in is negative, so it shows as a loss, and the fly-coin stays visible for
	/// one second.
	/// </summary>
	IEnumerator coShowFlyCoin (int amount) {

		if(m_Type==0)
		{
			GameManager.Instance.AddBoost(m_BoostID,3);
			GetComponent<UIPopup>().Hide();
			GameManager.Instance.UIIngameInstance.RefreshBoost();
			GameManager.Instance.UIIngameInstance.OnBoosterSelect(m_BoostID);
			GameManager.Instance.UseCoin(m_RequiredCoin);
			EventTracker.Instance.BuyBoost(m_BoostID);
		}else if(m_Type==1)
		{
			GameManager.Instance.AddStartBoost(m_BoostID,3);
			GetComponent<UIPopup>().Hide();
			m_UILevelInfo.OnStartBoostBought(m_BoostID);
			GameManager.Instance.UseCoin(m_RequiredCoin);
			EventTracker.Instance.BuyPrebooster(m_BoostID);
		}
		m_FlyCoin.SetAmount(amount);
		m_FlyCoin.gameObject.SetActive(true);
		yield return Yielders.Get(1f);
		m_FlyCoin.gameObject.SetActive(false);
	}
}
