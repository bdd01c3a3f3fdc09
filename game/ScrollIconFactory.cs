using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which scrolls the player has learned, and the look of each scroll: its icon and world model.
/// The looks are dealt out to the scroll ids and Randomize deals them again, also changing the
/// scrolls that lie in the world. Also holds the icons of the attack button.
/// </summary>
[Serializable]
public class ScrollIconFactory : MonoBehaviour
{
	[NonSerialized]
	public static ScrollIconFactory Instance;
	public Texture2D scrollUnknownIcon;
	public Texture2D chest;
	public Texture2D npcInteract;
	public Texture2D portal;
	public Texture2D[] finnWeapons;
	public Texture2D[] jakeWeapons;
	/// <summary>
	/// One look per scroll, in ItemEnum order from TURN_INVISIBLE.
	/// </summary>
	public Texture2D[] scrollIcons;
	public GameObject[] scrollModels;
	private bool[] learned = new bool[(int)ItemEnum.Shadowcery + 1];
	private int[] look = new int[(int)ItemEnum.Shadowcery - (int)ItemEnum.TURN_INVISIBLE + 1];
	private List<GameObject> worldScrolls = new List<GameObject>();

	public ScrollIconFactory()
	{
		for (int i = 0; i < look.Length; i++)
			look[i] = i;
	}

	public virtual void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Foods are always known.
	/// </summary>
	public virtual bool IsScrollLearned(ItemEnum id)
	{
		return id <= ItemEnum.LAST_NONSCROLL_ITEM || learned[(int)id];
	}

	public virtual void LearnScroll(ItemEnum id)
	{
		learned[(int)id] = true;
	}

	public virtual Texture2D GetGuiIcon(ItemEnum id)
	{
		return scrollIcons[look[id - ItemEnum.TURN_INVISIBLE]];
	}

	public virtual GameObject GetModel(ItemEnum id)
	{
		return scrollModels[look[id - ItemEnum.TURN_INVISIBLE]];
	}

	public virtual void AddScroll(GameObject scroll)
	{
		worldScrolls.Add(scroll);
	}

	public virtual void RemoveScroll(GameObject scroll)
	{
		worldScrolls.Remove(scroll);
	}

	public virtual void Randomize()
	{
		for (int i = look.Length - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			int t = look[i];
			look[i] = look[j];
			look[j] = t;
		}
		worldScrolls.RemoveAll(go => go == null);
		foreach (GameObject go in worldScrolls)
			((WorldItem)go.GetComponent(typeof(WorldItem))).UpdateModel();
	}
}
