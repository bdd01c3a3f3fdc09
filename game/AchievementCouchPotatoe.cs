/*
 * Accumulates frame time toward a play-time threshold and unlocks the achievement once the
 * threshold is reached.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementCouchPotatoe : Achievement
{
    public float timePlayingCurrent;
    public float timePlayingNeeded;
    private float pendingTime;
    public AchievementCouchPotatoe()
    {
        timePlayingNeeded = 864000;
    }
    /// <summary>
    /// Meant to run every frame; 864000 seconds is 240 hours of play.
    /// </summary>
    public virtual void Trigger()
    {
        if(this.unlocked)
            return;
        pendingTime += Time.deltaTime;
        // Only whole seconds move into the total. For example, a pendingTime of 1.008 adds 1 and
        // keeps 0.008.
        float wholeSeconds = Mathf.Floor(pendingTime);
        timePlayingCurrent += wholeSeconds;
        pendingTime -= wholeSeconds;
        if(timePlayingCurrent < timePlayingNeeded)
            return;
        this.Unlock();
    }
}
