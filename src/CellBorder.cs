/*
 * Sets the sprites of the child renderers "Left" and "Right" from m_SpriteList by index.
 */
using UnityEngine;

public class CellBorder : MonoBehaviour {
	public  Sprite[] m_SpriteList;
	
	private void Start () {
	}
	
	public void SetSprite (int l, int r) {
		transform.Find ("Left").GetComponent<SpriteRenderer> ().sprite = m_SpriteList[l];
		transform.Find ("Right").GetComponent<SpriteRenderer> ().sprite = m_SpriteList[r];
	}
}
