/*
 * Adds the strength, magic and range amounts from each Trigger call to running totals, and unlocks
 * once all three totals reach perAttrNeeded (15 by default). For example, (15,0,0) followed by
 * (0,10,15) leaves magic at 10, still 5 short.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementJackOfAllTrades : Achievement
{
    public int attrStrengthCurrent;
    public int attrMagicCurrent;
    public int attrRangeCurrent;
    public int perAttrNeeded;
    public AchievementJackOfAllTrades()
    {
        perAttrNeeded = 15;
    }
    public virtual void Trigger(int str, int mag, int ran)
    {
        if(unlocked)
            return;
        attrStrengthCurrent += str;
        attrMagicCurrent += mag;
        attrRangeCurrent += ran;
        if(attrStrengthCurrent < perAttrNeeded)
            return;
        if(attrMagicCurrent < perAttrNeeded)
            return;
        if(attrRangeCurrent < perAttrNeeded)
            return;
        this.Unlock();
    }
}
