using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Node of the in-house GUI tree. The position is the anchor point on anchor.anchoredTo (the parent
/// by default) plus offset and transform.localPosition, less center times the size; sizes and
/// offsets are scaled by drawScale (the parent's scale times transform.localScale).
/// </summary>
[Serializable]
public class UGUIObject : MonoBehaviour
{
	[Serializable]
	public class Anchor
	{
		public UGUIObject anchoredTo;
		public float anchorX;
		public float anchorY;
	}

	[NonSerialized] public static Vector2 mouse;
	[NonSerialized] public static bool mouseLDown;
	[NonSerialized] public static bool mouseRDown;

	public Anchor anchor = new Anchor();
	public Vector2 offset;
	public Vector2 center;
	public Color color = Color.white;
	[NonSerialized] public UGUIObject parent;
	[NonSerialized] public Rect rectum;
	[NonSerialized] public Vector3 drawScale = Vector3.one;
	public int hackUpdates2;
	protected Rect clip;
	[NonSerialized] public List<UGUIObject> children = new List<UGUIObject>();
	[NonSerialized] public bool initialized;

	public virtual void Awake() {}
	public virtual void Main() {}
	public virtual void initialize() {}
	public virtual void Show() { enabled = true; }
	public virtual void hide() { enabled = false; }
	public virtual void OnClick(UGUIObject obj) {}
	public virtual void OnChange(UGUIObject obj) {}
	public virtual void OnKeyAction(UGUIObject obj) {}

	public virtual string getName() { return gameObject.name; }
	public virtual float getWidth() { return 0; }
	public virtual float getHeight() { return 0; }
	public virtual void setClip(Rect c) { clip = c; }
	public virtual Rect getClip() { return clip; }
	public virtual bool isMouseOver() { return rectum.Contains(mouse); }
	public virtual bool isClicked() { return mouseLDown && isMouseOver(); }

	public virtual void addChild(UGUIObject child)
	{
		if (child.parent != null && child.parent != this) child.parent.children.Remove(child);
		child.parent = this;
		if (!child.transform.IsChildOf(transform)) child.transform.parent = transform;
		if (!children.Contains(child)) children.Add(child);
		if (child.anchor.anchoredTo == null) child.anchor.anchoredTo = this;
	}

	public virtual UGUIObject createObject(string objName, Type type)
	{
		GameObject go = new GameObject(objName);
		UGUIObject child = (UGUIObject)go.AddComponent(type);
		addChild(child);
		return child;
	}

	public virtual void destroy()
	{
		if (parent != null) parent.children.Remove(this);
		parent = null;
		Destroy(gameObject);
	}

	/// <summary>
	/// Takes in the nearest UGUIObjects below this transform the first time they are met, so scene
	/// children go through addChild like the ones made at run time.
	/// </summary>
	protected void collectChildren(Transform below)
	{
		foreach (Transform t in below)
		{
			UGUIObject c = (UGUIObject)t.GetComponent(typeof(UGUIObject));
			if (c == null) collectChildren(t);
			else if (c.parent != this) addChild(c);
		}
	}

	/// <summary>
	/// Initializes each child once, disabled or not, before any update, so their singletons are
	/// set from the first frame.
	/// </summary>
	protected void prepare()
	{
		collectChildren(transform);
		UGUIObject[] list = children.ToArray();
		for (int i = 0; i < list.Length; i++)
		{
			UGUIObject c = list[i];
			if (c == null || c.initialized) continue;
			c.initialized = true;
			c.initialize();
			c.prepare();
		}
	}

	public virtual void update(Vector3 tPosition, Vector3 tScale)
	{
		drawScale = Vector3.Scale(tScale, transform.localScale);
		float w = getWidth() * drawScale.x;
		float h = getHeight() * drawScale.y;
		float x = tPosition.x, y = tPosition.y;
		UGUIObject a = anchor.anchoredTo;
		if (a != null)
		{
			x = a.rectum.x + a.rectum.width * anchor.anchorX;
			y = a.rectum.y + a.rectum.height * anchor.anchorY;
		}
		x += (offset.x + transform.localPosition.x) * drawScale.x - center.x * w;
		y += (offset.y + transform.localPosition.y) * drawScale.y - center.y * h;
		rectum = new Rect(x, y, w, h);

		prepare();
		UGUIObject[] list = children.ToArray();
		for (int i = 0; i < list.Length; i++)
		{
			UGUIObject c = list[i];
			if (c == null) { children.Remove(c); continue; }
			if (!c.gameObject.active) continue;
			if (!c.enabled)
			{
				if (c.hackUpdates2 <= 0) continue;
				c.hackUpdates2--;
			}
			c.update(new Vector3(rectum.x, rectum.y, 0), drawScale);
		}
	}

	public virtual void render(Color parentColor)
	{
		Color mixed = parentColor * color;
		UGUIObject[] list = children.ToArray();
		for (int i = 0; i < list.Length; i++)
		{
			UGUIObject c = list[i];
			if (c != null && c.enabled && c.gameObject.active && c.initialized) c.render(mixed);
		}
	}
}
