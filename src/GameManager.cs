/*
 * Keeps the player's persistent state and shared services for the whole session. A single instance
 * survives scene loads and gives access to the board, mission manager and UI of the current scene.
 * Lives, coins, boosters, level stars and scores, settings and unlock flags are read from and
 * written to PlayerPrefs. Lives regenerate over wall-clock time in Update and are saved on every
 * change. Awake sets the instance and resets event progress when flagged; Start loads lives and
 * spin counters, starts the ad SDK and fetches a remote key=value config that gates ads and
 * watch-to-continue. Changes to lives and coins are announced through EventManager events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Networking;
using Heyzap;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Seconds needed to regain one life; Update and PlanFullLivesPush both treat this value as
    /// seconds.
    /// </summary>
    public int m_TimeForOneLive = 1200;
	public int m_MaxLIves = 5;

    /// <summary>
    /// Both spin counters are loaded in Start and advanced every frame in Update.
    /// </summary>
    private TimeRefillUnit m_FreeSpinCounter = new TimeRefillUnit(43200, 1, 1, "FreeSpin");
    private TimeRefillUnit m_AdsSpinCounter = new TimeRefillUnit(43200, 1, 1, "AdsSpin");

    private int m_MaxLevel = 200;

    /** Private field **/
    List<int> m_LevelResult;

    //live
    int m_CurrentLives;
    /// <summary>
    /// The moment the current regeneration period started; Update advances it in whole periods so
    /// leftover time carries over.
    /// </summary>
    DateTime m_LastTimeAddLives;

    //velu
    int m_Coin;

    //time to next
    int m_TimeToNextLive;
    bool m_LivesDirty;
    bool m_TimeDirty;

    private Board m_BoardInstance;
    private MissionManager m_MissionMgrInstance;
    private UIIngame m_UIIngameInstance;
    private UIProgMap m_UIProgMapInstance;

    //single instance
    static GameManager m_sInstnace = null;

    public PushMgr m_PushMgr = new PushMgr();

    private int m_SessionWinCount;

    private OnlineConfig m_OnlineConfig = new OnlineConfig();

    //stress test
    public bool IsStressTest { get; set; }
    public int StressTestLevel { get; set; }


    /** get set method **/
    public static GameManager Instance
    {
        get
        {
            return m_sInstnace;
        }
    }
    public int MaxLevel
    {
        get
        {
            return m_MaxLevel;
        }
    }
    public int SessionWinCount
    {
        get
        {
            return m_SessionWinCount;
        }
        set
        {
            m_SessionWinCount = value;
            
        }
    }
    public Board BoardInstance
    {
        get
        {
            return m_BoardInstance;
        }
        set
        {
            m_BoardInstance = value;
        }
    }
    public MissionManager MissionMgrInstance
    {
        get
        {
            return m_MissionMgrInstance;
        }
        set
        {
            m_MissionMgrInstance = value;
        }
    }
    public UIIngame UIIngameInstance
    {
        get
        {
            return m_UIIngameInstance;
        }
        set
        {
            m_UIIngameInstance = value;
        }
    }
    public UIProgMap UIProgMapInstance
    {
        get
        {
            return m_UIProgMapInstance;
        }
        set
        {
            m_UIProgMapInstance = value;
        }
    }
    public bool enterProgMap { get; set; }

    public int endGameCount { get; set; }

    private void Awake()
    {
        IsStressTest = false;
        // Keeps this object across scene loads, so the level, lives and ad state outlive each
        // scene.
        DontDestroyOnLoad(gameObject);

        // Setting the instance in Awake lets other objects reach it from their own Start; a later
        // GameManager would overwrite it.
        m_sInstnace = this;

        enterProgMap = false;

        CheckNewEventAndReset();
    }

    private void Start()
    {
        // Lives must load before the first Update, which compares them and the stored time against
        // the maximum.
        CheckLivesOnLoad();

        StartCoroutine(coLoadOnlineConfig());
        SetupAds();

        m_FreeSpinCounter.Load();
        m_AdsSpinCounter.Load();

        // Re-plans push notifications whenever another object raises PushConfigChange.
        EventManager.StartListening("PushConfigChange", OnPushConfigChange);
    }

    void SetupAds()
    {
        // Starts the ad SDK and prefetches one interstitial and one rewarded video so each is
        // ready before it is needed.
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        HZInterstitialAd.Fetch();
        HZIncentivizedAd.Fetch();

        HZIncentivizedAd.AdDisplayListener listenerIncentivize = delegate (string adState, string adTag)
        {
            // Only a complete view raises OnWatchSuccess; both outcomes fetch the next video so
            // one stays loaded.
            if (adState.Equals("incentivized_result_complete"))
            {
                // The user has watched the entire video and should be given a reward
                EventManager.TriggerEvent("OnWatchSuccess");
                HZIncentivizedAd.Fetch();
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {
                // The user did not watch the entire video and should not be given a reward
                HZIncentivizedAd.Fetch();
            }
            if (adState.Equals("show"))
            {
            }
            if (adState.Equals("hide"))
            {
            }
            if (adState.Equals("audio_starting"))
            {
            }
            if (adState.Equals("audio_finished"))
            {
            }
        };
       
        HZInterstitialAd.AdDisplayListener listenerInter = delegate (string state, string tag)
        {
            if (state.Equals("show"))
            {
            }
            if (state.Equals("hide"))
            {
                // Fetching on hide replaces the interstitial that was just shown.
                HZInterstitialAd.Fetch();
            }
            if (state.Equals("audio_starting"))
            {
            }
            if (state.Equals("audio_finished"))
            {
            }

        };

        HZIncentivizedAd.SetDisplayListener(listenerIncentivize);
        HZInterstitialAd.SetDisplayListener(listenerInter);
    }

    void Update()
    {
        // Worked example with 1200 seconds per life. Starting from 3 lives and 2500 seconds since
        // the period began gives 4 lives with 1300 left, then 5 lives, and the loop stops at the
        // maximum. Starting from 2 lives, it stops at 4 with 100 left, so the next life is 1200 -
        // 100 = 1100 seconds away.
        if (m_CurrentLives < m_MaxLIves)
        {
            DateTime currTime = DateTime.Now;
            TimeSpan ts = currTime - m_LastTimeAddLives;
            double totalSecond = ts.TotalSeconds;
            // The strict comparison means a period counts only once it is exceeded; each added
            // life is saved at once.
            while (m_CurrentLives < m_MaxLIves && totalSecond > m_TimeForOneLive)
            {
                m_CurrentLives++;
                totalSecond -= m_TimeForOneLive;
                // Moving the start by one period, not to now, keeps the leftover seconds toward
                // the next life.
                m_LastTimeAddLives += TimeSpan.FromSeconds(m_TimeForOneLive);
                WriteLivesPref();
            }
            if (m_CurrentLives < m_MaxLIves)
            {
                // Refreshed only while below the maximum, so at full lives it keeps its last value
                // and GetTimeToNextLive reports FULL instead.
                int timeToNextlive = m_TimeForOneLive - (int)totalSecond;
                if (m_TimeToNextLive != timeToNextlive)
                {
                    m_TimeToNextLive = timeToNextlive;
                }
            }
        }
        //free spin counter
        m_FreeSpinCounter.Update();
        m_AdsSpinCounter.Update();

        //debug
        if (Input.GetKeyUp(KeyCode.Space))
        {
            // Releasing Space calls DeduceLives, so lives can be spent from the keyboard.
            DeduceLives();
        }
    }

    static public void SelfCreate()
    {
        if (Instance == null)
        {

        }
    }

    //level
    //number 1 mean level 1 ==> index 0
    public int GetCurrentLevel()
    {
        // A missing key reads as level 1.
        return PlayerPrefs.GetInt("CurrentLevel", 1);
    }

    public int GetCurrentLevelEvent()
    {
        return PlayerPrefs.GetInt("CurrentLevelEvent", 1);
    }

    public void SetCurrentLevel(int level)
    {
        PlayerPrefs.SetInt("CurrentLevel", level);
    }

    public void SetCurrentLevelEvent(int level)
    {
        PlayerPrefs.SetInt("CurrentLevelEvent", level);
    }

    public int GetLevelResult(int level)
    {
        return PlayerPrefs.GetInt("LevelStar" + level, 0);
    }

    public void SetLevelResult(int level, int result)
    {
        // Stars are kept when equal or higher, scores only when strictly higher, so a replay with
        // the same score writes nothing.
        if (result >= GetLevelResult(level))
        {
            PlayerPrefs.SetInt("LevelStar" + (level), result);
        }
    }

    public int GetLevelScore(int level)
    {
        return PlayerPrefs.GetInt("LevelScore" + level, 0);
    }

    public void SetLevelScore(int level, int score)
    {
        if (score > GetLevelScore(level))
        {
            PlayerPrefs.SetInt("LevelScore" + (level), score);
        }
    }

    public int GetLevelResultEvent(int level)
    {
        return PlayerPrefs.GetInt("LevelStarEvent" + level, 0);
    }

    public void SetLevelResultEvent(int level, int result)
    {
        // Uses the same keep-the-best rule as normal level stars, under separate event keys.
        if (result >= GetLevelResultEvent(level))
        {
            PlayerPrefs.SetInt("LevelStarEvent" + (level), result);
        }
    }

    public int GetLevelScoreEvent(int level)
    {
        return PlayerPrefs.GetInt("LevelScoreEvent" + level, 0);
    }

    public void SetLevelScoreEvent(int level, int score)
    {
        if (score > GetLevelScoreEvent(level))
        {
            PlayerPrefs.SetInt("LevelScoreEvent" + (level), score);
        }
    }

    //Lives
    public void AddLives()
    {
        // At full lives the count stays unchanged and no event fires, but the push is still
        // re-planned, which clears it.
        if (m_CurrentLives < m_MaxLIves)
        {
            m_CurrentLives++;
            m_CurrentLives = Mathf.Clamp(m_CurrentLives, 0, m_MaxLIves);
            WriteLivesPref();
            EventManager.TriggerEvent("LivesChange");
        }


        //push
        if (GameManager.Instance.GetPushNotificationState() == 1)
        {
            PlanFullLivesPush();
        }
    }

    void UpdateLastTimeLivesChanged()
    {
        m_LastTimeAddLives = DateTime.Now;
    }

    public void DeduceLives()
    {
        // Starting the clock only when leaving full means losing another life does not restart a
        // period already running.
        if (m_CurrentLives == m_MaxLIves)
        {
            UpdateLastTimeLivesChanged();
        }
        m_CurrentLives--;
        // Lives never go below zero, yet the change is saved and announced even then.
        if (m_CurrentLives < 0)
        {
            m_CurrentLives = 0;
        }


        WriteLivesPref();
        EventManager.TriggerEvent("LivesChange");

        //push
        if (GameManager.Instance.GetPushNotificationState() == 1)
        {
            PlanFullLivesPush();
        }
    }

    public string GetTimeToNextLive()
    {
        string res = "FULL";
        if (m_CurrentLives < m_MaxLIves)
        {
            int min = m_TimeToNextLive / 60;
            int sec = m_TimeToNextLive % 60;
            // Formats seconds as m:ss, e.g. 1100 becomes 18:20 and 65 becomes 1:05.
            res = min + ":" + ((sec >= 10) ? sec.ToString() : ("0" + sec));

        }
        return res;
    }


    public string GetCurrentLives()
    {
        return m_CurrentLives.ToString();
    }
    public int GetLives()
    {
        return m_CurrentLives;
    }

    public void PlanFullLivesPush()
    {
        if (m_CurrentLives < m_MaxLIves)
        {
            DateTime currTime = DateTime.Now;
            TimeSpan ts = currTime - m_LastTimeAddLives;

            // Takes the seconds left in the current period, clamped to 0..1200, and adds (4 -
            // lives) full periods when lives are under 4. For example, 2 lives with 300 seconds
            // elapsed gives 900 + 2*1200 = 3300.
            int totalSecond = m_TimeForOneLive - (int)ts.TotalSeconds;


            totalSecond = Mathf.Clamp(totalSecond, 0, m_TimeForOneLive);

            if (m_CurrentLives < 4)
            {
                totalSecond += (4 - m_CurrentLives) * m_TimeForOneLive;
            }

            m_PushMgr.ScheduledFullLivePush(totalSecond);

        }
        else
        {
            // At full lives there is nothing to announce, so any pending full-lives push is
            // cleared.
            m_PushMgr.ClearOldFullLivesPush();
        }

    }

    public void TestPush()
    {
        Debug.Log("Test Push");
        m_PushMgr.ScheduledFullLivePush(5);

    }

    void CheckLivesOnLoad()
    {
        // Missing keys give full lives and a period starting now.
        m_CurrentLives = PlayerPrefs.GetInt("Lives", m_MaxLIves);
        string nowDate = DateTime.Now.ToString();
        // The time is saved with DateTime.ToString and read back with DateTime.Parse, both using
        // the current culture.
        m_LastTimeAddLives = DateTime.Parse(PlayerPrefs.GetString("LastTimeAddLives", nowDate));


    }

    void WriteLivesPref()
    {
        PlayerPrefs.SetInt("Lives", m_CurrentLives);
        PlayerPrefs.SetString("LastTimeAddLives", m_LastTimeAddLives.ToString());
    }

    public int GetBoostLeft(int id)
    {
        return PlayerPrefs.GetInt("Booster" + id, 0);
    }

    public void UseBooster(int id)
    {
        int left = PlayerPrefs.GetInt("Booster" + id, 0);
        // Never takes the count below zero; a missing key counts as zero.
        if (left > 0)
        {
            left--;
            PlayerPrefs.SetInt("Booster" + id, left);
        }
    }

    public void AddBoost(int id, int amount)
    {
        int left = GetBoostLeft(id);
        // There is no upper cap, and a negative amount subtracts.
        PlayerPrefs.SetInt("Booster" + id, left + amount);
    }

    //velu
    public int GetCoin()
    {
        // m_Coin is only a cache; every read reloads it, defaulting to 100 coins when the key is
        // missing.
        m_Coin = PlayerPrefs.GetInt("Coin", 100);
        return m_Coin;
    }
    public void SetCoin(int coin)
    {
        m_Coin = coin;
        PlayerPrefs.SetInt("Coin", m_Coin);
    }
    public void AddCoin(int amount)
    {

        // Reloading first makes the add start from the stored value even if m_Coin is stale.
        GetCoin();
        m_Coin += amount;
        SaveCoin();
        EventManager.TriggerEvent("CoinChanged");
    }

    public void UseCoin(int amount)
    {
        GetCoin();
        m_Coin -= amount;
        // Spending more than is held clamps to zero: 30 coins minus 50 leaves 0.
        if (m_Coin < 0)
        {
            m_Coin = 0;
        }
        SaveCoin();
        EventManager.TriggerEvent("CoinChanged");
    }

    void SaveCoin()
    {
        PlayerPrefs.SetInt("Coin", m_Coin);
    }

    public int GetStartBoostLeft(int id)
    {
        return PlayerPrefs.GetInt("StartBoost" + id, 0);
    }

    public void UseStartBoost(int id)
    {
        int left = PlayerPrefs.GetInt("StartBoost" + id, 0);
        if (left > 0)
        {
            left--;
            PlayerPrefs.SetInt("StartBoost" + id, left);
        }
    }

    public void AddStartBoost(int id, int amount)
    {
        int left = GetStartBoostLeft(id);
        PlayerPrefs.SetInt("StartBoost" + id, left + amount);
    }

    public int GetSoundState()
    {
        return PlayerPrefs.GetInt("Sound", 1);
    }

    public int GetMusicState()
    {
        return PlayerPrefs.GetInt("Music", 1);
    }

    public int GetPushNotificationState()
    {
        return PlayerPrefs.GetInt("PushNotification", 1);
    }

    public void SetPushNotificationState(int value)
    {
        PlayerPrefs.SetInt("PushNotification", value);
    }

    public void SetSoundState(int value)
    {
        PlayerPrefs.SetInt("Sound", value);
    }

    public void SetMusicState(int value)
    {
        PlayerPrefs.SetInt("Music", value);
    }

    public int GetLevelTryCount(int level)
    {
        return PlayerPrefs.GetInt("Try" + level, 0);
    }

    public void SetLevelTryCount(int level, int count)
    {
        PlayerPrefs.SetInt("Try" + level, count);
    }

    public void OnLevelPlay(int level)
    {
        int currentCount = GetLevelTryCount(level);
        // Counts one more attempt at this level each time it is played.
        SetLevelTryCount(level, currentCount + 1);
    }

    public int GetFreeStuffStatus(int id)
    {
        return PlayerPrefs.GetInt("FreeStuff" + id, 0);
    }

    public void SetFreeStuffStatus(int id)
    {
        // Only ever writes 1; nothing here sets the status back to 0.
        PlayerPrefs.SetInt("FreeStuff" + id, 1);
    }

    public void StressTest()
    {
        IsStressTest = true;
        StressTestLevel = 1;
        // Hands the level, return scene and target scene to Refrigerator, then loads the loading
        // scene on top of the current one.
        Refrigerator.Instance.LevelToPlay = StressTestLevel;
        Refrigerator.Instance.PreviousScene = SceneManager.GetActiveScene().name;
        Refrigerator.Instance.NextScene = "PlayScene";
        SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive);
    }

    public void UnlockAliceSkin()
    {
        PlayerPrefs.SetInt("AliceSkin", 1);
    }

    public int GetAliceSkin()
    {
        return PlayerPrefs.GetInt("AliceSkin", 0);
    }

    public int GetReviewStatus()
    {
        return PlayerPrefs.GetInt("ReviewStatus", 0);
    }

    public void SetReviewStatus(int status)
    {
        PlayerPrefs.SetInt("ReviewStatus", status);
    }

    public void LoadOnlineConfig()
    {
    }

    IEnumerator coLoadOnlineConfig()
    {
        WWW w = new WWW("http://config.example/Config/juicyConfig.txt");
        yield return w;
        // On a failed request, m_OnlineConfig keeps whatever values it already had.
        if (w.error != null)
        {
            Debug.Log("Error .. " + w.error);
        }
        else
        {
            Debug.Log("Found ... ==>" + w.text + "<==");
            var lines = w.text.Split('\n');
            for (int i = 0; i < lines.Length; ++i)
            {
                // Trims a trailing carriage return so lines ending in CRLF compare equal to the
                // keys.
                if (lines[i].Length > 0 && lines[i][lines[i].Length - 1] == '\r')
                {
                    lines[i] = lines[i].Substring(0, lines[i].Length - 1);   // remove newline stuff
                }
                // Each line is key=value, and unknown keys are skipped. A matched key with a
                // non-numeric or missing value makes int.Parse or the index throw, which ends the
                // coroutine with the remaining lines unread.
                string[] tokens = lines[i].Split('=');
                if (tokens[0].Equals("watchtocontinue"))
                {
                    int value = int.Parse(tokens[1]);
                    // A value of 1 turns the option on, e.g. watchtocontinue=1; any other number
                    // turns it off.
                    m_OnlineConfig.allowWatchToContiue = (value == 1);
                }
                else if (tokens[0].Equals("showads"))
                {
                    int value = int.Parse(tokens[1]);
                    m_OnlineConfig.allowAds = (value == 1);
                }
                else if (tokens[0].Equals("adsinterval"))
                {
                    int value = int.Parse(tokens[1]);
                    m_OnlineConfig.adsInterval = value;

                }
                else if (tokens[0].Equals("minLevel"))
                {
                    int value = int.Parse(tokens[1]);
                    m_OnlineConfig.minLevel = value;
                }
                else if (tokens[0].Equals("firstAdsOverride"))
                {
                    int value = int.Parse(tokens[1]);
                    m_OnlineConfig.firstAdsOverride = (value == 1) ;
                }
            }

        }
    }

    public bool IsAllowAds()
    {
        // Ads need the remote switch on, the RemoveAds key unset, and a current level at or above
        // the remote minimum.
        return m_OnlineConfig.allowAds && (PlayerPrefs.GetInt("RemoveAds", 0) == 0) && (GetCurrentLevel() >= m_OnlineConfig.minLevel);
    }

    public bool IsAllowWatchToContinue()
    {
        return m_OnlineConfig.allowWatchToContiue;
    }

    public void ShowVideoAds()
    {
        if (HZInterstitialAd.IsAvailable())
        {
            HZInterstitialAd.Show();
            // The counter resets only when an ad is actually shown, so an unavailable ad leaves it
            // due at the next check.
            endGameCount = 0;
        }
    }

    public void RemoveAds()
    {
        PlayerPrefs.SetInt("RemoveAds", 1);
    }

    public bool IsTimeToShowAds()
    {
        // An ad is due once endGameCount reaches the remote interval or while the first-ad
        // override is on, and only if ads are allowed at all.
        return ((endGameCount >= m_OnlineConfig.adsInterval) || m_OnlineConfig.firstAdsOverride) && IsAllowAds();
    }

    public void UnLockStartBoost()
    {
        PlayerPrefs.SetInt("UnlockStartBoost", 1);
    }

    public void UnLockBoost()
    {
        PlayerPrefs.SetInt("UnlockBoost", 1);
    }

    public bool IsBoostUnlocked()
    {
        return (PlayerPrefs.GetInt("UnlockBoost", 0) == 1) || (GetCurrentLevel() >= GlobalConfig.LEVEL_UNLOCK_BOOST);
    }

    public bool IsStartBoostUnlocked()
    {
        return (PlayerPrefs.GetInt("UnlockStartBoost", 0) == 1) || (GetCurrentLevel() >= GlobalConfig.LEVEL_UNLOCK_STARTBOOST);
    }


    public void UnLockStartBoostTutorial()
    {
        PlayerPrefs.SetInt("UnlockStartBoostTutorial", 1);
    }

    public void UnLockBoostTutorial()
    {
        PlayerPrefs.SetInt("UnlockBoostTutorial", 1);
    }

    public bool IsBoostUnlockedTutorial()
    {
        // The strict comparison means that at exactly the unlock level the boost is already
        // unlocked, while its tutorial counts as done only if the flag was set.
        return (PlayerPrefs.GetInt("UnlockBoostTutorial", 0) == 1) || (GetCurrentLevel() > GlobalConfig.LEVEL_UNLOCK_BOOST);
    }

    public bool IsStartBoostUnlockedTutorial()
    {
        return (PlayerPrefs.GetInt("UnlockStartBoostTutorial", 0) == 1) || (GetCurrentLevel() > GlobalConfig.LEVEL_UNLOCK_STARTBOOST);
    }

    public void OnPushConfigChange()
    {
        // A value of 0 stops all notifications; any other value schedules the daily one.
        if (GameManager.Instance.GetPushNotificationState() == 0)
        {
            m_PushMgr.ClearAllPush();
        }
        else
        {
            m_PushMgr.ScheduleDailyPush();
        }
    }

    /// Free spin -----------------

    public int GetFreeSpin()
    {
        return m_FreeSpinCounter.GetCurrentValue();
    }

    public void ConsumeFreeSpin()
    {
        m_FreeSpinCounter.Consume();
    }

    public string GetTimeToNextFreeSpin()
    {
        return m_FreeSpinCounter.GetTimeToNextAdd(3);
    }

    //ads spin

    public int GetAdsSpin()
    {
        return m_AdsSpinCounter.GetCurrentValue();
    }

    public void ConsumeAdsSpin()
    {
        m_AdsSpinCounter.Consume();
    }

    //weird

    public void DisableFirstAdsOverride()
    {
        // Stays off until coLoadOnlineConfig reads firstAdsOverride=1 again.
        m_OnlineConfig.firstAdsOverride = false;
    }

    public void CheckNewEventAndReset()
    {
        // A missing key reads as 1, so the first launch also resets event progress. The flag is
        // then cleared, so the reset runs once until the key is set to 1 again.
        if (PlayerPrefs.GetInt("HasNewEvent", 1) == 1)
        {
            PlayerPrefs.SetInt("HasNewEvent", 0);
            SetCurrentLevelEvent(1);
            PlayerPrefs.SetInt("EventClaimed", 0);
            PlayerPrefs.SetInt("ShowEventPanel", 0);

        }
    }
}
