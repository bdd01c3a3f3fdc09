using UnityEngine;

/**
 * This class is the UI of the companions inside the main menu.
 */
[System.Serializable]
public class CompanionsRefresher : UGUIObject {
	public CompanionUI[] companionUIs;
	[System.NonSerialized]
	public static bool showingPortraits = true;

	public override void initialize () {
		base.initialize ();
	}

	/**
	 * While showing companions this method checks if there are any companions in the party
	 * and assigns them to the available companion UIs, disabling the unused ones.
	 */
	public override void update (Vector3 tPosition, Vector3 tScale) {
		if (showingPortraits) {
			base.update (tPosition, tScale);
			var cc = CompanionManager.getManager().getList();
			if(ReferenceEquals(cc,null)) {
				for (var i=0; i < companionUIs.Length; i++)
					companionUIs[i].enabled = false;
			}
			else {
				for (var i=0; i < companionUIs.Length; i++) {
					if (ReferenceEquals(cc,null) || i>=cc.length || !(cc[i] as Symeria).IsWorkingWithPlayer ()){
						companionUIs[i].enabled = false;
					} else {
						companionUIs[i].enabled = true;
						companionUIs[i].setCompanion (cc[i] as Symeria);
					}
				}
			}
		}
	}
}
