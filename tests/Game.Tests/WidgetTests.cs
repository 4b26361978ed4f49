/*
 * Builds a score bar by hand inside a registered scene, with a rotating image and three hidden
 * star images, then checks which stars each score shows and how far the image turns.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetTests : Fresh
{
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

		bar.SetScore(50);
		Assert.False(bar.m_StartList[0].gameObject.activeSelf);
		// The expected angles interpolate between the thresholds 100, 200 and 300 and the angles
		// 0, -40, -80 and -120: a score of 50 is halfway to the first star and gives -20°, which
		// eulerAngles reads back as 340; 150 gives -60 (300) and 300 gives -120 (240).
		Assert.Equal(360f - 20f, bar.m_RotImage.transform.localRotation.eulerAngles.z, 2);

		bar.SetScore(150);
		Assert.True(bar.m_StartList[0].gameObject.activeSelf);
		Assert.False(bar.m_StartList[1].gameObject.activeSelf);
		Assert.Equal(360f - 60f, bar.m_RotImage.transform.localRotation.eulerAngles.z, 2);

		bar.SetScore(300);
		Assert.True(bar.m_StartList[2].gameObject.activeSelf);
		Assert.Equal(360f - 120f, bar.m_RotImage.transform.localRotation.eulerAngles.z, 2);
	}
}
