/*
 * Counts powers cast, one per Trigger call, and unlocks when powersCastedCurrent reaches
 * powersCastedNeeded (100 by default). Calls after unlocking return before counting.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementBurningMana : Achievement
{
    public int powersCastedCurrent;
    public int powersCastedNeeded;
    public AchievementBurningMana()
    {
        powersCastedNeeded = 100;
    }
    public virtual void Trigger()
    {
        if(unlocked)
            return;
        ++powersCastedCurrent;
        if(powersCastedCurrent < powersCastedNeeded)
            return;
        this.Unlock();
    }
}
