using System;
using UnityEngine;

/// <summary>
/// Tells the web page about unlocked achievements: the award pop-up and the stat to record.
/// </summary>
[Serializable]
public class AchievementPopupManager
{
	[NonSerialized]
	public static AchievementPopupManager mInstance = new AchievementPopupManager();

	public virtual void SendUnityAward(AchievementPopupSide side, string imageName, string name)
	{
		Application.ExternalCall("AchievementModule.unityAward", side.ToString().ToLower(), imageName, name);
	}

	public virtual void SendStat(int id)
	{
		Application.ExternalCall("AchievementModule.sendStat", id);
	}
}
