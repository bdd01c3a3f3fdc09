/*
 * Keeps a character sheet's labels, sprites and buttons in step with the player every frame, and
 * spends or returns attribute points through its plus and minus buttons. On the first frame,
 * Update looks up the player object, its PlayerController and that controller's components. On
 * later frames it copies name, health, mana, experience, level, attributes, damage ranges and
 * resistances into the labels. OnClick changes the four per-attribute counters, and Update reads
 * them to enable a minus button only while its counter is above zero; the plus buttons follow the
 * count of unassigned points.
 */
using UnityEngine;

[System.Serializable/*Metadata: Class, Serializable, added to a class to make it visible in inspector*/]
public class CharacterSheetRefresher : MonoBehaviour {
	public ULabel nameTxt;
	public ULabel level;
	public ULabel attPoints;
	public USprite attPointsGlow;
	public ULabel spellPoints;
	public USprite spellPointsGlow;
	public USprite experience;
	public ULabel hp;
	public ULabel mp;
	public ULabel exp;
	/// <summary>
	/// Alpha shared by both point glows; Update swings it between 0.375 and about 1, and glowFlag
	/// says whether it is currently rising.
	/// </summary>
	public float glowValue = 0;
	public bool glowFlag = false;

	public UResistances res;

	public UAttribute str;
	public UAttribute ran;
	public UAttribute mag;
	public UAttribute def;

	public object btnShowSkillSheet;
	public object btnShowCharSheet;

	public GameObject player;
	private PlayerController controller;
	private Player character;

	/// <summary>
	/// Points added to each attribute since the unassigned pool last reached zero; OnClick changes
	/// and resets them, and Update reads them to switch the minus buttons.
	/// </summary>
	private int strAdd = 0;
	private int ranAdd = 0;
	private int magAdd = 0;
	private int defAdd = 0;

	public virtual void Start () {}

