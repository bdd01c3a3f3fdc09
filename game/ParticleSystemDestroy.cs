/*
 * Destroys this GameObject once its particle system has stopped and either it has no children or
 * the first child's system has stopped too.
 */
using UnityEngine;

[System.Serializable]
public class ParticleSystemDestroy : MonoBehaviour {

	public virtual void Update () {

		if(!particleSystem.isPlaying) {

			if((transform.GetChildCount() > 0 && !transform.GetChild(0).particleSystem.isPlaying) || transform.GetChildCount() == 0) {
				DestroyObject(gameObject);
				Destroy(this);
			}
		}
	}

	public virtual void Main () {
	}
}
