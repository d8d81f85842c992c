/*
 * Test harness for ads and Game Center. Start creates the movie ad controller and begins Game
 * Center sign-in, whose result is shown in a native popup. The show button plays an ad.
 */
using UnityEngine;
using SA.Common.Models;

public class csTestAdmob : MonoBehaviour {
	// Use this for initialization
	void Start () {
        Debug.Log("csTestAdmob ");
	
		csMovieAdController.GetInstance();

		// The handler is attached before Init, so the authentication result reaches it.
		GameCenterManager.OnAuthFinished += OnAuthFinished;
		GameCenterManager.Init();
	}

	
	void OnAuthFinished (Result res)  {
		//showing result dialog
		if(res.IsSucceeded) {
			IOSNativePopUpManager.showMessage("Player Authed ", "ID: " + GameCenterManager.Player.Id + "\nAlias: " + GameCenterManager.Player.Alias);
		} else {
			IOSNativePopUpManager.showMessage("Game Center ", "Player authentication failed");
		}
	}


	// Update is called once per frame
	void Update () 
    {
	
	}

    public void ButtonActionLoad()
    {
        Debug.Log("ButtonActionLoad");
    }

    public void ButtonActionShow()
    {
        Debug.Log("ButtonActionShow");
        csMovieAdController.GetInstance().ShowAD("Test GOOD", null);
    }
}
