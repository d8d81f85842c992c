/*
 * Sets up and runs one story-mode cutscene. On start it reads the saved story type and index, then
 * turns on that scene's backdrop, plays its BGM, sets its title from the story BGM table and
 * spawns character prefabs into a keyed dictionary. Listener then reacts to tag strings by
 * starting dialogue or mini-text playback, swapping scene objects, rebuilding characters or
 * loading another scene. mStoryType and mStoryIndex are the shared state that nearly every branch
 * tests. Start also parses four XML tables into mDicContainer, which the GetDataFromTable
 * overloads read.
 */
using System.Collections.Generic;

using System.Xml;
using MyUtility;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ExcelData;
using UnityEngine.EventSystems;

public class csStorySceneController : csEventListener
{
    #region EVENT FUNC
    /// <summary>
    /// Filled from the saved "StoryType" value in StoryModeStart; the branches compare it with
    /// "Tutorial" and "Scene0" through "Scene7".
    /// </summary>
    private string mStoryType = string.Empty;
    /// <summary>
    /// Kept as text and compared as strings, so "10" is matched literally and is never parsed as a
    /// number.
    /// </summary>
    private string mStoryIndex = string.Empty;
        
    public Animator mCamAnim;

    public GameObject mEndingCredit;
    public GameObject mEndingSkipPopup;
    public GameObject mEndingImage;

    public Animator mEndingImageAnim;
    
    public GameObject mStartObj;
    public Text mStartNameText;

    public GameObject mEndObj;
    
    /// <summary>
    /// Keys are the _key argument of CreateRobot, not prefab names, so one prefab such as "S_Mon"
    /// can be spawned several times under "S_Mon", "S_Mon_1" and "S_Mon_2". Because CreateRobot
    /// uses Add, a repeated key throws ArgumentException.
    /// </summary>
    public Dictionary<string, GameObject> mRobotContainer = new Dictionary<string, GameObject>();
    /// <summary>
    /// Entries 0 to 5 are the backdrops for Scene1 to Scene6, so the list needs at least six items.
    /// Scene0 and Scene7 do not touch it.
    /// </summary>
    public List<GameObject> mBgList = new List<GameObject>();

    public GameObject mStory_0_Bg;    
    public GameObject mFactoryObj;
    public GameObject m6_4_Obj;
    public GameObject mFactoryRightObj;

    public GameObject mHuezHouseObj;
    public GameObject mHouseEmo_1;
    public GameObject mHouseEmo_2;
    public GameObject mHuanObj;
    public GameObject mHuiObj;

    public GameObject mSceneChangeObj;
    public GameObject m1_4_Obj;

    public Text mTitleText;

    public csMiniTextMode mMiniTextMode;
    public csDialogueMode mDialogueMode;
    public csMonologueMode mMonologeMode;
    public csStoryItemPopupMode mItemPopupMode;

    public GameObject mInGameoUiObj;
    public Camera mInGameCamera;

    public GameObject mSkipButtonObj;

    public Transform mFieldContainer;
    public RectTransform mUiContainer;

    /// <summary>
    /// Holds the last effect that CreateEffect spawned with _save set to true; each later save
    /// replaces the reference.
    /// </summary>
    public GameObject mStartEffect;

    public GameObject mNickNamePopup;
    
    /// <summary>
    /// Maps each TableKey_DicType to a parsed table. The outer key is the text of a record's first
    /// child element, and the inner key is the element name. It stays empty until Start has run.
    /// </summary>
    private Dictionary<TableKey_DicType, Dictionary<string, Dictionary<string, string>>> mDicContainer = new Dictionary<TableKey_DicType, Dictionary<string, Dictionary<string, string>>>();
    #endregion
    
