/*
 * Records which of the knight, thug and sorcerer classes have been played. Each TriggerFromClass
 * method sets its flag and then calls the virtual Trigger, which does no work in this class and
 * can be overridden.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementClassAct : Achievement
{
    public bool knightPlayed;
    public bool thugPlayed;
    public bool sorcererPlayed;
    public virtual void TriggerFromClassKnight()
    {
        knightPlayed = true;
        this.Trigger();
    }
    public virtual void TriggerFromClassThug()
    {
        thugPlayed = true;
        this.Trigger();
    }
    public virtual void TriggerFromClassSorcerer()
    {
        sorcererPlayed = true;
        this.Trigger();
    }
    public virtual void Trigger()
    {
    }
}
