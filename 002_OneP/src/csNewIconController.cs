/*
 * Keeps the "new" badges on six menu buttons in line with saved Y/N flags. Start reads each flag
 * and shows or hides its badge. The setter methods change a badge and write its flag back, so the
 * next Start restores the same state. GetNewIconController finds the component on the play
 * controller's GameObject the first time it is asked and then returns the cached copy.
 */
using UnityEngine;

public class csNewIconController : MonoBehaviour
{
    public GameObject       mStorageIcon;
    public GameObject       mMenuIcon;
    public GameObject       mRobotIcon;
    public GameObject       mGearIcon;
    public GameObject       mLogIcon;
    public GameObject       mMapIcon;

    /// <summary>
    /// Cached instance that GetNewIconController fills the first time it is called.
    /// </summary>
    public static csNewIconController _instance = null;

    void Destroy()
    {
        // Setting this to null makes the next GetNewIconController call search the play controller
        // again.
        _instance = null;
    }

    public static csNewIconController GetNewIconController()
    {
        // Returns null when no play controller is found or its GameObject has no
        // csNewIconController component.
        if (_instance == null)
        {
            csPlayGameController temp = csPlayGameController.GetPlayGameController();
            if (temp != null)
            {
                _instance = temp.gameObject.GetComponent<csNewIconController>();
            }
        }

        return _instance;
    } 

    // Use this for initialization
    void Start ()
    {
        //상자
        string stroageState = csPlayerSecure.GetInstance().GetString("StorageNewIconState");
        // For the first four badges, any value other than "Y", empty included, hides the badge and
        // writes "N" back through its setter.
        if (stroageState == "Y")
        {
            StorageNewIconState(true);
        }
        else
        {
            StorageNewIconState(false);
        }

        //메뉴
        string menuState = csPlayerSecure.GetInstance().GetString("MenuNewIconState");
        if (menuState == "Y")
        {
            MenuNewIconState(true);
        }
        else
        {
            MenuNewIconState(false);
        }

        //로봇
        string robotState = csPlayerSecure.GetInstance().GetString("RobotNewIconState");
        if (robotState == "Y")
        {
            RobotNewIconState(true);
        }
        else
        {
            RobotNewIconState(false);
        }

        //어셈블블락
        string assemblyState = csPlayerSecure.GetInstance().GetString("GearNewIconState");
        if (assemblyState == "Y")
        {
            GearNewIconState(true);
        }
        else
        {
            GearNewIconState(false);
        }

        //로그
        string logState = csPlayerSecure.GetInstance().GetString("LogNewIconState");
        // The log and map badges are switched directly rather than through their setters, so their
        // saved flags are not rewritten at start.
        if (logState == "Y")
        {
            mLogIcon.SetActive(true);
        }
        else
        {
            mLogIcon.SetActive(false);
        }

        //맵
        string mapState = csPlayerSecure.GetInstance().GetString("MapNewIconState");
        if (mapState == "Y")
        {
            mMapIcon.SetActive(true);
        }
        else
        {
            mMapIcon.SetActive(false);
        }
    }

    public void StorageNewIconState(bool _state)
    {
        // Each setter pairs SetActive with the matching "Y"/"N" write, so the badge and its saved
        // flag change together.
        mStorageIcon.SetActive(_state);
        if (_state)
        {
            csPlayerSecure.GetInstance().SetString("StorageNewIconState", "Y");
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("StorageNewIconState", "N");
        }
    }

    public void MenuNewIconState(bool _state)
    {
        mMenuIcon.SetActive(_state);
        if (_state)
        {
            csPlayerSecure.GetInstance().SetString("MenuNewIconState", "Y");
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("MenuNewIconState", "N");
        }
    }

    public void RobotNewIconState(bool _state)
    {
        mRobotIcon.SetActive(_state);
        if (_state)
        {
            csPlayerSecure.GetInstance().SetString("RobotNewIconState", "Y");
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("RobotNewIconState", "N");
        }
    }

    public void GearNewIconState(bool _state)
    {
        mGearIcon.SetActive(_state);
        if (_state)
        {
            csPlayerSecure.GetInstance().SetString("GearNewIconState", "Y");
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("GearNewIconState", "N");
        }
    }

    public void LogNewIconState(bool _state)
    {
        mLogIcon.SetActive(_state);
        if (_state)
        {
            csPlayerSecure.GetInstance().SetString("LogNewIconState", "Y");
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("LogNewIconState", "N");
        }
    }

    public void MapNewIconState(bool _state)
    {
        mMapIcon.SetActive(_state);
        if (_state)
        {
            csPlayerSecure.GetInstance().SetString("MapNewIconState", "Y");
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("MapNewIconState", "N");
        }
    }
}
