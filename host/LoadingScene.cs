using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "LoadingScene": the loading screen with its progress bar, a tip and a tutorial picture. Its
/// animator calls OnAppearAnimEnded when the appear state ends and OnDisAppearAnimEnded when
/// "LoadingDisAppear" ends.
/// </summary>
public static class LoadingScene
{
	public static void Build()
	{
		GameObject go = Make.Ui("UILoadingScene", Make.Canvas());
		Make.Animator(go, new Engine.State("LoadingAppear", 0.5f, evt: "OnAppearAnimEnded"),
			new Engine.State("LoadingDisAppear", 0.5f, evt: "OnDisAppearAnimEnded"));
		UILoadingScene loading = Make.Add<UILoadingScene>(go);
		UILoadingBar bar = Make.Ui<UILoadingBar>("LoadingBar", go.transform);
		bar.m_ProgressImage = Make.Rect("Progress", bar.transform);
		bar.m_StartPos = -300;
		bar.m_EndPos = 300;
		loading.m_LoadingBar = bar;
		loading.m_TipText = Make.Style(go.transform, "Tip");
		loading.m_TutImage = Make.Image(go.transform, "Tutorial", false);
		Make.Add<MyImageLoader>(loading.m_TutImage.gameObject);
		loading.m_TutSpritePath = new string[GlobalConfig.sTipString.Length];
		for (int i = 0; i < loading.m_TutSpritePath.Length; i++) loading.m_TutSpritePath[i] = "Tutorial/tip" + (i + 1);
	}
}