	public virtual void Update () {
		// The frame that finds the references refreshes nothing; the labels are filled from the
		// next frame on.
		if (player == null) {
			player = PlayerController.getPlayer();
			controller = (PlayerController)player.GetComponent(typeof(PlayerController));
			character = controller.components;
		} else {
			nameTxt.setText(controller.characterName);

			hp.setText(Mathf.Ceil(character.GetFinalStats().main.health) + "/" + Mathf.Ceil(character.GetFinalStats().main.healthMax));
			mp.setText(Mathf.Ceil(character.GetFinalStats().main.mana) + "/" + Mathf.Ceil(character.GetFinalStats().main.manaMax));
			// The needed-XP table is indexed by level; once level reaches the table length the
			// last entry is shown instead, e.g. with length 10 and level 10 it shows entry 9.
			exp.setText(character.GetExperience() + " / " + (character.level < controller.xpNeededPerLevel.Length?controller.xpNeededPerLevel[character.level]:controller.xpNeededPerLevel[character.level-1]));
			experience.sprite.percentage = controller.GetExperiencePercent();
			
			level.setText("" + character.level);

			str.attTxt.setText("" + character.GetFinalStats().attributes.strength);
			ran.attTxt.setText("" + character.GetFinalStats().attributes.ranged);
			mag.attTxt.setText("" + character.GetFinalStats().attributes.magic);
			def.attTxt.setText("" + character.GetFinalStats().attributes.defense);

			Weapon w = character.inventory.GetCurrentWeapon();
			// Damage for weapon types other than the equipped one stays 0, so their labels read
			// 0-0.
			int meleeDmg = 0, rangedDmg = 0, staveDmg = 0;
			if (w != null) {
				// Starts from the damage the main attribute gives with this weapon, then each
				// DAMAGE_BASE modifier adds its points.
				int actualDmg = (int)character.GetMainAttributeDamageFromWeapon(w);

				if (w.effect.modifiers != null) {
					foreach (Modifier m in w.effect.modifiers) {
						if (m.modifierType == ModifierType.DAMAGE_BASE)
							actualDmg += m.points;
					}

					switch (w.weaponType) {
					case WeaponType.MELEE:
						meleeDmg = actualDmg;
						break;
					case WeaponType.RANGED:
						rangedDmg = actualDmg;
						break;
					case WeaponType.STAVE:
						staveDmg = actualDmg;
						break;
					}
				}
			}
			// Each range runs from half the damage rounded up to the full value, so 15 shows as
			// 8-15.
			str.dmgTxt.setText("" + Mathf.Ceil(meleeDmg * 0.5f) + "-" + meleeDmg);
			ran.dmgTxt.setText("" + Mathf.Ceil(rangedDmg * 0.5f) + "-" + rangedDmg);
			mag.dmgTxt.setText("" + Mathf.Ceil(staveDmg * 0.5f) + "-" + staveDmg);
			def.dmgTxt.setText("" + Mathf.Ceil(character.GetTrueFinalDefenseBase() * 0.5f) + "-" + character.GetTrueFinalDefenseBase());

			res.poison.setText("" + character.GetFinalStats().resistances.acid);
			res.fire.setText("" + character.GetFinalStats().resistances.fire);
			res.ice.setText("" + character.GetFinalStats().resistances.ice);
			res.lightning.setText("" + character.GetFinalStats().resistances.lightning);

			// At 1.5 per second, rising from 0.375 to 1 takes about 0.42 seconds before it turns
			// and falls back, giving a pulse.
			if (glowFlag) {
				glowValue += Time.deltaTime * 1.5f;

				if (glowValue >= 1) glowFlag = false;
			} else if (!glowFlag) {
				glowValue -= Time.deltaTime * 1.5f;

				if (glowValue <= 0.3750f) glowFlag = true;
			}

			attPoints.setText("" + character.attributesPointsToAssign);
			// The glow shows only while points remain unspent.
			if (character.attributesPointsToAssign > 0) {
				attPointsGlow.color.a = glowValue;
			} else {
				attPointsGlow.color.a = 0;
			}

			spellPoints.setText("" + character.spellsPointsToAssign);
			if (character.spellsPointsToAssign > 0) {
				spellPointsGlow.color.a = glowValue;
			} else {
				spellPointsGlow.color.a = 0;
			}

			// A minus button is enabled only after points were added to that attribute in this
			// session. The DISABLED check limits the reset to IDLE to disabled buttons and leaves
			// any other state untouched.
			if (strAdd > 0 && str.btnMinus.getState() == UState.DISABLED) {
				str.btnMinus.setState(UState.IDLE);
			} else if (strAdd == 0) {
				str.btnMinus.setState(UState.DISABLED);
			}
			// Plus buttons depend only on the shared pool, so all four turn on or off together.
			if (character.attributesPointsToAssign > 0) {
				if (str.btnPlus.getState() == UState.DISABLED)
					str.btnPlus.setState(UState.IDLE);
			} else {
				str.btnPlus.setState(UState.DISABLED);
			}

			if (ranAdd > 0 && ran.btnMinus.getState() == UState.DISABLED) {
				ran.btnMinus.setState(UState.IDLE);
			} else if (ranAdd == 0) {
				ran.btnMinus.setState(UState.DISABLED);
			}
			if (character.attributesPointsToAssign > 0) {
				if (ran.btnPlus.getState() == UState.DISABLED)
					ran.btnPlus.setState(UState.IDLE);
			} else {
				ran.btnPlus.setState(UState.DISABLED);
			}

			if (magAdd > 0 && mag.btnMinus.getState() == UState.DISABLED) {
				mag.btnMinus.setState(UState.IDLE);
			} else if (magAdd == 0) {
				mag.btnMinus.setState(UState.DISABLED);
			}
			if (character.attributesPointsToAssign > 0) {
				if (mag.btnPlus.getState() == UState.DISABLED)
					mag.btnPlus.setState(UState.IDLE);
			} else {
				mag.btnPlus.setState(UState.DISABLED);
			}

			if (defAdd > 0 && def.btnMinus.getState() == UState.DISABLED) {
				def.btnMinus.setState(UState.IDLE);
			} else if (defAdd == 0) {
				def.btnMinus.setState(UState.DISABLED);
			}
			if (character.attributesPointsToAssign > 0) {
				if (def.btnPlus.getState() == UState.DISABLED)
					def.btnPlus.setState(UState.IDLE);
			} else {
				def.btnPlus.setState(UState.DISABLED);
			}
		}
	}

	/// <summary>
	/// The button name sets the sign: +1 for names containing Plus, -1 for Minus, 0 otherwise. The
	/// parent's name picks the attribute.
	/// </summary>
	public virtual void OnClick (UGUIObject ugui) {
		int signal = 0;
		if (ugui.getName().Contains("Plus")) {
			signal++;
		} else if (ugui.getName().Contains("Minus")) {
			signal--;
		}

		if (ugui.parent.getName() == "str") {
			strAdd += signal;
			character.AddOriginAttStrength(signal);
			AchievementController.GetInstance().TriggerJackOfAllTrades (1, 0, 0);
		}
		if (ugui.parent.getName() == "ran") {
			ranAdd += signal;
			character.AddOriginAttRanged(signal);
			AchievementController.GetInstance().TriggerJackOfAllTrades (0, 0, 1);
		}
		if (ugui.parent.getName() == "mag") {
			magAdd += signal;
			character.AddOriginAttMagic(signal);
			AchievementController.GetInstance().TriggerJackOfAllTrades (0, 1, 0);
		}
		if (ugui.parent.getName() == "def") {
			defAdd += signal;
			character.AddOriginAttDefense(signal);
		}

		// The pool moves opposite to the attribute: a plus press takes one unassigned point and a
		// minus press returns one.
		character.attributesPointsToAssign -= signal;

		AchievementController.GetInstance().TriggerTotallyWorthit(signal);

		// Once the pool is empty the counters reset, so points already spent can no longer be
		// taken back with minus.
		if (character.attributesPointsToAssign == 0) {
			strAdd = 0;
			ranAdd = 0;
			magAdd = 0;
			defAdd = 0;
		}
	}
}
