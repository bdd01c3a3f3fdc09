/*
 * Counts swamp troll kills, one per Trigger call, and unlocks when swampTrollsKilledCurrent
 * reaches swampTrollsKilledNeeded (70 by default). Once unlocked, Trigger returns before the
 * counter changes.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementTheBiggerTheyAre : Achievement
{
    public int swampTrollsKilledCurrent;
    public int swampTrollsKilledNeeded;
    public AchievementTheBiggerTheyAre()
    {
        swampTrollsKilledNeeded = 70;
    }
    public virtual void Trigger()
    {
        if(unlocked)
            return;
        ++swampTrollsKilledCurrent;
        if(swampTrollsKilledCurrent < swampTrollsKilledNeeded)
            return;
        this.Unlock();
    }
}
