/*
 * Declares enumerations that the rest of the game shares as named integer constants. The file
 * holds no logic or state. Most enums number their members from 0 in the order they are listed, so
 * a member's value depends on its position: inserting or reordering members changes the value of
 * every member after it. A few enums set explicit bit values so their members can be combined with
 * bitwise OR. Two enums start counting at 8, and several end with a COUNT member whose value
 * equals the number of members listed before it.
 */
using UnityEngine;


/// <summary>
/// Each single side is its own bit: TOP is 1, RIGHT is 2, BOTTOM is 4 and LEFT is 8. There is no
/// Flags attribute and no member worth 0, so default(eSide) is an unnamed value. Combinations that
/// are not corners, such as TOP | BOTTOM = 5, are also unnamed.
/// </summary>
public enum eSide
{
	TOP		   = 1 << 0,  // 00001
	RIGHT      = 1 << 1,  // 00010
	BOTTOM     = 1 << 2,  // 00100
	LEFT       = 1 << 3,  // 01000
	/// <summary>
	/// Each corner is the OR of two side bits, for example TOP_RIGHT = 1 | 2 = 3 and BOTTOM_LEFT =
	/// 4 | 8 = 12. Masking a corner with one of its sides gives that side back: TOP_LEFT &amp; LEFT
	/// = 8.
	/// </summary>
	TOP_RIGHT  = TOP | RIGHT,
	TOP_LEFT   = TOP | LEFT,
	BOTTOM_RIGHT   = BOTTOM | RIGHT,
	BOTTOM_LEFT    = BOTTOM | LEFT,
}
/// <summary>
/// These are bit flags, with UNSPECIFIED as the empty set at 0. ALONE_IN_AREA | ALONE_IN_ROOM = 3
/// is a valid value that has no member name.
/// </summary>
public enum eAlone{
	UNSPECIFIED = 0,
	ALONE_IN_AREA = 1 <<0,
	ALONE_IN_ROOM = 1 <<1,	
}
public enum eComplexAnimation{
	NONE = 0,
	WOLF_HUG = 1,
	FIST_PUNCH = 2,
	WITCH_SIT = 3,
}

/// <summary>
/// Wimpy through Epic take the values 0 to 5.
/// </summary>
public enum eArmorLevel{
	Wimpy,
	Boring,
	Cool,
	Greatest,
	Awesome,
	Epic,
	/// <summary>
	/// COUNT is 6, one past Epic, so it equals the number of real levels only while it stays the
	/// last member.
	/// </summary>
	COUNT
}
/// <summary>
/// Each tip has an explicit value from 0 to 6, so moving lines around does not change any tip's
/// number.
/// </summary>
public enum eTips{
	INVENTORY = 0,
	SKILL_SHEET = 1,
	CHARACTER_SHEET = 2,
	QUEST_SHEET = 3,
	MERCHANT = 4,	
	MAIN_WEPON =5,
	WELCOME = 6,
}

public enum eMapType{
	MAP_GARDEN,
	MAP_FIRE,
	MAP_DEAD
}

/// <summary>
/// NONE_ROOM is set to 255, far from FIRST_ROOM (0) and LAST_ROOM (1), so values 2 to 254 have no
/// name. The type's default value is FIRST_ROOM, not NONE_ROOM.
/// </summary>
public enum eRoomType{
	FIRST_ROOM = 0,
	LAST_ROOM = 1,
	NONE_ROOM = 255
}

