using System;

/// <summary>
/// One quickbar slot: the command it runs and the spell or item it refers to. -1 is an empty slot.
/// </summary>
[Serializable]
public class UssableLink
{
	public int cmd = -1;
	public Ussable ussableReference;
}
