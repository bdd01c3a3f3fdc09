using System;

/// <summary>
/// A drop group of the item database (its GROUP_ID) and the chance in percent that it drops.
/// </summary>
[Serializable]
public class DropGroupIdData
{
	public int group;
	public int weight;

	public DropGroupIdData(int group, int weight)
	{
		this.group = group;
		this.weight = weight;
	}
}
