/*
 * Animates the inventory chest panel and its quest log sliding in and out, and opens or closes it
 * with the X key. Each update checks whether the player is in a state that allows the chest, then
 * eases the panel's vertical center toward its target. Outside play mode the chest is treated as
 * hidden. Opening gives the GUI focus, and closing also turns off item identifying.
 */
using UnityEngine;

[System.Serializable]
[UnityEngine.ExecuteInEditMode]
public class UChest : USprite {
	public USprite questLog;
	
	public bool closed = true;
	public bool visible = true;
	public UTabIndexer indexer;
	
	[System.NonSerialized]
	public static UChest @ref;
	
	public static UChest GetChest() {
		return @ref;
	}
	
	public override void initialize() {
		base.initialize();
		@ref = this;
		
		if (Application.isPlaying) PlayerInventory.getInventory().RefreshInventory();
	}
	
	public override void update(Vector3 tPosition, Vector3 tScale) {
		base.update(tPosition, tScale);
		if (Application.isPlaying) {
			visible = !PlayerController.GetPlayerEntity().IsOnEdge()
				&& !PlayerController.GetPlayerRef().IsFalling()
				&& !PlayerController.GetPlayerRef().IsManBoobsOn()
				&& !PlayerController.GetPlayerRef().IsOnAir()
				&& !PlayerController.GetPlayerEntity().IsSwimming()
				&& !PlayerController.GetPlayerEntity().IsEnteringPool()
				&& !PlayerController.GetPlayerEntity().IsLeavingPool()
				&& PlayerController.GetPlayerRef().freeToAction
				&& !PlayerController.GetPlayerRef().IsLadyOn();
		} else {
			visible = false;
		}
		
		if (visible) {
			if (closed) {
				// Each frame closes 20% of the gap to the target: closing from 1.0 moves center.y
				// to 0.856, then 0.741, toward 0.28.
				if(center.y > 0.28f) center.y -= (center.y - 0.28f) * 0.2f;
				else if (center.y < 0.28f) center.y += (0.28f - center.y) * 0.2f;
			} else {
				if(center.y < 1.0f) center.y += (1.0f - center.y) * 0.2f;
			}
			if (closed) {
				if(questLog.center.y < 1.05f) questLog.center.y += (1.05f - questLog.center.y) * 0.2f;
			} else {
				if(center.y > 0.0f) questLog.center.y -= questLog.center.y * 0.2f;
			}
			// The quest log is shown only below 1.045, just under its resting height of 1.05, so
			// it disappears once it has almost slid fully up.
			questLog.enabled = questLog.center.y < 1.045f;

		} else {
			if (center.y > 0.0f) center.y -= (center.y - 0.0f) * 0.2f;
		}
		
		if(closed) {
			if(questLog.center.y < 1.05f) questLog.center.y += (1.05f - questLog.center.y) * 0.2f;
		} else {
			if(center.y > 0.0f) questLog.center.y -= questLog.center.y * 0.2f;
		}
		questLog.enabled = questLog.center.y < 1.045f;
		
		// X toggles the chest only while no popup, shop or story screen is open and the chest is
		// visible.
		if (Input.GetKeyDown(KeyCode.X) 
		  		&& !UPopChoice.Get().enabled
		  		&& UCommerce.Get().closed
				&& (UStory.Get() == null || !UStory.Get().enabled)
		  		&& visible) Open(closed); 
	}
	
	public virtual void Open(bool open) {
	  	closed = !open;
	  	UGUI.root.hasFocus = open; 
	  	if (closed) PlayerController.GetPlayerRef().SetIsIdentifying(false, 0);
	}
}
