/*
 * Each coin pack button plays a click, then either grants coins and closes the shop in the Windows
 * editor or starts a store purchase by product id. On devices the shop closes only through
 * OnIAPBuySuccess. Update keeps the remove-ads button shown exactly while GameManager allows ads.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UnityEngine.Purchasing;

using Facebook.Unity;

/// <summary>
/// In the Windows editor, packs grant coins directly. Elsewhere the purchase goes through
/// VelsazoLib, and success arrives via "IAPBuySucess", spelled as the sender must raise it.
/// </summary>
public class UIShop : MonoBehaviour {
	public GameObject m_RemoveAdsGameObject;

	// Use this for initialization
	void Start () {
		// Subscribed here and removed in OnDestroy, so purchase events reach the shop only while
		// it exists.
		EventManager.StartListening ("IAPBuySucess", OnIAPBuySuccess);
	}

	void OnDestroy () {
		EventManager.StopListening ("IAPBuySucess", OnIAPBuySuccess);
	}
	
	void Update () {
		if (GameManager.Instance.IsAllowAds ()) {
			// SetActive is called only when the state differs from the wanted one.
			if (m_RemoveAdsGameObject.gameObject.activeInHierarchy == false)
				m_RemoveAdsGameObject.gameObject.SetActive (true);
		} else {
			if (m_RemoveAdsGameObject.gameObject.activeInHierarchy == true)
				m_RemoveAdsGameObject.gameObject.SetActive (false);
		}
	}

	public void OnBuyPopularPack(){
		SoundManager.Instance.PlayButtonClick ();
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			GameManager.Instance.AddCoin (GlobalConfig.IAP_Pack3);
			GetComponent<UIPopup>().Hide();
		} else {
			VelsazoLib.Instance.BuyIAPItem ("com.velsazo.juicycandy.coinpack3");
		}
	}

	void PayCallback(IPayResult result){
		if (result != null) {
		}
	}

	public void OnBuyBestValuePack(){
		SoundManager.Instance.PlayButtonClick ();

		if (Application.platform == RuntimePlatform.WindowsEditor) {
			GameManager.Instance.AddCoin (GlobalConfig.IAP_Pack5);
			GetComponent<UIPopup>().Hide();
		} else {
			VelsazoLib.Instance.BuyIAPItem ("com.velsazo.juicycandy.coinpack5");
		}
	}

	public void OnBuyPack1(){
		SoundManager.Instance.PlayButtonClick ();

		if (Application.platform == RuntimePlatform.WindowsEditor) {
			GameManager.Instance.AddCoin (GlobalConfig.IAP_Pack1);
			GetComponent<UIPopup>().Hide();
		} else {
			VelsazoLib.Instance.BuyIAPItem ("com.velsazo.juicycandy.coinpack1");
		}
	}

	public void OnBuyPack2(){
		SoundManager.Instance.PlayButtonClick ();
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			GameManager.Instance.AddCoin (GlobalConfig.IAP_Pack2);
			GetComponent<UIPopup>().Hide();
		} else {
			VelsazoLib.Instance.BuyIAPItem ("com.velsazo.juicycandy.coinpack2");
		}
	}

	public void OnBuyPack3(){
		SoundManager.Instance.PlayButtonClick ();

		if (Application.platform == RuntimePlatform.WindowsEditor) {
			GameManager.Instance.AddCoin (GlobalConfig.IAP_Pack4);
			GetComponent<UIPopup>().Hide();
		} else {
			VelsazoLib.Instance.BuyIAPItem ("com.velsazo.juicycandy.coinpack4");
		}
	}

	public void OnIAPBuySuccess(){
		// A success event while the shop is inactive does nothing here; while active, it removes
		// ads and hides the popup.
		if (gameObject.activeInHierarchy) {
			GameManager.Instance.RemoveAds ();
			GetComponent<UIPopup> ().Hide ();
		}
	}

	public void PlayCloseSound () {
		SoundManager.Instance.PlayButtonClick ();
	}
}
