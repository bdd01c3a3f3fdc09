using System;

/// <summary>
/// Wraps one animated prefab spawned under an effect object, as LocalicedEffectParticleSystem does
/// for particle emitters.
/// </summary>
[Serializable]
public class LocalicedEffectAnimation
{
	public UnityEngine.GameObject prefab;

	private UnityEngine.GameObject animationObject;

	public virtual void Initialize(UnityEngine.GameObject father)
	{
		animationObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab, father.transform.position, father.transform.rotation);
		animationObject.transform.parent = father.transform;
	}

	public virtual void PlayAnimation()
	{
		UnityEngine.Animation anim = (UnityEngine.Animation)animationObject.GetComponentInChildren(typeof(UnityEngine.Animation));
		if (anim != null)
		{
			anim.Play();
		}
	}

	public virtual UnityEngine.GameObject GetObject()
	{
		return animationObject;
	}
}
