/*
 * Places a NEPTR object near the player on Activate and removes it on Deactivate, playing the
 * shared NEPTR effect at both spots. Deactivate also stops and removes any music source passed in
 * through SetMusic and fades the music back.
 */
using UnityEngine;

public class NEPTRScroll : ScrollBase
{
	[SerializeField]public GameObject neptrPrefab;
	private GameObject neptr;
	private AudioSource scrollMusic;

	public NEPTRScroll()
	{
	}

	public override void Activate(ItemBase item)
	{
		base.Activate(item);
		Spawn();
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		if (scrollMusic != null)
		{
			scrollMusic.Stop();
			Object.Destroy(scrollMusic);
		}
		AudioManager.Get().FadeOnMusic(2, 0);
		DestroyNeptr();
	}

	public virtual void Spawn()
	{
		bool finished = false;
		int attempts = 0;
		Vector2 unitCircle = Vector2.zero;
		Vector3 targetPosition = default(Vector3);
		// Tries random points within 4 units at the player's height until a downward ray of 10
		// units hits Terrain. The 31st pass always ends the loop at the player's own position,
		// even when its ray hit.
		while (!finished)
		{
			unitCircle = Random.insideUnitCircle * 4;
			targetPosition = PlayerController.GetPlayerRef().transform.position - new Vector3(unitCircle.x, PlayerController.GetPlayerRef().transform.position.y, unitCircle.y);
			targetPosition.y = PlayerController.GetPlayerRef().transform.position.y;
			float collidersRadius = (float)0.8;
			RaycastHit hit = default(RaycastHit);
			if (Physics.Raycast(targetPosition, -Vector3.up, out hit, 10, 1 << LayerMask.NameToLayer("Terrain")))
			{
				finished = true;
			}
			attempts++;
			if (attempts > 30)
			{
				targetPosition = PlayerController.GetPlayerRef().transform.position;
				finished = true;
			}
		}
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.NEPTR, Quaternion.identity, new Vector3(0, 0, 0), targetPosition);
		neptr = (GameObject)Object.Instantiate(neptrPrefab, targetPosition, Quaternion.identity);

		
	}

	/// <summary>
	/// Needs Spawn to have run, since it reads neptr's position.
	/// </summary>
	public virtual void DestroyNeptr()
	{
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.NEPTR, Quaternion.identity, new Vector3(0, 0, 0), neptr.transform.position);
		Object.Destroy(neptr);
	}

	public virtual void SetMusic(AudioSource music)
	{
		scrollMusic = music;
	}
}
