/*
 * Scales the configured radius at Start by the greater of world x and z scale and caches twice
 * that; for example, 1.5 at scale (2,1,1) gives 3 and 6.
 */
using UnityEngine;

[System.Serializable]
public class EntityCompanionsAttackAreaCheck : MonoBehaviour{
	public float radius;
	private float radiusDouble;
	
	public virtual void Start(){
		Vector3 scale;
		scale=transform.lossyScale;
		
		radius=radius*((scale.x<=scale.z)?scale.z:scale.x);
		
		radiusDouble=radius*2;
	}
	
	
	public virtual float GetRadius(){
		return(radius);
	}
	
	
	public virtual float GetRadiusDouble(){
		return(radiusDouble);
	}
}
