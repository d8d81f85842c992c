/*
 * Manages one optional turret: it restores the saved choice, spawns the prefab, loads its stats
 * and fires at junk on a timer. CreateTurret builds the object under mCreateTransform and triggers
 * the tower's Open animation. MapTowerAnimationEnd then either moves the turret onto the field and
 * starts the AutoTouchSkill loop, or destroys it after TurrentUnEquip, with mEquipState telling it
 * which. TouchJunk shares two flags with Invoke callbacks that gate shots by a per-shot delay and
 * by a cooldown after each full magazine.
 */
using Valvivel.JSON;
using UnityEngine;

public class csTurretController : MonoBehaviour
{
    public Transform mFieldTranform;

    public Transform mCreateTransform;

    public Animator mTowerAnim;

    public Animator mCurrentAnim;

    private bool mTurret_2_AnimEnd = true;

    private GameObject mTargetJunk;

    private GameObject mTurretObj;

    /// <summary>
    /// Holds "Equip" after CreateTurret and "UnEquip" after TurrentUnEquip; MapTowerAnimationEnd
    /// branches on it, and TouchJunk refuses to fire while it is "UnEquip".
    /// </summary>
    private string mEquipState = string.Empty;

    private int mCurrentIndex;

    private int mAtt;

    private int mMagazine;

    private float mCoolTime;

    private float mDelay;

    private float mAutoTime;

    /// <summary>
    /// Shots fired in the current magazine; reset to 0 when it reaches mMagazine and when a new
    /// turret is created.
    /// </summary>
    private int mAttackCount;

    private bool mAttackState = true;

    private bool mCoolTimeState = true;

    public static csTurretController _instance;

    public csTurretController() {
    }

    private void Destroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Finds the component lazily on the play game controller's GameObject and caches it; returns
    /// null while that controller is not available.
    /// </summary>
    public static csTurretController GetTurretController()
    {
        if (_instance == null)
        {
            csPlayGameController csPlayGameController = csPlayGameController.GetPlayGameController();
            if (csPlayGameController != null)
            {
                _instance = csPlayGameController.gameObject.GetComponent<csTurretController>();
            }
        }
        return _instance;
    }

    /// <summary>
    /// Completes whichever transition mEquipState names; the IsInvoking check keeps a second
    /// AutoTouchSkill timer from being scheduled while one is pending.
    /// </summary>
    public void MapTowerAnimationEnd()
    {
        if (this.mEquipState == "Equip")
        {
            this.mTurretObj.transform.parent = this.mFieldTranform;
            if (!base.IsInvoking("AutoTouchSkill"))
            {
                base.Invoke("AutoTouchSkill", this.mAutoTime);
            }
        }
        else if (this.mEquipState == "UnEquip")
        {
            UnityEngine.Object.Destroy(this.mTurretObj);
        }
    }

    public void TurrentInit()
    {
        // The saved value is the turret index as text; empty or "N" means no turret, and any other
        // value must parse as an integer or int.Parse throws.
        string savedTurret = csPlayerSecure.GetInstance().GetString("CurrentTurret");
        if (savedTurret != string.Empty && savedTurret != "N")
        {
            this.mTowerAnim.SetTrigger("OpenDefault");
            this.mCurrentIndex = int.Parse(savedTurret);
            if (this.mTurretObj == null)
            {
                this.CreateTurret(this.mCurrentIndex);
            }
        }
        else
        {
            this.mTowerAnim.SetTrigger("OffDefault");
        }
    }

    public void TurrentUnEquip()
    {
        if (this.mTurretObj != null)
        {
            this.mEquipState = "UnEquip";
            // The turret goes back under mCreateTransform before the Off trigger, and
            // MapTowerAnimationEnd destroys it once it sees "UnEquip"; nothing happens when no
            // turret exists.
            this.mTurretObj.transform.parent = this.mCreateTransform;
            this.mTowerAnim.SetTrigger("Off");
        }
    }

    public void CreateTurret(int _index)
    {
        string playKey = string.Empty;
        if (_index == 0)
        {
            playKey = "Turret_01";
        }
        else if (_index == 1)
        {
            playKey = "Turret_02";
        }
        else if (_index == 2)
        {
            playKey = "Turret_03";
        }
        this.mCurrentIndex = _index;
        GameObject gameObjectFromPrefabString = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(playKey, "Machine");
        gameObjectFromPrefabString.transform.parent = this.mCreateTransform;
        gameObjectFromPrefabString.transform.localScale = Vector3.one;
        gameObjectFromPrefabString.transform.localPosition = Vector3.zero;
        this.mTurretObj = gameObjectFromPrefabString;
        this.mCurrentAnim = this.mTurretObj.GetComponentInChildren<Animator>();
        this.mAttackCount = 0;
        // Stats load before the state becomes "Equip" so mAutoTime is set when
        // MapTowerAnimationEnd schedules AutoTouchSkill.
        this.RefreshTurretData();
        this.mEquipState = "Equip";
        this.mTowerAnim.SetTrigger("Open");
    }