/// <summary>
/// Values run from BLADED_STAFF = 0 to WOOD_STAFF = 9. This type is separate from WeaponType below,
/// and the two use different numbers.
/// </summary>
public enum eWeaponTypes{
	BLADED_STAFF,
	BAT,
	SWORD,
	AXE,
	HAMMER,
	PISTOL,
	SHATTERGUN,
	SMG,
	BONE_STAFF,
	WOOD_STAFF
}
public enum eLangs{
	ENGLISH =0,
	FRENCH=1,
	SPANISH=2,
	ARABIC=3
}
/// <summary>
/// Members are numbered from 0 in the order listed, from QUALITY_ID = 0 to MODIFIERS_ARRAY = 8.
/// Reordering them changes the number each name stands for.
/// </summary>
public enum eQualitiesData{
	QUALITY_ID,
	ICON_ID,
	DROP_MESH_ID,
	EQUIPPED_MESH_ID,
	RESTRICTION_TYPE,
	RESTRICTION_VALUE,
	RESTRICTION_CHANCE,
	MAX_MODIFIERS,
	MODIFIERS_ARRAY
}
/// <summary>
/// Values run from TARGET_TYPE = 0 to LOCALIZED_DURATION = 11.
/// </summary>
public enum eEffectData{
	TARGET_TYPE,
	ENTS_QUANT,
	ENTS_QUANT_CHANCES,
	STYLE,
	ARC_SIZE,
	COLLIDED_TYPE,
	COLLIDED_SPEED,
	AREA_RANGE,
	AREA_USE_CONE,
	COLLIDED_DURATION,
	LOCALIZED_TYPE,
	LOCALIZED_DURATION
}

/// <summary>
/// QUALITY_ID is 1 here but 0 in eQualitiesData, so a member's number differs between these enums
/// even when the names match. The four DROP_CHANCE members take the values 2 to 5.
/// </summary>
public enum eDropData{
	ITEM_ID,
	QUALITY_ID,
	DROP_CHANCE_KNIGHT,
	DROP_CHANCE_ROGUE,
	DROP_CHANCE_MAGE,
	DROP_CHANCE_BARBARIAN
}


/// <summary>
/// Values run from CHANCE = 0 to DURATION = 5.
/// </summary>
public enum eModifiersData{
	CHANCE,
	EFFECT_CHANCE,
	TYPE,
	MIN,
	MAX,
	DURATION
}
/// <summary>
/// Values run from ID = 0 to QUALITIES_DATA = 5.
/// </summary>
public enum eItemData{
	ID,
	NAME,
	CLASS_RESTRICTION,
	WEAPON_TYPE,
	EFFECT_DATA,
	QUALITIES_DATA
}

/// <summary>
/// Values run from GROUP_ID = 0 to DROPS_ARRAY = 5.
/// </summary>
public enum eGroupData{
	GROUP_ID,
	WEAPON_CHANCE,
	EQUIPMENT_CHANCE,
	POTION_CHANCE,
	SCROLL_CHANCE,
	DROPS_ARRAY
}
/// <summary>
/// Members are numbered 0 to 13, with ANY at 11, NONE at 12 and NULL at 13. The type's default
/// value is WEAPON (0), not NONE or NULL.
/// </summary>
public enum UssableTypes{
	WEAPON,
	ARMOR,
	HELMET,
	BOOTS,
	RING,
	AMMULET,
	GOLD,
	POTION,
	SCROLL,
	QUEST_ITEM,
	SPELL,
	ANY,
	NONE,
	NULL
}

public enum WeaponType
{
	MELEE = 0,
    RANGED = 1,
	STAVE=2
}
/// <summary>
/// COUNT is 4, one past Awesome, and stays equal to the number of levels only while it is listed
/// last.
/// </summary>
public enum eWeaponLevel{
	Shody,
	Normal,
	Cool,
	Awesome,
	COUNT
}
/// <summary>
/// Numbering starts at 8, and each later member adds one: PLAYER_TALKING is 9, KILLCOUNT is 12 and
/// HACK_QUEST_EXP2 is 38. Values 0 to 7, including the type's default of 0, have no name.
/// </summary>
public enum eCondition{
	GET_CURRENT_MAP = 8,
	PLAYER_TALKING,
	PLAYER_TALKING_TO,
	ENTITY_STATE,
	KILLCOUNT,
	KILLCOUNT_SPECIFIC,
	ITEM_PICKED_UP,
	ITEM_USED,
	ENTITY_ON_RANGE,
	PLAYER_LEVEL_UPS,
	PLAYER_DEADS,
	CHECK_ENTIY_TYPE,
	DIALOG_FINISH,
	QUEST_TEXT_FINISH,
	STARTING_QUEST,
	MOVE_END,
	PLAYER_SUBTYPE,
	PLAYER_SUBSUBTYPE,
	TUTORIAL_TODO,
	TUTORIAL_TEXT_FINISH,
	FIRST_COMBAT,
	FIRST_HIT,
	FIRST_ITEM,
	FIRST_QUICKBAR,
	FIRST_LEVELUP,
	DISTANCE_TO_PLAYER,
	GUEST_PLAYER,
	REGISTERED,
	EXPANSIONQUEST,
	PLAYERLEVEL,
	HACK_QUEST_EXP2
}

