/// <summary>
/// A USprite whose initialize and update only call the base versions.
/// </summary>
[System.Serializable]
public class ULoaderLevel : USprite
{
	public ULoaderLevel() : 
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
