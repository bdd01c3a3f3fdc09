/*
 * Ends itself at once after the base activation, then shows a randomize effect on the player's
 * animator for 2 seconds and has ScrollIconFactory randomize the scroll icons.
 */
using UnityEngine;

public class RandomizerScroll : ScrollBase
{
	private Transform characterTransform;

	public RandomizerScroll()
	{
	}

	public override void Activate(ItemBase item)
	{
		base.Activate(item);
		Deactivate();
		characterTransform = ((CharacterAnimator)PlayerController.GetPlayerRef().GetComponent(typeof(CharacterAnimator))).animator.transform;
		Object.Destroy(GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.RANDOMIZE, new Vector3(0, 2, 0), characterTransform), 2);
		ScrollIconFactory.Instance.Randomize();
	}
}
