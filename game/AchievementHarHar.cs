/*
 * Counts chests opened, one per Trigger call, and unlocks when chestOpenedCurrent reaches
 * chestOpenedNeeded (15 by default). Calls after unlocking return before counting.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementHarHar : Achievement
{
    public int chestOpenedCurrent;
    public int chestOpenedNeeded;
    public AchievementHarHar()
    {
        chestOpenedNeeded = 15;
    }
    public virtual void Trigger()
    {
        if(unlocked)
            return;
        ++chestOpenedCurrent;
        if(chestOpenedCurrent < chestOpenedNeeded)
            return;
        this.Unlock();
    }
}
