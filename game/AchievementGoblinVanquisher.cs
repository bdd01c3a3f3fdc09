/*
 * Counts goblin kills, one per Trigger call, and unlocks on reaching goblinsToKillNeeded (50 by
 * default). The counter stops once unlocked, because Trigger returns first.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementGoblinVanquisher : Achievement
{
    public int goblinsKilledCurrent;
    public int goblinsToKillNeeded;
    public AchievementGoblinVanquisher()
    {
        goblinsToKillNeeded = 50;
    }
    public virtual void Trigger()
    {
        if(this.unlocked)
            return;
        ++goblinsKilledCurrent;
        if(goblinsKilledCurrent < goblinsToKillNeeded)
            return;
        this.Unlock();
    }
}
