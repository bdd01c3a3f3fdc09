/*
 * Unlocks on the first Trigger call; later calls return because unlocked is already set.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementSilentDungeon : Achievement
{
    public virtual void Trigger()
    {
        if(unlocked)
            return;
        this.Unlock();
    }
}
