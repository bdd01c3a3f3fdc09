/*
 * Label subclass whose overrides simply defer to ULabel. Show enables it and resets the private
 * posY to 0, and CREDITS_TEXT is a shared static that starts empty.
 */
using UnityEngine;

[System.Serializable]
public class UCredits : ULabel{

	[System.NonSerialized]
	public static string CREDITS_TEXT = string.Empty;

	public override void initialize() {
		base.initialize ();

	}

	public override void update (Vector3 tPosition, Vector3 tScale) {
		base.update (tPosition, tScale);
	}
    
	public override void render (Color parentColor) {
		base.render (parentColor);
	}


	private int posY;

	public override void Show() {
        
		enabled=true;

        posY = 0;
	}


	public virtual void Main () {
	}
}
