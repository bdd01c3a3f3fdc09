/// <summary>
/// A UButton that also holds, in itemRef, the ItemBase its slot shows.
/// </summary>
[System.Serializable]
public class UScroll : UButton
{
	public ItemBase itemRef;
	public UScroll() : 
		base()
	{
	}
	public override  void initialize()
	{
		base.initialize();
	}
	public override  void update(UnityEngine.Vector3 tPosition, UnityEngine.Vector3 tScale)
	{
		base.update(tPosition, tScale);
	}
}
