/*
 * Counts destroyed barrels, one per Trigger call, and unlocks when barrelsDestroyedCurrent reaches
 * barrelsDestroyedNeeded (50 by default), so the 50th call unlocks. Later calls return at once.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementItsLikeDonkeyKong : Achievement
{
    public int barrelsDestroyedCurrent;
    public int barrelsDestroyedNeeded;
    public AchievementItsLikeDonkeyKong()
    {
        barrelsDestroyedNeeded = 50;
    }
    public virtual void Trigger()
    {
        if(unlocked)
            return;
        ++barrelsDestroyedCurrent;
        if(barrelsDestroyedCurrent < barrelsDestroyedNeeded)
            return;
        this.Unlock();
    }
}
