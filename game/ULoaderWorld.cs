/// <summary>
/// Called by ULoaderScreen.Show for the current world, Show disables every entry in levels and then
/// enables only the one at QuestSystem.mapID, which must be in range.
/// </summary>
[System.Serializable]
public class ULoaderWorld : USprite
{
	public ULoaderLevel[] levels;
	public ULoaderWorld() : 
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
	public override  void Show()
	{
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(this.levels); i++)
		{
			this.levels[i].enabled = false;
		}
		this.levels[QuestSystem.mapID].enabled = true;
	}
}
