/*
 * ItemBase holds the data for one inventory item (its ID, sounds, cost, title, icons and drop
 * model) and use() applies it to the player. use() runs one of three paths: in identify mode it
 * spends gold to learn the scroll and returns false; otherwise it switches on itemID to either
 * activate a scroll component on the player or build a food object and call Consume. Only when
 * that step reports success does it tell the quest system, remove this item from the inventory,
 * play the effects and sounds, and show the title.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemBase
{
	/// <summary>
	/// Defaults to Empty. use() switches on this ID, so it decides which scroll or food runs.
	/// </summary>
	public ItemEnum itemID = ItemEnum.Empty;
	public SoundLibrary soundOnUse;
	public SoundLibrary Jake_voiceOnUse;
	public SoundLibrary Finn_voiceOnUse;
	public SoundLibrary Jake_voiceOnLearn;
	public SoundLibrary Finn_voiceOnLearn;
	public int itemCost;
	public string title;
	public Texture2D guiIcon;
	public Texture2D guiThumbail;
	public Texture2D guiThumbailSmall;
	public GameObject dropModel;
	public bool isConsumable;

	/// <summary>
	/// Returns true only when the item was consumed. That is also the only case where the item
	/// leaves the inventory and the use sounds and title play.
	/// </summary>
	public virtual bool use()
	{
		// Only the food cases assign this. For scrolls it stays null and is never read.
		IEatable eatable = null;
		// In identify mode the item is never used or removed; it is learned for the identify cost
		// when unknown and affordable.
		if (PlayerController.GetPlayerRef().IsIdentifying())
		{
			Player components = PlayerController.GetPlayerRef().components;
			// The check and the deduction below both call GetIdentifyCost. With 10 gold and a cost
			// of 5, an unlearned scroll is learned and 5 gold remains. With 4 gold, or a scroll
			// already learned, nothing changes.
			if (!ScrollIconFactory.Instance.IsScrollLearned(itemID) && components.gold >= PlayerController.GetPlayerRef().GetIdentifyCost())
			{
				components.gold -= PlayerController.GetPlayerRef().GetIdentifyCost();
				// The learn voice is Finn's when the player is Finn and Jake's otherwise. The same
				// rule picks the use voice at the end.
				AudioManager.Get().playSound3D(PlayerController.getPlayer(), (!PlayerController.GetPlayerRef().IsFinn()) ? Jake_voiceOnLearn : Finn_voiceOnLearn);
				ScrollIconFactory.Instance.LearnScroll(itemID);
			}
			// Returns false so the caller treats it as not consumed.
			return false;
		}
		// Scrolls always count as used; food reports success through Consume.
		bool used = true;
		// Each scroll case finds the player's child "Spells/Scrolls" and takes the component of
		// the matching type. Activate gets this ItemBase, so the scroll can read its data.
		switch (itemID)
		{
		case ItemEnum.PaintWork:
			((PaintWorkScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(PaintWorkScroll))).Activate(this);
			break;
		case ItemEnum.Mask:
			((MaskScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(MaskScroll))).Activate(this);
			break;
		case ItemEnum.Marceline:
			((MarcelineScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(MarcelineScroll))).Activate(this);
			// These musical scrolls fade the music out and hand their own use sound to the scroll,
			// so the generic use sound is skipped below.
			AudioManager.Get().FadeOffMusic(2f, 0f, false);
			((MarcelineScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(MarcelineScroll))).SetMusic(AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnUse));
			break;
		case ItemEnum.SpitBubbles:
			((SpitBubblesScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(SpitBubblesScroll))).Activate(this);
			break;
		case ItemEnum.Food:
			((FoodScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(FoodScroll))).Activate(this);
			break;
		case ItemEnum.Wings:
			((WingsScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(WingsScroll))).Activate(this);
			break;
		case ItemEnum.JakesArmor:
			((JakesArmorScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(JakesArmorScroll))).Activate(this);
			break;
		case ItemEnum.LadyRainicorn:
			((LadyRainicornScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(LadyRainicornScroll))).Activate(this);
			AudioManager.Get().FadeOffMusic(2f, 0f, false);
			((LadyRainicornScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(LadyRainicornScroll))).SetMusic(AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnUse));
			break;
		case ItemEnum.Enemy:
			((EnemyScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(EnemyScroll))).Activate(this);
			break;
		case ItemEnum.Gold:
			((GoldScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(GoldScroll))).Activate(this);
			break;
		case ItemEnum.Treasure:
			((TreasureScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(TreasureScroll))).Activate(this);
			break;
		case ItemEnum.LevelUp:
			((LevelUpScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(LevelUpScroll))).Activate(this);
			break;
		case ItemEnum.RubberRing:
			((RubberRingScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(RubberRingScroll))).Activate(this);
			break;
		case ItemEnum.NEPTR:
			((NEPTRScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(NEPTRScroll))).Activate(this);
			AudioManager.Get().FadeOffMusic(2f, 0f, false);
			((NEPTRScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(NEPTRScroll))).SetMusic(AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnUse));
			break;
		case ItemEnum.KnivesRain:
			((KnivesRainScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(KnivesRainScroll))).Activate(this);
			break;
		case ItemEnum.PartyGodWish:
			((PartyGodWishScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(PartyGodWishScroll))).Activate(this);
			AudioManager.Get().FadeOffMusic(2f, 0f, false);
			((PartyGodWishScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(PartyGodWishScroll))).SetMusic(AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnUse));
			break;
		case ItemEnum.Randomizer:
			((RandomizerScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(RandomizerScroll))).Activate(this);
			break;
		default:
			// IDs 26 to 30 are scrolls; any other unlisted ID does nothing but is still
			// removed as used.
			switch (itemID)
			{
			case ItemEnum.NinjaStar:
				((NinjaStarScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(NinjaStarScroll))).Activate(this);
				break;
			case ItemEnum.Stills:
				((StillsScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(StillsScroll))).Activate(this);
				break;
			case ItemEnum.MapPiece:
				((MapPieceScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(MapPieceScroll))).Activate(this);
				break;
			case ItemEnum.WarElephant:
				((WarElephantScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(WarElephantScroll))).Activate(this);
				break;
			case ItemEnum.Shadowcery:
				((ShadowceryScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(ShadowceryScroll))).Activate(this);
				break;
			}
			break;
		// Each use builds a new food object. If Consume returns false, the item stays in the
		// inventory and the success steps below are skipped.
		case ItemEnum.TreeTrunkApplePie:
			eatable = new TreeTrunkApplePie();
			used = eatable.Consume();
			break;
		case ItemEnum.EverythingBurrito:
			eatable = new EverythingBurrito();
			used = eatable.Consume();
			break;
		case ItemEnum.ChewedGnomeFood:
			eatable = new ChewedGnomeFood();
			used = eatable.Consume();
			break;
		case ItemEnum.CrystalApple:
			eatable = new CrystalApple();
			used = eatable.Consume();
			break;
		case ItemEnum.CyclopsTears:
			eatable = new CyclopsTears();
			used = eatable.Consume();
			break;
		case ItemEnum.KoreanFood:
			eatable = new KoreanFood();
			used = eatable.Consume();
			break;
		case ItemEnum.RoyalTart:
			eatable = new RoyalTart();
			used = eatable.Consume();
			break;
		case ItemEnum.SoyPeople:
			eatable = new SoyPeople();
			used = eatable.Consume();
			break;
		}
		if (used)
		{
			// The quest system gets the numeric item ID, and only when a quest system exists.
			if (QuestSystem.getQuestSystem() != null) QuestSystem.getQuestSystem().useItem((int)itemID);
			// This item instance is removed only after the scroll or food has been applied, so the
			// steps above still run on it.
			PlayerInventory.getInventory().RemoveItem(this);
			// IDs 1 to 8 are the food items handled above; they get a two-second heal effect.
			if (itemID >= ItemEnum.ChewedGnomeFood && itemID <= ItemEnum.TreeTrunkApplePie)
			{
				// The heal effect is attached to the player's transform at zero offset, so it
				// follows the player until the delayed Destroy removes it.
				UnityEngine.Object.Destroy(GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.HEAL, new Vector3(0f, 0f, 0f), PlayerController.GetPlayerRef().transform), 2f);
			}
			// Skips the musical scrolls 11, 16, 22 and 24, whose use sound already plays as music.
			if (itemID != ItemEnum.PartyGodWish && itemID != ItemEnum.LadyRainicorn && itemID != ItemEnum.Marceline && itemID != ItemEnum.NEPTR)
			{
				AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnUse);
			}
			// This voice plays for every used item, including the musical scrolls that skip the
			// generic use sound.
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), (!PlayerController.GetPlayerRef().IsFinn()) ? Jake_voiceOnUse : Finn_voiceOnUse);
			GUIRefresh.Get().ShowScrollTitle(title);
		}
		// In identify mode the method has already returned false, so this return is reached only
		// on the normal use path.
		return used;
	}
}
