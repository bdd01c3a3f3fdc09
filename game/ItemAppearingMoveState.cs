using System;

/// <summary>
/// Three appearing moves: up from center, down from top, down from center.
/// </summary>
[Serializable]
public enum ItemAppearingMoveState
{
	UpFromCenter = 0,
	DownFromTop = 1,
	DownFromCenter = 2,
}
