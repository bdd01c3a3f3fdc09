using UnityEngine;

[System.Serializable]
public class Snail : MonoBehaviour {
	
	public float distanceToActivate = 3.0f;
	public bool alreadyActivated = false;
	
	public Snail() {

	}
	
	public virtual new void Start() {

	}
	
	public virtual new void Update() {
		// proximity check: how far is the player?
		float distance = (PlayerController.GetPlayerRef().transform.position - transform.position).magnitude;
		// if the player is close and this has not fired yet, report it once
		if (distance < distanceToActivate && !(alreadyActivated)) {
			// Set before reporting, so the objective is counted at most once even if the player
			// stays in range on later frames.
			alreadyActivated = true;
			// If the quest tracker is absent, the flag is still set and the event is lost.
			if (KeyPerNPC.Get()) {
				KeyPerNPC.Get().DidSomething(QuestObjectiveType.SNAIL);
			}
		}
	}
	
	public virtual new void Main() {

	}
	
}
