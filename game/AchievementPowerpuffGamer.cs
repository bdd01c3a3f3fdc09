/*
 * Scans the spells passed in and unlocks once powersQuantity of them (5 by default) are at level
 * powersLevelNeeded (4 by default) or higher. Nothing carries over between calls: each Trigger
 * recounts its own array and stops at the spell that reaches the quota.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementPowerpuffGamer : Achievement
{
    public int powersQuantity;
    public int powersLevelNeeded;
    public AchievementPowerpuffGamer()
    {
        powersQuantity = 5;
        powersLevelNeeded = 4;
    }
    public virtual void Trigger(Spell[] powers)
    {
        if(this.unlocked)
            return;
        int nVarCounter = 0;
        int i = 0;
        for(i = 0; i < Extensions.get_length(powers); ++i)
        {
            if(powers[i].level >= powersLevelNeeded)
            {
                ++nVarCounter;
                if(nVarCounter >= powersQuantity)
                {
                    this.Unlock();
                    return;
                }
            }
        }
    }
}
