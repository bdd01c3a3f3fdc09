/*
 * Spawns a door enemy once when the player comes near. In Start, a true result from
 * Persistance.ReportEntity for this position marks the spawner as used, and then Update does
 * nothing. Otherwise, once the player is within radius, it plays a door effect, waits spawnTime
 * seconds and creates the door under "LocalAssets". It then flags this position with Persistance
 * and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class DoorSpawn : MonoBehaviour
{
	public float radius = 2;
	public GameObject doorLordPrefab;
	
	bool spawned;
	float currentTime;
	float spawnTime = 1.5f;
	
	Transform localAssetsParent;
	
	private bool wasUsed;

	// Use this for initialization
	public virtual void Start ()
	{
		localAssetsParent = GameObject.Find("LocalAssets").transform;		
		wasUsed = Persistance.Get().ReportEntity(transform.position);
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		if(!wasUsed)
		{
			// The spawned latch makes sure the effect is dropped only once.
			if(!spawned &&
			   EntityManager.getManager().PlayerIsInRange3D(transform.position, radius))
			{
				GameObject doorFxSpawner = GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DOOR_SPAWN,
				                                                                      Quaternion.Euler(new Vector3(0, 160, 0)),
				                                                                      new Vector3(0, 0.5f, -0.5f),
				                                                                      transform.position);
                                                              
                Destroy(doorFxSpawner, 3);
				spawned = true;
			}
			
			if(spawned)
			{
				currentTime += Time.deltaTime;
				if(currentTime > spawnTime)
				{
					// The door appears 0.7 units back along Z and uses the same 160° yaw as the
					// effect.
					GameObject door = (GameObject)Object.Instantiate(doorLordPrefab, transform.position + new Vector3(0, 0, -0.7f), Quaternion.Euler(new Vector3(0, 160, 0)));
					door.transform.parent = localAssetsParent;
					// The timer is set far below spawnTime so that the spawn cannot fire again
					// before the object is destroyed.
					currentTime = -999f;

					Persistance.Get().FlagEntity(transform.position);
					UnityEngine.Object.Destroy(gameObject);
					UnityEngine.Object.Destroy(this);
				}
			}
		}
	}
}
