/// <summary>
/// Switches to the texture for QuestSystem.mapType whenever that value changes; a value outside the
/// textures array leaves the current texture. lastWorld starts at -5 to force an initial check.
/// </summary>
[System.Serializable]
public class USpritePerWorld : USprite
{
	public UnityEngine.Texture2D[] textures;
	private int lastWorld;
	public USpritePerWorld() : 
		base()
	{
		this.lastWorld = (0 - 5);
	}
	public override  void update(UnityEngine.Vector3 tPosition, UnityEngine.Vector3 tScale)
	{
		base.update(tPosition, tScale);
		if (QuestSystem.mapType != this.lastWorld)
		{
			this.lastWorld = QuestSystem.mapType;
			if (QuestSystem.mapType >= 0 && QuestSystem.mapType < this.textures.Length)
			{
				this.sprite.texture = this.textures[QuestSystem.mapType];
			}
		}
	}
}
