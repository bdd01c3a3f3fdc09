/*
 * Spawns a Marceline object near the player on Activate; Execute, run each active frame, sets
 * every EnemyBehaviour within 20 units of it to dancing. Update, after base.Update, moves its
 * animation from spawn to idle, to death once the scroll is inactive, and then removes the object
 * and any music given through SetMusic.
 */
using UnityEngine;

public class MarcelineScroll : ScrollBase
{
	[SerializeField]public GameObject marcelinePrefab;
	private GameObject marceline;
	private bool isIdle;
	private Animation animations;
	private AudioSource scrollMusic;

	public MarcelineScroll()
	{
	}

	public override void Activate(ItemBase item)
	{
		base.Activate(item);
		// Maps the roll 0, 1, 2 to a facing of 180, 135 or 215 degrees; later checks cannot match
		// again because the new values are above 2.
		int randomRotation = Random.Range(0, 3);
		if (randomRotation == 0)
		{
			randomRotation = 180;
		}
		if (randomRotation == 1)
		{
			randomRotation = 135;
		}
		if (randomRotation == 2)
		{
			randomRotation = 215;
		}
		int effort = 0;
		bool result = false;
		Vector3 targetDirection = default(Vector3);
		// Up to 10 tries for a spot within 3 units whose 1-unit sphere touches just one collider
		// with a floor name; if all fail, the last try is used. Its y is always 0, since the
		// player's y is subtracted from itself.
		while (!result && effort < 10)
		{
			Vector2 unitCircle = Random.insideUnitCircle * 3;
			targetDirection = PlayerController.getPlayer().transform.position - new Vector3(unitCircle.x, PlayerController.getPlayer().transform.position.y, unitCircle.y);
			float radius = 1;
			Collider[] colliders = Physics.OverlapSphere(targetDirection, radius);
			if (colliders.Length == 1 && (colliders[0].gameObject.name.Equals("garden_room_col") || colliders[0].gameObject.name.Equals("floor_col") || colliders[0].gameObject.name.Equals("floor") || colliders[0].gameObject.name.Equals("col_floor")))
			{
				result = true;
			}
			effort++;
		}
		marceline = (GameObject)Object.Instantiate(marcelinePrefab, targetDirection, Quaternion.Euler(0, randomRotation, 0));
	}

	public override void Execute()
	{
		Collider[] colliders = Physics.OverlapSphere(marceline.transform.position, 20);
		for (int i = 0; i < colliders.Length; i++)
		{
			EnemyBehaviour enemyBehaviour = (EnemyBehaviour)colliders[i].gameObject.GetComponent(typeof(EnemyBehaviour));
			if (enemyBehaviour != null)
			{
				enemyBehaviour.SetState(EnemyBehaviour.ENEMY_STATE_DANCING);
			}
		}
	}

	public override void Update()
	{
		base.Update();
		if (!(marceline == null))
		{
			if (marceline.animation.clip.name == "spawn" && !marceline.animation.isPlaying)
			{
				marceline.animation.clip = marceline.animation.GetClip("idle");
				marceline.animation.Play();
			}
			if (!isActive && !(marceline.animation.clip.name == "death"))
			{
				marceline.animation.clip = marceline.animation.GetClip("death");
				marceline.animation.Play();
			}
			if (marceline.animation.clip.name == "death" && !marceline.animation.isPlaying)
			{
				Object.Destroy(marceline);
				if (scrollMusic != null)
				{
					scrollMusic.Stop();
					Object.Destroy(scrollMusic);
				}
				AudioManager.Get().FadeOnMusic(2, 0);
			}
		}
	}

	public virtual void SetMusic(AudioSource music)
	{
		scrollMusic = music;
	}
}
