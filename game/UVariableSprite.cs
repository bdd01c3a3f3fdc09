/// <summary>
/// Shows one of several UClippedTexture variations, chosen by currentState. Start applies the
/// stored state when variations exist, and SetState ignores a null array or an index outside it,
/// leaving the state unchanged.
/// </summary>
[System.Serializable]
public class UVariableSprite : USprite
{
	public UClippedTexture[] variations;
	public int currentState;
	public UVariableSprite() : 
		base()
	{
	}
	public override  void Start()
	{
		base.Start();
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.variations, null) && UnityScript.Lang.Extensions.get_length(this.variations) > 0)
		{
			this.sprite = this.variations[this.currentState];
		}
	}
	public virtual  int GetState()
	{
		return this.currentState;
	}
	public virtual  void SetState(int stateNumber)
	{
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.variations, null) && stateNumber >= 0 && stateNumber < UnityScript.Lang.Extensions.get_length(this.variations))
		{
			this.currentState = stateNumber;
			this.sprite = this.variations[this.currentState];
		}
	}
}
