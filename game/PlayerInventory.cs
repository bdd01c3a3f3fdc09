/*
 * Keeps the player's equipment, bag, spells, scrolls, keys, artifacts and a separate list of extra
 * items, and mirrors that state into other objects. Equipment and bag changes are pushed into the
 * UInventory panel, whose reference is fetched lazily by several methods, and into the character
 * model and base stats through refreshEquipmentMeshes. The extra items list is redrawn into the
 * chest panel by RefreshInventory after each change made here. Initialize must run with the owning
 * GameObject before spells or scrolls are used, and the quickbar is built on first demand. Action
 * IDs are either CURR_ACTION_CURR_WEAPON for the weapon or an index into spells.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class PlayerInventory
{
	public Effect tempEffect;
	[System.NonSerialized]
	public static string MAINWEAPON_TOOLTIP = "";
	[System.NonSerialized]
	public static string weaponTooltip = "";
	
	//Equipment
	[System.NonSerialized]
	public static int SPECIAL_WEAPON;						//Don't change this, or inventory will be messed up!
	/// <summary>
	/// Indexed by currentWeaponID and SPECIAL_WEAPON; SPECIAL_WEAPON is a static int with no
	/// initializer, so it is 0 unless set elsewhere, and that slot is marked locked by Initialize
	/// and setItems.
	/// </summary>
	public Weapon[] weapon;
	/// <summary>
	/// Consumed by CheckSetAndAddModifiersToMainWeapon, which applies each entry whose atLevel
	/// matches the level it receives.
	/// </summary>
	public MainWeaponAdditionalModifier[] mainWeaponAdditionalModifiers;
	/// <summary>
	/// A weapon slot holding this same reference counts as empty in hasWeapon and hasWeaponAt.
	/// </summary>
	public Weapon punch;
	public Helmet helmet;
	public Armor armor;
	public Boots boots;
	public Ring ring1;
	public Ring ring2;
	public Amulet amulet;
	/// <summary>
	/// Index i here matches uinventory.bag.slots[i]; a slot counts as filled when guiImage is set
	/// in getItems and getItemSlots, and when the title is non-empty in most other methods.
	/// </summary>
	public Item[] bagSlots;
	
	//Actions
	[System.NonSerialized]
	public static int CURR_ACTION_CURR_WEAPON = -1;
	/// <summary>
	/// The constructor reads this into the second action; as a field with no initializer it is 0
	/// when the constructor body runs.
	/// </summary>
	public int 		spellIDAtStart;								// Pewpew spell at start
	public Spell[] 	spells;
	public int[] 	spellIndexesSort;							// At the start this is just 1,2,3, etc.

	//Powerups
	public GameObject[] scrolls;
	
	//Common Items
	public int keysCount;
	/// <summary>
	/// Both this and artifactsTOTAL are raised by GiveArtifact; nothing in this class lowers
	/// either.
	/// </summary>
	public int artifactsCount;
	public int artifactsTOTAL;
	
	//Manage Quickbar
	private UssableLink[] quickbarSlots;
	
	//Actions
	private int currentAction1;
	/// <summary>
	/// With currentAction1, holds the two selected action IDs; the WithChecking setters keep one
	/// weapon action and one spell action by swapping.
	/// </summary>
	private int currentAction2;	
	
	/// <summary>
	/// setWeapon keeps this in 0..2; SetCurrentWeaponID stores any value as given.
	/// </summary>
	private int 	currentWeaponID;		//The ID of the weapon equipped
	/// <summary>
	/// Null until one of the methods with the lazy lookup calls UInventory.getInstance, which also
	/// registers this inventory with UInventory.
	/// </summary>
	private UInventory uinventory;		//Referencia a la interfaz de inventario que me pifian porque bugea con el serialize :(
	
	//Extra inventory items
	public Array		items;
	
	/// <summary>
	/// Static, so one flag is shared by every instance; Initialize sets it to true as its final
	/// step.
	/// </summary>
	[System.NonSerialized]
	public static bool initialized;

	/// <summary>
	/// Starts on the special weapon slot, with action 1 set to the weapon and action 2 set to
	/// spellIDAtStart, and creates the empty extra items list.
	/// </summary>
	public PlayerInventory()
	{
		currentWeaponID = SPECIAL_WEAPON;
		SetCurrentAction1(CURR_ACTION_CURR_WEAPON);
		SetCurrentAction2(spellIDAtStart);
		items = new Array();
	}
	
	/******* Extra inventory items ********/
	public bool IsEverythingLearned()
	{
		// An empty list gives true; once result is false the && stops calling IsScrollLearned for
		// the remaining entries.
		var result = true;
		for (var i = 0; i < items.length; ++i)
		{
			result = result && ScrollIconFactory.Instance.IsScrollLearned((items[i] as ItemBase).itemID);
		}
		return result;	
	}

	public void GiveKeys(int count)
	{
		// No bounds check, so a negative count lowers the key total.
		keysCount += count;
	}
	
	public void GiveArtifact(int count)
	{
		artifactsCount   += count;
		artifactsTOTAL   += count;
		WorldArtifact.pickedArtifacts += count;		//Refresh the UI (cheaty)
	}
	
	public bool RemoveKeys(int count)
	{
		// All or nothing: with 2 keys and a request for 3 it returns false and keysCount stays 2.
		if (keysCount < count) 
			return false;
		
		keysCount -= count;
		return true;
	}
	
	public void RefreshInventory()
	{
		// Rebuilds the chest panel from scratch so its buttons match the items list one to one, in
		// the same order.
		var indexer = UChest.GetChest().indexer;
		
		//Destroy previous scrolls
		for (var i=0; i<indexer.objectCount; ++i)
			indexer.getObject(i).destroy();
		// Resetting the count before the loop keeps the indexer from reporting already destroyed
		// buttons.
		indexer.objectCount = 0;
	
		//Create new ones
		for (var i=0; i<items.length; ++i)
		{
			// One prefab per list entry, parented under the indexer so it appears in that panel.
			var prefabObj = GameObject.Instantiate(indexer.itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			prefabObj.transform.parent = indexer.transform;
			var button 	  = prefabObj.GetComponent(typeof(UScroll)) as UScroll;
			// The button keeps a reference to the ItemBase itself, so clicking it acts on the list
			// entry.
			button.itemRef = items[i] as ItemBase;
			
			//If its scroll, then check master item, if already learned or not
			if ((int)(items[i] as ItemBase).itemID > (int) ItemEnum.LAST_NONSCROLL_ITEM) 		//scroll
				button.content.texture = ScrollIconFactory.Instance.GetGuiIcon((items[i] as ItemBase).itemID);
			else
				button.content.texture = (items[i] as ItemBase).guiIcon;
			
			
			// Slot i of the indexer gets the button for items[i], preserving list order.
			indexer.setObject(i, button);
		}
		// The final count equals the list length, so an empty list leaves an empty panel.
		indexer.objectCount = items.length;
	}
	
	public void RemoveItem(ItemBase item)
	{
		// Matches entries by reference, removes them, then redraws the chest panel.
		for (var i = 0; i < items.length; i++)
			if (items[i] == item)
				items.RemoveAt(i);		
			
		RefreshInventory();
	}
	
	public bool GiveItem(ItemBase item)
	{
		// Consumables never enter the list; the result is whatever use() returns.
		if (item.isConsumable)
			return item.use();			//Use the item inmediatly
		
		// At 255 entries the item is not stored, yet the method still returns true.
		if(items.length >= 255)			//Max
			return true;
			
		items.Push(item);
		RefreshInventory();
		return true;
	}
	
	public bool HasItems()
	{
		// True when the extra items list has at least one entry.
		return items.Count > 0;
	}
	
	//Can be null
	public ItemBase GetRandomItem()
	{
		// Returns null for an empty list, as the comment above says.
		if(!HasItems())
			return null;
		
		// The integer overload of Random.Range excludes the maximum, so with 4 items the index is
		// 0 to 3.
		var randomInt = Random.Range(0, items.Count);
		return items[randomInt] as ItemBase;
	}
	
	//Fiddling with this damn small API to avoid unused ids
	public void ShuffleItems()
	{
		// Copies into remaining, then moves random picks back, so each item appears exactly once. For
		// example, with 3 items the picks come from 3, then 2, then 1 remaining.
		var remaining = new Array();
		// The count is taken before Clear so the refill loop runs once for each original item.
		var itemsCount = items.Count;
		
		foreach(var i in items)
			remaining.Push(i);
		
		// The list is emptied and then refilled in random order from the copy.
		items.Clear();
		
		for (var i = 0; i < itemsCount; ++i)
		{
			// Exclusive upper bound again: with 2 entries left the pick is 0 or 1.
			var randomInt = Random.Range(0, remaining.Count);
			items.Push(remaining[randomInt]);
			remaining.RemoveAt(randomInt);
		}
		
		// Redraws the chest panel so its button order matches the shuffled list.
		RefreshInventory();
	}
	
	//------------------------------------------ QUICKBAR
	public UssableLink[] getQuickbarSlots()
	{
		// Null until initializeQuickbar has run.
		return 	quickbarSlots;
	}
	
	// Use this for initialization
	public void  Initialize ( GameObject entityOwner ) 
	{
		// Every spell and every scroll's ScrollAtts gets the owner first; the main weapon is then
		// locked, meshes and stats are refreshed, and the quickbar is built before initialized is
		// set.
		foreach(var s in spells)
			s.Initialize(entityOwner);
			
		foreach (var s in scrolls)
			(s.GetComponent(typeof(ScrollAtts)) as ScrollAtts).Initialize(entityOwner);
			
		weapon[SPECIAL_WEAPON].locked = true;
		
		refreshEquipmentMeshes();
		initializeQuickbar();
		initialized = true;
	}
	
	//This function will be called by PlayerController::Start
	//and AnyUsseableLink::Start. The reason of this is because we
	//need the quickbarSlots array to load correctly the moves
	//in the ccorrect position.
	public void  initializeQuickbar( ) {
		// The null check makes repeat calls harmless, so Initialize and other callers can each
		// call this without wiping the assigned slots.
		if( quickbarSlots == null ){
			//Initialize quickbar
			quickbarSlots = new UssableLink[12];
			for(var i=0; i < quickbarSlots.Length; i++ )
				quickbarSlots[i] = new UssableLink();
			
			// Slot 0 holds the guard delimiter command and slot 1 the first spell, so spells needs
			// at least one entry here.
			quickbarSlots[0].cmd = CommandList.CMD_GUARD_DELIMITER;
			quickbarSlots[1].cmd = CommandList.CMD_SPELL;
			quickbarSlots[1].ussableReference = spells[0];
		}
	}
	
	//--------------------------------------
	public void  toggleWeapon ( ) {
		// With setWeapon's modulo this cycles 0, 1, 2, 0.
		setWeapon( currentWeaponID + 1);
	}

	//--------------------------------------
	public void  setWeapon ( int pos ) {
		// Negative input is clamped to 0 before the modulo; for example 4 gives slot 1 and -2
		// gives slot 0.
		if (pos < 0) 
			pos = 0;
		currentWeaponID = pos % 3;
		// Slot 0 gets no tooltip; slots 1 and 2 get the translated MAINWEAPON_TOOLTIP text.
		weaponTooltip = ( currentWeaponID != 0 ? TextManager.Get().Text(MAINWEAPON_TOOLTIP) : "" );
		// Redraws the weapon panel slot and then the character's meshes and stats for the new
		// selection.
		refreshUIWeapon();
		refreshEquipmentMeshes();
	}
	
	//--------------------------------------
	public Item[] getItems ( ) {
		// Two passes: the first counts equipped pieces and bag slots with a guiImage, the second
		// fills an array of exactly that size, so both passes must keep the same conditions in the
		// same order.
		Item[] items = null;
		var count = 0;
		
		//Calculate number of equipped items first
		if ( hasWeapon() ){
			count ++;
		}
		if( hasArmor() ) count++;
		if( hasHelmet() ) count++;
		if( hasBoots() ) count++;
		if( hasRing1() ) count++;
		if( hasRing2() ) count++;
		if( hasAmulet() ) count++;
		
		//Calculate number of items on bag
		for (var i = 0 ; i < bagSlots.Length; i++){
			if (bagSlots[i] != null){
				if(bagSlots[i].guiImage != null){
					count++;
				}
			}
		}
		
		//Create a new array
		items = new Item[count];
		
		//Fill the array
		//First the equipped ones
		count = 0;
		if( hasWeapon() ){
			// Uses GetCurrentWeapon, which reads weapon slot 0.
			items[count++] =  GetCurrentWeapon();
		}
		if( hasArmor() ) items[count++] = armor;
		if( hasHelmet() ) items[count++] = helmet;
		if( hasBoots() ) items[count++] = boots;
		if( hasRing1() ) items[count++] = ring1;
		if( hasRing2() ) items[count++] = ring2;
		if( hasAmulet() ) items[count++] = amulet;

		//Then the unequiped in the bag
		
		for (var i = 0 ; i < bagSlots.Length; i++){
			if (bagSlots[i] != null){
				if(bagSlots[i].guiImage != null){
					items[count++] =  bagSlots[i];
				}
			}
		}
		return items;
	}
	/// <summary>
	/// Finds the first bag slot whose non-empty title contains "Health Potion", uses one of it, and
	/// returns the points of its effect's first modifier; returns 0 when none is found.
	/// </summary>
	public float getHealthPotion()
	{
		for (var i = 0 ; i < bagSlots.Length; i++){
			if ( bagSlots[i]!= null && bagSlots[i].guiImage != null && !System.String.IsNullOrEmpty(bagSlots[i].title)&&bagSlots[i].title.Contains("Health Potion")){
				var value = (bagSlots[i] as Consumable).effect.modifiers[0].points;
				// A stack of 3 drops to 2; a single potion is removed from the player and the
				// panel.
				if(bagSlots[i].quantity>1)
					bagSlots[i].quantity =  bagSlots[i].quantity-1;
				else 
					removeItem(bagSlots[i],RemoveItemFrom.EVERYWHERE);
				// The value was read before the removal, so it is still returned after the slot is
				// cleared.
				return value;	
			}
		}
		return 0.0f;
	}
	//--------------------------------------
	public ItemSlot[] getItemSlots() {
		// Same two-pass counting as getItems, but every entry is wrapped with its location and
		// position so setItems can put it back, and the weapon test is hasWeaponAt(0).
		var items = null as ItemSlot[];
		
		//Calculate number of equipped items first
		var count = 0;
		if( hasWeaponAt(0) ) count++;
		if( hasArmor() ) count++;
		if( hasHelmet() ) count++;
		if( hasBoots() ) count++;
		if( hasRing1() ) count++;
		if( hasRing2() ) count++;
		if( hasAmulet() ) count++;
		
		//Calculate number of items on bag
		for( var i = 0; i < bagSlots.Length; ++i ){
			if( bagSlots[i] != null ){
				if( bagSlots[i].guiImage != null ){
					count++;
				}
			}
		}
		
		//Create a new array
		items = new ItemSlot[count];
		
		//Fill the array
		//First the equipped ones
		count = 0;
		if( hasWeaponAt(0)) 	items[count++] = new ItemSlot(weapon[0], ItemLocation.WEAPON, 0);
		if( hasArmor() ) 		items[count++] = new ItemSlot(armor, ItemLocation.ARMOR , 0);
		if( hasHelmet() ) 		items[count++] = new ItemSlot(helmet, ItemLocation.HELMET, 0);
		if( hasBoots() ) 		items[count++] = new ItemSlot(boots, ItemLocation.BOOTS, 0);
		if( hasRing1() )		items[count++] = new ItemSlot(ring1, ItemLocation.RING1, 0);
		if( hasRing2() ) 		items[count++] = new ItemSlot(ring2, ItemLocation.RING2, 1);
		if( hasAmulet() ) 		items[count++] = new ItemSlot(amulet, ItemLocation.AMULET, 0);
		
		//Then the unequiped in the bag
		for( var i = 0; i < bagSlots.Length; ++i ){
			if( bagSlots[i] != null && bagSlots[i].guiImage != null ){
				// The bag position stored is the slot index i, which setItems uses to restore the
				// item to the same slot.
				items[count++] =  new ItemSlot(bagSlots[i], ItemLocation.BAG, i);
			}
		}
		return items;
	}
	
	//--------------------------------------
	public void  setItems ( ItemSlot[] items ) {
		// Clears every bag slot first, then writes each entry to the field or slot named by its
		// location; equipment fields absent from the array keep their current values.
		var us = null as UUssable;
		
		// Without this pass, bag slots missing from the saved array would keep stale items.
		for(var i=0; i<bagSlots.Length; i++)
			bagSlots[i] = null;
		
		for( var i = 0; i < items.Length; i++ ){
			var item = items[i];
			if ( item.location == ItemLocation.BAG )
				bagSlots[item.position] = item.item;
			else if ( item.location == ItemLocation.ARMOR )
				armor = item.item as Armor;
			else if ( item.location == ItemLocation.HELMET )
				helmet = (Helmet)item.item;
			else if ( item.location == ItemLocation.BOOTS )
				boots = item.item as Boots;
			else if ( item.location == ItemLocation.RING1 )
				ring1 = item.item as Ring;
			else if ( item.location == ItemLocation.RING2 )
				ring2 = item.item as Ring;
			else if ( item.location == ItemLocation.AMULET )
				amulet =  item.item as Amulet;
			else if ( item.location == ItemLocation.WEAPON )
				weapon[ item.position ] =  item.item as Weapon;
		}
		
		//Set main weapon as special, and locked
		weapon[SPECIAL_WEAPON].locked = true;
	}

	/// <summary>
	/// Empties every weapon slot, then sends each item through pickupItem, which chooses a free
	/// equipment or bag slot; bag and other equipment fields are not cleared here.
	/// </summary>
	public void setItemsHARD(Item[] items){
		for(var i=0; i<weapon.Length;i++)
			weapon[i]=null;
		
		for (var i = 0; i < items.Length; i++) {
			pickupItem( items[i] );
		}
	}
	//--------------------------------------
	public void  refreshUIWeapon () {
		// Lazy lookup of the panel; the second null test below covers the case where none exists
		// yet.
		if ( uinventory == null ) {
			uinventory = UInventory.getInstance();	//Creo que aca ocurre el escandalo.
			UInventory.setPlayerInventory( this );
		}
		
		if ( uinventory == null ) 
			return;
		
		// The weapon slot is emptied before any new widget is added, so with no weapon it stays
		// empty.
		uinventory.weapon.destroyContent();
		if ( hasWeapon() ) {
			var us = uinventory.weapon.createObject( GetCurrentWeapon().title, typeof(UUssable) ) as UUssable;
			us.setItemReference( GetCurrentWeapon() );
			uinventory.weapon.adquire(us);
		}
	}

	//--------------------------------------
	public void  refreshUInventory () {
		// For each equipped piece a UUssable widget is created, linked to the item, and placed in
		// its slot after the slot's old content is destroyed; slots with nothing equipped are left
		// as they are.
		if ( uinventory == null ) {
			uinventory = UInventory.getInstance();	//Creo que aca ocurre el escandalo.
			UInventory.setPlayerInventory( this );
		}
	
		var us = null as UUssable;
		if ( hasArmor() ) {
			us = uinventory.armor.createObject(armor.title, typeof(UUssable)) as UUssable;
			us.setItemReference(armor);
			uinventory.armor.destroyContent();
			uinventory.armor.adquire(us);
		}
		
		if ( hasWeapon() ) {
			us = uinventory.weapon.createObject(GetCurrentWeapon().title, typeof(UUssable) )as UUssable;
			us.setItemReference(GetCurrentWeapon());
			uinventory.weapon.destroyContent();
			uinventory.weapon.adquire(us);
		}
		
		if ( hasHelmet() ) {
			us = uinventory.helmet.createObject( helmet.title, typeof(UUssable) ) as UUssable;
			us.setItemReference( helmet );
			uinventory.helmet.destroyContent();
			uinventory.helmet.adquire(us);
		}
		
		if ( hasBoots() ) {
			us = uinventory.boots.createObject( boots.title, typeof(UUssable) ) as UUssable;
			us.setItemReference( boots );
			uinventory.boots.destroyContent();
			uinventory.boots.adquire(us);
		}
		
		if ( hasRing1() ) {
			us = uinventory.ring1.createObject(ring1.title, typeof(UUssable)) as UUssable;
			us.setItemReference( ring1 );
			uinventory.ring1.destroyContent();
			uinventory.ring1.adquire(us);
		}
		
		if ( hasRing2() ) {
			us = uinventory.ring2.createObject(ring2.title, typeof(UUssable)) as UUssable;
			us.setItemReference(ring2);
			uinventory.ring2.destroyContent();
			uinventory.ring2.adquire(us);
		}
		
		if ( hasAmulet() ) {
			us = uinventory.amulet.createObject(amulet.title, typeof(UUssable) ) as UUssable;
			us.setItemReference(amulet);
			uinventory.amulet.destroyContent();
			uinventory.amulet.adquire(us);
		}
		
		for ( var i = 0; i < bagSlots.Length; i++ ) {
			// Bag slots are redrawn only when they hold an item with a non-empty title.
			if ( bagSlots[i] != null && (bagSlots[i].title != null && bagSlots[i].title.Length > 0) ) {
				us = uinventory.bag.slots[i].createObject(bagSlots[i].title, typeof(UUssable)) as UUssable;
				us.setItemReference( bagSlots[i] );
				uinventory.bag.slots[i].destroyContent();
				uinventory.bag.slots[i].adquire(us);
			}
		}
		
		// Refreshes UUssableLink entries after the widgets were replaced.
		UUssableLink.updateLinks();
	}
	//--------------------------------------
	public Item  getItem ( int itemID ) {
		// Searches current weapon, armor, helmet, boots, ring1, ring2, amulet, then the bag in
		// slot order, and returns the first item with that ID or null.
		if ( uinventory == null ) {
			uinventory = UInventory.getInstance();	//Creo que aca ocurre el escandalo.
			UInventory.setPlayerInventory( this );
		}
		
		if ( hasWeapon() && GetCurrentWeapon().itemID == itemID ) return  weapon[currentWeaponID]; else
		if ( hasArmor() && armor.itemID == itemID ) return  armor; else
		if ( hasHelmet() && helmet.itemID == itemID ) return  helmet; else
		if ( hasBoots() && boots.itemID == itemID ) return  boots; else
		if ( hasRing1() && ring1.itemID == itemID ) return  ring1; else
		if ( hasRing2() && ring2.itemID == itemID ) return  ring2; else
		if ( hasAmulet() && amulet.itemID == itemID ) return  amulet;

		for ( var i = 0; i < bagSlots.Length; i++ ) {
			if ( bagSlots[i] != null && bagSlots[i].itemID == itemID )
				return  bagSlots[i];
		}
		return null;
	}
	//--------------------------------------
	public bool hasItem ( int itemID, int quantity, QuestLogData log ) {
		if ( uinventory == null ) {
			uinventory = UInventory.getInstance();	//Creo que aca ocurre el escandalo.
			UInventory.setPlayerInventory( this );
		}
		
		var itemsFound = 0;
			if ( hasWeapon() && GetCurrentWeapon().itemID == itemID ) itemsFound += weapon[currentWeaponID].quantity;
			if ( hasArmor() && armor.itemID == itemID ) itemsFound += armor.quantity;
			if ( hasBoots() && boots.itemID == itemID ) itemsFound += boots.quantity;
			if ( hasHelmet() && helmet.itemID == itemID ) itemsFound += helmet.quantity;
			if ( hasAmulet() && amulet.itemID == itemID ) itemsFound += amulet.quantity;
			if ( hasRing1() && ring1.itemID == itemID ) itemsFound += ring1.quantity;
			if ( hasRing2() && ring2.itemID == itemID ) itemsFound += ring2.quantity;
		
		for ( var i = 0; i < bagSlots.Length; i++ ) {
			if ( bagSlots[i] != null && bagSlots[i].itemID == itemID ) {
				itemsFound += bagSlots[i].quantity;
			}
		}
		
		// With -1 the log gets 1 or 0; otherwise it gets the full total, such as 5 in the example
		// above.
		if ( log != null )
			log.itemsCount = quantity==-1 ? (itemsFound>0?1:0) : itemsFound;
		
		return (itemsFound>0 && quantity==-1) || (quantity!=-1 && itemsFound>=quantity);
	}
	/// <summary>
	/// Shorthand for asking whether at least one item with that ID exists.
	/// </summary>
	public bool hasItem ( int itemID, QuestLogData log ) {
		return hasItem( itemID, -1, log );
	}
	//--------------------------------------
	public void  addItem ( Item item, int at ) {
		// Overwrites whatever is at that bag index and refreshes links; it does not touch the
		// panel slot.
		bagSlots[at] = item;
		UUssableLink.updateLinks();
	}
	/// <summary>
	/// Acts on the first match from getItem only: a stack of 5 with 2 removed becomes 3, while
	/// removing 5 or more drops the whole item.
	/// </summary>
	public void  removeItem ( int UId, int quantity ) {
		var item = getItem(UId);
		if ( item != null )
			if ( item.quantity <= quantity )
				removeItem(item, RemoveItemFrom.EVERYWHERE);
			else
				item.quantity -= quantity;
	}
	//--------------------------------------
	public void  removeItem ( Item item, RemoveItemFrom removeFrom ) {
		// removeFrom is a flag set tested with bitwise AND: PLAYER clears the field, UI destroys
		// the panel widget. Equipment fields are checked in order and the first match wins;
		// otherwise every matching bag slot is handled.
		if ( uinventory == null ) {
			uinventory = UInventory.getInstance();	//Creo que aca ocurre el escandalo.
			UInventory.setPlayerInventory( this );
		}
		
		if ( item == null ) 
			return;
		
		if ( armor == item ) {
			if ( (removeFrom & RemoveItemFrom.PLAYER) != 0 ) armor = null;
			if ( (removeFrom & RemoveItemFrom.UI) != 0 ) uinventory.armor.destroyContent();
		} else 
		if ( helmet == item ) {
			if ( (removeFrom & RemoveItemFrom.PLAYER) != 0 ) helmet = null;
			if ( (removeFrom & RemoveItemFrom.UI) != 0 ) uinventory.helmet.destroyContent();
		} else 
		if ( boots == item ) {
			Debug.Log("removeFrom: " + removeFrom);
			if ( (removeFrom & RemoveItemFrom.PLAYER) != 0 ) {
				boots = null;
				Debug.Log("remove boots");
			}
			if ( (removeFrom & RemoveItemFrom.UI) != 0 ) {
				uinventory.boots.destroyContent();
				Debug.Log("remove ui boots");
			}
		} else 
		if ( GetCurrentWeapon() == item ) {
			if ( (removeFrom & RemoveItemFrom.PLAYER) != 0 )  
				weapon[currentWeaponID] = null;
			if ( (removeFrom & RemoveItemFrom.UI) != 0 )
				uinventory.weapon.destroyContent();
		} else 
		if ( ring1 == item ) {
			if ( (removeFrom & RemoveItemFrom.PLAYER) != 0 ) ring1 = null;
			if ( (removeFrom & RemoveItemFrom.UI) != 0 ) uinventory.ring1.destroyContent();
		} else 
		if ( ring2 == item ) {
			if ( (removeFrom & RemoveItemFrom.PLAYER) != 0 ) ring2 = null;
			if ( (removeFrom & RemoveItemFrom.UI) != 0 ) uinventory.ring2.content.destroy();
		} else 
		if ( amulet == item ) {
			if ( (removeFrom & RemoveItemFrom.PLAYER) != 0 ) amulet = null;
			if ( (removeFrom & RemoveItemFrom.UI) != 0 ) uinventory.amulet.destroyContent();
		} else {
			for ( var i = 0; i < bagSlots.Length; i++ ) {
				if ( (removeFrom & RemoveItemFrom.PLAYER) != 0 && bagSlots[i] == item ) bagSlots[i]=null;
				// Bag panel widgets are matched by their content against the item, separately from
				// the bagSlots check.
				if ( (removeFrom & RemoveItemFrom.UI) != 0 && uinventory.bag.slots[i].getContent() == item ) uinventory.bag.slots[i].destroyContent();
			}
		}
		// Links and character meshes are refreshed after any removal, including a bag-only one.
		UUssableLink.updateLinks();
		refreshEquipmentMeshes();
	}
	
	/// <summary>
	/// Does nothing when the player, its CharacterAnimator, that animator, or a CharacterEquiper
	/// under it is missing; otherwise resets the equiper to its defaults.
	/// </summary>
	public void  setDefaultEquipmentMeshes () {
		var player = PlayerController.getPlayer();		
		if ( !player ) {
			return;
		}
		if( !player.GetComponent(typeof(CharacterAnimator) ) ){
			return;
		}
		if( !(player.GetComponent(typeof(CharacterAnimator)) as CharacterAnimator).getAnimator() ){
			return;
		}
		var equiper = (player.GetComponent(typeof(CharacterAnimator))as CharacterAnimator).getAnimator().GetComponentInChildren( typeof(CharacterEquiper) ) as CharacterEquiper;
		if ( !equiper )
			return;
		equiper.setDefault();
	}
	
	//--------------------------------------
	public void  refreshEquipmentMeshes () {
		// Same guard chain as setDefaultEquipmentMeshes, so calls made before the player and its
		// model exist return quietly.
		var player = PlayerController.getPlayer();		
		
		if ( !player ) {
			return;
		}
		if( !player.GetComponent(typeof(CharacterAnimator) ) ){
			return;
		}
		if( !(player.GetComponent(typeof(CharacterAnimator)) as CharacterAnimator).getAnimator() ){
			return;
		}
		var equiper = (player.GetComponent(typeof(CharacterAnimator))as CharacterAnimator).getAnimator().GetComponentInChildren( typeof(CharacterEquiper) ) as CharacterEquiper;
		if ( !equiper )
			return;
		
		var character = (player.GetComponent(typeof(PlayerController)) as PlayerController).components;
		// Starts from empty stats and adds the modifiers of every equipped piece; rings and the
		// amulet change stats but have no mesh call.
		var stats = new CharStats();
		if ( hasHelmet() ) {
			equiper.setFace( helmet.meshID );
			stats.AddFromModifiers( character, helmet.modifiers );
		} else
			equiper.setFace( 0 );
		
		if ( hasArmor() ) {
			equiper.setTorso( armor.meshID );
			stats.AddFromModifiers( character, armor.modifiers );
		} else
			equiper.setTorso( 0 );
		
		if ( hasBoots() ) {
			equiper.setLegs( boots.meshID );
			stats.AddFromModifiers( character, boots.modifiers );
		} else
			equiper.setLegs( 0 );
		
		if ( hasRing1() ) {
			stats.AddFromModifiers( character, ring1.modifiers );
		}
		if ( hasRing2() ) {
			stats.AddFromModifiers( character, ring2.modifiers );
		}
		if ( hasAmulet() ) {
			stats.AddFromModifiers( character, amulet.modifiers );
		}
		if ( hasWeapon() ) {
			equiper.setWeapon( GetCurrentWeapon().meshID );
			stats.AddFromModifiers( character, GetCurrentWeapon().modifiers );
		} else
			equiper.setWeapon( 0 ); 
		
		// Replaces the base stats with the summed equipment modifiers.
		character.SetBaseStats( stats );
		
		//hackCustom
		(PlayerController.getPlayer().GetComponent(typeof(PlayerController)) as PlayerController).refreshCustomization();
	}
	
	//--------------------------------------
	public bool quickEquip ( Equipment equipment ) {
		// Moves equipment into its matching slot and, if that slot was filled, moves the old piece
		// to a free or stacking bag slot; locked slot content blocks the swap and returns false.
		var ot = null as UDraggableButton;
		var position = null as UUssableContainer;
		//dstContainer puede ser null
		
		position = findSuitableEquipmentSlotForItem( equipment );
		if ( !position ) {
			return false;
		}
		
		ot = position.content;
		if ( ot && ot.getReference().locked )
			return false;

		//Precondition: player and UI have the same item
		if ( ot )
			removeItem(ot.getReference(), RemoveItemFrom.PLAYER);	//Only on player since UI is refreshed below.
		removeItem(equipment, RemoveItemFrom.PLAYER);				//Same comment as above.
		
		position.adquire(equipment.getUI());

		
		if (ot) {
			// In case it exists the previous equipment select any available equipment on bag
			var fp = findSuitableBagSlotForItem(ot.getReference());

			if ( !fp )
			{
				UNoticeInventoryFull.show();
				Debug.LogError("Es posible que el inventory este full, no hay lugar para el item, debería tirarlo.");
				return false;
			}
			fp.adquire(ot);
			// The new piece is placed into position again once the old widget has been moved to
			// the bag.
			position.adquire(equipment.getUI());
		}

		UUssableLink.updateLinks();
		refreshEquipmentMeshes();        
		
		return true;
	}

	//--------------------------------------
	public void  sendEquipmentToBag ( Equipment equipment ) {
		// Uses the first bag slot that is null or untitled; with no such slot nothing changes.
		var dstPosition = -1;
		for ( var i = 0; i < bagSlots.Length; i++ ) {
			if ( bagSlots[i] == null || bagSlots[i].title == null || bagSlots[i].title.Length == 0 ) {
				dstPosition = i;
				break;
			}
		}
		if ( dstPosition == -1 )
			return;
		
		bagSlots[dstPosition] = equipment;
		uinventory.bag.slots[dstPosition].adquire(equipment.getUI());
		// Only the first equipment field holding this reference is cleared.
		if ( equipment == armor ) armor = null; else
		if ( equipment == helmet ) helmet = null; else
		if ( equipment == boots ) boots = null; else
		if ( equipment == ring1 ) ring1 = null; else
		if ( equipment == ring2 ) ring2 = null; else
		if ( equipment == amulet ) amulet = null; else
		if ( equipment == weapon[currentWeaponID] ) weapon[currentWeaponID] = null;
	}
	
	/// <summary>
	/// Reaches the inventory through the player's PlayerController components.
	/// </summary>
	public static PlayerInventory getInventory () {
		return (PlayerController.getPlayer().GetComponent(typeof(PlayerController)) as PlayerController).components.inventory;
	}
	
	//--------------------------------------
	public bool hasWeaponAt ( int index ){
		// A slot counts as empty when it holds punch, null, an empty or null title, or mesh ID -1.
		if ( weapon[index] == punch )					return false;
		if ( weapon[index] == null )					return false;
		if ( weapon[index].title == null )				return false;
		if ( weapon[index].title.Length == 0 ) 			return false;
		if ( weapon[index].meshID == -1 ) 				return false;

		return true;
	}
	
	public bool hasWeapon () {
		// Same tests as hasWeaponAt, applied to GetCurrentWeapon, which is slot 0.
		if ( GetCurrentWeapon() == punch )					return false;
		if ( GetCurrentWeapon() == null )					return false;
		if ( GetCurrentWeapon().title == null )				return false;
		if ( GetCurrentWeapon().title.Length == 0 ) 		return false;
		if ( GetCurrentWeapon().meshID == -1 ) 				return false;

		return true;
	}
 	//--------------------------------------
	public bool hasArmor () {
		// The same pattern decides presence for armor, helmet, boots, both rings and the amulet: a
		// non-null item with a title and a mesh ID other than -1.
		if ( armor == null )						return false;
		if ( string.IsNullOrEmpty(armor.title) )	return false;
		if ( armor.title.Length == 0 )				return false;
		if ( armor.meshID == -1 )					return false;
		return true;
	}
	
 	//--------------------------------------
	public bool hasHelmet () {
		if ( helmet == null )						return false;
		if ( string.IsNullOrEmpty(helmet.title) )	return false;
		if ( helmet.title.Length == 0 )				return false;
		if ( helmet.meshID == -1 )					return false;
		return true;
	} 	
	
 	//--------------------------------------
	public bool hasBoots () {
		if ( boots == null )						return false;
		if ( string.IsNullOrEmpty(boots.title) )	return false;
		if ( boots.title.Length == 0 )				return false;
		if ( boots.meshID == -1 )					return false;
		return true;
	} 	
	
 	//--------------------------------------
	public bool hasRing1 () {
		if ( ring1 == null )							return false;
		if ( string.IsNullOrEmpty(ring1.title) )		return false;
		if ( ring1.title.Length == 0 )					return false;
		if ( ring1.meshID == -1 )						return false;
		return true;
	} 	
	
 	//--------------------------------------
	public bool hasRing2 () {
		if ( ring2 == null )						return false;
		if ( string.IsNullOrEmpty(ring2.title) )	return false;
		if ( ring2.title.Length == 0 )				return false;
		if ( ring2.meshID == -1 )					return false;
		return true;
	} 	
	
 	//--------------------------------------
	public bool hasAmulet () {
		if ( amulet == null )						return false;
		if ( string.IsNullOrEmpty(amulet.title) )	return false;
		if ( amulet.title.Length == 0 )				return false;
		if ( amulet.meshID == -1 )					return false;
		return true;
	} 	
	
	//--------------------------------------
	public bool giveGold ( int quantity ) {
		// One GOLD objective report per unit, so giving 3 gold reports three times; the gold is
		// then added through PlayerController and true is returned.
		if(KeyPerNPC.Get()) {
			for(var qt=0; qt < quantity; qt++) {
				KeyPerNPC.Get().DidSomething(QuestObjectiveType.GOLD);
			}	
		}
		(PlayerController.getPlayer().GetComponent(typeof(PlayerController))as PlayerController).giveGold(quantity);
		return true;
	}
	
	public int availableGold () {
		// Reads the gold count kept on the player's components, not in this class.
		return (PlayerController.getPlayer().GetComponent(typeof(PlayerController)) as PlayerController).components.gold;
	}
	
	//--------------------------------------
	public bool pickupItem ( Item item ) {
		// Gold is recorded in the game report and added as currency, never stored as an item.
		if ( uinventory == null ) {
			uinventory = UInventory.getInstance();	//Creo que aca ocurre el escandalo.
			UInventory.setPlayerInventory( this );
		}

 		if ( item.getType() == UssableTypes.GOLD ) {
			// In case it is gold quantity, just add the quantity
			(PlayerController.getPlayer().GetComponent(typeof(PlayerController))as PlayerController).gameReport.PickupGold( item.quantity );
			return giveGold(item.quantity);
		}
 		else {
			var position = null as UUssableContainer;
			
			// An empty matching equipment slot is preferred, then the bag; with neither, the full
			// inventory notice is shown and false is returned.
			position = findSuitableSlotForItem(item);
			
			if ( !position )
			{
				UNoticeInventoryFull.show();
				return false;
			}
			
			var result = true;
			// The widget and the item are linked both ways before the widget goes into the chosen
			// slot.
			var itemUI = UGUI.root.createObject(item.title, typeof(UUssable)) as UUssable;
			itemUI.setItemReference(item);
			item.setUIReference(itemUI);
			
			position.adquire(itemUI);
			
			UUssableLink.updateLinks();
			refreshEquipmentMeshes();
			
			return result;
		}
	}
	
	/// <summary>
	/// Only recomputes meshes and stats; no equipment field is changed here.
	/// </summary>
	public void Unequip ( Equipment item )
	{
		refreshEquipmentMeshes();
	}
	
	//--------------------------------------
	public bool Equip ( Equipment item ) {
		var player = PlayerController.getPlayer();	
		
		if ( item.getType() == UssableTypes.ARMOR ) armor = item as Armor; else
		if ( item.getType() == UssableTypes.HELMET ) helmet = item as Helmet; else
		if ( item.getType() == UssableTypes.BOOTS ) boots = item as Boots; else
		if ( item.getType() == UssableTypes.RING ) {
			if ( item.getUI().parent.getName() == "Ring2" )
				ring2 = item as Ring;
			else
				ring1 = item as Ring;
		} else
		if ( item.getType() == UssableTypes.AMMULET ) amulet = item as Amulet; else
		if ( item.getType() == UssableTypes.WEAPON ) {
			// A different weapon cannot replace the one in the special slot; false is returned and
			// nothing changes.
			if ( (currentWeaponID == SPECIAL_WEAPON && GetCurrentWeapon() != item) ){	
				return false; 
			}
			// Weapons go to the currently selected slot.
			weapon[currentWeaponID] = item as Weapon;
		}
		
		refreshEquipmentMeshes();        

		return true;
	}
	
	//--------------------------------------
	public UUssableContainer findSuitableSlotForItem ( Item item ) {
		// The equipment slot is used only when empty, so an item never silently replaces equipped
		// gear here.
		var position = null as UUssableContainer;
		
		position = findSuitableEquipmentSlotForItem( item );
		
		if ( position && position.getContent() == null)
			return position;
		else
			return findSuitableBagSlotForItem(item);
	}
	
	//--------------------------------------
	public UUssableContainer findSuitableEquipmentSlotForItem ( Item item ) {
		// Picks the panel container for the item's type if its player restriction check passes;
		// ring1 is preferred while no ring is in it, and other types give null.
		var position = null as UUssableContainer;
		
		if ( item.getType() == UssableTypes.WEAPON && uinventory.weapon.IsPlayerRestrictionOK(item)) position = uinventory.weapon; else
		if ( item.getType() == UssableTypes.ARMOR && uinventory.armor.IsPlayerRestrictionOK(item)) position = uinventory.armor; else
		if ( item.getType() == UssableTypes.HELMET && uinventory.helmet.IsPlayerRestrictionOK(item)) position = uinventory.helmet; else
		if ( item.getType() == UssableTypes.BOOTS && uinventory.boots.IsPlayerRestrictionOK(item)) position = uinventory.boots; else
		if ( item.getType() == UssableTypes.RING ) {
			if ( !hasRing1() && uinventory.ring1.IsPlayerRestrictionOK(item)) position = uinventory.ring1; else
			if ( uinventory.ring2.IsPlayerRestrictionOK(item)) position = uinventory.ring2;
		} else 
		if ( item.getType()==UssableTypes.AMMULET && uinventory.amulet.IsPlayerRestrictionOK(item))  position = uinventory.amulet;	
		
		return position;
	}
	
	//--------------------------------------
	public UUssableContainer findSuitableBagSlotForItem ( Item item ) {
		var position = null as UUssableContainer;

		// Stackable items first look for a bag slot holding an item with the same title, so they
		// join that stack.
		for ( var i = 0; i < bagSlots.Length && item.stackable; i++ ) {
			if ( bagSlots[i] != null && bagSlots[i].title != null && bagSlots[i].title == item.title ) {
				return uinventory.bag.slots[i];
			}
		}
		
		// Otherwise the first null or untitled slot is used; a full bag returns null.
		for ( var i = 0; i < bagSlots.Length; i++ ) {
			if ( bagSlots[i] == null || bagSlots[i].title == null || bagSlots[i].title.Length == 0 ) {
				position =  uinventory.bag.slots[i];
				break;
			}
		}
		
		return position;
	}
	
	//--------------------------------------
	//	-------------     New action managment
	//--------------------------------------
	
	public void SetCurrentAction1WithChecking(int newAction){
		// Keeps one weapon action and one spell action: with action1 -1 and action2 2, setting
		// action1 to 3 moves -1 into action2 and stores 3 in action1.
		if(ActionsAreTheSameType(newAction, currentAction2))
			SetCurrentAction2(currentAction1);
		SetCurrentAction1(newAction);
	}
	
	public void SetCurrentAction2WithChecking(int newAction){
		if(ActionsAreTheSameType(newAction, currentAction1))
			SetCurrentAction1(currentAction2);
		SetCurrentAction2(newAction);
	}
	
	/// <summary>
	/// Two IDs count as the same type when both are the weapon action or both are not.
	/// </summary>
	public bool ActionsAreTheSameType(int actionA, int actionB){
		return 	(actionA==CURR_ACTION_CURR_WEAPON && actionB==CURR_ACTION_CURR_WEAPON) 	||
				(actionA!=CURR_ACTION_CURR_WEAPON && actionB!=CURR_ACTION_CURR_WEAPON);
	}
	
	public void SetCurrentAction1(int action){
		currentAction1 = action;
	}
	
	public void SetCurrentAction2(int action)
	{
		currentAction2 = action;
	}
	
	public int GetCurrentActionID(bool action1){
		return action1?currentAction1:currentAction2;
	}
	
	public bool ActionIsASpell(int actionID){
		// Any ID inside the spells bounds is a spell; -1 and out of range IDs are not.
		return actionID>=0 && actionID<spells.Length;
	}
	
	public bool ActionIsTheCurrentWeapon(int actionID){
		return actionID == CURR_ACTION_CURR_WEAPON;
	}
	
	public bool ActionToCastCloseToTarget(int actionID){
		if(ActionIsASpell(actionID))
			return spells[actionID].gotoToTargetToCast;
		else
			return 	GetCurrentWeapon().effect.style!=EffectStyle.COLLIDER &&
					GetCurrentWeapon().effect.style!=EffectStyle.LOCALICED;
	}
	
	public Effect GetCurrentAction(int actionID){
		if(actionID==CURR_ACTION_CURR_WEAPON)
			return GetCurrentWeapon().effect;
		if(ActionIsASpell(actionID))
			return spells[actionID].effect;
		
		// Any ID that is neither the weapon action nor a spell index returns null after this
		// warning.
		System.Console.WriteLine("WARNING! Trying to get a wrong action type ("+actionID+")");
		return null;	//Should never happen!
	}
	
	public bool EnoughManaToCastAction(int actionID, float mana){
		// Only spells check mana; the weapon action always reports enough.
		return (ActionIsASpell(actionID))?spells[actionID].EnoughManaToCast(mana):true;
	}
	
	//	-------------------------------------- SPELLS
	public string GetSpellAnimation(int spellID){
		return spells[spellID].anim;
	}

	public float GetSpellTimeToDropEffect(int spellID){
		return spells[spellID].timeToDropEffect;
	}
	
	public Effect GetSpellEffect(int spellID){
		return spells[spellID].effect;
	}
	
	public void SpellMsgSpellStarts(GameObject entityOwner, int spellID){
		spells[spellID].ReceiveMessageSpellStarts(entityOwner);
	}
	
	public void SpellMsgEffectApplies(GameObject entityOwner, int spellID){
		spells[spellID].ReceiveMessageEffectApplies(entityOwner);
	}
	
	public void SpellMsgAnimEnds(GameObject entityOwner, int spellID){
		spells[spellID].ReceiveMessageAnimEnds(entityOwner);
	}
	
	public void IncreaseSpellLevel(int spellID){
		spells[spellID].IncreaseLevel();
		
		// The achievement check receives the whole spells array after each level increase.
		AchievementController.GetInstance().TriggerPowerpuffGamer(spells);
	}
	
	public int GetSpellLevel(int spellID){
		return spells[spellID].GetLevel();
	}
	
	public int GetSpellManaCost(int spellID){
		// The cast to int drops the fractional part of the mana cost.
		return (int)spells[spellID].manaCost;
	}

	public bool SpellHasBeenLearned(int spellID){
		return spells[spellID].HasBeenLearned();
	}
	
	public bool SpellUsesCharacterAttributes(int spellID){
		return spells[spellID].useCharacterAttributes;
	}
	
	public bool SpellUsesCurrentWeaponModifiers(int spellID){
		return spells[spellID].useCurrentWeaponModifiers;
	}
	
	//		-------------------------------------- SCROLLS
	public void ScrollMsgSpellStarts(GameObject entityOwner, ScrollType scrollType){
		GetScrollSpell(scrollType).ReceiveMessageSpellStarts(entityOwner);
	}
	
	public void ScrollMsgEffectApplies(GameObject entityOwner, ScrollType scrollType){
		GetScrollSpell(scrollType).ReceiveMessageEffectApplies(entityOwner);
	}
	
	public void ScrollMsgAnimEnds(GameObject entityOwner, ScrollType scrollType){
		GetScrollSpell(scrollType).ReceiveMessageAnimEnds(entityOwner);
	}
	
	public bool ScrollUsesCharacterAttributes(ScrollType scrollType){
		return GetScrollSpell(scrollType).useCharacterAttributes;
	}
	
	public bool ScrollUsesCurrentWeaponModifiers(ScrollType scrollType){
		return GetScrollSpell(scrollType).useCurrentWeaponModifiers;
	}
	
	public ScrollAtts GetScroll(ScrollType scrollType){
		// The scroll type's integer value is the index into scrolls, so the two must stay in the
		// same order.
		return scrolls[(int)scrollType].GetComponent(typeof(ScrollAtts)) as ScrollAtts;
	}
	
	public Spell GetScrollSpell(ScrollType scrollType){
		return GetScroll(scrollType).spell;
	}
	
	public string GetScrollSpellAnimation(ScrollType scrollType){
		return GetScrollSpell(scrollType).anim;
	}
	
	public float GetScrollSpellTimeToDropEffect(ScrollType scrollType){
		return GetScrollSpell(scrollType).timeToDropEffect;
	}
	
	//		-------------------------------------- BODY WEAPONS
	public void SetCurrentWeaponID(int newID){
		// No range check or modulo, unlike setWeapon, and no UI or mesh refresh.
		currentWeaponID = newID;
	}

	public int GetCurrentWeaponID(){
		return currentWeaponID;
	}
	
	public Weapon GetCurrentWeapon(){
		// Returns slot 0, whatever currentWeaponID holds.
		return weapon[0];
	}
	
	public void ReceiveMessageGotoToMap(eMapType mapType, int mapId){
		
		//Devaluate all items, so these doesn't affect the new map!
		// ***** For lazy: This could be done better, like calling recursively devaluate() *****
		for(var i=0; i<weapon.Length; i++)
			if(weapon[i]!=null) weapon[i].devaluate();	
		
		if(helmet!=null) helmet.devaluate();
		if(armor!=null) armor.devaluate();
		if(boots!=null) boots.devaluate();
		if(ring1!=null) ring1.devaluate();
		if(ring2!=null) ring2.devaluate();
		if(amulet!=null) amulet.devaluate();
		
		for(var i=0; i<bagSlots.Length; i++)
			if(bagSlots[i]!=null) bagSlots[i].devaluate();

		//Call the function on completion to cleanup the old map -
		ReceiveMessageChangeMap();
	}
	
	private void ReceiveMessageChangeMap(){
	}
	
	public Weapon GetMainWeapon(){
		// The weapon in the SPECIAL_WEAPON slot, which Initialize and setItems lock.
		return weapon[SPECIAL_WEAPON];
	}
	
	public void CheckSetAndAddModifiersToMainWeapon(int currentLevel){
		// Every entry whose atLevel equals currentLevel is merged into the main weapon's effect,
		// with a mesh and stats refresh after each one applied.
		foreach(var m in mainWeaponAdditionalModifiers)
			if(currentLevel==m.atLevel)				//Check condition
			if(GetMainWeapon()!=null && m!=null){
				GetMainWeapon().effect.AddModifierWithMerge(m.modifier, false);	//Apply modifier
				refreshEquipmentMeshes();												//Update mesh
			}
	}
}
