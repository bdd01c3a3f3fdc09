/*
 * Unlocks when a Trigger call passes a level at or above levelNeeded (75 by default). It checks
 * the level passed in and stores no progress.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementLevelUp : Achievement
{
    public int levelNeeded;
    public AchievementLevelUp()
    {
        levelNeeded = 75;
    }
    public virtual void Trigger(int levelCurrent)
    {
        if(this.unlocked)
            return;
        if(levelCurrent < levelNeeded)
            return;
        this.Unlock();
    }
}
