using System;
using UnityEngine;

[Serializable]
public class ItemBase
{
	public ItemEnum itemID = 0;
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

	public virtual bool use()
	{
		IEatable eatable = null;
		// In identify mode the item is never used or removed; it is learned for the identify cost
		// when unknown and affordable.
		if (PlayerController.GetPlayerRef().IsIdentifying())
		{
			Player components = PlayerController.GetPlayerRef().components;
			if (!ScrollIconFactory.Instance.IsScrollLearned(itemID) && components.gold >= PlayerController.GetPlayerRef().GetIdentifyCost())
			{
				components.gold -= PlayerController.GetPlayerRef().GetIdentifyCost();
				AudioManager.Get().playSound3D(PlayerController.getPlayer(), (!PlayerController.GetPlayerRef().IsFinn()) ? Jake_voiceOnLearn : Finn_voiceOnLearn);
				ScrollIconFactory.Instance.LearnScroll(itemID);
			}
			// Returns false so the caller treats it as not consumed.
			return false;
		}
		// Scrolls always count as used; food reports success through Consume.
		bool flag = true;
		switch ((int)itemID)
		{
		case 9:
			((PaintWorkScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(PaintWorkScroll))).Activate(this);
			break;
		case 10:
			((MaskScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(MaskScroll))).Activate(this);
			break;
		case 11:
			((MarcelineScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(MarcelineScroll))).Activate(this);
			// These musical scrolls fade the music out and hand their own use sound to the scroll,
			// so the generic use sound is skipped below.
			AudioManager.Get().FadeOffMusic(2f, 0f, false);
			((MarcelineScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(MarcelineScroll))).SetMusic(AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnUse));
			break;
		case 12:
			((SpitBubblesScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(SpitBubblesScroll))).Activate(this);
			break;
		case 13:
			((FoodScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(FoodScroll))).Activate(this);
			break;
		case 14:
			((WingsScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(WingsScroll))).Activate(this);
			break;
		case 15:
			((JakesArmorScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(JakesArmorScroll))).Activate(this);
			break;
		case 16:
			((LadyRainicornScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(LadyRainicornScroll))).Activate(this);
			AudioManager.Get().FadeOffMusic(2f, 0f, false);
			((LadyRainicornScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(LadyRainicornScroll))).SetMusic(AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnUse));
			break;
		case 17:
			((EnemyScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(EnemyScroll))).Activate(this);
			break;
		case 18:
			((GoldScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(GoldScroll))).Activate(this);
			break;
		case 19:
			((TreasureScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(TreasureScroll))).Activate(this);
			break;
		case 20:
			((LevelUpScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(LevelUpScroll))).Activate(this);
			break;
		case 21:
			((RubberRingScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(RubberRingScroll))).Activate(this);
			break;
		case 22:
			((NEPTRScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(NEPTRScroll))).Activate(this);
			AudioManager.Get().FadeOffMusic(2f, 0f, false);
			((NEPTRScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(NEPTRScroll))).SetMusic(AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnUse));
			break;
		case 23:
			((KnivesRainScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(KnivesRainScroll))).Activate(this);
			break;
		case 24:
			((PartyGodWishScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(PartyGodWishScroll))).Activate(this);
			AudioManager.Get().FadeOffMusic(2f, 0f, false);
			((PartyGodWishScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(PartyGodWishScroll))).SetMusic(AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnUse));
			break;
		case 25:
			((RandomizerScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(RandomizerScroll))).Activate(this);
			break;
		default:
			// IDs 26 to 30 are scrolls; any other unlisted ID does nothing but is still
			// removed as used.
			switch ((int)itemID)
			{
			case 27:
				((NinjaStarScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(NinjaStarScroll))).Activate(this);
				break;
			case 26:
				((StillsScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(StillsScroll))).Activate(this);
				break;
			case 28:
				((MapPieceScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(MapPieceScroll))).Activate(this);
				break;
			case 29:
				((WarElephantScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(WarElephantScroll))).Activate(this);
				break;
			case 30:
				((ShadowceryScroll)PlayerController.getPlayer().transform.Find("Spells/Scrolls").GetComponent(typeof(ShadowceryScroll))).Activate(this);
				break;
			}
			break;
		case 8:
			eatable = new TreeTrunkApplePie();
			flag = eatable.Consume();
			break;
		case 4:
			eatable = new EverythingBurrito();
			flag = eatable.Consume();
			break;
		case 1:
			eatable = new ChewedGnomeFood();
			flag = eatable.Consume();
			break;
		case 2:
			eatable = new CrystalApple();
			flag = eatable.Consume();
			break;
		case 3:
			eatable = new CyclopsTears();
			flag = eatable.Consume();
			break;
		case 5:
			eatable = new KoreanFood();
			flag = eatable.Consume();
			break;
		case 6:
			eatable = new RoyalTart();
			flag = eatable.Consume();
			break;
		case 7:
			eatable = new SoyPeople();
			flag = eatable.Consume();
			break;
		}
		if (flag)
		{
			if (QuestSystem.getQuestSystem() != null) QuestSystem.getQuestSystem().useItem((int)itemID);
			PlayerInventory.getInventory().RemoveItem(this);
			// IDs 1 to 8 are the food items handled above; they get a two-second heal effect.
			if ((int)itemID >= 1 && (int)itemID <= 8)
			{
				UnityEngine.Object.Destroy(GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.HEAL, new Vector3(0f, 0f, 0f), PlayerController.GetPlayerRef().transform), 2f);
			}
			// Skips the musical scrolls 11, 16, 22 and 24, whose use sound already plays as music.
			if ((int)itemID != 24 && itemID != (ItemEnum)16 && itemID != (ItemEnum)11 && itemID != (ItemEnum)22)
			{
				AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnUse);
			}
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), (!PlayerController.GetPlayerRef().IsFinn()) ? Jake_voiceOnUse : Finn_voiceOnUse);
			GUIRefresh.Get().ShowScrollTitle(title);
		}
		return flag;
	}
}
