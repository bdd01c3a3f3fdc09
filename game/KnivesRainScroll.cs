/*
 * Rains knives around this object while the scroll is active: Execute, called each active frame by
 * ScrollBase.Update, adds frame time and, once past rainInterval, calls Rain three times and
 * resets the count. Rain reuses the one knife Effect for each drop and sends it through the player
 * entity cached in Activate.
 */
using UnityEngine;

public class KnivesRainScroll : ScrollBase
{
	[SerializeField]public Effect knife;
	[SerializeField]public float rainInterval;
	[SerializeField]public GameObject shadow;
	private float rainIntervalCurrent;
	private EntityMain entityMain;

	public KnivesRainScroll()
	{
		rainInterval = (float)1.6;
	}

	public override void Activate(ItemBase item)
	{
		base.Activate(item);
		if (entityMain == null)
		{
			entityMain = PlayerController.GetPlayerEntity();
		}
	}

	public override void Execute()
	{
		rainIntervalCurrent += Time.deltaTime;
		if (!(rainIntervalCurrent <= rainInterval))
		{
			Rain();
			Rain();
			Rain();
			rainIntervalCurrent = 0;
		}
	}
	
	public virtual void Rain()
	{
		// Random drop point up to 11 units off on x and z and 5 units up from this object.
		Vector3 position = transform.position + new Vector3(Random.Range(-11f, 11f), 5, Random.Range(-11f, 11f));
		knife.SetCurrentPos(position);
		knife.SetCurrentRotation(Quaternion.EulerAngles(0, 230, 0));
		knife.SetCurrentAngle(40);
		knife.SetCurrentDirection(Vector3.down);
		knife.SetAdditionalBaseDamage(0);
		knife.SetOwner(PlayerController.GetPlayerRef().gameObject);
		knife.SetTargetsFromSpecifics();
		entityMain.SendEffect(knife);
		RaycastHit hit = default(RaycastHit);
		// A ground shadow appears only when a ray from just above the drop point hits the Terrain
		// layer within 15 units; it is removed after 2 seconds.
		if (Physics.Raycast(position + new Vector3(0, 0.1f, 0), -Vector3.up, out hit, 15, 1 << LayerMask.NameToLayer("Terrain")))
		{
			Object.Destroy(((GameObject)Object.Instantiate(shadow, new Vector3(position.x, 0.1f, position.z), Quaternion.identity)), 2);
		}
	}
}
