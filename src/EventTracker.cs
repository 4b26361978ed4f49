/*
 * Turns gameplay and purchase actions into analytics events. Each sending method packs its
 * arguments into a parameter object, serializes it to JSON with LitJson and hands the name and
 * JSON string to VelsazoLib's PushFlurryEvent. The win, lose and give-up entry points share
 * EndLevel and differ only in the result code, and they read the try count from GameManager.
 * Instance is assigned in Awake, so it is null before that runs. The last five methods have empty
 * bodies and send nothing.
 */
using UnityEngine;
using LitJson;
using AssemblyCSharp;

public class EventTracker :MonoBehaviour{
	void Awake()
	{
		// If more than one tracker wakes, the last Awake decides which instance is used.
		m_sInstnace = this;
	}

	static EventTracker m_sInstnace = null;
	public static EventTracker Instance
	{
		get{
			return m_sInstnace;
		}
	}

	public void PlayLevel(int level, int tryCount){
		// The JSON keys come from the public members of the parameter type.
		string _params = JsonMapper.ToJson (new PlayLevelParams { level = level , tryCount = tryCount});
		VelsazoLib.Instance.PushFlurryEvent ("PlayLevel" , _params);
	}

	public void EndLevel(int level, int tryCount, int result, int moveLeft, bool Continued, int[] preBoostUsed, int[] boostUsed)
	{ 
		// The result argument arrives as an EndLevelResult value cast to int, so the payload
		// carries a number rather than the enum's name.
		string _params = JsonMapper.ToJson (new EndLevelParmas { level = level , tryCount = tryCount , result = result ,moveLeft = moveLeft , continued = Continued ,preBoostUsed= preBoostUsed, boostUsed = boostUsed});

		VelsazoLib.Instance.PushFlurryEvent ("EndLevel" , _params);
	}

	public void OnWin(int level, int moveLeft,bool rebuy, int[] preboost,int[] boost)
	{
		// Unlike PlayLevel, the try count is not passed in but read from GameManager for this
		// level at the moment the level ends.
		EndLevel (level , GameManager.Instance.GetLevelTryCount(level), (int)EndLevelResult.win, moveLeft, rebuy, preboost, boost);
	}

	public void OnLose(int level, int moveLeft,bool rebuy, int[] preboost,int[] boost)
	{
		EndLevel (level , GameManager.Instance.GetLevelTryCount(level), (int)EndLevelResult.lose, moveLeft, rebuy, preboost, boost);
	}

	public void OnGiveUp(int level, int moveLeft,bool rebuy, int[] preboost,int[] boost)
	{
		EndLevel (level , GameManager.Instance.GetLevelTryCount(level) , (int)EndLevelResult.giveUp, moveLeft, rebuy, preboost, boost);
	}

	public void UsePrebooster(int level, int tryCount ,int preBoostID)
	{
		string _params = JsonMapper.ToJson (new UsePreboosterParams{level = level , tryCount = tryCount , preBoostID = preBoostID});

		VelsazoLib.Instance.PushFlurryEvent ("UsePreboost" , _params);
	}

	public void BuyPrebooster(int preBoostID)
	{
		string _params = JsonMapper.ToJson (new BuyPreboosterParams { preBoostID = preBoostID});
		VelsazoLib.Instance.PushFlurryEvent ("BuyPreboost" , _params);
	}

	public void UseBoost(int level, int tryCount ,int boostID)
	{
		string _params = JsonMapper.ToJson (new UseBoostParams { level = level , tryCount = tryCount , boostID = boostID});

		VelsazoLib.Instance.PushFlurryEvent ("UseBoost" , _params);
	}

	public void BuyBoost(int boostID)
	{
		string _params = JsonMapper.ToJson (new BuyBoostParams { boostID = boostID});

		VelsazoLib.Instance.PushFlurryEvent ("BuyBoost" , _params);
	}

	public void ContinueConfirm(int level, int tryCount , bool result)
	{
		string _params = JsonMapper.ToJson (new ContinueConfirmParams { level = level , tryCount = tryCount , result = result});

		VelsazoLib.Instance.PushFlurryEvent ("ContinueConfirm" , _params);
	}

	public void BuyGold(int amount, int total)
	{
		string _params = JsonMapper.ToJson (new BuyGoldParams { amount = amount , total = total});

		VelsazoLib.Instance.PushFlurryEvent ("BuyGold" , _params);
	}

	public void CompleteEvent()
	{
		// No parameter object is built here; the event name itself is sent as the payload string.
		VelsazoLib.Instance.PushFlurryEvent ("CompleteEvent" , "CompleteEvent");	
	}

	/// <summary>
	/// Empty body: calling this records no event.
	/// </summary>
	public void BuyLive(int level)
	{

	}

	public void WatchLive(int level)
	{

	}

	public void ClickOnPromote()
	{

	}


	public void LikeFB()
	{

	}
	public void ShareAboutGame()
	{

	}
}
