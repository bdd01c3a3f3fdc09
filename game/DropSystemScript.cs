/*
 * Downloads the item database once and turns it into random loot. Awake publishes the instance
 * through the static accessors, and Start runs LoadDatabase, which fills tables only after the
 * whole text is parsed. getItems rolls each drop and gold entry; a won drop goes through
 * DropFromGroup, which picks a category and then a weighted drop row, and Build, which assembles
 * an Item from the item, quality, effect and modifier rows. Spawn wraps each item in an inactive
 * copy of itemPrefab with its pickup mesh as a child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The loot of containers and quest rewards. At start it reads the item database from
/// databaseHost: one row a line, "table;column;column...", the columns in the order of the
/// eItemData (item), eQualitiesData (quality), eEffectData (effect), eModifiersData (modifier),
/// eDropData (drop) and eGroupData (group) enums; lists are comma separated row numbers of their
/// table (EFFECT_DATA is one, -1 for none). The kind of an item comes from its quality's drop mesh
/// (ItemPickupMeshID).
/// </summary>
[Serializable]
public class DropSystemScript : MonoBehaviour
{
	/// <summary>
	/// URL handed to WWW; it has to be set before Start runs, since the database is loaded only
	/// then.
	/// </summary>
	[NonSerialized]
	public static string databaseHost;
	/// <summary>
	/// Set by Awake; getDropSystem returns null, and getGUIImage cannot be used, until an instance
	/// has woken.
	/// </summary>
	[NonSerialized]
	private static DropSystemScript self;
	/// <summary>
	/// An item entity (EntityMain, ItemBehaviour); the drop mesh goes under it.
	/// </summary>
	public GameObject itemPrefab;
	/// <summary>
	/// Indexed by a quality's DROP_MESH_ID, the same number KindOf maps to an item kind.
	/// </summary>
	public GameObject[] dropMeshes;
	public GameObject goldMesh;
	/// <summary>
	/// Indexed by an item's iconID.
	/// </summary>
	public Texture2D[] guiImages;
	/// <summary>
	/// Table name to its rows, each row being the fields after the name; row numbers count in file
	/// order within a table. Null until a load succeeds.
	/// </summary>
	private Dictionary<string, List<string[]>> tables;

	public static DropSystemScript getDropSystem()
	{
		return self;
	}

	public static Texture2D getGUIImage(int iconID)
	{
		return self.guiImages[iconID];
	}

	public virtual void Awake()
	{
		self = this;
	}

	public virtual void Start()
	{
		StartCoroutine(LoadDatabase());
	}

	public virtual IEnumerator LoadDatabase()
	{
		WWW www = new WWW(databaseHost);
		yield return www;
		if (www.error != null)
		{
			Debug.Log("Item database not read from " + databaseHost + ": " + www.error);
			yield break;
		}
		Dictionary<string, List<string[]>> read = new Dictionary<string, List<string[]>>();
		foreach (string line in www.text.Split('\n'))
		{
			// Trim drops a trailing carriage return. Example: "drop;3;1" files the row ["3","1"]
			// under "drop"; blank lines, one-field lines and lines starting with # are skipped.
			string[] fields = line.Trim().Split(';');
			if (fields.Length < 2 || fields[0].StartsWith("#"))
				continue;
			if (!read.ContainsKey(fields[0]))
				read[fields[0]] = new List<string[]>();
			read[fields[0]].Add(fields.Skip(1).ToArray());
		}
		// Assigned only once parsing is done, so readers never see a partial set of tables.
		tables = read;
	}

	/// <summary>
	/// Each drop group drops one item with its weight as chance in percent, each gold group its
	/// group as an amount of gold. The objects are inactive, for the caller to place.
	/// </summary>
	public virtual GameObject[] getItems(DropGroupIdData[] drops, DropGroupIdData[] gold, eStats mainAttribute)
	{
		List<GameObject> result = new List<GameObject>();
		// Before the load finishes, or when it failed, nothing drops.
		if (tables == null)
			return result.ToArray();
		if (drops != null)
			foreach (DropGroupIdData d in drops)
				if (UnityEngine.Random.Range(0, 100) < d.weight)
				{
					GameObject go = DropFromGroup(d.group, mainAttribute);
					if (go != null)
						result.Add(go);
				}
		if (gold != null)
			foreach (DropGroupIdData g in gold)
				if (UnityEngine.Random.Range(0, 100) < g.weight)
				{
					Item coins = new Item();
					coins.title = "Gold";
					coins.type = UssableTypes.GOLD;
					// For gold the group field is the amount of coins.
					coins.quantity = g.group;
					result.Add(Spawn(coins, goldMesh));
				}
		return result.ToArray();
	}

	/// <summary>
	/// The group's chances pick weapon, equipment, potion or scroll; then one of its drops of that
	/// kind is picked, weighted by the chance column of the player's class (main attribute).
	/// </summary>
	private GameObject DropFromGroup(int groupId, eStats mainAttribute)
	{
		string[] group = Find("group", (int)eGroupData.GROUP_ID, groupId);
		if (group == null)
			return null;
		float[] chances = { F(group, (int)eGroupData.WEAPON_CHANCE), F(group, (int)eGroupData.EQUIPMENT_CHANCE), F(group, (int)eGroupData.POTION_CHANCE), F(group, (int)eGroupData.SCROLL_CHANCE) };
		UssableTypes[] categories = { UssableTypes.WEAPON, UssableTypes.ARMOR, UssableTypes.POTION, UssableTypes.SCROLL };
		// Example: chances 50, 30, 20, 0 and roll 65: 65 is past 50, leaving 15, which is under
		// 30, so c is 1 and equipment is chosen. c stops at 3, so a roll at the very end still
		// lands on scrolls.
		float roll = UnityEngine.Random.Range(0f, chances.Sum());
		int c = 0;
		while (c < 3 && roll >= chances[c])
			roll -= chances[c++];
		List<string[]> items = new List<string[]>();
		List<string[]> qualities = new List<string[]>();
		List<float> weights = new List<float>();
		foreach (int d in L(group, (int)eGroupData.DROPS_ARRAY))
		{
			string[] drop = tables["drop"][d];
			string[] item = Find("item", (int)eItemData.ID, I(drop, (int)eDropData.ITEM_ID));
			// The drop names an item and one of its qualities by QUALITY_ID; that quality row is
			// looked up among the item's own qualities.
			string[] quality = L(item, (int)eItemData.QUALITIES_DATA).Select(q => tables["quality"][q]).FirstOrDefault(q => I(q, (int)eQualitiesData.QUALITY_ID) == I(drop, (int)eDropData.QUALITY_ID));
			UssableTypes kind = KindOf(I(quality, (int)eQualitiesData.DROP_MESH_ID));
			// Armor, helmet, boots, ring and amulet all count as the equipment category here.
			if ((kind >= UssableTypes.ARMOR && kind <= UssableTypes.AMMULET ? UssableTypes.ARMOR : kind) != categories[c])
				continue;
			items.Add(item);
			qualities.Add(quality);
			// The class's chance column is DROP_CHANCE_KNIGHT shifted by the main attribute's enum
			// value.
			weights.Add(F(drop, (int)eDropData.DROP_CHANCE_KNIGHT + (int)mainAttribute));
		}
		// Weighted pick: weights 2 and 6 with roll 5 skip the first (5 is not under 2, leaving 3)
		// and take the second. With no drops of the chosen category the sum is 0 and null comes
		// back.
		roll = UnityEngine.Random.Range(0f, weights.Sum());
		for (int i = 0; i < items.Count; i++)
		{
			if (roll < weights[i])
				return Build(items[i], qualities[i], mainAttribute);
			roll -= weights[i];
		}
		return null;
	}

	/// <summary>
	/// A scroll is the world scroll of ItemFactory with that id; anything else an item entity.
	/// </summary>
	private GameObject Build(string[] row, string[] quality, eStats mainAttribute)
	{
		int dropMesh = I(quality, (int)eQualitiesData.DROP_MESH_ID);
		UssableTypes kind = KindOf(dropMesh);
		if (kind == UssableTypes.SCROLL)
		{
			// Scrolls are ItemFactory prefabs indexed by the item ID, left inactive like the other
			// drops.
			GameObject scroll = (GameObject)UnityEngine.Object.Instantiate(ItemFactory.Get().items[I(row, (int)eItemData.ID)], Vector3.zero, Quaternion.identity);
			scroll.active = false;
			return scroll;
		}
		ItemGenerationData gd = new ItemGenerationData();
		gd.id = I(row, (int)eItemData.ID);
		gd.name = row[(int)eItemData.NAME];
		gd.type = kind;
		gd.weaponType = (eWeaponTypes)I(row, (int)eItemData.WEAPON_TYPE);
		int effect = I(row, (int)eItemData.EFFECT_DATA);
		// -1 in EFFECT_DATA means no effect.
		if (effect >= 0)
			gd.effect = MakeEffect(tables["effect"][effect]);
		gd.iconID = I(quality, (int)eQualitiesData.ICON_ID);
		gd.meshID = I(quality, (int)eQualitiesData.EQUIPPED_MESH_ID);
		gd.modifiers = L(quality, (int)eQualitiesData.MODIFIERS_ARRAY).Select(m => MakeModifier(tables["modifier"][m])).ToArray();
		Item item = kind == UssableTypes.WEAPON ? new Weapon() : kind == UssableTypes.ARMOR ? new Armor() : kind == UssableTypes.HELMET ? new Helmet()
			: kind == UssableTypes.BOOTS ? new Boots() : kind == UssableTypes.RING ? new Ring() : kind == UssableTypes.AMMULET ? new Amulet()
			: kind == UssableTypes.POTION ? new Consumable() : new Item();
		// The quality ID doubles as the item level; a level at or beyond its level enum's COUNT
		// gets an empty level name.
		int level = I(quality, (int)eQualitiesData.QUALITY_ID);
		string levelName = "";
		if (kind == UssableTypes.WEAPON && level < (int)eWeaponLevel.COUNT)
			levelName = ((eWeaponLevel)level).ToString();
		else if (kind >= UssableTypes.ARMOR && kind <= UssableTypes.AMMULET && level < (int)eArmorLevel.COUNT)
			levelName = ((eArmorLevel)level).ToString();
		item.initialize(gd, level, levelName, mainAttribute, PlayerController.GetPlayerRef().components.level, I(quality, (int)eQualitiesData.MAX_MODIFIERS));
		return Spawn(item, dropMeshes[dropMesh]);
	}

	private GameObject Spawn(Item item, GameObject mesh)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(itemPrefab, Vector3.zero, Quaternion.identity);
		go.active = false;
		((ItemBehaviour)go.GetComponent(typeof(ItemBehaviour))).item = item;
		// A null mesh leaves the entity without a mesh child.
		if (mesh != null)
			((GameObject)UnityEngine.Object.Instantiate(mesh, Vector3.zero, Quaternion.identity)).transform.parent = go.transform;
		return go;
	}

	private static UssableTypes KindOf(int dropMesh)
	{
		switch ((ItemPickupMeshID)dropMesh)
		{
		case ItemPickupMeshID.HEALTH_POTION: case ItemPickupMeshID.MANA_POTION: case ItemPickupMeshID.HEALTH_BIG:
		case ItemPickupMeshID.MANA_BIG: case ItemPickupMeshID.HEALTH_SMALL: case ItemPickupMeshID.MANA_SMALL:
			return UssableTypes.POTION;
		case ItemPickupMeshID.ARMOR: return UssableTypes.ARMOR;
		case ItemPickupMeshID.HELM: return UssableTypes.HELMET;
		case ItemPickupMeshID.BOOTS: return UssableTypes.BOOTS;
		case ItemPickupMeshID.PENDANT: return UssableTypes.AMMULET;
		case ItemPickupMeshID.RING: return UssableTypes.RING;
		case ItemPickupMeshID.SCROLL: return UssableTypes.SCROLL;
		case ItemPickupMeshID.SPECIAL: return UssableTypes.QUEST_ITEM;
		default: return UssableTypes.WEAPON;
		}
	}

	private static EffectData MakeEffect(string[] row)
	{
		EffectData eff = new EffectData();
		eff.targetType = I(row, (int)eEffectData.TARGET_TYPE);
		eff.entsQuant = I(row, (int)eEffectData.ENTS_QUANT);
		eff.entsQuantChances = F(row, (int)eEffectData.ENTS_QUANT_CHANCES);
		eff.style = I(row, (int)eEffectData.STYLE);
		eff.arcSize = F(row, (int)eEffectData.ARC_SIZE);
		eff.collidedType = I(row, (int)eEffectData.COLLIDED_TYPE);
		eff.collidedSpeed = F(row, (int)eEffectData.COLLIDED_SPEED);
		eff.areaRange = F(row, (int)eEffectData.AREA_RANGE);
		eff.areaUseCone = I(row, (int)eEffectData.AREA_USE_CONE) != 0;
		eff.collidedDuration = F(row, (int)eEffectData.COLLIDED_DURATION);
		eff.localicedType = I(row, (int)eEffectData.LOCALIZED_TYPE);
		eff.localicedDuration = F(row, (int)eEffectData.LOCALIZED_DURATION);
		return eff;
	}

	private static ItemModifierData MakeModifier(string[] row)
	{
		ItemModifierData m = new ItemModifierData();
		m.chance = F(row, (int)eModifiersData.CHANCE);
		m.effectChance = F(row, (int)eModifiersData.EFFECT_CHANCE);
		m.type = (ModifierType)I(row, (int)eModifiersData.TYPE);
		m.min = F(row, (int)eModifiersData.MIN);
		m.max = F(row, (int)eModifiersData.MAX);
		m.duration = F(row, (int)eModifiersData.DURATION);
		return m;
	}

	private string[] Find(string table, int column, int value)
	{
		// First row whose column equals value; null when the table is absent or no row matches.
		return tables.ContainsKey(table) ? tables[table].FirstOrDefault(r => I(r, column) == value) : null;
	}

	private static int I(string[] row, int column)
	{
		return int.Parse(row[column].Trim(), CultureInfo.InvariantCulture);
	}

	private static float F(string[] row, int column)
	{
		// Invariant culture keeps '.' as the decimal mark whatever the machine's locale; text that
		// is not a number makes Parse throw.
		return float.Parse(row[column].Trim(), CultureInfo.InvariantCulture);
	}

	private static IEnumerable<int> L(string[] row, int column)
	{
		// Empty entries are dropped, so an empty column yields no ids and "4,,7" yields 4 and 7.
		return row[column].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s.Trim(), CultureInfo.InvariantCulture));
	}
}
