using System;
using UnityEngine;

/// <summary>
/// Holds the game's tips. Their shown flags come from the loaded character (PlayerController.tips)
/// and are saved by Persistenciator.
/// </summary>
[Serializable]
public class UTipManager : MonoBehaviour
{
	[NonSerialized] private static UTipManager instance;
	public cTip[] tips = new cTip[0];

	public static UTipManager getInstance() { return instance; }

	public virtual void Awake()
	{
		instance = this;
		if (PlayerController.tips == null) return;
		for (int i = 0; i < tips.Length && i < PlayerController.tips.Length; i++)
			tips[i].shown = PlayerController.tips[i];
	}
}
