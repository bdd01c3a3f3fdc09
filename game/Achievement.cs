/*
 * Base class for the achievement types. Subclasses track progress and call Unlock, which shows the
 * award popup with the configured side, image and name, sends the id as a stat, and then sets
 * unlocked.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class Achievement
{
    public bool unlocked;
    public int id;
    public string name;
    public AchievementPopupSide popupSideToAppear;
    public string imageName;
    public Achievement()
    {
        name = "Unknown achievement";
        popupSideToAppear = AchievementPopupSide.RIGHT;
        imageName = "righteousquest_firstswordcard.png";
    }
    public virtual void Unlock()
    {
        AchievementPopupManager.mInstance.SendUnityAward(popupSideToAppear, imageName, name);
        AchievementPopupManager.mInstance.SendStat(id);
        unlocked = true;
    }
}
