/*
 * Base for entity area checks: it holds a radius scaled to the object's size, that radius doubled,
 * and a reference to a display object.
 */
using UnityEngine;

[System.Serializable]
	public class EntityAreaCheck : MonoBehaviour {

		public float radius;
		public bool showArea;
		private GameObject areaDisplay;
		private float radiusDouble;

		public EntityAreaCheck() {
		}

		public virtual void Start() {

			// Tomar en cuenta el lossyScale para el calculo del radio
			Vector3 scale = transform.lossyScale;
			// Uses the larger of the x and z scale, so radius 3 with scale (2, 1, 1.5) becomes 6
			// and radiusDouble 12. Before Start runs, GetRadius returns the unscaled value.
			radius *= (scale.x > scale.z ? scale.x : scale.z);
			radiusDouble = radius * 2;
		}
		
		public virtual float GetRadius() {

			return radius;
		}
		
		public virtual float GetRadiusDouble() {

			return radiusDouble;
		}

		public virtual void SetAreaDisplay(GameObject obj) {
			areaDisplay = obj;
		}

		public virtual GameObject GetAreaDisplay() {
			return areaDisplay;
		}


		public virtual void Main () {
		}
	}
