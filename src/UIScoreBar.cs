/*
 * Turns a score into stars and a dial angle: each threshold passed shows its star once and sets
 * the angle to m_StarRot[i+1], and the remainder interpolates toward the next angle, so m_StarRot
 * needs four entries and thresholds must ascend.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScoreBar : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public float[] m_StarRot;
	public Image m_RotImage;
	public Image[] m_StartList;

	private int[] m_StarScore = new int[3];
	private int m_CurrentStar = -1;

	public void SetStarScore(int s1 , int s2 , int s3){
		m_StarScore [0] = s1;
		m_StarScore [1] = s2;
		m_StarScore [2] = s3;
	}

	public void SetScore (int score) {
		float zRot = m_StarRot [0];

		int targetStar = -1;
		for (int i = 0; i < 3; i++) {
			if (score >= m_StarScore [i]) {
				zRot = m_StarRot [i + 1];
				targetStar = i;
				// show star
				if (i > m_CurrentStar) {
					m_CurrentStar = i;
					m_StartList [i].gameObject.SetActive (true);
				}
			}
		}

		// remainning scores
		if (targetStar < 2) {
			if (targetStar < 0) {
				float remain = (float)score;
				zRot += remain / (m_StarScore [0]) * (m_StarRot [1] - m_StarRot [0]);
			} else {
				// With thresholds 1000, 2000, 3000, score 1500 gives 500 / 1000, halfway from
				// m_StarRot[1] to m_StarRot[2].
				float remain = score - m_StarScore [targetStar];
				zRot += remain / ((float)m_StarScore [targetStar + 1] - (float)m_StarScore [targetStar]) * (m_StarRot [targetStar + 2] - m_StarRot [targetStar + 1]);
			}
		}
			
		m_RotImage.GetComponent<RectTransform> ().localRotation = Quaternion.Euler (0, 0, zRot);
	}
}