/// <summary>
/// This enum also starts at 8 and ends with REFRESH_SPAWNED_PORTALS at 94. Because eCondition
/// starts at 8 as well, the same integer stands for different members in the two types: 12 is
/// KILLCOUNT there and SET_QUEST_TEXT here. Adding a member at the end keeps every existing value,
/// but inserting one in the middle shifts all later values by one.
/// </summary>
public enum eEvent{
	SPAWN_ENTITY_ON_POS = 8,
	SPAWN_ENTITY_ON_ROOM,
	SET_PROPERTY_FOR_LAST_ENTITY,
	RESET_TRIGGER_ON_EXIT,
	SET_QUEST_TEXT,
	SPAWN_ENTITY_TO_ENTITY,
	LOOK_AT_ENTITY,
	LOOK_AT_LAST_ENTITY,
	LOOK_END,
	RESTART_KILLCOUNT,
	SET_DIALOG,
	SET_DIALOG_LAST_ENTITY,
	SPAWN_ENTITY_TO_DIFICULTY,
	RESTART_ITEMS_USED,
	REWARD,
	ITEM_REMOVE,
	ITEM_ADD_TO_ENTITY,
	ITEM_ADD_TO_LAST_ENTITY,
	WAIT,
	MOVE_ENTITY_TO,
	MOVE_LAST_ENTITY_TO,
	MOVE_ENTITY_TO_ENTITY,
	MOVE_LAST_ENTITY_TO_ENTITY,
	RESTART_LEVEL_UPS_COUNT,
	RESTART_DEADS_COUNT,
	GOLD_ADD_TO_ENTITY,
	GOLD_ADD_TO_LAST_ENTITY,
	SIGN_ON_TO_ENTITY,
	SIGN_ON_TO_LAST_ENTITY,
	SIGN_OFF_TO_ENTITY,
	SIGN_OFF_TO_LAST_ENTITY,
	LOCK_PLAYER,
	UNLOCK_PLAYER,
	REWARD_EXP,
	PORTAL_CREATE,
	PORTAL_DESTINATION,
	PORTAL_LINK,
	PORTAL_REMOVE,
	PORTAL_RESPAWN,
	SET_PROPERTY_TO_ENTITY,
	ENTITY_PRESERVE,
	ENTITY_UNPRESERVE,
	DISAPPEAR_ENTITY,
	CAMERA_ZOOM,
	PORTAL_LINK_ONE,
	SCRIPT_LOAD,
	SCRIPT_END,
	LOG_NAME,
	LOG_DESC,
	LOG_PORTAL_DEST,
	LOG_PORTAL_LINK,
	ENTITY_SHOP_ON,
	ENTITY_SHOP_OFF,
	VILLAGE_DESTROY,
	LOG_ENDQUEST,
	SET_QUEST_TIP,
	LOG_KILLCOUNT,
	SAVEGAME,
	NPC_START_TALKING,
	NPC_STOP_TALKING,
	SPAWN_QUEST_PORTAL,
	SPAWN_QUEST_PORTAL_LINK,
	PLAY_SOUND,
	SPAWN_QUEST_PORTAL_SET_PLACE,
	PLAY_DIALOG_SOUND,
	CAMERA_SHAKE,
	MUSIC_PAUSE,
	MUSIC_CONTINUE,
	GAME_ENDS,
	TALK_STATE_ON,
	FINISH_HIM,
	TUTORIAL_SHOW,
	LOG_ITEMCOUNT,
	MOVE_STOP,
	ENEMY_BEHAVIOR,
	PORTALQ_CREATE,
	PORTALQ_DESTINATION,
	PORTALQ_LINK,
	PORTALQ_RESPAWN,
	PORTALQ_NEXTTOPLAYER,
	TURN_ON_ENDING_SHIELD,
	TURN_OFF_ENDING_SHIELD,
	CREATEACCOUNT,
	LOG_NAMEMAP,
	ANIMATIONDEATH,
	ENTITY_TELEPFX,
	REFRESH_SPAWNED_PORTALS
}
/// <summary>
/// Values run from STRENGTH = 0 to DEFENSE = 3. The semicolon after the closing brace is allowed in
/// C# and has no effect.
/// </summary>
public enum eStats{
	STRENGTH,
	RANGED,
	MAGIC,
	DEFENSE
};

