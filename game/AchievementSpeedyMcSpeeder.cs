/*
 * Unlocks when enemiesToEliminate kills (10 by default) land within timeLapse seconds (5 by
 * default) of the first kill of a run. Trigger starts the timer if none is running and then counts
 * the kill. Update must be called each frame so the window can expire: it counts the timer down
 * and clears the kill count when the timer falls below zero.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementSpeedyMcSpeeder : Achievement
{
    public float timeLapse;
    public int enemiesToEliminate;
    private float timeCurrent;
    private int enemiesKilledCurrent;
    public AchievementSpeedyMcSpeeder()
    {
        timeLapse = 5f;
        enemiesToEliminate = 10;
    }
    public virtual void Update()
    {
        if(this.unlocked)
            return;
        if(timeCurrent > 0)
        {
            timeCurrent -= Time.deltaTime;
            if(timeCurrent < 0)
            {
                timeCurrent = 0;
                enemiesKilledCurrent = 0;
            }
        }
    }
    public virtual void Trigger()
    {
        if(this.unlocked)
            return;
        if(timeCurrent <= 0)
        {
            timeCurrent = timeLapse;
        }
        ++enemiesKilledCurrent;
        if(enemiesKilledCurrent < enemiesToEliminate)
            return;
        this.Unlock();
    }
}
