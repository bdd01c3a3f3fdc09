/*
 * Scales the inspector radius once at Start by the larger of the object's world x and z scale and
 * caches its double; for example, radius 2 with scale (1,1,3) becomes 6 and 12. The area display
 * object is only stored and handed back.
 */
using UnityEngine;

[System.Serializable]
public class EntityAttackAreaCheck : MonoBehaviour{
	
	public float radius;
	public bool showArea=false;
	private GameObject areaDisplay;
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
	
	
	
	public virtual void SetAreaDisplay(GameObject obj){
		areaDisplay=obj;
	}
	
	
	public virtual GameObject GetAreaDisplay(){
		return(areaDisplay);
	}	
}
