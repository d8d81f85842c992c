/*
 * Button handlers that play a click sound, then ask the social manager instance to log in to
 * Twitter or post to it. Start requests that instance before any press.
 */
using UnityEngine;

public class csTestSocial : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        csSolrofenSocialManager.GetInstance();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ButtonActionTwitterConnect()
    {

        csSoundDelegater.PlayEffect("Snd_Button_Default_New");
        csSolrofenSocialManager.GetInstance().LoginTwitter();

    }

    public void ButtonActionTwitterSend()
    {
        csSoundDelegater.PlayEffect("Snd_Button_Default_New");
        csSolrofenSocialManager.GetInstance().SendTwitter();
    }
}
