/*
 * Animation-event callbacks for a map object. They show the map name, switch on the main UI,
 * restore the time scale and forward "AnimEnd" to the turret controller. When the main UI comes
 * on, at most one startup item runs, in order: the dungeon boss, then the first guide, the login
 * reward, the area reward and the map-open message. When mIsStory is true, the name and UI steps
 * do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class csMapObjController : csEventListener
{
    public Transform mTurretTransform;
    public Animator mTurretAnim;
    public bool mIsStory;
    public string mMapName = string.Empty;

    public void MapNameObjOn()
    {
        // Shows the map-name label, with text looked up by the mMapName key.
        if (mIsStory == false)
        {
            csPlayGameController.GetPlayGameController().mMapNameObj.SetActive(true);
            csPlayGameController.GetPlayGameController().mMapNameText.text = LO.UILabelString(mMapName);
        }
    }

    public void MainUiOn()
    {
        if (mIsStory == false)
        {
            csPlayGameController.GetPlayGameController().UiActiveSetting(true);
            csPlayGameController.GetPlayGameController().mPopupController.mMainUiCanvas.SetActive(true);
            csPlayGameController.GetPlayGameController().mMapNameObj.SetActive(false);

            // Starts the tutorial whenever the play controller reports it active, even while a
            // dungeon is running.
            if (csPlayGameController.GetPlayGameController().GetTutorialState())
            {
                csPlayGameController.GetPlayGameController().mTutorialController.StartTutorial(true);
            }

            string dungeonState = csPlayerSecure.GetInstance().GetString("DungeonState");
            // When the dungeon flag is "Y", the boss-appear effect is shown and the boss is
            // created, and no other startup popup opens on this call.
            if (dungeonState == "Y")
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("BossAppear", "etc");
                obj.transform.parent = csPlayGameController.GetPlayGameController().mPopupController.transform;
                obj.transform.localPosition = Vector3.zero;
                RectTransform rect = obj.GetComponent<RectTransform>();
                // After reparenting, zero offsets make the effect's rect fill the popup controller
                // and scale one resets its size.
                rect.offsetMax = Vector2.zero;
                rect.offsetMin = Vector2.zero;
                rect.localScale = Vector2.one;

                csJunkController.GetJunkController().DungeonBossCreate();
            }
            else if (!csPlayGameController.GetPlayGameController().GetTutorialState())
            {
                // Reached only outside the dungeon and the tutorial. The guide is shown once,
                // because the flag is set to "Y" right after.
                string firstGuideState = csPlayerSecure.GetInstance().GetString("FirstGuideState");
                if (firstGuideState != "Y")
                {
                    csPlayGameController.GetPlayGameController().mPopupController.ShowPopupGuide();
                    csPlayerSecure.GetInstance().SetString("FirstGuideState", "Y");
                }
                else
                {
                    string loginRewardState = csPlayerSecure.GetInstance().GetString("LoginRewardState");
                    if (loginRewardState == "Y")
                    {
                        // LoginRewardState is set by the login scene's last server step. It is not
                        // cleared here.
                        csPlayGameController.GetPlayGameController().mPopupController.ShowPopupLoginReward();
                    }
                    else
                    {
                        string areaRewardState = csPlayerSecure.GetInstance().GetString("AreaRewardState");
                        if (areaRewardState == "Y")
                        {
                            csInappItemController.GetController().AreaRewardItem();
                        }
                        else
                        {
                            string state = csPlayerSecure.GetInstance().GetString("MapOpenMsgState");
                            // "Y" and "W" each fill a different message with the localized map
                            // name and then set the flag to "N", so the message shows once. Any
                            // other value shows nothing.
                            if (state == "Y")
                            {
                                string mapNameString = LO.UILabelString(csPlayerSecure.GetInstance().GetString("MapOpenNameKey"));
                                string str = LO.UILabelString("Text1076").Replace("[VALUE]", mapNameString);
                                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(str, 3);
                                csPlayerSecure.GetInstance().SetString("MapOpenMsgState", "N");
                            }
                            else if (state == "W")
                            {
                                string mapNameString = LO.UILabelString(csPlayerSecure.GetInstance().GetString("MapOpenNameKey"));
                                string str = LO.UILabelString("Text1289").Replace("[VALUE]", mapNameString);
                                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(str, 3);
                                csPlayerSecure.GetInstance().SetString("MapOpenMsgState", "N");
                            }
                        }
                    }
                }
            }
        }
    }

    public void TimeScale()
    {
        // Brings the game back to normal speed before the story-mode end-robot step runs.
        Time.timeScale = 1;
        //스토리에서 로봇의 턴이끝난 이후로 진행할 수 있게
        csPlayGameController.GetPlayGameController().StoryModeEndRobotState();
    }

    //제어
    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        // Only the "AnimEnd" tag is handled; other tags are ignored.
        if (_tag == "AnimEnd")
        {
            csTurretController.GetTurretController().MapTowerAnimationEnd();
        }
    }
}
