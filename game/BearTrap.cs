/*
 * Runs a trap that springs when the player comes within radius of it, unless IsLadyOn is true. On
 * the first sprung frame it switches to the "Attack" clip, takes damage from the player's HP, puts
 * the player in the trap state and plays the trap sound and Finn's or Jake's voice. After
 * attackTime seconds the trap sets wasUsed, which stops all of Update, and ResetTrap rearms it six
 * seconds later.
 */
using System;
using System.Collections;

[System.Serializable]
public class BearTrap : UnityEngine.MonoBehaviour {
	private float radius = .5f;
	private bool spawned = false;
	private bool wasUsed = false;
	private UnityEngine.Animation anim;
	private float attackCurrentTime, attackTime = 0.5f;
	private int damage = 15;

	public SoundLibrary trapSound;
	public SoundLibrary finnSound;
	public SoundLibrary jakeSound;

	public void Start () {
		
	}

	public void Update () {
		if (!wasUsed) {
			if (!spawned && EntityManager.getManager().PlayerIsInRange3D(transform.position, radius) && !PlayerController.GetPlayerRef().IsLadyOn()) {
				spawned = true;
				anim = (UnityEngine.Animation) GetComponent(typeof(UnityEngine.Animation));
			}
			
			if (spawned) {
				// The clip name works as a once-per-trigger guard: once "Attack" is set, later
				// frames skip the damage and sounds.
				if (anim.animation.clip.name != "Attack")
				{
					anim.animation.clip = anim.animation.GetClip("Attack");
					anim.animation.Play();

					PlayerController.GetPlayerRef().components.AddOrSustractHP(-damage);
					PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_TRAP);
					AudioManager.Get().playSound3D(this.gameObject, trapSound);
					AudioManager.Get().playSound3D(PlayerController.GetPlayerRef().gameObject, PlayerController.GetPlayerRef().IsFinn () ? finnSound : jakeSound);
				}

				if (anim.animation.clip.name == "Attack") {
					attackCurrentTime += UnityEngine.Time.deltaTime;
					if (attackCurrentTime > attackTime)
					{
						wasUsed = true;
						spawned = false;
						StartCoroutine (ResetTrap());
					}
				}
			}
		}
	}

	public IEnumerator ResetTrap()
	{
		yield return new UnityEngine.WaitForSeconds (6);
		// Going back to "idle" is what lets the next trigger pass the "Attack" check again.
		anim.animation.clip = anim.animation.GetClip("idle");
		anim.animation.Play();
		wasUsed = false;
	}

	public void Main () {
		
	}
}
