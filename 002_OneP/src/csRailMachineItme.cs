/*
 * Runs one rail-side machine that acts on "Junk" objects inside its trigger; effects exist for
 * mIndex 1 to 4. MachineValueRefresh reads the saved state and level, charges energy, and turns
 * the device-table values into an effect strength. It then starts or stops the machine. While
 * running, Machine_n_Play repeats every 0.5 s, adding to each tracked junk's values or damaging
 * it. EnergyUse charges again after 180 s and then every 60 s. A failed charge saves the state as
 * "N" and stops the machine; a shortage found during refresh also opens an energy-charge popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csRailMachineItme : MonoBehaviour
{
    /// <summary>
    /// Selects the device row "RailDevice_&lt;n&gt;", the saved keys "Machine_&lt;n&gt;_State" and
    /// "Machine_&lt;n&gt;_Level", and the Machine_n_Play method that is scheduled.
    /// </summary>
    public int mIndex = 1;
    public csRailMachineController mController;

    public bool mIsPlay;

    public GameObject mOnEffect;
    /// <summary>
    /// Holds the junk currently inside the trigger, added only while mIsPlay is true and removed on
    /// exit.
    /// </summary>
    private List<GameObject> mColliderObj = new List<GameObject>();

    private float mMachine_1_Value;
    private float mMachine_2_Value;
    /// <summary>
    /// This one is an int because it is passed straight to HitDamage as flat damage.
    /// </summary>
    private int mMachine_3_Value;
    private float mMachine_4_Value;

    private bool mClickMe = false;

    /// <summary>
    /// Set back to true by StateReset 0.5 s after each refresh.
    /// </summary>
    private bool mClickState = true;

    /// <summary>
    /// Filled in by MachineValueRefresh; the play loops read its mSpeed, so a refresh must come
    /// before StartMachine.
    /// </summary>
    private csRailController mRailController;

    /// <summary>
    /// Set only when the first charge in a refresh fails; the count is SubEnergy's non-zero result
    /// and becomes the popup amount.
    /// </summary>
    private bool mShortageEnergy = false;
    private int mShortageCount = 0;

    private void Start()
    {
        if (mController == null)
        {
            // Falls back to the controller on the parent object when none is assigned.
            mController = transform.parent.GetComponent<csRailMachineController>();
        }
    }

    private void Update()
    {
        // The glow turns off once no junk is tracked; otherwise entries whose objects were
        // destroyed (they compare equal to null) are dropped.
        if (mColliderObj.Count == 0)
        {
            if (mOnEffect)
            {
                mOnEffect.SetActive(false);
            }
        }
        else
        {
            for (int j = 0; j < mColliderObj.Count; j++)
            {
                if (mColliderObj[j] == null)
                {
                    mColliderObj.RemoveAt(j);
                }
            }
        }
    }

    public void MachineValueRefresh()
    {
        // Cleared on each refresh so that only a shortage found in this call leads to the popup.
        mShortageEnergy = false;

        if (mRailController == null)
        {
            mRailController = csPlayGameController.GetPlayGameController().mRailController;
        }

        string isPlay = csPlayerSecure.GetInstance().GetString("Machine_" + mIndex + "_State");

        // Only "Y" counts as on; any other stored value, including an empty one, stops the
        // machine.
        if (isPlay == "Y")
        {
            int energy = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, "RailDevice_" + mIndex.ToString(), "Energy"));

            bool play = true;

            // A pending EnergyUse means the machine is already running, so refreshing it does not
            // charge again.
            if (!IsInvoking("EnergyUse"))
            {
                mShortageCount = csPlayGameController.GetPlayGameController().SubEnergy(energy);

                if (mShortageCount == 0)
                {
                    play = true;
                }
                else
                {
                    play = false;
                    mShortageEnergy = true;

                    csPlayerSecure.GetInstance().SetString("Machine_" + mIndex + "_State", "N");

                    mController.RefreshIList();
                }
            }
            else
            {
                play = true;
            }

            if (play)
            {
                // A stored level such as "Level_3" becomes "3"; a missing level counts as 1.
                string level = csPlayerSecure.GetInstance().GetString("Machine_" + mIndex + "_Level").Replace("Level_", string.Empty);

                if (level == string.Empty)
                {
                    level = "1";
                }

                int lv = int.Parse(level);
                float lvValue = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, "RailDevice_" + mIndex.ToString(), "LvValue"));

                float value = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, "RailDevice_" + mIndex.ToString(), "Value"));

                // Level 1 adds nothing. Example for machines 1, 2 and 4 with Value 5, LvValue 2
                // and level 3: 5 + 2 × 2 = 9, stored as 0.09. Machine 3 truncates both LvValue and
                // the result: Value 10, LvValue 2.5, level 3 gives 10 + 2 × 2 = 14.
                lv--;

                if (mIndex == 1)
                {
                    value = value + (lv * lvValue);
                    mMachine_1_Value = value * 0.01f;
                }
                else if (mIndex == 2)
                {
                    value = value + (lv * lvValue);
                    mMachine_2_Value = value * 0.01f;
                }
                else if (mIndex == 3)
                {
                    value = value + (lv * (int)lvValue);
                    mMachine_3_Value = (int)value;
                }
                else if (mIndex == 4)
                {
                    value = value + (lv * lvValue);
                    mMachine_4_Value = value * 0.01f;
                }

                StartMachine();
            }
            else
            {
                EndMachine(true);
            }
        }
        else
        {
            EndMachine();
        }

        // Runs 0.5 s after every refresh, whichever branch was taken.
        Invoke("StateReset", 0.5f);
    }

    private void StateReset()
    {
        mController.mPopupState = true;
        mClickState = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Junk"))
        {
            GameObject obj = other.gameObject;

            // Junk that enters while the machine is stopped is not tracked later, because enter
            // fires only once.
            if (!mColliderObj.Contains(obj) && mIsPlay)
            {
                mColliderObj.Add(obj);
                if (mOnEffect)
                {
                    mOnEffect.SetActive(true);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag.Equals("Junk"))
        {
            GameObject obj = other.gameObject;

            if (mColliderObj.Contains(obj))
            {
                mColliderObj.Remove(obj);
            }
        }
    }

    public void StartMachine()
    {
        mIsPlay = true;

        // These guards stop a refresh of a running machine from starting a second loop or
        // resetting the energy timer.
        if (!IsInvoking("Machine_" + mIndex + "_Play"))
        {
            Invoke("Machine_" + mIndex + "_Play", 0.5f);
        }

        if (!IsInvoking("EnergyUse"))
        {
            // The first charge is made in MachineValueRefresh; this one follows after 180 s.
            Invoke("EnergyUse", 180);
        }
    }

    public void EndMachine(bool _refresh = false)
    {
        mIsPlay = false;

        if (IsInvoking("Machine_" + mIndex + "_Play"))
        {
            CancelInvoke("Machine_" + mIndex + "_Play");
        }

        if (IsInvoking("EnergyUse"))
        {
            CancelInvoke("EnergyUse");
        }

        // Taken before MachineStart, which refreshes this machine again and clears it.
        bool shortage = mShortageEnergy;

        // Used when energy runs out: saves the machine as off before telling the controller to
        // start machines again.
        if (_refresh)
        {
            csPlayerSecure.GetInstance().SetString("Machine_" + mIndex + "_State", "N");
            mController.MachineStart();
        }
        
        if (shortage)
        {
            // Rounds up to a multiple of ten: 23 gives remainder 3, so (2 + 1) × 10 = 30; 40 stays
            // 40.
            float count = mShortageCount % 10;

            if (count > 0)
            {
                int num = mShortageCount / 10;

                num++;

                mShortageCount = num * 10;
            }

            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupEnergyCharge(mShortageCount);
        }
    }

    private void EnergyUse()
    {
        int energy = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, "RailDevice_" + mIndex.ToString(), "Energy"));

        int count = csPlayGameController.GetPlayGameController().SubEnergy(energy);

        // Each successful charge books the next one 60 s later; any non-zero result stops the
        // machine and saves it as off.
        if (count == 0)
        {
            Invoke("EnergyUse", 60);
        }
        else
        {
            EndMachine(true);
        }
    }

    private void Machine_1_Play()
    {
        // Effects apply only while the rail moves; the loop reschedules itself while mIsPlay is
        // true, and EndMachine clears that flag and cancels the loop.
        if (mIsPlay && mRailController.mSpeed != 0.0f)
        {
            for (int j = 0; j < mColliderObj.Count; j++)
            {
                if (mColliderObj[j] != null)
                {
                    // Adds the fraction on every tick, e.g. 0.09 every 0.5 s to mMatCountAddValue.
                    mColliderObj[j].GetComponent<csJunkBase>().mMatCountAddValue += mMachine_1_Value;
                }
            }
        }

        if (mIsPlay && !IsInvoking("Machine_1_Play"))
        {
            Invoke("Machine_1_Play", 0.5f);
        }
    }

    private void Machine_2_Play()
    {
        if (mIsPlay && mRailController.mSpeed != 0.0f)
        {
            for (int j = 0; j < mColliderObj.Count; j++)
            {
                if (mColliderObj[j] != null)
                {
                    int maxHP = mColliderObj[j].GetComponent<csJunkBase>().mMaxHP;
                    // Damage is max HP times the fraction, rounded up: 150 × 0.09 = 13.5 gives 14.
                    int value = (int)Mathf.Ceil((float)maxHP * mMachine_2_Value);

                    mColliderObj[j].GetComponent<csJunkBase>().HitDamage(null, value, false, string.Empty);
                }
            }

            if (!IsInvoking("Machine_2_Play"))
            {
                Invoke("Machine_2_Play", 0.5f);
            }
        }

        if (mIsPlay && !IsInvoking("Machine_2_Play"))
        {
            Invoke("Machine_2_Play", 0.5f);
        }
    }

    private void Machine_3_Play()
    {
        if (mIsPlay && mRailController.mSpeed != 0.0f)
        {
            for (int j = 0; j < mColliderObj.Count; j++)
            {
                if (mColliderObj[j] != null)
                {
                    // Flat damage of the machine 3 value on every tick, whatever the junk's HP.
                    mColliderObj[j].GetComponent<csJunkBase>().HitDamage(null, mMachine_3_Value, false, string.Empty);
                }
            }
        }

        if (mIsPlay && !IsInvoking("Machine_3_Play"))
        {
            Invoke("Machine_3_Play", 0.5f);
        }
    }

    private void Machine_4_Play()
    {
        if (mIsPlay && mRailController.mSpeed != 0.0f)
        {
            for (int j = 0; j < mColliderObj.Count; j++)
            {
                if (mColliderObj[j] != null)
                {
                    // Adds the machine 4 fraction to mCoreFindPerAdd on every tick while the junk
                    // stays inside.
                    mColliderObj[j].GetComponent<csJunkBase>().mCoreFindPerAdd += mMachine_4_Value;
                }
            }
        }

        if (mIsPlay && !IsInvoking("Machine_4_Play"))
        {
            Invoke("Machine_4_Play", 0.5f);
        }
    }
}
