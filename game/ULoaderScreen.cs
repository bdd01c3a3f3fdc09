/// <summary>
/// Loading overlay: Show enables it for five seconds with only the worlds entry for
/// QuestSystem.mapType enabled, and update counts the timer down, then disables the overlay and
/// forces a minimap redraw.
/// </summary>
[System.Serializable]
public class ULoaderScreen : UGUIObject
{
	private float timer;
	public ULoaderWorld[] worlds;
	[System.NonSerialized()]
	private static ULoaderScreen self;
	public ULoaderScreen() : 
		base()
	{
	}
	public static ULoaderScreen Get()
	{
		return self;
	}
	public override  void Awake()
	{
		self = this;
	}
	public override  void update(UnityEngine.Vector3 tPosition, UnityEngine.Vector3 tScale)
	{
		base.update(tPosition, tScale);
		if (this.timer > 0)
		{
			this.timer = this.timer - UnityEngine.Time.deltaTime;
			// In DEV_MODE the overlay closes on the first counted update.
			if (this.timer < 0 || Persistance.DEV_MODE)
			{
				this.enabled = false;
				MiniMap.forceRedraw();
			}
		}
	}
	public override  void Show()
	{
		this.timer = 5;
		this.enabled = true;
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(this.worlds); i++)
		{
			this.worlds[i].enabled = false;
		}
		this.worlds[QuestSystem.mapType].enabled = true;
		this.worlds[QuestSystem.mapType].Show();
	}
}
