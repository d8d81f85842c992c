/*
 * Holds the fixed play rectangle, x from -5.2 to 5.2 and y from -1.5 to 0.75. Static helpers pick
 * random drop points inside it, test whether a point lies in it, and clamp a point onto it.
 */
using UnityEngine;

public class csFieldInfoController
{
    static float mEnableFieldLeft = -5.2f;
    static float mEnableFieldRight = 5.2f;
    static float mEnableFieldTop = 0.75f;
    static float mEnableFieldDown = -1.5f;

    public static Vector2 GetRandJunkDropPosition()
    {
        // x is drawn inside the field and then adjusted by JunkPositionSetting. The y range is
        // passed top first, and the result lies between -1.5 and 0.75.
        float retRandX = UnityEngine.Random.Range(mEnableFieldLeft, mEnableFieldRight);
        retRandX = csJunkController.GetJunkController().JunkPositionSetting(retRandX);
        float retRandY = UnityEngine.Random.Range(mEnableFieldTop, mEnableFieldDown);

        return new Vector2(retRandX, retRandY);
    }

    public static bool IsEnableRobotField(Vector2 _pos)
    {
        // Points exactly on an edge count as inside.
        if (mEnableFieldLeft > _pos.x
            || mEnableFieldRight < _pos.x
            || mEnableFieldTop < _pos.y
            || mEnableFieldDown > _pos.y)
        {
            return false;
        }

        return true;
    }

    public static Vector2 GetConvertEnableField(Vector2 _pos)
    {
        // Clamps each axis separately, so (6, -2) becomes (5.2, -1.5) and an inside point is
        // returned unchanged.
        Vector2 retPos = _pos;

        if (mEnableFieldLeft > _pos.x)
        {
            retPos.x = mEnableFieldLeft;
        }

        if (mEnableFieldRight < _pos.x)
        {
            retPos.x = mEnableFieldRight;
        }

        if (mEnableFieldTop < _pos.y)
        {
            retPos.y = mEnableFieldTop;
        }

        if (mEnableFieldDown > _pos.y)
        {
            retPos.y = mEnableFieldDown;
        }

        return retPos;
    }
}
