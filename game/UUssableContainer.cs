using System;
using UnityEngine;

/// <summary>
/// An inventory slot: holds one item button as content, drawn over background (or
/// backgroundWithContent while it holds one).
/// </summary>
[Serializable]
public class UUssableContainer : UGUIObject
{
	public UClippedTexture background = new UClippedTexture();
	public UClippedTexture backgroundWithContent = new UClippedTexture();
	public ToolTipAlign tooltipAlign;
	public bool scaleContent;
	[NonSerialized] public UDraggableButton content;

	/// <summary>
	/// Takes the button as content, out of the container that held it; with scaleContent it is
	/// scaled to fit the slot.
	/// </summary>
	public virtual void adquire(UDraggableButton button)
	{
		UUssableContainer from = button.parent as UUssableContainer;
		if (from != null && from != this && from.content == button) from.content = null;
		content = button;
		addChild(button);
		button.anchor.anchoredTo = this;
		button.anchor.anchorX = 0;
		button.anchor.anchorY = 0;
		button.offset = Vector2.zero;
		if (scaleContent && button.getWidth() > 0 && button.getHeight() > 0)
			button.transform.localScale = new Vector3(getWidth() / button.getWidth(), getHeight() / button.getHeight(), 1);
		// The inventory follows its sheet: a bag slot stores the item at its place, an equipment
		// slot wears it (Equip reads the slot through the item's UI parent).
		Item item = button.getReference();
		if (UInventory.playerInventory == null || item == null) return;
		int bagIndex = Array.IndexOf(UInventory.getInstance().bag.slots, this);
		if (bagIndex >= 0) UInventory.playerInventory.addItem(item, bagIndex);
		else if (item is Equipment && !UInventory.playerInventory.Equip((Equipment)item)) UInventory.playerInventory.sendEquipmentToBag((Equipment)item);
	}

	public virtual void destroyContent()
	{
		if (content != null) content.destroy();
		content = null;
	}

	public virtual Item getContent()
	{
		return content != null ? content.getReference() : null;
	}

	/// <summary>
	/// Items carry no class or level restriction, so any player may take any item.
	/// </summary>
	public virtual bool IsPlayerRestrictionOK(Item item)
	{
		return true;
	}

	public override float getWidth() { return background.texture != null ? background.texture.width : 0; }
	public override float getHeight() { return background.texture != null ? background.texture.height : 0; }

	public override void render(Color parentColor)
	{
		GUI.color = parentColor * color;
		if (content != null && backgroundWithContent.texture != null) backgroundWithContent.render(rectum);
		else background.render(rectum);
		base.render(parentColor);
	}
}
