/*
 * Shows a friend's profile picture on a UI Image or, when there is none, on a SpriteRenderer.
 * SetFacebookID flags a load, and the next Update starts a coroutine. The coroutine waits frame by
 * frame until the file at ProfileManager's path for that ID exists. It then decodes the file
 * through AvatarTextureManager, which caches textures by path for the whole program.
 */
using UnityEngine;
using System.Collections;
using System.IO;


public class AvatarTextureManager
{
    public static UnityEngine.Texture2D LoadTexture(string path)
    {
        // A cache hit returns the same Texture2D shared by every avatar using that path. Entries
        // are never removed.
        if (m_AvatarDict.ContainsKey(path))
        {
            return m_AvatarDict[path];
        }
        var fileData = File.ReadAllBytes(path);
        // The 0×0 size is only a starting point; LoadImage resizes the texture to the decoded
        // image.
        UnityEngine.Texture2D texture = new UnityEngine.Texture2D(0, 0);
        UnityEngine.ImageConversion.LoadImage(texture, fileData);

        m_AvatarDict[path] = texture;

        return texture;
    }

    private static System.Collections.Generic.Dictionary<string, UnityEngine.Texture2D> m_AvatarDict = new System.Collections.Generic.Dictionary<string, UnityEngine.Texture2D>();
}

public class FriendAvatar : MonoBehaviour
{
    string m_FacebookID;

    public Sprite m_UnknowSprite;

    bool needLoadAvatar = false;

    public Texture2D m_Texture;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Because the load is deferred to Update, several SetFacebookID calls in one frame start a
        // single load with the last ID.
        if (needLoadAvatar)
        {
            StartCoroutine(LoadAvatar());
            needLoadAvatar = false;
        }
    }

    public void SetFacebookID(string id)
    {
        m_FacebookID = id;
        needLoadAvatar = true;
    }

    public void SetSprite(Sprite s)
    {
        if (GetComponent<UnityEngine.UI.Image>())
        {
            GetComponent<UnityEngine.UI.Image>().sprite = s;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = s;
        }
    }

    IEnumerator LoadAvatar()
    {
        // For this ID the placeholder sprite is shown at once, but the method continues and
        // replaces it when the file appears.
        if (m_FacebookID.Equals("myAvatar"))
        {
            if (GetComponent<UnityEngine.UI.Image>())
            {
                GetComponent<UnityEngine.UI.Image>().sprite = m_UnknowSprite;
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = m_UnknowSprite;
            }
        }

        string path = ProfileManager.Instance.GetAvatarFilePathFromFacebookID(m_FacebookID);

        // There is no timeout: the coroutine keeps checking every frame until the file appears or
        // the object stops running coroutines.
        while (!System.IO.File.Exists(path))
        {
            yield return Yielders.EndOfFrame;
        }

        // A local, not the m_Texture field, so OnDestroy does not see the loaded texture.
        Texture2D texture = AvatarTextureManager.LoadTexture(path);
        Sprite s = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        if (GetComponent<UnityEngine.UI.Image>())
        {
            GetComponent<UnityEngine.UI.Image>().sprite = s;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = s;
            // Scales the avatar to 80 texels wide: a 160-pixel texture gives size 0.5.
            float size = 80f / texture.width;
            this.transform.localScale = new Vector3(size, size, size);
            // The child named Frame is scaled by the inverse of size, so its world scale stays at
            // 1; with size 0.5 it gets 2.5/0.5×0.4 = 2. This needs a child named Frame.
            this.transform.Find("Frame").localScale = new Vector3(2.5f / size * 0.4f, 2.5f / size * 0.4f, 2.5f / size * 0.4f);
        }
    }

    public void OnDestroy()
    {
        // Only a texture assigned to m_Texture is destroyed; cached avatar textures are left
        // alone.
        if (m_Texture != null)
        {
            UnityEngine.Object.DestroyImmediate(m_Texture, true);
        }
    }
}
