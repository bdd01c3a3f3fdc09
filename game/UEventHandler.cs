using System;
using UnityEngine;

/// <summary>
/// Screen script that takes the clicks of the GUI objects below it (see UGUI.sendEvent).
/// </summary>
[Serializable]
public class UEventHandler : MonoBehaviour
{
	public virtual void Start() {}
	public virtual void Update() {}
	public virtual void OnClick(UGUIObject obj) {}
}
