/*
 * Holds the gear type enumeration: a zero default plus five numbered gears.
 */
using UnityEngine;


public class GameInfo
{
    public enum GearType
    {
        GearType_Default = 0,
        GearType_1,
        GearType_2,
        GearType_3,
        GearType_4,
        GearType_5,
    };
}
