/// <summary>
/// Shared enumerations whose members all carry explicit integer values, so a stored or cast integer
/// always maps to the same member. Besides asset types, they name options for animation
/// destruction, aura kinds and anchor points, boss phases, level-up placement, character reference
/// points, clipping direction and where a colliding object ends up.
/// </summary>
public enum AnimationDestroyStyle {
	NULL = 0,
	WHEN_ANIM_ENDS = 1,
}

/// <summary>
/// Tags web resources: WebTexture, WebMesh, WebObject and WebAudio pass their member to the
/// WebResource constructor, and WebScene.Load passes ASSETTYPE_SCENE; none of them passes
/// ASSETTYPE_NONE.
/// </summary>
public enum AssetType {
	ASSETTYPE_NONE = 0,
	ASSETTYPE_TEXTURE = 1,
	ASSETTYPE_MESH = 2,
	ASSETTYPE_OBJECT = 3,
	ASSETTYPE_SCENE = 4,
	ASSETTYPE_AUDIO = 5,
}

public enum AuraPosition {
	ATTACKS_PIVOT = 0,
	CHARACTER_TOP = 1,
	CHARACTER_CENTER = 2,
	CHARACTER_BOTTOM = 3,
	CHARACTER_STATIC_TOP = 4,
	CHARACTER_STATIC_CENTER = 5,
	CHARACTER_STATIC_BOTTOM = 6,
}

public enum AuraType {
	NONE = 0,
	SPELL_KNIGHT_ANIMAL_STYLE = 1,
	SPELL_KNIGHT_CIRCLE_OF_DEATH = 2,
	SPELL_ROGUE_CLAMS = 3,
	SPELL_ROGUE_SNAPPERS = 4,
	SPELL_ROGUE_SHIELD_UP = 5,
	SPELL_ROGUE_ENRAGED = 6,
	SPELL_ROGUE_MBF = 7,
	SPELL_SORCERER_FAST_AND_FURIUS = 8,
	SPELL_SORCERER_BLAST_ALL = 9,
	FREZZE = 10,
	STUN = 11,
	BERSERKER = 12,
	CAT_LOVER = 13,
	ZONIC = 14,
}

public enum BossState {
	START = 0,
	WAITING = 1,
	WORKING = 2,
	DYING = 3,
	DEAD = 4,
}

public enum CharacterLevelUpPosType {
	TOP = 0,
	CENTER = 1,
	BOTTOM = 2,
}

public enum CharacterRefference {
	EFFECTS_START_LOCATION = 0,
	FEEDBACK_START_LOCATION = 1,
	DEAD_CORPSE_DISSAPARITION = 2,
	TOP = 3,
	CENTER = 4,
	BOTTOM = 5,
	STATIC_TOP = 6,
	STATIC_CENTER = 7,
	STATIC_BOTTOM = 8,
	SHOOT_BASIC_START = 9,
	SHOOT_SHOTGUN_START = 10,
	FREE = 11,
	WAND = 12,
	WEAK = 13,
	EYE_EFFECT_1 = 14,
	EYE_EFFECT_2 = 15,
	RANGE_WEAPON_EFFECTS_START_LOCATION = 16,
}

public enum ClippingTowards {
	NO_CLIPPING = 0,
	CLIP_TOWARDS_LEFT = 1,
	CLIP_TOWARDS_TOP = 2,
	CLIP_TOWARDS_RIGHT = 3,
	CLIP_TOWARDS_BOTTOM = 4,
}

public enum CollidingObjectDeadLocation {
	CURRENT = 0,
	COLLIDED_ENTITY_TOP = 1,
	COLLIDED_ENTITY_CENTER = 2,
	COLLIDED_ENTITY_BOTTOM = 3,
}
