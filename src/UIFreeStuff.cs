/*
 * Handles the free-stuff buttons. Opening the page and sharing each set a free-stuff status flag
 * (0 and 1) the first time, and a reported successful share adds 10 coins.
 */
using UnityEngine;

public class UIFreeStuff : MonoBehaviour 
{
	public void OnLikeFB()
	{
        SoundManager.Instance.PlayButtonClick();
        Application.OpenURL("https://www.facebook.com/examplestudio/");

		// The flag is only written while it is still 0, so repeat taps leave it unchanged.
		if (GameManager.Instance.GetFreeStuffStatus(0) == 0)
		{
			GameManager.Instance.SetFreeStuffStatus(0);
            
            //Claim for user to get boosters are in main menu scene
		}
	}

	public void OnShare()
	{
        SoundManager.Instance.PlayButtonClick();

        VelsazoLib.Instance.Share("https://www.facebook.com/examplegamepage/", "#JuicyCandyBlast", OnShareFacebookCallback);

        if (GameManager.Instance.GetFreeStuffStatus(1) == 0)
		{
			GameManager.Instance.SetFreeStuffStatus(1);
            //Claim for user to get boosters are in main menu scene
        }
	}

	public void OnShareCallback(string message)
	{
		if (message == "completed")
		{
			GameManager.Instance.AddCoin(10);
		}
		
		if (message == "cancelled")
		{
		}
	}

    /// <summary>
    /// Coins are granted on each success response, independent of the status flag set in OnShare.
    /// </summary>
    public void OnShareFacebookCallback(int responseCode, string responseMessage)
    {
        if (responseCode == VelsazoLib.RESPONSE_CODE_SHARE_FACEBOOK_SUCCESS)
        {
            GameManager.Instance.AddCoin(10);
        }

        if (responseCode == VelsazoLib.RESPONSE_CODE_SHARE_FACEBOOK_ERROR)
        {
            
        }
    }

    public void PlayCloseSound()
    {
        SoundManager.Instance.PlayButtonClick();
    }
}
