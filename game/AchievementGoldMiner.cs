/*
 * Unlocks when a Trigger call passes a gold total of at least goldNeeded (100000 by default). It
 * checks the amount passed in and keeps no count of its own.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementGoldMiner : Achievement
{
    public int goldNeeded;
    public AchievementGoldMiner()
    {
        goldNeeded = 100000;
    }
    public virtual void Trigger(int currentGold)
    {
        if(this.unlocked)
            return;
        if(currentGold < goldNeeded)
            return;
        this.Unlock();
    }
}
