/*
 * Holds the shared lifecycle of a scroll: Activate ends any scroll already active, marks this one
 * active, records it on the player and briefly blocks actions, and Update runs Execute each frame
 * until activeTime seconds pass, then calls Deactivate.
 */
using UnityEngine;

public class ScrollBase : MonoBehaviour
{
	protected bool isActive;

	protected float elapsedTime;

	public float activeTime;

	public ItemBase usedItem;
	private bool shouldAttack;

	public ScrollBase()
	{
		activeTime = 30;
		shouldAttack = true;
	}
	
	public virtual void Activate(ItemBase item)
	{
		shouldAttack = true;
		PlayerController.GetPlayerRef().EnableAction(false);
		// Also runs when the active scroll is this one, so reusing it restarts its timer from
		// zero.
		if (PlayerController.GetPlayerRef().activeScroll != null)
		{
			PlayerController.GetPlayerRef().activeScroll.Deactivate();
		}
		this.isActive = true;
		this.usedItem = item;
		GUIRefresh.Get().ShowActiveScroll(item, activeTime);
		PlayerController.GetPlayerRef().activeScroll = this;
		UChest.GetChest().Open(false);
		ScrollIconFactory.Instance.LearnScroll(item.itemID);
		// Actions return 0.3 seconds later through the coroutine.
		StartCoroutine(TimedEnableAttack());
	}

	public virtual void Deactivate()
	{
		isActive = false;
		elapsedTime = 0;
		PlayerController.GetPlayerRef().activeScroll = null;
	}

	public virtual void Update()
	{
		if (isActive)
		{
			Execute();
			elapsedTime += Time.deltaTime;
			if (elapsedTime > activeTime)
			{
				Deactivate();
			}
		}
	}
	
	public virtual void Execute()
	{

	}

	public virtual bool IsActive()
	{
		return isActive;
	}

	public virtual System.Collections.IEnumerator TimedEnableAttack()
	{
		yield return new WaitForSeconds(0.3f);
		PlayerController.GetPlayerRef().EnableAction(shouldAttack);
	}
}
