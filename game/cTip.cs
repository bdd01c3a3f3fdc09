using System;

/// <summary>
/// One tip of the tip manager; shown is saved with the character.
/// </summary>
[Serializable]
public class cTip
{
	public bool shown;
}
