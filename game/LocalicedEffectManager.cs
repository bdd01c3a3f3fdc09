/*
 * Creates world-placed effects from prefabs chosen by the effect's localicedType, parents them
 * under this object and starts them at once. DestroyAura only stops one, leaving its own
 * LateUpdate to remove it once its particles are gone.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class LocalicedEffectManager : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject[] localicedEffectsPrefabs;

	public virtual void Update()
	{
	}

	public virtual void Start()
	{
	}

	public virtual UnityEngine.GameObject CreateLocalicedEffect(Effect effect, EntityManager manager, Weapon weapon)
	{
		// A bad type or prefab is reported and nothing is created.
		if (localicedEffectsPrefabs == null || (int)effect.localicedType >= Extensions.get_length(localicedEffectsPrefabs) || localicedEffectsPrefabs[(int)effect.localicedType] == null)
		{
			UnityEngine.MonoBehaviour.print("WARNING!!! Trying to create a wrong Aura");
			return null;
		}
		// The new object takes the effect's current position and rotation.
		UnityEngine.GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(localicedEffectsPrefabs[(int)effect.localicedType], effect.GetCurrentPos(), effect.GetCurrentRotation());
		gameObject.transform.parent = base.gameObject.transform;
		((LocalicedEffect)gameObject.GetComponent(typeof(LocalicedEffect))).Initialize(effect, manager, weapon);
		((LocalicedEffect)gameObject.GetComponent(typeof(LocalicedEffect))).StartProcess();
		return gameObject;
	}

	/// <summary>
	/// Stops emission and removes the animations; the object itself stays until LocalicedEffect
	/// destroys it.
	/// </summary>
	public virtual void DestroyAura(UnityEngine.GameObject localicedEffect)
	{
		((LocalicedEffect)localicedEffect.GetComponent(typeof(LocalicedEffect))).StopProcess();
	}
}