public enum eEntityProperty{
	PROPERTY_TP_DESTINATION,
	PROPERTY_ENTITY_TAG,
	PROPERTY_ENTITY_ROT,
	PROPERTY_COMPANION_STATE
}
/// <summary>
/// STATE_DEAD is the only member and has the value 0, so an uninitialized eEntityState field reads
/// as STATE_DEAD.
/// </summary>
public enum eEntityState{
	STATE_DEAD
}
/// <summary>
/// OPENING is 0 and is the type's default. DO_NOTHING is 4.
/// </summary>
public enum ePortalState{
	OPENING,
	CLOSING,
	IDLE,
	DISAPPEARING,
	DO_NOTHING
}
public enum TreasureType{
	COPPER,
	SILVER,
	GOLD,
	RUBY,
	DIAMMOND
}
/// <summary>
/// NONE is 5, not 0, so default(SwordNames) is GOLDEN_SWORD_OLD.
/// </summary>
public enum SwordNames{
GOLDEN_SWORD_OLD = 0, 
GOLDEN_SWORD_NEW = 1, 
ROOT_SWORD= 2, 
FAMILY_SWORD = 3,
FOUR_D_SWORD = 4,
NONE = 5
}

/// <summary>
/// COUNT is 3, equal to the number of screens listed before it.
/// </summary>
public enum ToonGuiID {
TOONSELECTION, 
TOONCREATION, 
CREDITSSCREEN, 
COUNT
}

/// <summary>
/// Fixed is 0, so an unset ToolTipAlign value means Fixed.
/// </summary>
public enum ToolTipAlign{
Fixed = 0,
UpRight = 1,
DownRight = 2,
DownLeft = 3
}