    /// <summary>
    /// Rebuilds all five stats for mCurrentIndex from the turret table plus saved upgrade levels,
    /// where an unsaved level counts as 0. Attack and magazine grow per level while cool time and
    /// auto time shrink. Example: index 0 reads row Turret01; with Att 10, LvAtt 2 and a saved
    /// level of 3, mAtt becomes 10 + 2 * 3 = 16.
    /// </summary>
    public void RefreshTurretData()
    {
        string prefix = "Turret0";
        string key = prefix + (this.mCurrentIndex + 1).ToString();
        csTableManager.TableKey_DicType tableKey_DicType_Turret = csTableManager.TableKey_DicType.TableKey_DicType_Turret;
        this.mAtt = int.Parse(csTableManager.GetInstance().GetDataFromTable(tableKey_DicType_Turret, key, "Att"));
        this.mMagazine = int.Parse(csTableManager.GetInstance().GetDataFromTable(tableKey_DicType_Turret, key, "Magazine"));
        this.mCoolTime = float.Parse(csTableManager.GetInstance().GetDataFromTable(tableKey_DicType_Turret, key, "CoolTime"));
        this.mDelay = float.Parse(csTableManager.GetInstance().GetDataFromTable(tableKey_DicType_Turret, key, "Delay"));
        this.mAutoTime = float.Parse(csTableManager.GetInstance().GetDataFromTable(tableKey_DicType_Turret, key, "AutoAtt"));
        string levelText = csPlayerSecure.GetInstance().GetString(key + "_Att_Level");
        if (levelText == string.Empty)
        {
            levelText = "0";
        }
        int level = int.Parse(levelText);
        this.mAtt += int.Parse(csTableManager.GetInstance().GetDataFromTable(tableKey_DicType_Turret, key, "LvAtt")) * level;
        levelText = csPlayerSecure.GetInstance().GetString(key + "_Magazine_Level");
        if (levelText == string.Empty)
        {
            levelText = "0";
        }
        level = int.Parse(levelText);
        this.mMagazine += int.Parse(csTableManager.GetInstance().GetDataFromTable(tableKey_DicType_Turret, key, "LvMagazine")) * level;
        levelText = csPlayerSecure.GetInstance().GetString(key + "_CoolTIme_Level");
        if (levelText == string.Empty)
        {
            levelText = "0";
        }
        level = int.Parse(levelText);
        this.mCoolTime -= float.Parse(csTableManager.GetInstance().GetDataFromTable(tableKey_DicType_Turret, key, "LvCoolTime")) * level;
        levelText = csPlayerSecure.GetInstance().GetString(key + "_AutoTime_Level");
        if (levelText == string.Empty)
        {
            levelText = "0";
        }
        level = int.Parse(levelText);
        this.mAutoTime -= float.Parse(csTableManager.GetInstance().GetDataFromTable(tableKey_DicType_Turret, key, "LvAutoAtt")) * level;
    }

    /// <summary>
    /// Indices 0 and 1 pick a random junk object; with an empty list Random.Range(0, 0) yields 0
    /// and the Count check stops the list being indexed. The method reschedules itself every
    /// mAutoTime seconds.
    /// </summary>
    private void AutoTouchSkill()
    {
        if (this.mCurrentIndex == 0 || this.mCurrentIndex == 1)
        {
            System.Collections.Generic.List<GameObject> junkList = csJunkController.GetJunkController().GetJunkList();
            int index = Random.Range(0, junkList.Count);
            if (junkList.Count > 0 && junkList[index] != null)
            {
                this.TouchJunk(junkList[index]);
            }
        }
        else if (this.mCurrentIndex == 2)
        {
        }
        if (!base.IsInvoking("AutoTouchSkill"))
        {
            base.Invoke("AutoTouchSkill", this.mAutoTime);
        }
    }

    /// <summary>
    /// Fires only when an animator exists, the turret is not being unequipped, both timers are
    /// clear and the index is not 2. Example with mMagazine 3: the third shot resets mAttackCount
    /// to 0 and blocks firing for mCoolTime seconds, and every shot blocks the next for mDelay
    /// seconds. Only index 1 deals mAtt damage.
    /// </summary>
    public void TouchJunk(GameObject _target)
    {
        if (this.mCurrentAnim != null && this.mEquipState != "UnEquip" && this.mAttackState && this.mCoolTimeState && this.mCurrentIndex != 2)
        {
            this.mAttackCount++;
            if (this.mMagazine <= this.mAttackCount)
            {
                this.mAttackCount = 0;
                this.mCoolTimeState = false;
                base.Invoke("CoolTimeStateTrue", this.mCoolTime);
            }
            this.mAttackState = false;
            base.Invoke("AttackStateTrue", this.mDelay);
            if (this.mCurrentIndex == 1)
            {
                csJunkBase component = _target.GetComponent<csJunkBase>();
                if (component != null)
                {
                    component.HitDamage(null, this.mAtt, false, string.Empty);
                }
            }
            else if (this.mCurrentIndex == 2)
            {
            }
        }
    }

    private void AttackStateTrue()
    {
        this.mAttackState = true;
    }

    private void CoolTimeStateTrue()
    {
        this.mCoolTimeState = true;
    }
}
