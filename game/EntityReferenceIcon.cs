/*
 * Destroys its own whole game object as soon as it awakes.
 */
using UnityEngine;

[System.Serializable]
public class EntityReferenceIcon : MonoBehaviour {

	public virtual void Awake (){
		Destroy (this.gameObject);
	}
	
}
