using System;
using UnityEngine;

/// <summary>
/// Tag over the pointed portal naming the map it leads to, e.g. "Garden 2" for world 0 level 1.
/// </summary>
[Serializable]
public class UPortalTag : USprite
{
	[NonSerialized] private static UPortalTag instance;
	public ULabel label;
	[NonSerialized] public GameObject portal;

	public static void Show(GameObject target, int world, int level)
	{
		if (instance == null) return;
		instance.portal = target;
		instance.label.setText(QuestSystem.QS.mapNames[world] + " " + (level + 1));
		instance.enabled = true;
	}

	public static void Hide()
	{
		if (instance == null) return;
		instance.portal = null;
		instance.enabled = false;
	}

	public override void initialize()
	{
		base.initialize();
		instance = this;
	}

	/// <summary>
	/// Follows the portal on screen; the tag should be anchored to the GUI root.
	/// </summary>
	public override void update(Vector3 tPosition, Vector3 tScale)
	{
		if (portal != null && Camera.main != null)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(portal.transform.position);
			offset = new Vector2(p.x / tScale.x, (Screen.height - p.y) / tScale.y);
		}
		base.update(tPosition, tScale);
	}
}