/// <summary>
/// None is 0 and is the type's default. Each later name counts up by one in the listed order, from
/// sfx_character_bubbles = 1 to sfx_enchiridion_elephant = 363. The Story entries are listed in
/// text-sort order, so a value does not follow the number in its name: Story1 is 90, Story10 is 91
/// and Story2 is 101.
/// </summary>
public enum SoundLibrary{
 None ,
 sfx_character_bubbles,
 sfx_character_bubbles2,
 sfx_character_burn,
 sfx_character_die,
 sfx_character_drowning,
 sfx_character_eat,
 sfx_character_eat2,
 sfx_character_fall,
 sfx_character_hit_1,
 sfx_character_hit_2,
 sfx_character_hit_3,
 sfx_character_hit_4,
 sfx_character_jump,
 sfx_character_levelup,
 sfx_character_outofwater,
 sfx_character_respawn,
 sfx_character_respawn2,
 sfx_character_splah,
 sfx_character_teleport,
 sfx_character_trash,
 sfx_character_underwater,
 sfx_donny_attack,
 sfx_enchiridion_bubbles,
 sfx_enchiridion_bubbles_2,
 sfx_enchiridion_bubbles_3,
 sfx_enchiridion_enemy,
 sfx_enchiridion_flameshield,
 sfx_enchiridion_flameshield2,
 sfx_enchiridion_floaties,
 sfx_enchiridion_food_good,
 sfx_enchiridion_goldenwings,
 sfx_enchiridion_goldenwings2,
 sfx_enchiridion_jake_armor,
 sfx_enchiridion_knife_rain,
 sfx_enchiridion_knife_storm,
 sfx_enchiridion_knife_storm2,
 sfx_enchiridion_level_up,
 sfx_enchiridion_mask,
 sfx_enchiridion_neptr,
 sfx_enchiridion_ninja,
 sfx_enchiridion_paintworks,
 sfx_enchiridion_paintworks2,
 sfx_enchiridion_party_god_wish,
 sfx_enchiridion_rainicorn,
 sfx_enchiridion_randomizer,
 sfx_enchiridion_shadowcery,
 sfx_enchiridion_splash_pie,
 sfx_enchiridion_teleport,
 sfx_enchiridion_throwingstar_1,
 sfx_enchiridion_throwingstar_2,
 sfx_enchiridion_throwing_pie,
 sfx_enchiridion_treasure,
 sfx_enemy_die,
 sfx_enemy_die2,
 sfx_fakechest_attack,
 sfx_fakechest_dead,
 sfx_fakechest_walking,
 sfx_finn_sword_1,
 sfx_finn_sword_2,
 sfx_finn_sword_final,
 sfx_fire_attack1,
 sfx_fire_attack2,
 sfx_fire_attack3,
 sfx_gary_attack,
 sfx_gary_walking,
 sfx_general_healing,
 sfx_ghost_attack,
 sfx_ghost_walking,
 sfx_glub_attack,
 sfx_glub_walking,
 sfx_gnomes_attack,
 sfx_gnomes_idle,
 sfx_ironowl_attack,
 sfx_ironowl_charge,
 sfx_ironowl_dead,
 sfx_ironowl_idle,
 sfx_ironowl_walking,
 sfx_jake_attack_1,
 v_bemo_CheckPlease1,
 v_pig_Squill1,
 v_pig_Squill2,
 v_pig_Squill3,
 v_pig_Squill4,
 v_pig_Squill5,
 v_pig_Squill6,
 v_pig_Squill7,
 v_pig_Squill8,
 v_marceline_Huhuhuhu1,
 v_marceline_OKGuys1,
 Story1,
 Story10,
 Story11,
 Story12,
 Story13,
 Story14,
 Story15,
 Story16,
 Story17,
 Story18,
 Story19,
 Story2,
 Story20,
 Story21,
 Story22,
 Story23,
 Story24,
 Story25,
 Story26,
 Story27,
 Story28,
 Story29,
 Story3,
 Story30,
 Story31,
 Story32,
 Story34,
 Story35,
 Story36,
 Story37,
 Story38,
 Story39,
 Story4,
 Story40,
 Story41,
 Story42,
 Story43,
 Story44,
 Story45,
 Story46,
 Story47,
 Story5,
 Story6,
 Story7,
 Story8,
 Story9,
 Tutorial1,
 Tutorial10,
 Tutorial11,
 Tutorial12,
 Tutorial2,
 Tutorial3,
 Tutorial4,
 Tutorial5,
 Tutorial6,
 Tutorial7,
 Tutorial8,
 Tutorial9,
 v_Finn_AdventureTime,
 v_Finn_Attack1,
 v_Finn_Attack2,
 v_Finn_Attack_Final,
 v_Finn_BossDefeat,
 v_Finn_Buying,
 v_Finn_Dying,
 v_Finn_EdgeBalance,
 v_Finn_Falling,
 v_Finn_FallingLava,
 v_Finn_FoundArtifact1,
 v_Finn_FoundArtifact2,
 v_Finn_FoundArtifact3,
 v_Finn_GameOver_Jake,
 v_Finn_Hit1,
 v_Finn_Hit2,
 v_Finn_Hit3,
 v_Finn_InventoryFull,
 v_Finn_Jump,
 v_Finn_NoKeys,
 v_Finn_NoMoney,
 v_Finn_OpenChest1,
 v_Finn_OpenChest2,
 v_Finn_OutOfWater,
 v_Finn_PagePickup_Enemy,
 v_Finn_PagePickup_FancyMasks,
 v_Finn_PagePickup_FlameShield,
 v_Finn_PagePickup_Floaties,
 v_Finn_PagePickup_Food,
 v_Finn_PagePickup_Gold,
 v_Finn_PagePickup_GoldenWings,
 v_Finn_PagePickup_JakesArmor,
 v_Finn_PagePickup_KnifeStorm,
 v_Finn_PagePickup_LadyRainicorn,
 v_Finn_PagePickup_LevelUp,
 v_Finn_PagePickup_Map,
 v_Finn_PagePickup_NEPTR,
 v_Finn_PagePickup_NinjaScythe,
 v_Finn_PagePickup_Paintworks,
 v_Finn_PagePickup_PartyGod,
 v_Finn_PagePickup_Randomizer,
 v_Finn_PagePickup_Shadowcery,
 v_Finn_PagePickup_SpitBubbles,
 v_Finn_PagePickup_Stills,
 v_Finn_PagePickup_Teleport,
 v_Finn_PagePickup_ThrowingStar,
 v_Finn_PagePickup_Treasure,
 v_Finn_PageUse_Elephant,
 v_Finn_PageUse_Enemy,
 v_Finn_PageUse_FancyMasks,
 v_Finn_PageUse_FlameShield,
 v_Finn_PageUse_Floaties,
 v_Finn_PageUse_FoodBad,
 v_Finn_PageUse_FoodGood,
 v_Finn_PageUse_GoldenWings,
 v_Finn_PageUse_KnifeStorm,
 v_Finn_PageUse_LevelUp,
 v_Finn_PageUse_Map,
 v_Finn_PageUse_Marceline,
 v_Finn_PageUse_NEPTR,
 v_Finn_PageUse_NinjaScythe,
 v_Finn_PageUse_Paintworks,
 v_Finn_PageUse_PartyGod,
 v_Finn_PageUse_Randomizer,
 v_Finn_PageUse_Shadowcery,
 v_Finn_PageUse_SpitBubbles,
 v_Finn_PageUse_Stills,
 v_Finn_PageUse_Teleport,
 v_Finn_PageUse_ThrowingStar,
 v_Finn_PageUse_Treasure,
 v_Finn_PickUpGold1,
 v_Finn_PickupItem1,
 v_Finn_PickupScroll1,
 v_Finn_PickupScroll2,
 v_Finn_PressPlay,
 v_Finn_QuestAccept1,
 v_Finn_QuestAccept2,
 v_Finn_QuestComplete,
 v_Finn_Swap,
 v_Finn_Swap1,
 v_Finn_TalkTo_PB1,
 v_Finn_TalkTo_PB2,
 v_Finn_Thanks,
 v_Finn_Title,
 v_Finn_UnderWater,
 v_Finn_Upgrade,
 v_Jake_AdventureTime,
 v_Jake_Attack1,
 v_Jake_Attack2,
 v_Jake_Attack_Final,
 v_Jake_BossDefeat,
 v_Jake_Buying,
 v_Jake_Dying,
 v_Jake_EdgeBalance,
 v_Jake_Falling,
 v_Jake_FallingLava,
 v_Jake_FoundArtifact1,
 v_Jake_FoundArtifact2,
 v_Jake_GameOver_Finn,
 v_Jake_Hit1,
 v_Jake_Hit2,
 v_Jake_Hit3,
 v_Jake_InventoryFull,
 v_Jake_Jump,
 v_Jake_NoKeys,
 v_Jake_NoMoney,
 v_Jake_OpenChest1,
 v_Jake_OpenChest2,
 v_Jake_OutOfWater,
 v_Jake_PagePickup_Elephant,
 v_Jake_PagePickup_Enemy,
 v_Jake_PagePickup_FancyMasks,
 v_Jake_PagePickup_FlameShield,
 v_Jake_PagePickup_Floaties,
 v_Jake_PagePickup_Food,
 v_Jake_PagePickup_Gold,
 v_Jake_PagePickup_GoldenWings,
 v_Jake_PagePickup_JakesArmor,
 v_Jake_PagePickup_KnifeStorm,
 v_Jake_PagePickup_LadyRainicorn,
 v_Jake_PagePickup_Levelup,
 v_Jake_PagePickup_Map,
 v_Jake_PagePickup_NEPTR,
 v_Jake_PagePickup_Paintworks,
 v_Jake_PagePickup_PartyGod,
 v_Jake_PagePickup_Randomizer,
 v_Jake_PagePickup_Scythe,
 v_Jake_PagePickup_Shadowcery,
 v_Jake_PagePickup_SpitBubbles,
 v_Jake_PagePickup_Stills,
 v_Jake_PagePickup_Teleport,
 v_Jake_PagePickup_ThrowingStar,
 v_Jake_PagePickup_Treasure,
 v_Jake_PageUse_Enemy,
 v_Jake_PageUse_FancyMasks,
 v_Jake_PageUse_FlameShield,
 v_Jake_PageUse_Floaties,
 v_Jake_PageUse_FoodBad,
 v_Jake_PageUse_FoodGood,
 v_Jake_PageUse_Gold,
 v_Jake_PageUse_GoldenWings,
 v_Jake_PageUse_JakesArmor,
 v_Jake_PageUse_LadyRainicorn,
 v_Jake_PageUse_LevelUp,
 v_Jake_PageUse_Map,
 v_Jake_PageUse_Marceline,
 v_Jake_PageUse_NEPTR,
 v_Jake_PageUse_Paintworks,
 v_Jake_PageUse_PartyGod,
 v_Jake_PageUse_Randomizer,
 v_Jake_PageUse_Scythe,
 v_Jake_PageUse_Shadowcery,
 v_Jake_PageUse_SpitBubbles,
 v_Jake_PageUse_Stills,
 v_Jake_PageUse_Stills2,
 v_Jake_PageUse_Teleport,
 v_Jake_PageUse_ThrowingStar,
 v_Jake_PickupGold1,
 v_Jake_PickupItem1,
 v_Jake_PickupItem2,
 v_Jake_PickupScroll1,
 v_Jake_QuestAccept1,
 v_Jake_QuestAccept2,
 v_Jake_QuestAccept3,
 v_Jake_QuestComplete,
 v_Jake_Respawn,
 v_Jake_StartsWalking,
 v_Jake_Swap,
 v_Jake_TalkTo_PB1,
 v_Jake_TalkTo_PB2,
 v_Jake_Thanks1,
 v_Jake_Thanks2,
 v_Jake_Title,
 v_Jake_UnderWater,
 v_Jake_Upgrade,
 /// <summary>
 /// These entries follow the per-character voice block and take their positions there. Story27_1 is
 /// 323 and Story27_2 is 324, while Story27 itself is 110.
 /// </summary>
 Story27_1,
 Story27_2,
 Story30_1,
 Story30_2,
 Story11_1,
 Story11_2,
 Scroll_Marceline1,
 Scroll_NEPTR1,
 Scroll_PartyGodWish1,
 Scroll_Lady1,
 sfx_jake_attack_2,
 sfx_jake_attack_final,
 sfx_map_open,
 sfx_npc_heal,
 sfx_ogre_attack,
 sfx_ogre_walking,
 sfx_open_chest,
 sfx_penny_attack,
 sfx_pickup_general,
 sfx_pickup_gold_1,
 sfx_pickup_gold_2,
 sfx_pickup_gold_3,
 sfx_pickup_gold_4,
 sfx_pickup_ruby,
 sfx_pigs_attack_1,
 sfx_pigs_attack_2,
 sfx_portal_activate,
 sfx_portal_activate2,
 sfx_portal_loop,
 sfx_quest_accept,
 sfx_snake_dead,
 sfx_squirrel_attack,
 sfx_squirrel_dead,
 sfx_treewitch_attack,
 sfx_treewitch_dead,
 sfx_treewitch_walking,
 sfx_wolf_attack,
 sfx_snake_attack,
 sfx_magic_drop,
 sfx_magic_end,
 /// <summary>
 /// The trailing comma after the last member is allowed. Appending new members after this line
 /// keeps every earlier value unchanged.
 /// </summary>
 sfx_enchiridion_elephant,
}

/// <summary>
/// Values run from ATTACKS_PIVOT = 0 to CHARACTER_BOTTOM = 3.
/// </summary>
public enum SpellParticleSystemEmissionPos{
	ATTACKS_PIVOT,
	CHARACTER_TOP,
	CHARACTER_CENTER,
	CHARACTER_BOTTOM
}
/// <summary>
/// This enum and SpellParticleSystemEmissionTimeStop share member names but not numbers.
/// WHEN_APPLY_EFFECT is 1 here and 0 in the Stop enum, and WHEN_ANIM_ENDS is 2 here and 1 there.
/// Converting between the two types through their integer values therefore pairs different names.
/// </summary>
public enum SpellParticleSystemEmissionTimeStart
{
     AT_THE_BEGINNING,
     WHEN_APPLY_EFFECT,
     WHEN_ANIM_ENDS
}
/// <summary>
/// ONLY_ONE_SHOT is 2 and has no counterpart in the start-time enum above.
/// </summary>
public enum SpellParticleSystemEmissionTimeStop{
     WHEN_APPLY_EFFECT,
     WHEN_ANIM_ENDS,
     ONLY_ONE_SHOT
}
