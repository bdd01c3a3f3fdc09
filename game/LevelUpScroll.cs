/*
 * Forces one player level-up, then ends the scroll in the same call.
 */
using UnityEngine;

public class LevelUpScroll : ScrollBase
{
	public LevelUpScroll()
	{
	}

	public override void Activate(ItemBase item)
	{
		base.Activate(item);
		PlayerController.GetPlayerRef().forceLevelUp();
		Deactivate();
	}
}