    private void Start()
    {
        // Time.timeScale carries over between scene loads, and ButtonActionEndingSkipPopup sets it
        // to 0. Resetting it here keeps this scene from starting frozen.
        Time.timeScale = 1f;

        // Runs before the tables below are added. That is harmless here because StoryModeStart
        // only reads csTableManager, but any call to this class's GetDataFromTable before Start
        // finishes throws KeyNotFoundException.
        StoryModeStart();

        mDicContainer.Add(TableKey_DicType.TableKey_Dialog, InitTable_Default("Dialog"));
        mDicContainer.Add(TableKey_DicType.TableKey_Monolog, InitTable_Default("Monolog"));
        mDicContainer.Add(TableKey_DicType.TableKey_Ingame, InitTable_Default("Ingame"));
        mDicContainer.Add(TableKey_DicType.TableKey_Item, InitTable_Default("ArtCaption"));
    }
    
    #region STORY

    private void StoryModeStart()
    {
        mStoryType = csPlayerSecure.GetInstance().GetString("StoryType");
        mStoryIndex = csPlayerSecure.GetInstance().GetString("StoryIndex");

        if(mStoryType == "Tutorial")
        {
        }
        else if(mStoryType == "Scene0")
        {
            // Scene0 always reads the title from row "0-1", whatever the index is.
            mTitleText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "0-1", "StoryName"));

            string playerName = csStringUtill.GetPlayerNickName();
            // The skip button is hidden while no player nickname has been saved.
            if (playerName == string.Empty)
            {
                mSkipButtonObj.SetActive(false);
            }

