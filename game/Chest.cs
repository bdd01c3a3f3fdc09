/*
 * Runs a key-locked chest through three states held in state: 0 closed, 1 opening, 2 opened.
 * Interacting spends keys, starts the Open animation and flags the chest's starting position in
 * Persistance. Update waits until that animation passes its midpoint, calls dropItems to spawn one
 * world item per template, then glides each item toward its spot on a ring and enables pickup on
 * arrival. On load, Start puts a chest that Persistance already reports straight into state 2 with
 * the Open clip playing, so no items drop again.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Chest : Interactuable
{
	public int requiredKeys = 1;
	public GameObject[] itemsToDrop;
	public float dropAngleIncrement = 15f;
	public float dropDistance = 0.8f;
	public GameObject[] signs;
	private Animation anim;
	private int state;
	private GameObject[] scrollTraveling;
	private Vector3[] scrollTravelingPosition;
	public GameObject worldItemPrefab;
	private Vector3 originalPos;
	public string notEnoughKeysMessage = "Not enough keys.";
	public SoundLibrary notEnoughKeysSound;
	public SoundLibrary Finn_notEnoughKeysVoice;
	public SoundLibrary Jake_notEnoughKeysVoice;
	private AudioSource missingKeySound;

	public override void Start()
	{
		originalPos = transform.position;
		// When PrefabSndSet finds a prototype, its message and sounds replace this instance's
		// inspector values.
		GameObject limited = PrefabSndSet.Get().GetProto(gameObject);
		if (limited)
		{
			Chest chest = (Chest)limited.GetComponent(typeof(Chest));
			notEnoughKeysMessage = chest.notEnoughKeysMessage;
			notEnoughKeysSound = chest.notEnoughKeysSound;
			Finn_notEnoughKeysVoice = chest.Finn_notEnoughKeysVoice;
			Jake_notEnoughKeysVoice = chest.Jake_notEnoughKeysVoice;
		}
		base.Start();
		this.anim = (Animation)GetComponentInChildren(typeof(Animation));
		// Only the sign whose index equals requiredKeys stays active; with 2 keys, signs[2] shows
		// and the others hide.
		for (int i = 0; i < signs.Length; i++)
		{
			if (signs[i] != null)
			{
				signs[i].active = requiredKeys == i;
			}
		}
		// The collider is added at runtime, sized 1 by 1 by 0.5 and raised 0.25 on y.
		BoxCollider boxCollider = (BoxCollider)gameObject.AddComponent(typeof(BoxCollider));
		Vector3 size = boxCollider.size;
		size.x = 1f;
		boxCollider.size = size;
		size = boxCollider.size;
		size.y = 1f;
		boxCollider.size = size;
		size = boxCollider.size;
		size.z = 0.5f;
		boxCollider.size = size;
		Vector3 center = boxCollider.center;
		center.y = 0.25f;
		boxCollider.center = center;
		// Both arrays are sized to itemsToDrop so Update and dropItems can index all three with
		// the same i.
		scrollTraveling = new GameObject[itemsToDrop.Length];
		scrollTravelingPosition = new Vector3[itemsToDrop.Length];
		// Persistance identifies the chest by originalPos, the same key FlagEntity receives in
		// Interacting.
		if (Persistance.Get().ReportEntity(originalPos))
		{
			state = 2;
			anim.Play("Open");
		}
	}

	public override void Update()
	{
		base.Update();
		// Items drop once the Open clip passes half its length; moving state to 2 makes this run
		// only once.
		if (state == 1 && !(anim["Open"].time <= anim["Open"].length / 2f))
		{
			state = 2;
			dropItems();
		}
		for (int i = 0; i < itemsToDrop.Length; i++)
		{
			if (scrollTraveling[i] != null)
			{
				scrollTraveling[i].transform.position = Vector3.Lerp(scrollTraveling[i].transform.position, scrollTravelingPosition[i], Time.deltaTime * 6f);
				// Pickup is enabled once the item is within 0.1 of its target on the horizontal
				// plane; height is ignored.
				if (!((new Vector2(scrollTraveling[i].transform.position.x, scrollTraveling[i].transform.position.z) - new Vector2(scrollTravelingPosition[i].x, scrollTravelingPosition[i].z)).magnitude >= 0.1f))
				{
					((WorldItem)scrollTraveling[i].GetComponent(typeof(WorldItem))).pickUpDisabled = false;
				}
			}
		}
		if (state == 2)
		{
			interactionEnabled = false;
		}
	}

	public override void Interacting()
	{
		if (requiredKeys > 0)
		{
			Tutorial.Get().ShowKeys();
		}
		// Because && short-circuits, RemoveKeys is called only while the chest is still closed.
		if (state == 0 && PlayerInventory.getInventory().RemoveKeys(requiredKeys))
		{
			interactionEnabled = false;
			anim.Play("Open");
			state = 1;
			Persistance.Get().FlagEntity(originalPos);
			base.Interacting();
			AudioManager.Get().playSound3D(gameObject, soundOnAction);
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), (!PlayerController.GetPlayerRef().IsFinn()) ? Jake_voiceOnAction : Finn_voiceOnAction);
			if ((bool)KeyPerNPC.Get())
			{
				KeyPerNPC.Get().DidSomething(QuestObjectiveType.CHESTS);
			}
		}
		else if (state == 0)
		{
			// The voice source is kept so repeated presses do not stack the missing-key sounds,
			// while the message still shows on every press.
			if (missingKeySound == null)
			{
				AudioManager.Get().playSound3D(gameObject, notEnoughKeysSound);
				missingKeySound = AudioManager.Get().playSound3D(PlayerController.getPlayer(), (!PlayerController.GetPlayerRef().IsFinn()) ? Jake_notEnoughKeysVoice : Finn_notEnoughKeysVoice);
			}
			GUIRefresh.Get().ShowScrollTitle(notEnoughKeysMessage);
		}
	}

	public virtual void dropItems()
	{
		for (int i = 0; i < itemsToDrop.Length; i++)
		{
			// Each item's direction is i*dropAngleIncrement - 130 degrees minus the chest's yaw;
			// with yaw 0 and 15-degree steps, item 0 points at -130 degrees, about (-0.64, 0,
			// -0.77), so it lands about 0.51 and 0.61 units away at dropDistance 0.8.
			float x = Mathf.Cos((float)(i * dropAngleIncrement - 130f - transform.eulerAngles.y) * (float)Math.PI / 180f);
			float angle = i * dropAngleIncrement - 130f;
			Vector3 eulerAngles = transform.eulerAngles;
			Vector3 direction = new Vector3(x, 0f, Mathf.Sin((float)(angle - eulerAngles.y) * (float)Math.PI / 180f));
			scrollTraveling[i] = (GameObject)UnityEngine.Object.Instantiate(worldItemPrefab, transform.position, Quaternion.identity);
			scrollTraveling[i].name = itemsToDrop[i].name;
			((WorldItem)scrollTraveling[i].GetComponent(typeof(WorldItem))).item = ((WorldItem)itemsToDrop[i].GetComponent(typeof(WorldItem))).item;
			Vector3 position = scrollTraveling[i].transform.position;
			// Items start 1 unit up while the target keeps the chest's own height, so the Lerp in
			// Update also lowers them.
			position.y = 1f;
			scrollTraveling[i].transform.position = position;
			scrollTravelingPosition[i] = transform.position + direction * dropDistance;
		}
	}
}
