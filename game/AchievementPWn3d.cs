/*
 * Counts deaths, one per Trigger call, and unlocks when diedTimesCurrent reaches diedTimesNeeded
 * (10 by default). After that, Trigger returns without counting.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementPWn3d : Achievement
{
    public int diedTimesCurrent;
    public int diedTimesNeeded;
    public AchievementPWn3d()
    {
        diedTimesNeeded = 10;
    }
    public virtual void Trigger()
    {
        if(this.unlocked)
            return;
        ++diedTimesCurrent;
        if(diedTimesCurrent < diedTimesNeeded)
            return;
        this.Unlock();
    }
}
