using System;

/// <summary>
/// The resistance labels of the character sheet.
/// </summary>
[Serializable]
public class UResistances : UGUIObject
{
	public ULabel poison;
	public ULabel fire;
	public ULabel ice;
	public ULabel lightning;
}
