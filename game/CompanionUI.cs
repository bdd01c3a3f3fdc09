/*
 * Shows one companion's portrait and health bar and turns button clicks into mode changes or a
 * healing potion. setCompanion must run before update, because update reads the stored companion
 * every frame.
 */
using UnityEngine;

[System.Serializable]
public class CompanionUI : USprite {
	public Symeria companion;
	public USprite healthBar;
	public USprite portrait;
	[System.NonSerialized] static public UnityScript.Lang.Array pickedCompanions;

	public override void initialize () {
		base.initialize ();
	}

	public virtual void setCompanion (Symeria @ref) {
		companion = @ref;
		portrait.sprite.texture = companion.portraitImage;
	}

	public override void update (Vector3 tPosition, Vector3 tScale) {
		base.update (tPosition, tScale);

		// Dead companions are shown with a greyed portrait.
		if (companion.components.IsAlive ()) {
			portrait.color = new Color(1, 1, 1, 1);
		} else {
			portrait.color = new Color(0.5f, 0.5f, 0.5f, 1);
		}

		// The bar fills as a percentage, e.g. 30 of 120 health gives 25.
		healthBar.sprite.percentage = companion.components.GetFinalStats().main.health * 100 / companion.components.GetFinalStats().main.healthMax;
	}

	public virtual void OnClick (UButton ugui) {
		if (ugui.getName() == "Aggressive") {
			companion.currentMode = CompanionMode.Aggressive;
			return;
		}

		if (ugui.getName() == "Passive") {
			companion.currentMode = CompanionMode.Passive;
			return;
		}

		// Any other button name counts as a potion request, which is taken only when the companion
		// is alive and hurt; health is added only when the amount is positive.
		if (companion.components.IsAlive () && !companion.components.HealthIsFull ()) {
			float potionAmount = PlayerInventory.getInventory ().getHealthPotion ();

			if(potionAmount > 0) {
				companion.components.AddOrSustractHP(potionAmount);
				((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).gameReport.GivePotionToCompanion();
				AchievementController.GetInstance ().TriggerGenerous ();
			}
		}
	}
}
