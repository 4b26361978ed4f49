/*
 * Keeps a coin label in sync with the game's coin total. The label is filled once on Awake and
 * again on every CoinChanged event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICoinBar : MonoBehaviour 
{
	public Text m_CoinText;
	private UnityEngine.Events.UnityAction m_CoinChangeListener;
	
	// Use this for initialization
	void Awake ()
	{
		RefreshCoinText();
		// The delegate is stored so StopListening in OnDestroy receives the same instance that was
		// registered.
		m_CoinChangeListener = new UnityEngine.Events.UnityAction(OnCoinChange);
    }
	
	// Use this for initialization
	void Start () 
	{
		EventManager.StartListening("CoinChanged", m_CoinChangeListener);
	}

	void OnDestroy ()
	{
		EventManager.StopListening("CoinChanged", m_CoinChangeListener);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void OnCoinChange()
	{
		RefreshCoinText();
    }

	private void RefreshCoinText()
	{
        if(GameManager.Instance)
		    m_CoinText.text = GameManager.Instance.GetCoin().ToString();
	}
}
