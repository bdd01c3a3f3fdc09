/*
 * Yes/no popup singleton: Show sets text, callbacks and button layout, takes GUI focus and makes
 * the player invisible, while update reads Space for the positive callback and X for the negative
 * one. Hiding is deferred: key handlers and DelayedHide set shouldHide, and the next update calls
 * Hide, which drops focus, disables the popup and makes the player visible.
 */
using Boo.Lang;
[System.Serializable]
public class UPopChoice : USprite
{
	public ULabel textLabel;
	private Boo.Lang.ICallable callback;
	private Boo.Lang.ICallable negativeCallback;
	[System.NonSerialized()]
	private static UPopChoice self;
	private bool shouldHide;
	public bool popUpActive;
	public USprite buttonOk;
	public USprite buttonCancel;
	public USprite goldSprite;
	public ULabel goldLabel;
	public bool singleChoice;
	private bool previousInvisibleState;
	public UPopChoice() : 
		base()
	{
	}
	public static UPopChoice Get()
	{
		// Found lazily among the GUIRefresh children if initialize has not run yet.
		if (self == null)
		{
			self = ((UPopChoice)(GUIRefresh.Get().GetComponentInChildren(typeof(UPopChoice))));
		}
		return self;
	}
	public override  void initialize()
	{
		base.initialize();
		self = this;
		this.hackUpdates2 = 3;
	}
	public override  void update(UnityEngine.Vector3 tPosition, UnityEngine.Vector3 tScale)
	{
		base.update(tPosition, tScale);
		if (this.shouldHide)
		{
			this.Hide();
			PlayerController.GetPlayerRef().invisible = false;
		}
		// X is ignored for single-choice popups; Space is checked only when X was not pressed this
		// update.
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.X) && !this.singleChoice)
		{
			this.shouldHide = true;
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.negativeCallback, null))
			{
				this.negativeCallback.Call(new object[0]);
			}
		}
		else
		{
			if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Space))
			{
				// The callback runs even when popUpActive is false; only the hide depends on it.
				if (this.popUpActive)
				{
					this.shouldHide = true;
				}
				if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.callback, null))
				{
					this.callback.Call(new object[0]);
				}
			}
		}
	}
	public virtual  bool IsActive()
	{
		// False as soon as a hide is pending, before Hide actually runs.
		return !this.shouldHide && this.popUpActive;
	}
	public virtual  void DelayedHide()
	{
		UGUI.root.hasFocus = true;
		this.shouldHide = true;
	}
	public virtual  void Hide()
	{
		UGUI.root.hasFocus = false;
		this.enabled = false;
		this.shouldHide = false;
		this.popUpActive = false;
	}
	public virtual  void SetGold(string gold)
	{
		this.goldLabel.setText(gold);
		// An empty string hides the gold icon, which every Show does.
		this.goldSprite.enabled = !(UnityScript.Lang.Extensions.get_length(gold) == 0);
	}
	public virtual  void Show(string text, Boo.Lang.ICallable positiveCallback, bool singleChoice)
	{
		this.previousInvisibleState = PlayerController.GetPlayerRef().invisible;
		PlayerController.GetPlayerRef().invisible = true;
		this.SetGold(string.Empty);
		this.shouldHide = false;
		UGUI.root.hasFocus = true;
		this.popUpActive = true;
		this.textLabel.setText(text);
		this.enabled = true;
		this.callback = positiveCallback;
		this.negativeCallback = null;
		this.singleChoice = singleChoice;
		// Single choice hides Cancel and moves OK to anchorX 0.85; otherwise OK sits at 0.64
		// beside Cancel.
		if (singleChoice)
		{
			this.buttonOk.anchor.anchorX = 0.85f;
			this.buttonCancel.enabled = false;
		}
		else
		{
			this.buttonOk.anchor.anchorX = 0.64f;
			this.buttonCancel.enabled = true;
		}
	}
	public virtual  void SetPopUpActive(bool isActive)
	{
		this.popUpActive = isActive && !this.shouldHide;
	}
	public virtual  void Show(string text, Boo.Lang.ICallable positiveCallback, Boo.Lang.ICallable pNegativeCallback)
	{
		// Set after the base Show, which clears negativeCallback.
		this.Show(text, positiveCallback, false);
		this.negativeCallback = pNegativeCallback;
	}
	public virtual  void NoFunc()
	{
	}
	public virtual  void Show(string text)
	{
		this.Show(text, new DelegateCallable(this.NoFunc), false);
	}
}
