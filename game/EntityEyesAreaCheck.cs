/*
 * Adds no members; radius scaling and the display reference are inherited from EntityAreaCheck.
 */
using UnityEngine;

[System.Serializable]
	public class EntityEyesAreaCheck : EntityAreaCheck {


		public EntityEyesAreaCheck() {
		}


	}
