using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the picture m_Path, read from Resources "Textures/" + m_Path, on the object's Image or
/// else its SpriteRenderer, each time it is enabled and on Refresh; a blank picture where there is
/// none.
/// </summary>
public class MyImageLoader : MonoBehaviour {
	public string m_Path;

	void OnEnable() {
		Refresh ();
	}

	public void Refresh() {
		Texture2D texture = SpineTextureManager.Instance.LoadTextureFromBytesFile (m_Path) ?? new Texture2D (1, 1);
		Sprite sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
		sprite.name = m_Path;
		Image image = GetComponent<Image> ();
		if (image)
			image.sprite = sprite;
		else
			GetComponent<SpriteRenderer> ().sprite = sprite;
	}
}
