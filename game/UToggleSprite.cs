/// <summary>
/// Cycles a sprite through its textures array, and ShowID sets currentIndex and applies that
/// texture.
/// </summary>
[System.Serializable]
public class UToggleSprite : USprite
{
	public int currentIndex;
	public UnityEngine.Texture2D[] textures;
	public UToggleSprite() : 
		base()
	{
	}
	/// <summary>
	/// The index is not range checked here.
	/// </summary>
	public virtual  void ShowID(int index)
	{
		this.currentIndex = index;
		this.sprite.texture = this.textures[this.currentIndex];
	}
	public virtual  void Toggle()
	{
		this.currentIndex++;
		// Wraps past the last texture: with three textures, index 2 advances to 3 and resets to 0.
		if (this.currentIndex >= UnityScript.Lang.Extensions.get_length(this.textures))
		{
			this.currentIndex = 0;
		}
		this.ShowID(this.currentIndex);
	}
}
