/*
 * Counts boss kills, one per Trigger call, and unlocks when bossesKilledCurrent reaches
 * bossesKilledNeeded (6 by default). After that, Trigger returns before counting.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementBossman : Achievement
{
    public int bossesKilledCurrent;
    public int bossesKilledNeeded;
    public AchievementBossman()
    {
        bossesKilledNeeded = 6;
    }
    public virtual void Trigger()
    {
        if(this.unlocked)
            return;
        ++bossesKilledCurrent;
        if(bossesKilledCurrent < bossesKilledNeeded)
            return;
        this.Unlock();
    }
}
