/// <summary>
/// Shows a label for timeToShow seconds after each Show: Show sets the text and zeroes currentTime,
/// update advances it by frame time until it reaches the limit, and render draws only before then.
/// </summary>
[System.Serializable]
[UnityEngine.ExecuteInEditMode()]
public class UDialog : UGUIObject
{
	public float timeToShow;
	private float currentTime;
	private string text;
	[System.NonSerialized()]
	private static UDialog @ref;
	public ULabel label;
	public UDialog() : 
		base()
	{
		this.timeToShow = 4;
		// Starting past the 4-second limit keeps the dialog hidden until the first Show.
		this.currentTime = 999;
		this.text = string.Empty;
	}
	public static UDialog Get()
	{
		return @ref;
	}
	public override  void initialize()
	{
		base.initialize();
		@ref = this;
	}
	public override  void update(UnityEngine.Vector3 tPosition, UnityEngine.Vector3 tScale)
	{
		base.update(tPosition, tScale);
		if (this.currentTime < this.timeToShow)
		{
			this.currentTime = this.currentTime + UnityEngine.Time.deltaTime;
		}
	}
	public override  void render(UnityEngine.Color parentColor)
	{
		if (!(this.currentTime >= this.timeToShow))
		{
			base.render(parentColor);
		}
	}
	public virtual  void Show(string newText)
	{
		this.text = newText;
		this.label.setText(this.text);
		this.currentTime = 0;
	}
	public virtual  bool IsShown()
	{
		return this.currentTime < this.timeToShow;
	}
	public override  void Main()
	{
	}
}
