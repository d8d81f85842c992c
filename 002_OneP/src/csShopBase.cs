/*
 * Shop screen base that child classes override to refresh their lists.
 */
using UnityEngine;
using UnityEngine.UI;

public class csShopBase : csEventListener
{
    public virtual void RefreshList() { }
}
