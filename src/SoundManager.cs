/*
 * Plays the game's music and sound effects through one persistent instance reached via Instance,
 * which Awake sets and keeps alive across scene loads. Each effect method checks the sound setting
 * from GameManager at call time and, if it is on, fires a one-shot clip at this object's position
 * with AudioSource.PlayClipAtPoint. A few effects use dedicated AudioSources instead, so they can
 * be re-pitched or stopped. Music uses two sources, one for the map scene and one for the play
 * scene, and is gated by the music setting. OnMusicChange, run at Start and on each "MusicChange"
 * event, restarts or mutes the active scene's track, and the fade coroutines cross-fade the two
 * tracks over about a second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SoundManager : MonoBehaviour {
	public AudioClip m_OpeningSound;
	
	public AudioClip m_CharacterAppearClip;
	public AudioClip m_StarBonusClip;
	
	public AudioClip m_CandyDropDown;
	public AudioClip m_ButterFlyStart;
	public AudioClip m_ButterFlyEnd;
	public AudioClip m_CoockieCrack;
	public AudioClip m_DissapointOrder;
	public AudioClip m_DissapointTwin;
	public AudioClip m_DissapointFish;
	public AudioClip m_DissapointQueen;
	public AudioClip m_SpawnJam;
	public AudioClip m_MatchWrong;
	
	/// <summary>
	/// One clip is picked at random on each call, so the array must hold at least one clip.
	/// </summary>
	public AudioClip[] m_BoostBouncClip;
	public AudioClip[] m_PlaySceneBGClips;
	
	/// <summary>
	/// Music sources whose volume the fades and OnMusicChange set, with 0.8 as full level and 0 as
	/// muted.
	/// </summary>
	public AudioSource m_ProgmapBG;
	public AudioSource m_PlaySceneBG;
	/// <summary>
	/// Dedicated sources rather than one-shot clips, so the rolling sound can be stopped and the
	/// blast re-pitched while in use.
	/// </summary>
	public AudioSource m_RollingBall;
	public AudioSource m_CandyBlast;
	
	public AudioClip m_Starup;
	public AudioClip m_Win;
	public AudioClip m_StripExplode;
	public AudioClip m_UseBoost;
	public AudioClip m_Strip;
	public AudioClip m_Wrapped;
	public AudioClip[] m_AfterEat;
	public AudioClip m_CheshireAppear;
	public AudioClip m_Chocolate;
	public AudioClip m_FlamingoEat;
	public AudioClip m_NoMove;
	public AudioClip m_SwapCandy;
	public AudioClip m_RainBowCombo;
	public AudioClip m_StarEffect;
	public AudioClip m_CollectFish;
	public AudioClip m_RandomTile;
	public AudioClip m_Lose;
	public AudioClip m_StartUseBoost;
	public AudioClip m_Sweet;
	public AudioClip m_Delicious;
	public AudioClip m_Wonderful;
	public AudioClip m_Fantastic;
	public AudioClip m_NoMoveVoice;
	public AudioClip m_Juicy;
	public AudioClip m_SpinSound;
	public AudioClip m_WrappedSound;
	public AudioClip m_FiveMatch;
	public AudioClip m_FriendRescued;
	public AudioClip m_CookieCollected;
	public AudioClip m_SpinWinSound;
	public AudioClip m_ChickenStart;
	public AudioClip m_ChickenStep;
	public AudioClip m_ChickenEnd;
	/// <summary>
	/// Time.time of the last candy-drop sound; PlayCandyDropDown skips any call within 0.3 s of it,
	/// so a burst of drops yields one sound.
	/// </summary>
	private float lastDropTime = 0;
	/// <summary>
	/// Timestamp for the same 0.3 s throttle in PlayWrappedExplosion.
	/// </summary>
	private float lastWrappedTime = 0;
	/// <summary>
	/// Time of the last blast; it decides whether the next blast raises the pitch or resets it.
	/// </summary>
	private float lastTimePlayCandyBlast = 0;


	/// <summary>
	/// Returns null until some SoundManager has run Awake.
	/// </summary>
	public static SoundManager Instance
	{
		get
		{ 
			return m_sInstnace;
		}
	}

	/// <summary>
	/// Read from GameManager on every call, so toggling the sound setting affects the next effect
	/// without any event.
	/// </summary>
	private bool IsSoundOn
	{
		get
		{ 
			return GameManager.Instance.GetSoundState() == 1;
		}
	}

	/// <summary>
	/// Also read live, but a track that is already playing is only muted or restarted through
	/// OnMusicChange.
	/// </summary>
	private bool IsMusicOn
	{
		get
		{ 
			return GameManager.Instance.GetMusicState() == 1;
		}
	}

	/// <summary>
	/// Awake assigns this unconditionally, so the most recently awoken instance is the one
	/// returned.
	/// </summary>
	private static SoundManager m_sInstnace = null;

	public AudioClip m_ButtonClick;
	void Awake()
	{
		m_sInstnace = this;
		DontDestroyOnLoad(gameObject);

		// Because the object survives scene loads, a MusicChange event reaches OnMusicChange in
		// any later scene.
		EventManager.StartListening("MusicChange", OnMusicChange);
	}

	// The saved music setting applies from the start: off mutes the map's music, which plays on awake.
	void Start()
	{
		OnMusicChange();
	}

	public void PlayOpenSound()
	{
		// Gated by the music setting rather than the sound setting; plays the opening clip at half
		// volume and also starts this object's own AudioSource.
		if(IsMusicOn)
		{
		AudioSource.PlayClipAtPoint(m_OpeningSound, transform.position, 0.5f);
		GetComponent<AudioSource>().Play();
		}
	}

	public void PlayMainMenuBG()
	{
		if(IsMusicOn)
		{
			m_ProgmapBG.Play();
		}
	}

	public void PlayInGameBG()
	{
		if(IsMusicOn)
		{
		// Random.Range with int bounds excludes the maximum, so any index from 0 to Length-1 can
		// come up, picked fresh on each call.
		int randID = Random.Range(0, m_PlaySceneBGClips.Length);
		m_PlaySceneBG.clip = m_PlaySceneBGClips[randID];
		m_PlaySceneBG.Play();
	}
	}

	public void FadeFromProgMapToGame()
	{
		StartCoroutine(coFadeFromProgMapToGame());
	}

	/// <summary>
	/// Cross-fades over roughly one second of frame time: map volume falls from 0.8 to 0 while game
	/// volume rises from 0 to 0.8. For example, at time 0.25 the map plays at 0.6 and the game at
	/// 0.2. The music setting is rechecked every frame, so turning music off mid-fade holds both at
	/// 0.
	/// </summary>
	IEnumerator coFadeFromProgMapToGame()
	{
		float progVol = 1f;
		float ingameVol = 0f;
		float time = 0f;
		while(time < 1f)
		{
			time += Time.deltaTime;
			progVol = 1f * (1f - time);
			ingameVol = 1f * time;
			if(IsMusicOn)
			{
				m_ProgmapBG.volume =  progVol * 0.8f;
				m_PlaySceneBG.volume =  ingameVol * 0.8f;
			}
			else
			{
				m_ProgmapBG.volume =  0;
				m_PlaySceneBG.volume =  0;
			}
			yield return Yielders.EndOfFrame;
		}
	}

	public void FadeFromGameToProgMap()
	{
		// Unlike the opposite fade, this one does not start at all when music is off, so the
		// volumes stay as they were.
		if(IsMusicOn)
		{
			StartCoroutine(coFadeFromGameToProgMap());
		}
	}
	
	/// <summary>
	/// Mirror of coFadeFromProgMapToGame: the map track rises to 0.8 while the game track falls to
	/// 0.
	/// </summary>
	IEnumerator coFadeFromGameToProgMap()
	{
		float progVol = 0f;
		float ingameVol = 1f;
		float time = 0f;
		while(time < 1f)
		{
			time += Time.deltaTime;
			progVol = 1f * time;
			ingameVol = 1f * (1f - time);
			if(IsMusicOn)
			{
				m_ProgmapBG.volume =  progVol * 0.8f;
				m_PlaySceneBG.volume =  ingameVol * 0.8f;
			}
			else
			{
				m_ProgmapBG.volume =  0;
				m_PlaySceneBG.volume =  0;
			}
			yield return Yielders.EndOfFrame;
		}
	}

	public void PlayCharacterAppear()
	{
		if(IsSoundOn)
		{
		AudioSource.PlayClipAtPoint(m_CharacterAppearClip, transform.position);
		}
	}
	
	public void PlayStarBonus()
	{
		if(IsSoundOn)
		{
		AudioSource.PlayClipAtPoint(m_StarBonusClip, transform.position);
		}
	}

	public void PlayBoostBounce()
	{
		if(IsSoundOn)
		{
		AudioSource.PlayClipAtPoint(m_BoostBouncClip[Random.Range(0, m_BoostBouncClip.Length)], transform.position);
		}
	}
	
	public void PlayCandyDropDown()
	{
		// A call inside the 0.3 s window is dropped, not queued. For example, calls at 5.0, 5.2
		// and 5.4 play only at 5.0 and 5.4.
		if(IsSoundOn && (Time.time - lastDropTime > 0.3f))
		{
			AudioSource.PlayClipAtPoint(m_CandyDropDown, transform.position);
			lastDropTime = Time.time;
		}
	}
	
	public void PlayButterFlyStart()
	{
		if(IsSoundOn)
		{
		AudioSource.PlayClipAtPoint(m_ButterFlyStart, transform.position);
		}
	}
	
	public void PlayButterFlyEnd()
	{
		if(IsSoundOn)
		{
		// Played at 0.6 volume, quieter than the default level of 1 that the other one-shots use.
		AudioSource.PlayClipAtPoint(m_ButterFlyEnd, transform.position, 0.6f);
		}
	}

	public void PlayCookieCrack()
	{
	}
	
	public void PlayCandyBlast()
	{
		if(IsSoundOn)
		{
			// Blasts less than 2 s apart raise the pitch by 0.1 each, capped at 1.3, and a longer
			// gap resets it to 1. For example, blasts at 10.0, 10.5, 11.0 and 11.5 after a long
			// pause play at 1, 1.1, 1.2 and 1.3, and a fifth stays at 1.3. The gap is measured
			// from the previous blast, so a steady chain keeps the pitch up.
			if ((Time.time - lastTimePlayCandyBlast) < 2f) {
				m_CandyBlast.pitch = m_CandyBlast.pitch + 0.1f;
				m_CandyBlast.pitch = Mathf.Clamp(m_CandyBlast.pitch, 1f, 1.3f);
			} else {
				m_CandyBlast.pitch = 1f;
			}
			lastTimePlayCandyBlast = Time.time;
			m_CandyBlast.Play();
		}
	}
	
	public void PlayDisappointOrder()
	{
		if(IsSoundOn)
		{
		AudioSource.PlayClipAtPoint(m_DissapointOrder, transform.position);
		}
	}
	
	public void PlayDisappointTwin()
	{
		if(IsSoundOn)
		{
		AudioSource.PlayClipAtPoint(m_DissapointTwin, transform.position);
		}
	}
	
	public void PlayDisappointFish()
	{
		if(IsSoundOn)
		{
		AudioSource.PlayClipAtPoint(m_DissapointFish, transform.position);
		}
	}
	
	public void PlayDisappointQueen()
	{
		if(IsSoundOn)
		{
		AudioSource.PlayClipAtPoint(m_DissapointQueen, transform.position);
		}
	}

	public void PlayMatchWrong()
	{
		if(IsSoundOn)
		{
		AudioSource.PlayClipAtPoint(m_MatchWrong, transform.position);
		}
	}
	
	public void PlaySpawnJam()
	{
		if(IsSoundOn)
		{
		AudioSource.PlayClipAtPoint(m_SpawnJam, transform.position);
		}
	}
	
	public void PlayRollingBall()
	{
		if(IsSoundOn)
		{
		// Uses the dedicated source so StopRollingBall can cut it off.
		m_RollingBall.Play();
		}
	}
	
	public void StopRollingBall()
	{
		// Not gated by the sound setting, so the sound still stops if the setting was switched off
		// while it played.
		if(m_RollingBall.isPlaying)
		{
		m_RollingBall.Stop();
		}
	}

	public void PlayStarUp()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Starup, transform.position);
		}
	}
	
	public void PlayWinEffect()
	{
		if(IsSoundOn)
		{
			// Played at 0.7 volume.
			AudioSource.PlayClipAtPoint(m_Win, transform.position, 0.7f);
		}
	}

	public void PlayStripEffect()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_StripExplode, transform.position);
		}
	}

	public void PlayUseBoost()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_UseBoost, transform.position);
		}
	}

	public void PlayStrip()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Strip, transform.position);
		}
	}

	public void PlayWrapped()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Wrapped, transform.position);
		}
	}

	public void PlayAfterEat()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_AfterEat[Random.Range(0, m_AfterEat.Length)], transform.position);
		}
	}

	public void PlayCheshireAppear()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_CheshireAppear, transform.position);
		}
	}

	public void PlayChocolate()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Chocolate, transform.position);
		}
	}

	public void PlayFlamingoEat()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_FlamingoEat, transform.position);
		}
	}

	public void PlayNoMove()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_NoMove, transform.position);
		}
	}

	public void PlaySwapCandy()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_SwapCandy, transform.position);
		}
	}

	public void PlayRainbowBomb()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_RainBowCombo, transform.position);
		}
	}

	public void PlayStarEffect()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_StarEffect, transform.position);
		}
	}



	public void OnMusicChange()
	{
		if(IsMusicOn)
		{
			// Only these two scenes have a track, so in any other scene turning music on starts
			// nothing. The volume is set back to 0.8 before playing because turning music off only
			// zeroes it.
			if(SceneManager.GetActiveScene().name.Equals("ProgMap"))
			{
				m_ProgmapBG.volume =  0.8f;
				PlayMainMenuBG();
			}
			else if(SceneManager.GetActiveScene().name.Equals("PlayScene"))
			{
				m_PlaySceneBG.volume =  0.8f;
				PlayInGameBG();
			}
		}
		else
		{
			// Muting zeroes the volumes but leaves the sources playing, and turning music back on
			// calls Play again.
			m_ProgmapBG.volume =  0;
			m_PlaySceneBG.volume =  0;
		}
	}

	public void PlayCollectFish()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_CollectFish, transform.position);
		}
	}

	public void PlayRandomTile()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_RandomTile, transform.position);
		}
	}

	public void PlayLoseAnimation()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Lose, transform.position);
		}
	}

	public void PlayStartuseBooster()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_StartUseBoost, transform.position);
		}
	}

	public void PlayButtonClick()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ButtonClick, transform.position);
		}
	}
	
	public void PlaySweet()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Sweet, transform.position);
		}
	}
	
	public void PlayDelicious()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Delicious, transform.position);
		}
	}

	public void PlayWonderful()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Wonderful, transform.position);
		}
	}
	
	public void PlayFantastic()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Fantastic, transform.position);
		}
	}
	
	public void PlayNoMoveVoice()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_NoMoveVoice, transform.position);
		}
	}
	
	public void PlayJuicy()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Juicy, transform.position);
		}
	}

	public void PlaySpin()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_SpinSound, transform.position);
		}
	}

	public void PlayWrappedExplosion()
	{
		// Same 0.3 s throttle as PlayCandyDropDown, but with its own timestamp, so drops and
		// wrapped explosions don't block each other.
		if(IsSoundOn && (Time.time - lastWrappedTime > 0.3f))
		{
			AudioSource.PlayClipAtPoint(m_WrappedSound, transform.position);
			lastWrappedTime = Time.time;
		}
	}

	public void PlayFiveMatch()
	{

		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_FiveMatch, transform.position);
		}
	}

	public void PlayFriendRescued()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_FriendRescued, transform.position);
		}
	}

	public void PlayCookieCollected()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_CookieCollected, transform.position);
		}
	}

	public void PlaySpinWinSound()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_SpinWinSound, transform.position);
		}
	}
	public void PlayChickenStartSound()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ChickenStart, transform.position);
		}
	}
	public void PlayChickenEndSound()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ChickenEnd, transform.position);
		}
	}
	public void PlayChickenStepSound()
	{
		if(IsSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ChickenStep, transform.position);
		}
	}
}
