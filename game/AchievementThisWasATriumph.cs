/*
 * Counts portals traveled, one per Trigger call, and unlocks on reaching portalsTraveledNeeded (25
 * by default), so the 25th trip unlocks. Later calls return without counting.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementThisWasATriumph : Achievement
{
    public int portalsTraveledCurrent;
    public int portalsTraveledNeeded;
    public AchievementThisWasATriumph()
    {
        portalsTraveledNeeded = 25;
    }
    public virtual void Trigger()
    {
        if(unlocked)
            return;
        ++portalsTraveledCurrent;
        if(portalsTraveledCurrent < portalsTraveledNeeded)
            return;
        this.Unlock();
    }
}
