/*
 * Unlocks after both a male win and a female win have been recorded. Each TriggerFrom method
 * returns if the achievement is already unlocked, sets its flag, logs, and calls Trigger. Trigger
 * checks both flags, so the wins can come in either order. It is also public, so calling it with
 * both flags already set unlocks at once.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementGenderNeutral : Achievement
{
    public bool maleHaveWon;
    public bool femaleHaveWon;
    public virtual void TriggerFromMaleWins()
    {
        if(this.unlocked)
            return;
        maleHaveWon = true;
        Debug.Log("TriggerFromMaleWins");
        this.Trigger();
    }
    public virtual void TriggerFromFemaleWins()
    {
        if(this.unlocked)
            return;
        femaleHaveWon = true;
        Debug.Log("TriggerFromFemaleWins");
        this.Trigger();
    }
    public virtual void Trigger()
    {
        if(this.unlocked)
            return;
        if(!maleHaveWon)
            return;
        if(!femaleHaveWon)
            return;
        Debug.Log("unlock  AchievementGenderNeutral");
        Unlock();
    }
}
