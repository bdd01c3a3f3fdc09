/*
 * Counts hits, one per Trigger call, and unlocks on the 1000th by default. Once unlocked, Trigger
 * returns at once, so hitsCurrent stops at that value.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementBully : Achievement
{
    public int hitsCurrent;
    public int hitsNeeded;
    public AchievementBully()
    {
        hitsNeeded = 1000;
    }
    public virtual void Trigger()
    {
        if(unlocked)
            return;
        ++hitsCurrent;
        if(hitsCurrent < hitsNeeded)
            return;
        this.Unlock();
    }
}