            // Only index "1" spawns anything for Scene0; any other index leaves the field empty.
            if (mStoryIndex == "1")
            {
                mStory_0_Bg.SetActive(true);
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
            }                    
        }
        else if (mStoryType == "Scene1")
        {
            mBgList[0].SetActive(true);

            // The row key is built as "<scene>-<index>", so Scene1 with index "3" reads row "1-3"
            // for both the BGM and the title.
            string bgmName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "1-" + mStoryIndex, "BgmName");
            csSoundDelegater.PlayBGM(bgmName);
            mTitleText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "1-" + mStoryIndex, "StoryName"));

            if (mStoryIndex == "1")
            {
                // start 1
                csDataReadWriteManager.GetInstance().FlushData(null);
                // The third argument sets facing: true keeps a positive x scale, and false mirrors
                // the sprite. The vector is a world position.
                CreateRobot("S_Hui", "S_Hui", false, new Vector3(-2f, 0f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(1f, -1f, 0f));                
            }
            else if (mStoryIndex == "2")
            {
                CreateRobot("S_Hui", "S_Hui", true, new Vector3(1f, -1f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
            }
            else if (mStoryIndex == "3")
            {
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Mon_bomb", "S_Mon_bomb", true, new Vector3(0f, -1f, 0f));
            }
            else if (mStoryIndex == "4")
            {
                // Scene1-4 opens inside the house with Huan shown and Hui hidden. The "SceneNext"
                // tag later hides the house and m1_4_Obj.
                mHuezHouseObj.SetActive(true);
                m1_4_Obj.SetActive(true);

                mHuanObj.SetActive(true);  
                mHuiObj.SetActive(false);
                                
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Hui", "S_Hui", true, new Vector3(1f, -1f, 0f));
            }
        }
        else if (mStoryType == "Scene2")
        {
            string bgmName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "2-" + mStoryIndex, "BgmName");
            csSoundDelegater.PlayBGM(bgmName);
            mBgList[1].SetActive(true);
            mTitleText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "2-" + mStoryIndex, "StoryName"));

            if (mStoryIndex == "1")
            {
                CreateRobot("S_Hui", "S_Hui", false, new Vector3(-1.5f, 0f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Bulb", "S_Bulb", true, new Vector3(1f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(1.25f, -0.1f, 0f));
                // The same prefab is registered under distinct keys; reusing "S_Mon" as the key
                // here would throw.
                CreateRobot("S_Mon", "S_Mon_1", true, new Vector3(2f, -0.8f, 0f));
                CreateRobot("S_Mon", "S_Mon_2", true, new Vector3(1.5f, -1.7f, 0f));

                // Passing true stores this light effect in mStartEffect.
                CreateEffect(new Vector3(1f, -0.5f, 0f), "FX_story_Light", true);
            }
            else if (mStoryIndex == "2") 
            {
                CreateRobot("S_Hui", "S_Hui", false, new Vector3(-1.5f, 0f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(0f, -1f, 0f));
                CreateRobot("S_Bulb", "S_Bulb", true, new Vector3(1f, -1f, 0f));
            }
            else if (mStoryIndex == "3")
            {
                CreateRobot("S_Hui", "S_Hui", false, new Vector3(-1.5f, 0f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Mon_1", "S_Mon_1_1", true, new Vector3(1f, -1f, 0f));
                CreateRobot("S_Mon_1", "S_Mon_1_2", true, new Vector3(2.5f, 0f, 0f));
                CreateRobot("S_Mon_1", "S_Mon_1_3", true, new Vector3(2.5f, -2f, 0f));
                CreateRobot("S_Mon_bomb", "S_Mon_bomb", true, new Vector3(2f, -1.1f, 0f));
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(1.3f, 0f, 0f));
                CreateRobot("S_Mon", "S_Mon_2", true, new Vector3(3f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon_3", true, new Vector3(1.4f, -2.5f, 0f));
            }
            else if (mStoryIndex == "4")
            {
                // Both characters start far to the right at x 7 and 8, outside the positions used
                // by the other Scene2 indices.
                CreateRobot("S_Hui", "S_Hui", true, new Vector3(8f, 0f, 0f));
                CreateRobot("S_Huez", "S_Huez", true, new Vector3(7f, -1f, 0f));
            }
        }
        else if (mStoryType == "Scene3")
        {
            string bgmName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "3-" + mStoryIndex, "BgmName");
            csSoundDelegater.PlayBGM(bgmName);
            mBgList[2].SetActive(true);
            mTitleText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "3-" + mStoryIndex, "StoryName"));

            if (mStoryIndex == "1")
            {
                CreateRobot("S_Hui", "S_Hui", true, new Vector3(2f, -1f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(0f, -1f, 0f));              
            }                
            else if (mStoryIndex == "2")
            {
                CreateRobot("S_Hui", "S_Hui", true, new Vector3(2f, -1f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(0f, -1f, 0f));                
            }                 
            else if (mStoryIndex == "3")
            {
                CreateRobot("S_Hui", "S_Hui", false, new Vector3(-2f, -1f, 0f));
                CreateRobot("S_Huez", "S_Huez", true, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(2f, -1f, 0f));
                CreateRobot("S_Jullu", "S_Jullu", true, new Vector3(7f, -1f, 0f));
            }
            else if (mStoryIndex == "4")
            {
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Hui", "S_Hui", true, new Vector3(1f, -1f, 0f));
                CreateRobot("S_Jullu", "S_Jullu", true, new Vector3(0f, -1f, 0f));

                // Looks the character up by key, so it must come after its CreateRobot call; a
                // missing key makes the indexer throw.
                GameObject robot5 = mRobotContainer["S_Jullu"];
                robot5.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("off");
            }
        }
        else if (mStoryType == "Scene4")
        {
            string bgmName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "4-" + mStoryIndex, "BgmName");
            csSoundDelegater.PlayBGM(bgmName);
            mBgList[3].SetActive(true);
            mTitleText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "4-" + mStoryIndex, "StoryName"));

            if (mStoryIndex == "1")
            {
                CreateRobot("S_Hui", "S_Hui", true, new Vector3(2f, -1f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(0f, -1f, 0f));         
            }           
            else if (mStoryIndex == "2")
            {
                CreateRobot("S_Hui", "S_Hui", false, new Vector3(-2f, -1f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("Scen_01", "Scen_01", true, new Vector3(1f, -1f, 0f));
            }               
            else if (mStoryIndex == "3")
            {
                CreateRobot("S_Hui", "S_Hui", false, new Vector3(-2f, 0f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Gigant", "S_Gigant", true, new Vector3(1f, -1f, 0f));       
            }                
            else if (mStoryIndex == "4")
            {
                CreateRobot("S_Hui", "S_Hui", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-2f, -1f, 0f));
            }
        }
        else if (mStoryType == "Scene5")
        {
            string bgmName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "5-" + mStoryIndex, "BgmName");
            csSoundDelegater.PlayBGM(bgmName);
            mBgList[4].SetActive(true);
            mTitleText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "5-" + mStoryIndex, "StoryName"));

            if (mStoryIndex == "1")
            {
                CreateRobot("S_Hui", "S_Hui", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-2f, -1f, 0f));                
            }           
            else if (mStoryIndex == "2")
            {
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-2f, -1f, 0f));
                CreateRobot("S_Ripper", "S_Ripper", true, new Vector3(7f, -1f, 0f));                
            }            
            else if (mStoryIndex == "3")
            {
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Ripper", "S_Ripper", true, new Vector3(1f, -1f, 0f));              
            }               
            else if (mStoryIndex == "4")
            {
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Ripper", "S_Ripper", true, new Vector3(1f, -1f, 0f));

                // The extra backdrop is not stored in mRobotContainer, so RemoveRobot cannot
                // remove it.
                CreateBg("S_BgEntrance");
            }
        }
        else if(mStoryType == "Scene6")
        {
            string bgmName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "6-" + mStoryIndex, "BgmName");
            csSoundDelegater.PlayBGM(bgmName);
            mBgList[5].SetActive(true);
            mTitleText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "6-" + mStoryIndex, "StoryName"));
       
            if (mStoryIndex == "1")
            {
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(0f, -1f, 0f));
                CreateRobot("S_Light", "S_Light", true, new Vector3(7f, -1f, 0f));                
            }
            else if (mStoryIndex == "2")
            {
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-7f, -1f, 0f));
                CreateRobot("S_Light", "S_Light", false, new Vector3(-7f, -1f, 0f));
            }
            else if (mStoryIndex == "3")
            {
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-2f, -1f, 0f));
                CreateRobot("S_Light", "S_Light", false, new Vector3(-1f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon", true, new Vector3(1f, 0f, 0f));
                CreateRobot("S_Mon", "S_Mon_2", true, new Vector3(1.16f, -1f, 0f));
                CreateRobot("S_Mon", "S_Mon_3", true, new Vector3(0.8f, -2f, 0f));
                CreateRobot("S_Mon", "S_Mon_4", true, new Vector3(2.47f, -2.06f, 0f));
                CreateRobot("S_Mon", "S_Mon_5", true, new Vector3(2.31f, -1.07f, 0f));
                CreateRobot("S_Mon", "S_Mon_6", true, new Vector3(2.47f, 0f, 0f));
            }                
            else if (mStoryIndex == "4")
            {
                // The trailing true in the calls below scales the characters to 1.5, giving x
                // scale -1.5 for a left-facing character.
                mFactoryObj.SetActive(true);

                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-8f, -2.5f, 0f), true);
                CreateRobot("S_Light", "S_Light", false, new Vector3(-7f, -2.5f, 0f), true);
            }
            else if (mStoryIndex == "5")
            {
                // These are the same positions that the "SceneNext" handler uses when it rebuilds
                // Scene6-4 as index 5, so both routes into index 5 get the same layout.
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-2.5f, -2.5f, 0f), true);
                CreateRobot("S_Light", "S_Light", false, new Vector3(-4.5f, -2.5f, 0f), true);
            }                
            else if (mStoryIndex == "6")
            {
                // Indices 6 to 10 share this setup: the factory is on, m6_4_Obj is off, the
                // mini-text hologram is on and the right factory part is on.
                mFactoryObj.SetActive(true);
                m6_4_Obj.SetActive(false);
                mMiniTextMode.mHologram.SetActive(true);
                mFactoryRightObj.SetActive(true);

                CreateRobot("S_Huez", "S_Huez", false, new Vector3(0f, -2.5f, 0f), true);
                CreateRobot("S_Light", "S_Light", true, new Vector3(4f, -2.5f, 0f), true);
            }
            else if (mStoryIndex == "7")
            {
                mFactoryObj.SetActive(true);
                m6_4_Obj.SetActive(false);
                mMiniTextMode.mHologram.SetActive(true);
                mFactoryRightObj.SetActive(true);

                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -2.5f, 0f), true);
                CreateRobot("S_Light", "S_Light", true, new Vector3(0.5f, -2.5f, 0f), true);                
            }            
            else if (mStoryIndex == "8")
            {
                mFactoryObj.SetActive(true);
                m6_4_Obj.SetActive(false);
                mMiniTextMode.mHologram.SetActive(true);
                mFactoryRightObj.SetActive(true);

                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -2.5f, 0f), true);
                CreateRobot("S_Light", "S_Light", false, new Vector3(0.5f, -2.5f, 0f), true);
                // Uses the returned object directly instead of looking it up in mRobotContainer.
                GameObject robot5 = CreateRobot("S_Huan_H", "S_Huan_H", true, new Vector3(2.7f, -0.44f, 0f), true);
                robot5.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("noise");
            }             
            else if (mStoryIndex == "9")
            {
                mFactoryObj.SetActive(true);
                m6_4_Obj.SetActive(false);
                mMiniTextMode.mHologram.SetActive(true);
                mFactoryRightObj.SetActive(true);

                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -2.5f, 0f), true);
                CreateRobot("S_Light", "S_Light", false, new Vector3(0.5f, -2.5f, 0f), true);
            }              
            else if (mStoryIndex == "10")
            {
                mFactoryObj.SetActive(true);
                m6_4_Obj.SetActive(false);
                mMiniTextMode.mHologram.SetActive(true);
                mFactoryRightObj.SetActive(true);

                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-1f, -2.5f, 0f), true);
                CreateRobot("S_Light", "S_Light", true, new Vector3(0.5f, -2.5f, 0f), true);
            }
        }
        else if (mStoryType == "Scene7")
        {
            // Scene7 reuses row "6-10"; adding the int 10 to "6-" yields that string. No mBgList
            // backdrop is enabled here.
            string bgmName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "6-" + 10, "BgmName");
            csSoundDelegater.PlayBGM(bgmName);
            mTitleText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_StoryBgm, "6-" + 10, "StoryName"));
        }
    }

    #endregion

    #region LISTNER
    /// <summary>
    /// Dispatches on the tag string. _info is not read, and unknown tags do nothing.
    /// </summary>
    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        // "Start" hides the start object and then chooses dialogue mode or mini-text mode for the
        // current scene and index, always beginning at line "1".
        if(_tag == "Start")
        {
            mStartObj.SetActive(false);

            #region Tutorial
            if (mStoryType == "Tutorial")
            {
            }
            #endregion
            #region Story0
            else if(mStoryType == "Scene0")
            {
                if (mStoryIndex == "1")
                {
                    mDialogueMode.ShowDialogue("0", mStoryIndex, "1", false);
                }
            }
            #endregion
            #region Story1
            else if (mStoryType == "Scene1")
            {
                // In Scene1, indices 1 and 2 use dialogue mode and indices 3 and 4 use mini-text
                // mode.
                if (mStoryIndex == "1" || mStoryIndex == "2")
                {
                    mDialogueMode.ShowDialogue("1", mStoryIndex, "1", false);
                }
                else if (mStoryIndex == "3" || mStoryIndex == "4")
                {
                    mMiniTextMode.ShowInGameStory("1", mStoryIndex, "1");
                }
            }
            #endregion
            #region Story2
            else if (mStoryType == "Scene2")
            {
                if (mStoryIndex == "1" || mStoryIndex == "2" || mStoryIndex == "3" || mStoryIndex == "4")
                {
                    mMiniTextMode.ShowInGameStory("2", mStoryIndex, "1");
                }
            }
            #endregion
            #region Story3
            else if (mStoryType == "Scene3")
            {
                // Every Scene3 index except "3" plays mini text; index "3" plays dialogue.
                if(mStoryIndex != "3")
                {
                    mMiniTextMode.ShowInGameStory("3", mStoryIndex, "1");
                }
                else if (mStoryIndex == "3")
                {
                    mDialogueMode.ShowDialogue("3", mStoryIndex, "1", false);
                }
            }
            #endregion
            #region Story4
            else if (mStoryType == "Scene4")
            {                         
                mMiniTextMode.ShowInGameStory("4", mStoryIndex, "1");                
            }
            #endregion
            #region Story5
            else if (mStoryType == "Scene5")
            {
                mMiniTextMode.ShowInGameStory("5", mStoryIndex, "1");
            }
            #endregion
            #region Story6
            else if (mStoryType == "Scene6")
            {
                // Indices 7, 8 and 9 use dialogue mode. Any index outside 1 to 10 starts nothing.
                if ( mStoryIndex == "1"  || mStoryIndex == "2" || mStoryIndex == "3" || mStoryIndex == "4" || mStoryIndex == "5" || mStoryIndex == "6" || mStoryIndex == "10")
                {
                    mMiniTextMode.ShowInGameStory("6", mStoryIndex, "1");
                }
                else if ( mStoryIndex == "7" || mStoryIndex == "8" || mStoryIndex == "9")
                {
                    mDialogueMode.ShowDialogue("6", mStoryIndex, "1", false);
                }
            }
            #endregion
            #region Story7
            else if(mStoryType == "Scene7")
            {
                // Scene7 only shows the credits. EndAnim and ButtonActionEndingSkip are what later
                // turn on mEndObj.
                mEndingCredit.SetActive(true);
            }
            #endregion
        }
        else if(_tag == "End")
        {
            if(mStoryType == "Scene0")
            {
                // For Scene0, the first finish marks the prologue as done, saves Scene1 index 1 as
                // the next story and reloads the story scene after one second. Later finishes go
                // straight to the loading scene.
                string state = csPlayerSecure.GetInstance().GetString("PrologueState");

                if (state == "Y")
                    SceneManager.LoadScene("SceneLoading");
                else
                {
                    csPlayerSecure.GetInstance().SetString("PrologueState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
                    csPlayerSecure.GetInstance().SetString("StoryType", "Scene1", csDataReadWriteManager.FlushState.FlushState_Default);
                    csPlayerSecure.GetInstance().SetString("StoryIndex", "1", csDataReadWriteManager.FlushState.FlushState_Default);

                    // Invoke finds StoryTest by its name string, so renaming that method breaks
                    // this call without a compile error.
                    Invoke("StoryTest", 1f);
                }
                    
            }
            else
            {
                SceneManager.LoadScene("SceneLoading");
            }
        }
        else if(_tag == "SceneNext")
        {
            // Scene0 swaps its opening backdrop for the house with Hui shown. This is a separate
            // if, so the checks below still run for every scene.
            if (mStoryType == "Scene0")
            {
                mStory_0_Bg.SetActive(false);
                mHuezHouseObj.SetActive(true);

                mHuanObj.SetActive(false);
                mHuiObj.SetActive(true);

            }

            if (mStoryType == "Scene1" && mStoryIndex == "4")
            {
                mHuezHouseObj.SetActive(false);
                m1_4_Obj.SetActive(false);
            }
            else if (mStoryType == "Scene6" && mStoryIndex == "4")
            {
                // The old characters are removed first because CreateRobot uses Dictionary.Add,
                // which would throw on the existing keys.
                RemoveRobot("S_Huez");
                RemoveRobot("S_Light");

                // Only the saved index becomes "5"; the mStoryIndex field stays "4" until the
                // "SceneEnd" handler changes it. Until then, EndAnim and these branches still
                // treat the scene as 6-4.
                csPlayerSecure.GetInstance().SetString("StoryIndex", "5", csDataReadWriteManager.FlushState.FlushState_Default);

                m6_4_Obj.SetActive(false);
                CreateRobot("S_Huez", "S_Huez", false, new Vector3(-2.5f, -2.5f, 0f), true);
                CreateRobot("S_Light", "S_Light", false, new Vector3(-4.5f, -2.5f, 0f), true);
            }
        }
        else if(_tag == "SceneEnd")
        {
            if (mStoryType == "Scene0")
            {
                // Scene0 continues mini text from line "29" of its own story.
                mMiniTextMode.ShowInGameStory("0", mStoryIndex, "29");
            }                

            if (mStoryType == "Scene1" && mStoryIndex == "4")
            {
                // Scene1-4 continues mini text from line "21".
                mMiniTextMode.ShowInGameStory("1", mStoryIndex, "21");
            }               
            else if (mStoryType == "Scene6" && mStoryIndex == "4")
            {
                // Brings the field in line with the saved index "5" from the "SceneNext" handler,
                // then starts story 6-5 at its first line.
                mStoryIndex = "5";
                mMiniTextMode.ShowInGameStory("6", mStoryIndex, "1");
            }
            // Hides the scene-change object for every scene, not only the two handled above.
            mSceneChangeObj.SetActive(false);
        }
        else if (_tag == "EndingEnd")
        {
            EndAnim();
        }
    }

    #endregion

    /// <summary>
    /// Reloads the story scene. After the Scene0 "End" branch, the saved values make it open as
    /// Scene1 index 1.
    /// </summary>
    public void StoryTest()
    {
        SceneManager.LoadScene("SceneStorymode");
    }

    #region ROBOT CONTROLLER
    /// <summary>
    /// Loads the prefab from the "StoryMode" group and parents it to the field container. It sets x
    /// scale to +scale or -scale depending on _dir, where scale is 1.5 when _scale is true and 1
    /// otherwise. For example, _dir false with _scale true gives (-1.5, 1.5, 1). The object is then
    /// stored under _key and returned.
    /// </summary>
    public GameObject CreateRobot(string _obj, string _key, bool _dir, Vector3 _pos, bool _scale = false)
    {
        GameObject robot = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_obj, "StoryMode");
        robot.transform.parent = mFieldContainer;

        float scale = 1f;

        if (_scale)
            scale = 1.5f;
        
        if (_dir)
            robot.transform.localScale = new Vector3(scale, scale, 1f);
        else
            robot.transform.localScale = new Vector3(-scale, scale, 1f);

        // A world position is set after parenting, so the container's transform does not offset
        // it.
        robot.transform.position = _pos;
        // A duplicate _key throws here, after the object has already been spawned and parented.
        mRobotContainer.Add(_key, robot);

        return robot;
    }

    /// <summary>
    /// An unknown key is ignored. Destroy takes effect at the end of the frame, but the entry is
    /// removed right away, so the same key can be reused at once, as the Scene6-4 rebuild does.
    /// </summary>
    public void RemoveRobot(string _obj)
    {
        if(mRobotContainer.ContainsKey(_obj))
        {
            Destroy(mRobotContainer[_obj]);
            mRobotContainer.Remove(_obj);
        }
    }

    /// <summary>
    /// Loads a backdrop prefab from the "StoryMode" group and places it at the world origin with
    /// unit scale. Nothing keeps a reference to it.
    /// </summary>
    public void CreateBg(string _obj)
    {
        GameObject bg = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_obj, "StoryMode");
        bg.transform.parent = mFieldContainer;
        bg.transform.localScale = new Vector3(1f, 1f, 1f);
        bg.transform.position = Vector3.zero;
    }

    /// <summary>
    /// Effects come from the "FX_C" group and are placed at a world position under the field
    /// container.
    /// </summary>
    private void CreateEffect(Vector3 _pos, string _obj, bool _save)
    {
        GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_obj, "FX_C");
        effect.transform.parent = mFieldContainer;
        effect.transform.localScale = Vector3.one;
        effect.transform.position = _pos;

        if (_save)
            mStartEffect = effect;
    }

    /// <summary>
    /// Parses the named XML table. Each child of the root is a record, and each child element of a
    /// record is stored as element name to InnerXml, so nested markup stays as text. For example,
    /// &lt;Row&gt;&lt;ID&gt;5&lt;/ID&gt;&lt;Text&gt;Hi&lt;/Text&gt;&lt;/Row&gt; gives dic["5"] =
    /// {ID:"5", Text:"Hi"}. An empty root yields an empty dictionary.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> InitTable_Default(string _tableKey)
    {
        Dictionary<string, Dictionary<string, string>> dic = new Dictionary<string, Dictionary<string, string>>();
        XmlDocument xmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName(_tableKey);
        XmlNode xmlNode = xmlDoc.DocumentElement;

        if (xmlNode.HasChildNodes)
        {
            XmlNodeList childList1 = xmlNode.ChildNodes;
            for (int i_child1 = 0; i_child1 < childList1.Count; ++i_child1)
            {
                XmlNode xmlNode_child1 = childList1[i_child1];

                Dictionary<string, string> childDic = new Dictionary<string, string>();

                for (int i_child2 = 0; i_child2 < xmlNode_child1.ChildNodes.Count; ++i_child2)
                {
                    // Two elements with the same name in one record throw ArgumentException.
                    childDic.Add(xmlNode_child1.ChildNodes[i_child2].Name, xmlNode_child1.ChildNodes[i_child2].InnerXml);
                }

                // A record is keyed by the text of its first child, so two records with the same
                // first value throw. A record with no children makes ChildNodes[0] null, which
                // fails on InnerXml.
                dic.Add(xmlNode_child1.ChildNodes[0].InnerXml, childDic);
            }
        }

        return dic;
    }

    /// <summary>
    /// Returns the cell at row _key1 and column _key2, or string.Empty if either is missing. A
    /// _keyType not loaded in Start throws KeyNotFoundException.
    /// </summary>
    public string GetDataFromTable(TableKey_DicType _keyType, string _key1, string _key2)
    {
        Dictionary<string, Dictionary<string, string>> dic = mDicContainer[_keyType];

        if (dic.ContainsKey(_key1))
        {
            if (dic[_key1].ContainsKey(_key2))
                return dic[_key1][_key2];
            else
                return string.Empty;
        }
        else
            return string.Empty;
    }

    /// <summary>
    /// Returns the whole row as a name-to-text map, or null when the row is missing.
    /// </summary>
    public Dictionary<string, string> GetDataFromTable(TableKey_DicType _keyType, string _key1)
    {
        Dictionary<string, Dictionary<string, string>> dic = mDicContainer[_keyType];

        if (dic.ContainsKey(_key1))
            return dic[_key1];
        else
            return null;
    }

    #region Ending
    /// <summary>
    /// During Scene6-4 the scene-change object appears instead of the end object, so the story can
    /// move on to index 5 instead of finishing.
    /// </summary>
    public void EndAnim()
    {
        if (mStoryType == "Scene6" && mStoryIndex == "4")
        {
            mSceneChangeObj.SetActive(true);
        }
        else
        {
            mEndObj.SetActive(true);
        }        
    }

    public void ButtonActionEndingSkipPopup()
    {
        // Setting timeScale to 0 halts time-scaled animation, including the credits, while the
        // popup is open.
        Time.timeScale = 0f;
        mEndingSkipPopup.SetActive(true);
    }

    public void ButtonActionEndingSkip(bool _state)
    {
        // Time resumes whether the skip is confirmed or cancelled.
        Time.timeScale = 1f;

        mEndingSkipPopup.SetActive(false);

        // Confirming hides the credits and shows the end object; cancelling only closes the popup.
        if(_state)
        {
            mEndObj.SetActive(true);
            mEndingCredit.SetActive(false);
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// Selects one of the tables that Start loads into mDicContainer; TableKey_Item maps to the
    /// "ArtCaption" table. This enum is separate from csTableManager.TableKey_DicType, which
    /// StoryModeStart uses.
    /// </summary>
    public enum TableKey_DicType
    {
        TableKey_Dialog = 0,
        TableKey_Monolog = 1,
        TableKey_Ingame = 2,
        TableKey_Item = 3,
    }
}
