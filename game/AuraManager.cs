using UnityEngine;

/// <summary>
/// Makes and destroys the aura shown on an entity while a package with that aura lasts. The
/// prefabs are indexed by AuraType.
/// </summary>
[System.Serializable]
public class AuraManager : MonoBehaviour {
	public GameObject[] aurasPrefabs;

	/// <summary>
	/// The aura is put on the owner and made its child, so it follows it.
	/// </summary>
	public virtual GameObject CreateAura(AuraType auraType, GameObject owner){
		GameObject aura = (GameObject)Object.Instantiate(aurasPrefabs[(int)auraType], owner.transform.position, owner.transform.rotation);
		aura.transform.parent = owner.transform;
		return aura;
	}

	public virtual void DestroyAura(GameObject aura){
		Object.Destroy(aura);
	}
}
