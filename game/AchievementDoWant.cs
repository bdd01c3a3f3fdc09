/*
 * Counts items bought, one per Trigger call, and unlocks when itemsBoughtCurrent reaches
 * itemsBoughtNeeded (50 by default). Calls after unlocking return before counting.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementDoWant : Achievement
{
    public int itemsBoughtCurrent;
    public int itemsBoughtNeeded;
    public AchievementDoWant()
    {
        itemsBoughtNeeded = 50;
    }
    public virtual void Trigger()
    {
        if(unlocked)
            return;
        ++itemsBoughtCurrent;
        if(itemsBoughtCurrent < itemsBoughtNeeded)
            return;
        this.Unlock();
    }
}
