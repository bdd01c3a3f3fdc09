/*
 * Unlocks once both the serpent kill and the dragon kill have been reported, in any order and over
 * separate calls. Trigger only sets the flags and never clears them, so Trigger(true, false)
 * followed by Trigger(false, true) unlocks.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementFallOfTheElders : Achievement
{
    public bool nightstalkingSerpentKilled;
    public bool habaneroDragonKilled;
    public virtual void Trigger(bool serpent, bool dragon)
    {
        if(unlocked)
            return;
        if(serpent)
        {
            nightstalkingSerpentKilled = true;
        }
        if(dragon)
        {
            habaneroDragonKilled = true;
        }
        if(nightstalkingSerpentKilled && habaneroDragonKilled)
        {
            this.Unlock();
        }
    }
}
