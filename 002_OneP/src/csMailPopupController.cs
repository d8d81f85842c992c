/*
 * Runs the mail popup: it lists fetched mail in an infinite scroll view, shows one mail's detail
 * panel, grants its reward locally, and then deletes the mail on the server. Opening starts a
 * fetch through csMailController, and Update rebuilds the list half a second later from whatever
 * count the controller holds by then. A claim runs ButtonActionGetItem, then ItemGet, then
 * DeleteMailToServer and DeleteSend. A successful delete arms a one-second reload that reopens the
 * popup and fetches again. In collect-all mode, DeleteSend and ButtonActionGetItem call
 * NextServerMailGet to step through the list, and the loading overlay stays on until the chain
 * ends or a step fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OneP.InfinityScrollView;
using UnityEngine.UI;
using Valvivel.JSON;

public class csMailPopupController : csPopupBase {
    public InfinityScrollView mScroll;
    public GameObject mReadPopup;
    public Image mItemImage;
    public Image mItemBg;
    public Text mTitle;
    public Text mBody;
    public Text mCount;
    public GameObject mProduce;
    /// <summary>
    /// False means the scroll list needs rebuilding; RefreshList sets it true.
    /// </summary>
    public bool mIsPlay;
    /// <summary>
    /// Accumulates unscaled time toward the 0.5 s rebuild delay.
    /// </summary>
    float mRefreshTime = 0f;
    float mReLoadTime = 0f;
    /// <summary>
    /// Set by a successful delete; Update turns it into a reopen after one second.
    /// </summary>
    bool mReLoadState = false;
    /// <summary>
    /// True while a collect-all chain runs; it blocks starting another one.
    /// </summary>
    public bool mAllGetState = false;
    
    /// <summary>
    /// Dictionary of the mail being claimed; it is the same object held in csMailController's
    /// lists, so writing Read or Delete changes the shared entry.
    /// </summary>
    Dictionary<string, string> mReadInfo = new Dictionary<string, string>();
    string mReadMailNo = string.Empty;
    string mDeleteMailNo = string.Empty;
    /// <summary>
    /// Set by ItemGet for Box mail so that DeleteSend opens the box popup only after the delete
    /// succeeds.
    /// </summary>
    bool mBoxOpenState = false;
    int mBoxIndex;
    int mBoxCount;

    /// <summary>
    /// Next position in mServerMail for the collect-all chain.
    /// </summary>
    int mServerMailIndex;
    /// <summary>
    /// Holds the controller's list itself, so a refetch that clears it also changes what the chain
    /// iterates.
    /// </summary>
    List<Dictionary<string, string>> mServerMail = new List<Dictionary<string, string>>();

    /// <summary>
    /// Starts a fresh fetch and resets the persisted MenuNewIconState flag from Y to N.
    /// </summary>
    public void ShowPopup(csPopupController _popup) {
        SetPopup(_popup);
        csMailController.GetMailController().GetFromServerMail();

        string state = csPlayerSecure.GetInstance().GetString("MenuNewIconState");
        if(state == "Y") {
            csPlayerSecure.GetInstance().SetString("MenuNewIconState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
        }
        mCloseState = true;
    }

    /// <summary>
    /// Uses unscaled time so the timers still run while Time.timeScale is zero.
    /// </summary>
    private void Update() {
        if(!mIsPlay) {
            mRefreshTime += Time.unscaledDeltaTime;
            if(mRefreshTime >= 0.5f) {
                // After a delete, mIsPlay is false again, but this -10 holds off the rebuild until
                // the reload below resets the timer to 0; the list then rebuilds 0.5 s after the 1
                // s reopen.
                mRefreshTime = -10;
                RefreshList();
            }
        }

        if(mReLoadState) {
            mReLoadTime += Time.unscaledDeltaTime;
            if(mReLoadTime >= 1.0f)
            {
                mReLoadState = false;
                mRefreshTime = 0;
                mReLoadTime = 0;
                ShowPopup(mPopupController);
            }
        }
    }

    /// <summary>
    /// Sizes the scroll view to the controller's mail count and reloads its rows.
    /// </summary>
    private void RefreshList() {
        int allCount = csMailController.GetMailController().GetMailCount();
        mScroll.ResetList();

        mIsPlay = true;
        mScroll.Setup(allCount);
        mScroll.InternalReload();
    }

    public void ButtonActionReadPopupClose() {
        csSoundDelegater.PlayEffect("Button00");
        mReadPopup.SetActive(false);
    }

    /// <summary>
    /// Picks the icon by Type; a type with no branch here, such as Machine, keeps the previous
    /// sprite.
    /// </summary>
    public void ShowReadPopup(Dictionary<string, string> _info, csMailList _list) {
        mReadPopup.SetActive(true);
        mReadInfo = _info;

        mProduce.SetActive(false);
        string typeKey = _info["Type"];
        if(typeKey == "Mat") {
            string img = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _info["Key"], "ImageName");
            // Material image names without "Chip" get the "Oper_" prefix, so a name X becomes
            // Oper_X.
            if(!img.Contains("Chip")) {
                img = "Oper_" + img;
            }
            mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(img);
        } else if(typeKey == "BluePrint") {
            
            string type = _info["Type2"];
            if(type.Contains("Robot")) {
                string key = _info["Key"];
                // Inserts "_" plus the grade after the fourth character, so key ABCDxy with grade
                // A becomes ABCD_Axy; a key shorter than four characters throws.
                key = key.Insert(4 , "_" + _info["Grade"]);
                mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(
                    csTableManager.GetInstance().GetDataFromTable(
                        csTableManager.TableKey_DicType.TableKey_DicType_Robot
                        , key
                        , "BPrintIcon"
                ));
            } else {
                mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(
                    csTableManager.GetInstance().GetDataFromTable(
                    csTableManager.TableKey_DicType.TableKey_DicType_Gear
                    , _info["Key"]
                    , "BPrintIcon"
                ));
            }
            
        } else if(typeKey == "Robot") {
            string key = _info["Key"];
            key = key.Insert(4 , "_" + _info["Grade"]);
            mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(
                csTableManager.GetInstance().GetDataFromTable(
                    csTableManager.TableKey_DicType.TableKey_DicType_Robot
                    , key
                    , "SlotIcon"
                ));
        } else if(typeKey == "Gear") {
            mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(
                csTableManager.GetInstance().GetDataFromTable(
                    csTableManager.TableKey_DicType.TableKey_DicType_Gear
                    , _info["Key"]
                    , "ImageName"
                ));
        } else if(typeKey == "Gold") {
            mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_08");
        } else if(typeKey == "Soline") {
            mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_07");
        } else if(typeKey == "Energy") {
            mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_16");
        } else if(typeKey == "Box") {
            // The box table row is "Box" plus Type2, so Type2 3 reads row Box3.
            string t2 = _info["Type2"];
            mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(
                csTableManager.GetInstance().GetDataFromTable(
                    csTableManager.TableKey_DicType.TableKey_DicType_Box
                    , "Box"+t2
                    , "PostImg"
                ));
        } else if(typeKey == "Inapp") {
            mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_16");
        }

        // Title and body are decoded and passed through LO; "<br>" in the body becomes a newline.
        mTitle.text = LO.UILabelString(csStringUtill.DecodeEncodedNonAsciiCharacters(_info["Title"]));
		mBody.text = LO.UILabelString(csStringUtill.DecodeEncodedNonAsciiCharacters(_info["Body"]).Replace("<br>", "\n"));
        mReadMailNo = _info["MailNo"];
        // Marks the mail read in the shared dictionary and on the server; the empty callback
        // ignores the reply.
        _info["Read"] = "Y";
        csSolrofenHttpManager.GetInstance().ReadMail(delegate (JSONObject _json, csSolrofenHttpManager.ResponseStatus _status) { }, mReadMailNo);
        // Shows the count with an x prefix, such as x5.
        mCount.text = "x" + _info["Count"];
        mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(_info["Grade"]));
    }
    
    /// <summary>
    /// Grades C, B, A and S/SS map to four frame sprites; any other grade gives an empty name.
    /// </summary>
    private string GradeImage(string _grade) {
        string img = string.Empty;
			if(_grade == "C") {
				img = "Ui_Box_Chara1";
			} else if(_grade == "B") {
				img = "Ui_Box_Chara2";
			} else if(_grade == "A") {
				img = "Ui_Box_Chara3";
			} else if(_grade == "S" || _grade == "SS") {
				img = "Ui_Box_Chara4";
			}
        return img;
    }

    /// <summary>
    /// Chained calls pass false to skip the click sound.
    /// </summary>
    public void ButtonActionGetItem(bool _sound = true) {
        if(_sound) {
            csSoundDelegater.PlayEffect("Button00");
        }
        csPlayGameController.GetPlayGameController().SetLodingState(true);

        bool result = ItemGet();
        // On success the loading overlay stays on; DeleteSend turns it off or continues the chain.
        if(result) {
            mReadPopup.SetActive(false);
            mReadInfo["Delete"] = "Y";
            DeleteMailToServer(mReadMailNo);
        } else {
            if(mAllGetState) {
                NextServerMailGet();
            } else {
                csPlayGameController.GetPlayGameController().SetLodingState(false);
            }
        }
    }

    /// <summary>
    /// Grants the reward in mReadInfo and returns false only when Mat, BluePrint or Gear capacity
    /// is short; every other path shows the Text1356 message and returns true.
    /// </summary>
    private bool ItemGet() {
        string type = mReadInfo["Type"];
        if(type == "Mat") {
            // int.Parse throws FormatException if Count is not numeric.
            int count = int.Parse(mReadInfo["Count"]);
            int remain = csPlayGameController.GetPlayGameController().RemainingStorageCount();
            if(remain >= count) {
				string key = mReadInfo["Key"];
				// Grade S goes to core materials, SS to etc materials, and any other grade to
				// regular materials.
				if(mReadInfo["Grade"] == "S") {
					csGameInfoController.GetGameInfoController().AddCoreMaterialInfo(mReadInfo["Key"], count);
				} else if(mReadInfo["Grade"] == "SS") {
					csGameInfoController.GetGameInfoController().AddEtcMaterialInfo(mReadInfo["Key"], count);
				} else {
					csGameInfoController.GetGameInfoController().AddMaterialInfo(mReadInfo["Key"], count , false);
				}
                return true;
            } else {
                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1327"), 3f);
                return false;
            }
        } else if(type == "BluePrint") {
            int count = int.Parse(mReadInfo["Count"]);
            int remain = csPlayGameController.GetPlayGameController().RemainingStorageCount();
            if(remain >= count) {
                string t2 = mReadInfo["Type2"];
                // Remove(num) keeps the first num characters, so a Type2 starting with Robot keeps
                // "Robot" and one containing Gear keeps four; a shorter Type2 throws.
                int num = 5;
                if(t2.Contains("Gear")) {
                    num = 4;
                }
                string bptype = t2.Remove(num);
                Dictionary<string, string> bluePrintInfo = new Dictionary<string, string>();
                bluePrintInfo.Add("Key", t2);
                bluePrintInfo.Add("Type", bptype);
                bluePrintInfo.Add("ItemKey", mReadInfo["Key"]);
                bluePrintInfo.Add("Count", mReadInfo["Count"]);

                csGameInfoController.GetGameInfoController().AddBluePrint(bluePrintInfo);
                return true;
            } else {
                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1327"), 3f);
                return false;
            }
        } else if(type == "Robot") {

            Dictionary<string, string> info = csGameInfoController.GetGameInfoController().GetRobotInfo(mReadInfo["Key"]);

            // 동일키의 로봇 존재....수량 추가
            if(info != null) {
                int count = int.Parse(info["Count"]);
                count += int.Parse(mReadInfo["Count"]);
                info["Count"] = count.ToString();
                csGameInfoController.GetGameInfoController().SetRobotInfo(mReadInfo["Key"], info, false);
            } else {
                // A new robot record starts at level 0 with five empty equipment slots and Origin
                // taken from Type2; no storage check applies to robots.
                info = new Dictionary<string, string>();
                info.Add("Key", mReadInfo["Key"]);
                info.Add("Level", "0");
                info.Add("AddSkillKey", "None");
                info.Add("Grade", mReadInfo["Grade"]);
                info.Add("Origin", mReadInfo["Type2"]);
                info.Add("BattleState", "N");
                info.Add("RefresehTime", "0");
                info.Add("BrokenState", "N");
                info.Add("Count", mReadInfo["Count"]);
                
                info.Add("Equip_1", "N");
                info.Add("Equip_2", "N");
                info.Add("Equip_3", "N");
                info.Add("Equip_4", "N");
                info.Add("Equip_5", "N");
                
                csGameInfoController.GetGameInfoController().SaveCreateRobotInfo(info, true);
            }
            
        } else if(type == "Gear") {
            int count = int.Parse(mReadInfo["Count"]);
            int remain = csPlayGameController.GetPlayGameController().RemainingGearCount();
            // Creates one gear record per unit, each with a fresh private key, so Count 3 makes
            // three AddGearInfo calls.
            if(remain >= count) {
                for(int i = 0; i < count; i++) {
                    string setKey = csGameInfoController.GetGameInfoController().CreateGearPrivateKey();

                    Dictionary<string, string> info = new Dictionary<string, string>();
                    info.Add("PidKey", setKey); 
                    info.Add("Key", mReadInfo["Key"]);
                    info.Add("Grade", mReadInfo["Grade"]); 
                    info.Add("Level", "0");
                    info.Add("Equip" , "N");
                    info.Add("EquipRobotKey" , "N");
                    info.Add("SkillType", "NULL");
                    info.Add("GearType", csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, mReadInfo["Key"], "GearType"));
                
                    csGameInfoController.GetGameInfoController().AddGearInfo(info);
                }
            } else {
                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1328"), 3f);
                return false;
            }
        } else if(type == "Gold") {
            int count = int.Parse(mReadInfo["Count"]);
            csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, count);
        } else if(type == "Soline") {
            int count = int.Parse(mReadInfo["Count"]);
            // Soline is credited as the GEM cash type.
            csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, count);
        } else if(type == "Energy") {
            int count = int.Parse(mReadInfo["Count"]);
            csPlayGameController.GetPlayGameController().AddEnergy(count, true);
        } else if(type == "Box") {
            // Box grants nothing here; the index and count wait for DeleteSend to open the box
            // popup.
            mBoxIndex = int.Parse(mReadInfo["Type2"]);
            mBoxCount = int.Parse(mReadInfo["Count"]);
            mBoxOpenState = true;
        } else if(type == "Machine") {
            string type2 = mReadInfo["Type2"];
            string key = mReadInfo["Key"];
            // Keys 0 and 1 with Type2 1 start the device timer locally; every other case registers
            // with the server first and starts the timer from the callback.
            if(key == "0" || key == "1") {
	            if(type2 == "1") {
					csTimerCheckedUtill.GetTimerUtill().ShopDeviceStart(int.Parse(key));
				} else {
					csSolrofenHttpManager.GetInstance().DayItemSet("ShopDevice_" + key, type2, delegate (string _status, JSONObject _json, bool _isSuccess) {
						csPlayerSecure.GetInstance().SetString("ShopDevice_" + key, "Y", csDataReadWriteManager.FlushState.FlushState_Default);
						csTimerCheckedUtill.GetTimerUtill().ShopDeviceServerStart(int.Parse(key));
					});
				}
			} else {
				csSolrofenHttpManager.GetInstance().DayItemSet("ShopDevice_" + key, type2, delegate (string _status, JSONObject _json, bool _isSuccess) {
                    csPlayerSecure.GetInstance().SetString("ShopDevice_" + key, "Y", csDataReadWriteManager.FlushState.FlushState_Default);
                    csTimerCheckedUtill.GetTimerUtill().ShopDeviceServerStart(int.Parse(key));
                });
			}
        } else if(type == "Inapp") {
            csInappItemController.GetController().InappItemReward(mReadInfo["Key"]);
        }
        
        // Shown before any Machine callback or box popup has run.
        csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1356"), 3f);
        return true;
    }

    /// <summary>
    /// The number is stored in a field because DeleteSend reads it; StartCoroutine runs up to the
    /// first yield at once, so the form captures it immediately.
    /// </summary>
    public void DeleteMailToServer(string _no) {
        mDeleteMailNo = _no;
        StartCoroutine(DeleteSend());
    }

    public IEnumerator DeleteSend() {
        WWWForm form = new WWWForm();
		form.AddField("mailNo", mDeleteMailNo);
		Dictionary<string, string> Header = csSolrofenHttpManager.GetInstance().CreateSolrofenHttpHeader(new string[] {
			"accesstoken",
			"device",
			"dataversion",
			"appversion",
        });

        WWW www = null;

        www = new WWW(csStaticGameSetting.Valvivel_API_Server + "/public/mail/delete", form.data, Header);
		yield return www;
		if (www.text != string.Empty) {
            JSONObject json = new JSONObject(www.text);
			string status = json.GetField("status").ToString().Replace("\"" , string.Empty);
			// Status 1 counts as success; it triggers the list rebuild and reopen, the pending box
			// popup, and then the next chained mail.
			if (status == "1") {
				Debug.Log("삭제 성공");
                mIsPlay = false;
                mReLoadState = true;
                if(mBoxOpenState) {
                    csPlayGameController.GetPlayGameController().SetLodingState(false);
                    csPlayGameController.GetPlayGameController().mPopupController.ShowPopupBoxOpen(null, mBoxIndex, mBoxCount);
                    mBoxOpenState = false;
                }

                if(mAllGetState) {
                    NextServerMailGet();
                } else {
                    csPlayGameController.GetPlayGameController().SetLodingState(false);
                }
                
            } else {
                // Any other status, or an empty reply, ends collect-all and clears the loading
                // overlay.
                Debug.Log("Status == " + status + "----삭제 실패");
                mAllGetState = false;
                csPlayGameController.GetPlayGameController().SetLodingState(false);
            }
        } else {
            mAllGetState = false;
            csPlayGameController.GetPlayGameController().SetLodingState(false);
        }
    }

    /// <summary>
    /// Parameterless wrapper that reopens with the current popup controller.
    /// </summary>
    void InvokeShowPopup() {
        ShowPopup(mPopupController);
    }

	/// <summary>
	/// The first close only hides the detail panel; base.ButtonActionClose receives false whatever
	/// _popup holds.
	/// </summary>
	public override void ButtonActionClose(bool _popup = true) {
        if(mReadPopup.activeSelf) {
            csSoundDelegater.PlayEffect("Button00");
            mReadPopup.SetActive(false);
        } else {
            base.ButtonActionClose(false);
        }
	}

	/// <summary>
	/// Takes the controller's all-get list, which already excludes Box mail, and clears the overlay
	/// if the list is empty.
	/// </summary>
	public void ButtonActionAllRead() {
        if(!mAllGetState) {
            csSoundDelegater.PlayEffect("Button00");
		    csPlayGameController.GetPlayGameController().SetLodingState(true);
            mAllGetState = true;
            mServerMailIndex = 0;
            mServerMail = csMailController.GetMailController().AllGetMail();
            if(mServerMail.Count > 0) {
                NextServerMailGet();
            } else {
                csPlayGameController.GetPlayGameController().SetLodingState(false);
            }
        }
	}

    /// <summary>
    /// The index advances before the claim because the claim can come back here through DeleteSend;
    /// for Gold, Box, Gear it claims Gold, skips Box, claims Gear, then ends at index 3.
    /// </summary>
    void NextServerMailGet() {
        if(mServerMail.Count > mServerMailIndex) {
            mReadInfo = mServerMail[mServerMailIndex];
            mReadMailNo = mReadInfo["MailNo"];
            if(mReadInfo["Type"] != "Box") {
                mServerMailIndex++;
            	ButtonActionGetItem(false);
            } else {
                mServerMailIndex++;
                NextServerMailGet();
            }	
            
        } else {
            mAllGetState = false;
            csPlayGameController.GetPlayGameController().SetLodingState(false);
        }
    }
}
