/*
 * Unlocks when one Trigger call reports at least killsAtTheSameTimeNeeded kills at once (5 by
 * default). Nothing adds up between calls, so 4 kills and then 4 more does not unlock.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementAndThenThereWereNone : Achievement
{
    public int killsAtTheSameTimeNeeded;
    public AchievementAndThenThereWereNone()
    {
        killsAtTheSameTimeNeeded = 5;
    }
    public virtual void Trigger(int killsAtTheSameTime)
    {
        if(this.unlocked)
            return;
        if(killsAtTheSameTime < killsAtTheSameTimeNeeded)
            return;
        this.Unlock();
    }
}
