/*
 * Counts potions given, one per Trigger call, and unlocks when potionsGivedCurrent reaches
 * potionsGivedNeeded (10 by default). After unlocking, calls return without counting.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementGenerous : Achievement
{
    public int potionsGivedCurrent;
    public int potionsGivedNeeded;
    public AchievementGenerous()
    {
        potionsGivedNeeded = 10;
    }
    public virtual void Trigger()
    {
        if(this.unlocked)
            return;
        ++potionsGivedCurrent;
        if(potionsGivedCurrent < potionsGivedNeeded)
            return;
        this.Unlock();
    }
}
