/*
 * Adds the newly assigned points from each Trigger call to a running total and unlocks when it
 * reaches pointsAssignedNeeded (40 by default). For example, 30 then 10 unlocks, while 30 then 9
 * does not.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementTotallyWorthit : Achievement
{
    public int pointsAssignedCurrent;
    public int pointsAssignedNeeded;
    public AchievementTotallyWorthit()
    {
        pointsAssignedNeeded = 40;
    }
    public virtual void Trigger(int newPointsAssigned)
    {
        if(this.unlocked)
            return;
        pointsAssignedCurrent += newPointsAssigned;
        if(pointsAssignedCurrent < pointsAssignedNeeded)
            return;
        this.Unlock();
    }
}
