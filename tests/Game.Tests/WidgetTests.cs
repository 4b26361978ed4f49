using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetTests : Fresh
{
	[Fact]
	public void PopupCountsAndHidesWhenItsDisappearStateEnds()
	{
		UIPopup popup = null;
		Engine.RegisterScene("Popup", () =>
		{
			GameObject canvas = new GameObject("Canvas");
			canvas.AddComponent<Canvas>();
			GameObject go = new GameObject("Panel");
			go.transform.SetParent(canvas.transform);
			Engine.SetController(go.AddComponent<Animator>(),
				new Engine.State("PanelAppear", 0.3f), new Engine.State("PanelDisappear", 0.3f, "Hide"));
			popup = go.AddComponent<UIPopup>();
			go.SetActive(false);
		});
		Engine.LoadFirstScene("Popup");
		UIPopup.ResetPopupCount();

		popup.Show();
		Assert.Equal(1, UIPopup.m_PopupCount);
		Engine.Run(0.5f);
		popup.Hide();
		Assert.Equal(0, UIPopup.m_PopupCount);
		Engine.Run(0.1f);
		Assert.True(popup.gameObject.activeSelf);
		Engine.Run(0.4f);
		Assert.False(popup.gameObject.activeSelf);
	}

	[Fact]
	public void ScoreBarTurnsAndShowsTheStarsReached()
	{
		UIScoreBar bar = null;
		Engine.RegisterScene("Bar", () =>
		{
			bar = new GameObject("ScoreBar").AddComponent<UIScoreBar>();
			bar.m_StarRot = new float[] { 0, -40, -80, -120 };
			bar.m_RotImage = new GameObject("Rot", typeof(RectTransform)).AddComponent<Image>();
			bar.m_StartList = new Image[3];
			for (int i = 0; i < 3; i++)
			{
				bar.m_StartList[i] = new GameObject("Star" + i).AddComponent<Image>();
				bar.m_StartList[i].gameObject.SetActive(false);
			}
		});
		Engine.LoadFirstScene("Bar");
		bar.SetStarScore(100, 200, 300);

		bar.SetScore(150);
		Assert.True(bar.m_StartList[0].gameObject.activeSelf);
		Assert.False(bar.m_StartList[1].gameObject.activeSelf);
		Assert.Equal(360f - 60f, bar.m_RotImage.transform.localRotation.eulerAngles.z, 2);

		bar.SetScore(300);
		Assert.True(bar.m_StartList[2].gameObject.activeSelf);
		Assert.Equal(360f - 120f, bar.m_RotImage.transform.localRotation.eulerAngles.z, 2);
	}
}
