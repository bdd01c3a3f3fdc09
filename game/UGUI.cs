using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Root of a GUI tree: each frame it reads the mouse, updates the tree, sets the button states
/// and sends their clicks, and draws the tree in OnGUI. The first root made is UGUI.root.
/// </summary>
[Serializable]
public class UGUI : UGUIObject
{
	[NonSerialized] public static UGUI root;
	public bool hasFocus;
	public bool dispatchChildEvents = true;
	public Vector3 rootScale = Vector3.one;
	public Texture[] cursors;
	private int cursor;

	public override void Awake()
	{
		if (root == null) root = this;
		if (UGUIManager.Get() != null) UGUIManager.Get().registerChild(this);
	}

	public virtual void OnDestroy()
	{
		if (UGUIManager.Get() != null) UGUIManager.Get().unregisterChild(this);
	}

	public virtual void SetCursor(int newCursor)
	{
		cursor = newCursor;
	}

	public override float getWidth() { return Screen.width / drawScale.x; }
	public override float getHeight() { return Screen.height / drawScale.y; }

	public virtual void Update()
	{
		mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		mouseLDown = Input.GetMouseButtonDown(0);
		mouseRDown = Input.GetMouseButtonDown(1);
		// The screens are laid out for a 900 by 600 window and scaled by the screen height.
		rootScale = new Vector3(Screen.height / 600f, Screen.height / 600f, 1);
		if (!initialized)
		{
			initialized = true;
			initialize();
		}
		update(Vector3.zero, rootScale);
		testMouse(this);
	}

	public virtual void OnGUI()
	{
		render(Color.white);
		if (cursors != null && cursor >= 0 && cursor < cursors.Length && cursors[cursor] != null)
			GUI.DrawTexture(new Rect(mouse.x, mouse.y, cursors[cursor].width, cursors[cursor].height), cursors[cursor]);
	}

	/// <summary>
	/// Sets hover, clicked and right-clicked states on the shown buttons under the mouse; a
	/// disabled button keeps its state and sends nothing.
	/// </summary>
	protected virtual void testMouse(UGUIObject node)
	{
		UGUIObject[] list = node.children.ToArray();
		for (int i = 0; i < list.Length; i++)
		{
			UGUIObject c = list[i];
			if (c == null || !c.enabled || !c.gameObject.active || !c.initialized) continue;
			UButton b = c as UButton;
			if (b != null && b.getState() != UState.DISABLED)
			{
				int s = UState.IDLE;
				if (b.isMouseOver()) s = mouseLDown ? UState.CLICKED : (mouseRDown ? UState.RIGHT_CLICKED : UState.HOVER);
				b.setState(s);
				if (s == UState.CLICKED && dispatchChildEvents) sendEvent("OnClick", b);
			}
			testMouse(c);
		}
	}

	/// <summary>
	/// Sends an event to the sender's handler if one was set; otherwise to the first object, from
	/// the sender up through its parents, holding a method of that name that takes the sender
	/// (an override of the UGUIObject one, or a plain MonoBehaviour's).
	/// </summary>
	public static bool sendEvent(string evt, UGUIObject sender)
	{
		UButton b = sender as UButton;
		if (b != null && b.eventHandler != null) return deliver(b.eventHandler, evt, sender);
		for (Transform t = sender.transform; t != null; t = t.parent)
		{
			bool handled = false;
			foreach (Component c in t.GetComponents(typeof(MonoBehaviour)))
				if (deliver((MonoBehaviour)c, evt, sender)) handled = true;
			if (handled) return true;
		}
		return false;
	}

	private static bool deliver(MonoBehaviour target, string evt, UGUIObject sender)
	{
		MethodInfo m = target.GetType().GetMethod(evt, BindingFlags.Public | BindingFlags.Instance, null, new Type[] { sender.GetType() }, null);
		if (m == null || m.DeclaringType == typeof(UGUIObject) || m.DeclaringType == typeof(UEventHandler)) return false;
		try
		{
			m.Invoke(target, new object[] { sender });
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}
}
