/*
 * Anchors this object's UGUIObject to its parent's UGUIObject once, retrying every frame until
 * both exist and then doing nothing.
 */
using UnityEngine;

[System.Serializable]
public class FixForGuiParentNotUpdating : MonoBehaviour {
	public bool @fixed = false;

	public virtual void Update () {
		if (!@fixed) {
			UGUIObject ugui = (UGUIObject)gameObject.GetComponent(typeof(UGUIObject));
			if (ugui != null) {
				UGUIObject ugui2 = (UGUIObject)transform.parent.gameObject.GetComponent(typeof(UGUIObject));
				if (ugui2) {
					ugui.anchor.anchoredTo = ugui2;
					@fixed = true;
				}
			}
		}
	}
}
