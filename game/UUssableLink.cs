using System;
using UnityEngine;

/// <summary>
/// A quickbar slot button: shows the icon of what its slot of the player's quickbar holds, and a
/// click opens the QuickbarSelect picker to choose it. CONTADOR counts the links ready; the save
/// waits for all 12.
/// </summary>
[Serializable]
public class UUssableLink : UButton
{
	[NonSerialized] public static int CONTADOR;
	[NonSerialized] private static UnityScript.Lang.Array links = new UnityScript.Lang.Array();
	public int position;
	public bool acceptsMainAction;

	public static UnityScript.Lang.Array getLinks() { return links; }

	public static void updateLinks()
	{
		for (int i = 0; i < links.length; i++)
			((UUssableLink)links[i]).refresh();
	}

	public override void initialize()
	{
		base.initialize();
		PlayerInventory.getInventory().initializeQuickbar();
		links.Push(this);
		CONTADOR++;
		refresh();
	}

	public virtual void OnDestroy()
	{
		if (initialized)
		{
			links.Remove(this);
			CONTADOR--;
		}
	}

	private UssableLink slot()
	{
		return PlayerInventory.getInventory().getQuickbarSlots()[position];
	}

	public virtual int getPosition() { return position; }
	public virtual Ussable getReference() { return slot().ussableReference; }

	/// <summary>
	/// Sets the slot's reference and its command, coded as the save codes them: attack, spell, or
	/// 2 for an item.
	/// </summary>
	public virtual void setReference(Ussable reference)
	{
		slot().ussableReference = reference;
		slot().cmd = reference == QuickbarSelect.attackReference ? CommandList.CMD_GUARD_DELIMITER : (reference is Spell ? CommandList.CMD_SPELL : 2);
		refresh();
	}

	public virtual bool isAttack()
	{
		return slot().cmd == CommandList.CMD_GUARD_DELIMITER;
	}

	public virtual int getSpellID()
	{
		return Array.IndexOf(PlayerInventory.getInventory().spells, getReference() as Spell);
	}

	public virtual void refresh()
	{
		Ussable reference = getReference();
		content.texture = reference != null ? reference.guiImage : null;
	}

	public override void OnClick(UGUIObject obj)
	{
		QuickbarSelect.getInstance().showOptions(this);
	}
}
