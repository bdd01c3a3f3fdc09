/*
 * A stackable potion item that applies its effect to the player who uses it. Each use sends the
 * effect only to the player's own components and takes one from the quantity. It removes the item
 * from the inventory when the last one is used and tells the game report whether a health or mana
 * potion was taken. initialize sets the sale value and potion kind from the generation name and
 * quality. initializeEffect builds a self-targeting effect, and applyEffectModifiers, which needs
 * that effect, fills in its modifiers.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Consumable : Item {
	public Effect effect  ;
	
	/// <summary>
	/// Potion kind set only by initialize from the generation name; it decides which game report
	/// call a use makes.
	/// </summary>
	private Zalvonor zalvonor  =  Zalvonor.None ;

	public override void  use (){
		// With none left, nothing is sent and the quantity is not touched.
		if (quantity <= 0)
		{
			return ;
		}
		base.use();
		// Apply effect to itself
		effect.SetTargetsOnlyFromCharacter(((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).components);
		// Send effect
		((EntityMain) PlayerController.getPlayer().GetComponent(typeof(EntityMain))).SendEffect(effect);
		
		// Consume
		quantity -- ;
		
		// Remove if it is empty
		if (quantity == 0)
		{
			// Using the last one (quantity 1 becomes 0) removes this item from every inventory
			// location.
			PlayerInventory.getInventory().removeItem(this,RemoveItemFrom.EVERYWHERE);
		}
		// Adust zalvonor
		if (zalvonor ==  Zalvonor.Health) {
			((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).gameReport.TakePotionHealth();
		}
		else if (zalvonor ==  Zalvonor.Mana) {
			((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).gameReport.TakePotionMana();
		}
	}

	public override UssableTypes getType (){
		return UssableTypes.POTION ;
	}

	public override Item Clone (){
		var result  =  new Consumable()  ;
		CloneProperties(result);
		
		base.CloneProperties(result);
		return result ;
	}

	protected virtual void  CloneProperties ( Consumable itemToClone  ){
		itemToClone.effect  =  effect ;
	}

	public override bool initialize ( ItemGenerationData gd  ,  int qualityLevel  ,  System.String qualityName  ,  eStats mainAttribute  ,  int playerLevel  ,  float max  ){
		base.initialize(gd,qualityLevel,qualityName,mainAttribute,playerLevel,max);
		
		allowInQuickbar  =  true ;
		stackable  =  true ;
		// Value depends on name and quality: a health potion is worth 50 at quality 10, 100 at 11
		// and 200 otherwise, and a mana potion 30, 60 and 90.
		if (gd.name ==  "Health Potion"){
			if (qualityLevel == 10)
			{
				value  =  50 ;
			}
			else if (qualityLevel == 11) {
				value  =  100 ;
			}
			else 
			{
				value  =  200 ;
			}
			zalvonor  =  Zalvonor.Health ;
		}
		else if (gd.name ==  "Mana Potion"){
			if (qualityLevel == 10)
			{
				value  =  30 ;
			}
			else if (qualityLevel == 11) {
				value  =  60 ;
			}
			else 
			{
				value  =  90 ;
			}
			zalvonor  =  Zalvonor.Mana ;
		}
		else 
		{
			zalvonor  =  Zalvonor.None ;
		}
		return false ;
	}

	protected override void initializeEffect ( EffectData eff  ){
		if(this.getType() == UssableTypes.SCROLL)
			Debug.Log("Scroll.initializeEffect");
		effect  =  new Effect() ;
		effect.targetSelf  =  Item.IsEffectTargetSelf(eff.targetType);
	 	effect.targetOponent  =  Item.IsEffectTargetOponent(eff.targetType);
	 	effect.targetSpecificType =  eff.targetType ;
		// The effect is limited to a single entity, whatever the data says.
		effect.entsQuant  =  1 ;// Only itself
		effect.entsQuantChances  =  eff.entsQuantChances ;
		effect.style  =  (EffectStyle)eff.style ;
	  	effect.arcSize  =  eff.arcSize ;
	  	effect.collidedType  =  (CollidingType)eff.collidedType ;
		effect.collidedSpeed  =  eff.collidedSpeed ;
	  	effect.areaRange  =  eff.areaRange ;
		effect.areaUseCone  =  eff.areaUseCone ;
	}

	protected override void applyEffectModifiers ( UnityScript.Lang.Array mods  ){
		if(this.getType() == UssableTypes.SCROLL)
			Debug.Log("Scroll.applyEffectModifiers");
		if (effect ==  null){
			Debug.LogError("Unable to apply effect modifiers. you must call initializeEffect before.");
		}else{
			int i = 0;
			// The modifier array has mods.length slots, and any element that is not a Modifier is
			// stored as null.
			effect.modifiers = new Modifier[mods.length];
			foreach(object o in mods)	{
				effect.modifiers[i++] = o as Modifier;
			}
		}
	}
}
