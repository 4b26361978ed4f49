/*
 * Runs the loading scene between the map and play scenes, using Refrigerator's PreviousScene and
 * NextScene. Start shows a random tip and begins loading the next scene's textures. When the
 * appear animation ends, the previous scene is unloaded, the next one loads with activation held,
 * and the other scene's textures are released. Update moves the bar and lets the scene activate
 * only after loading, a two-second minimum and both texture callbacks. coDoLater then makes it the
 * active scene and plays the disappear animation, whose end unloads the loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using System;

public class UILoadingScene : MonoBehaviour {

	AsyncOperation task;
	float m_StartLoadTime;
	bool m_LoadDone = false;
	public UILoadingBar m_LoadingBar;
	Scene m_LoadingScene;

	public Image m_TutImage;
	public string[] m_TutSpritePath;

	public StyleText m_TipText;

	bool m_LoadResourceFinish = false;
	bool m_ReleaseResourceFinish = false;

	void Awake () {
		Camera.main.transform.position = Refrigerator.Instance.previousCameraPos;
	}
	
	// Use this for initialization
	void Start () {
		// One index picks both the tip image and its text, so sTipString needs at least as many
		// entries as m_TutSpritePath.
		int tutIndex = UnityEngine.Random.Range (0, m_TutSpritePath.Length);
		m_TutImage.GetComponent <MyImageLoader> ().m_Path = m_TutSpritePath [tutIndex];
		m_TutImage.gameObject.SetActive (true);
		m_TipText.SetText (GlobalConfig.sTipString [tutIndex]);

		if (Refrigerator.Instance.NextScene.Equals ("PlayScene")) {
			SpineTextureManager.Instance.LoadIngameTexture (OnLoadComplete);
		} else if (Refrigerator.Instance.NextScene.Equals ("ProgMap")) {
			SpineTextureManager.Instance.LoadProgMapTexture (OnLoadComplete);
		} else if (Refrigerator.Instance.NextScene.Equals ("ProgMapEvent1")) {
			SpineTextureManager.Instance.LoadProgMapTexture (OnLoadComplete);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (task != null) {
			// With activation held, progress stops at 0.9, so adding 0.1 maps the bar to 10
			// through 100; 0.9 gives 100.
			m_LoadingBar.SetProgress ((task.progress + 0.1f) * 100);
			if (task.progress >= 0.9f && Time.time - m_StartLoadTime > 2.0f && !m_LoadDone && m_LoadResourceFinish && m_ReleaseResourceFinish) {
				// m_LoadDone keeps activation and coDoLater from being started more than once.
				m_LoadDone = true;
				task.allowSceneActivation = true;
				StartCoroutine (coDoLater ());
			}
		}
	}

	IEnumerator coUnloadAndLoadNewScene () {
		Debug.Log ("Unload: " + Refrigerator.Instance.PreviousScene);
		yield return new WaitForEndOfFrame ();
		AsyncOperation ao = SceneManager.UnloadSceneAsync (Refrigerator.Instance.PreviousScene);
		while (!ao.isDone) {
			yield return new WaitForEndOfFrame ();
		}

		m_StartLoadTime = Time.time;
		task = SceneManager.LoadSceneAsync (Refrigerator.Instance.NextScene, LoadSceneMode.Additive);
		// Holding activation lets Update wait for the minimum time and the texture callbacks
		// before the scene appears.
		task.allowSceneActivation = false;
		yield return task;
	}

	IEnumerator coUnloadLoadingScene () {
		yield return new WaitForEndOfFrame ();
		AsyncOperation ao = SceneManager.UnloadSceneAsync ("LoadingScene");
		while (!ao.isDone) {
			yield return new WaitForEndOfFrame ();
		}
	}

	public void OnAppearAnimEnded () {
		m_LoadingScene = SceneManager.GetActiveScene ();
		StartCoroutine (coUnloadAndLoadNewScene ());
		if (Refrigerator.Instance.NextScene.Equals ("PlayScene")) {
			SpineTextureManager.Instance.ReleaseProgMapTexture (OnReleaseCompleted);
		} else if (Refrigerator.Instance.NextScene.Equals ("ProgMap")) {
			SpineTextureManager.Instance.ReleaseIngameTexture (OnReleaseCompleted);
		} else if (Refrigerator.Instance.NextScene.Equals ("ProgMapEvent1")) {
			SpineTextureManager.Instance.ReleaseIngameTexture (OnReleaseCompleted);
		}
	}

	public void OnDisAppearAnimEnded () {
		StartCoroutine (coUnloadLoadingScene ());
	}

	IEnumerator coDoLater () {
		yield return new WaitForSeconds (1.0f);
		Scene s = SceneManager.GetSceneByName (Refrigerator.Instance.NextScene);
		// SetActiveScene needs a loaded scene, so this waits for the activated scene to finish
		// loading.
		while (!s.isLoaded)
			yield return new WaitForEndOfFrame ();
		SceneManager.SetActiveScene (s);
		GC.Collect ();
		Resources.UnloadUnusedAssets ();
		GetComponent <Animator> ().Play ("LoadingDisAppear");
	}

	public void OnLoadComplete () {
		m_LoadResourceFinish = true;
	}

	public void OnReleaseCompleted () {
		m_ReleaseResourceFinish = true;
	}
}
