/*
 * Resolves a CharacterRefference value to a named child transform used as an anchor point. It
 * falls back to the entity's own transform when nothing is found. Values whose integer lies
 * between the two static bounds, 6 to 8 inclusive, are looked up under a StaticReferences child,
 * and all others under EntityCommonAtts/Character/References. Each case maps to a fixed child
 * name, so renaming that child makes its lookup return the root.
 */
using UnityEngine;

[System.Serializable]
public class EntityGetCharacterRefs : MonoBehaviour{
	
	/// <summary>
	/// Inclusive range of enum integers routed to the static lookup; that switch handles only
	/// STATIC_TOP, STATIC_CENTER and STATIC_BOTTOM, so any other value in range resolves to the
	/// root.
	/// </summary>
	[System.NonSerialized]
	public static int CHARACTER_REFFERENCE_STATIC_FIRST=6;
	[System.NonSerialized]
	public static int CHARACTER_REFFERENCE_STATIC_LAST=8;
	

	
	public virtual Transform GetFromType(CharacterRefference referenceType){
		Transform reference=null;
		Transform referencesSource=null;
		
		
		if((int)referenceType>=CHARACTER_REFFERENCE_STATIC_FIRST && (int)referenceType<=CHARACTER_REFFERENCE_STATIC_LAST){ //Referencias estaticas para todos los personajes y no dependientes del personaje concretamente
			referencesSource=transform.Find("StaticReferences");
			if(referencesSource!=null){
				switch(referenceType){
					case CharacterRefference.STATIC_TOP:
						reference=referencesSource.Find("Top");
						break;
					case CharacterRefference.STATIC_CENTER:
						reference=referencesSource.Find("Center");
						break;
					case CharacterRefference.STATIC_BOTTOM:
						reference=referencesSource.Find("Bottom");
						break;
				}
			}
		}
		
		else{
			// The slash-separated path lets Transform.Find descend several levels in one call.
			referencesSource=transform.Find("EntityCommonAtts/Character/References"); 
			
			if(referencesSource!=null){
				switch(referenceType){
					case CharacterRefference.EFFECTS_START_LOCATION:
						reference=referencesSource.Find("EffectsStart");
						break;
					case CharacterRefference.FEEDBACK_START_LOCATION:
						reference=referencesSource.Find("FeedbackStart");
						break;
					case CharacterRefference.DEAD_CORPSE_DISSAPARITION:
						reference=referencesSource.Find("DeadCorpseDissaparition");
						break;
					case CharacterRefference.TOP:
						reference=referencesSource.Find("Top");
						break;
					case CharacterRefference.CENTER:
						reference=referencesSource.Find("Center");
						break;
					case CharacterRefference.BOTTOM:
						reference=referencesSource.Find("Bottom");
						break;
					case CharacterRefference.SHOOT_BASIC_START:
						reference=referencesSource.Find("ShootBasicStart");
						break;
					case CharacterRefference.SHOOT_SHOTGUN_START:
						reference=referencesSource.Find("ShootShotgunStart");
						break;
					case CharacterRefference.FREE:
						reference=referencesSource.Find("Free");
						break;
					// WAND maps to a child named RainbowStart rather than one named after the enum
					// value.
					case CharacterRefference.WAND:
						reference=referencesSource.Find("RainbowStart");
						break;
					case CharacterRefference.EYE_EFFECT_1:
						reference=referencesSource.Find("EyeEffect1");
						break;
					case CharacterRefference.EYE_EFFECT_2:
						reference=referencesSource.Find("EyeEffect2");
						break;
					case CharacterRefference.RANGE_WEAPON_EFFECTS_START_LOCATION: 
						reference=referencesSource.Find("RangeWeaponEffectsStart");
						break;
				}
			}
		}
		
		// With this fallback callers never get null, even when the anchor or its parent is absent.
		if(reference==null)
			reference=transform;
		
		return(reference);
	}
}
