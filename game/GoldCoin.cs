/*
 * Animates a dropped coin: it flies out with a random velocity and bounces on the ground plane
 * until the rebound is weaker than gravity, then becomes stationary. A stationary coin is pulled
 * toward the player within magnetSize and adds value gold on contact. It also blinks faster and
 * faster before being destroyed when its lifetime runs out. FixedUpdate makes it fall away when no
 * terrain lies beneath it.
 */
using System;
using UnityEngine;

[Serializable]
public class GoldCoin : MonoBehaviour
{
	public SoundLibrary soundOnPick;
	public int value = 1;
	public float horizontalSpeed = 0.05f;
	public float verticalSpeed = 0.32f;
	public float gravity = 0.02f;
	public float friction = 0.99f;
	public float bouncePower = 0.78f;
	public float rotationSpeed = 4f;
	public int duration = 10000;
	public int startBlinkAt = 3000;
	public int blinkSpeed = 120;
	public float magnetSize = 2.5f;
	public float magnetForce = 0.2f;
	public float pickupDistance = 0.2f;
	private int blinkTimer = 120;
	private Vector3 currentSpeed = new Vector3(0f, 0f, 0f);
	private bool stationary;
	private float angle;
	private Transform animator;
	private MeshRenderer myRenderer;
	public bool falling;

	public virtual void Start()
	{
		transform.parent = LocalAssets.Get().transform;
		myRenderer = (MeshRenderer)GetComponentInChildren(typeof(MeshRenderer));
		animator = myRenderer.transform;
		angle = UnityEngine.Random.value * 360f;
		float startAngle = UnityEngine.Random.value * 360f;
		Quaternion rotation = animator.rotation;
		Vector3 eulerAngles = rotation.eulerAngles;
		eulerAngles.y = startAngle;
		rotation.eulerAngles = eulerAngles;
		animator.rotation = rotation;
		currentSpeed.x = Mathf.Cos(animator.rotation.eulerAngles.y) * horizontalSpeed;
		// Upward speed gets up to 25% extra, then the whole velocity is scaled by a random factor
		// from 0.15 to 1.
		currentSpeed.y = verticalSpeed + verticalSpeed * UnityEngine.Random.value * 0.25f;
		currentSpeed.z = Mathf.Sin(animator.rotation.eulerAngles.y) * horizontalSpeed;
		currentSpeed *= UnityEngine.Random.Range(0.15f, 1f);
		rotationSpeed = UnityEngine.Random.Range(rotationSpeed / 2f, rotationSpeed);
	}

	public virtual void FixedUpdate()
	{
		if (!stationary)
		{
			RaycastHit hitInfo = default(RaycastHit);
			// Casts 10 units down from 1 unit above the coin against the Terrain layer only; a
			// miss means there is no ground below.
			if (!Physics.Raycast(transform.position + new Vector3(0f, 1f, 0f), -Vector3.up, out hitInfo, 10f, 1 << LayerMask.NameToLayer("Terrain")))
			{
				falling = true;
			}
		}
	}

	public virtual void Update()
	{
		if (falling)
		{
			// A falling coin sinks 0.2 per frame and becomes stationary below -5, so its lifetime
			// countdown can then destroy it.
			float y = transform.position.y - 0.2f;
			Vector3 position = transform.position;
			position.y = y;
			transform.position = position;
			if (!(transform.position.y >= -5f))
			{
				stationary = true;
			}
		}
		if (stationary)
		{
			PlayerController playerRef = PlayerController.GetPlayerRef();
			Vector3 playerPosition = playerRef.transform.position;
			// Distance is measured on the horizontal plane only.
			Vector3 toPlayer = new Vector3(playerPosition.x, 0f, playerPosition.z) - new Vector3(transform.position.x, 0f, transform.position.z);
			float distance = toPlayer.magnitude;
			if (!(distance >= magnetSize) && !playerRef.AmIDead())
			{
				// The pull grows as the player nears: at distance 1.25 with magnetSize 2.5 and
				// force 0.2, the coin moves 0.1 per frame.
				transform.position += toPlayer.normalized * (1f - distance / magnetSize) * magnetForce;
				if (!(distance >= pickupDistance))
				{
					AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnPick);
					PlayerInventory.getInventory().giveGold(value);
					UnityEngine.Object.Destroy(gameObject);
				}
			}
			// duration and blinkTimer count milliseconds.
			duration = (int)(duration - Time.deltaTime * 1000f);
			if (duration < startBlinkAt)
			{
				blinkTimer = (int)(blinkTimer - Time.deltaTime * 1000f);
				if (blinkTimer < 0)
				{
					blinkTimer = blinkSpeed;
					// Each toggle shortens the next interval by 10%, giving 120, 108, then 97 ms,
					// so the blinking speeds up.
					blinkSpeed = (int)(blinkSpeed * 0.9f);
					myRenderer.enabled = !myRenderer.enabled;
				}
			}
			if (duration < 0)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		float yaw = animator.rotation.eulerAngles.y + rotationSpeed;
		Quaternion rotation = animator.rotation;
		Vector3 eulerAngles = rotation.eulerAngles;
		eulerAngles.y = yaw;
		rotation.eulerAngles = eulerAngles;
		animator.rotation = rotation;
		if (!stationary)
		{
			// Friction and gravity apply per frame and are not scaled by deltaTime.
			currentSpeed.x *= friction;
			currentSpeed.y -= gravity;
			currentSpeed.z *= friction;
			transform.position += currentSpeed;
			// A bounce happens only inside the -0.1 to 0.1 height band: the coin snaps to 0.1 and
			// its fall reverses, so with bouncePower 0.78 a speed of -0.3 rebounds at 0.234.
			if (!(transform.position.y >= 0.1f) && !(transform.position.y <= -0.1f))
			{
				Vector3 position = transform.position;
				position.y = 0.1f;
				transform.position = position;
				currentSpeed.y = (0f - currentSpeed.y) * bouncePower;
				if (!(currentSpeed.y >= gravity))
				{
					stationary = true;
				}
			}
		}
	}
}
