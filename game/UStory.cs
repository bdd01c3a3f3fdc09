/// <summary>
/// Plays a paged story: each StoryPage gives text, a voice and a background image, and UStory shows
/// them in order after Show, then calls its callback. A page advances when its voice clip is within
/// 0.1 s of its end, when it has no voice and its timer ran out, or always in DEV_MODE. A change of
/// image fades to black and back by alphaRate per update, while a next page with the same image
/// switches directly.
/// </summary>
[System.Serializable]
public class StoryPage
{
	public string text;
	public SoundLibrary voice;
	public UnityEngine.Texture2D image;
	public StoryPage() : 
		base()
	{
	}
}
[System.Serializable]
public class UStory : UGUIObject
{
	public SoundLibrary BGM;
	public USprite background;
	public ULabel dialog_label;
	public StoryPage[] dialogs;
	[System.NonSerialized()]
	private static UStory self;
	private Boo.Lang.ICallable callback;
	private int index;
	private UnityEngine.AudioSource currentSound;
	public float timeForSilentImages;
	private float timer;
	private bool storyDisabled;
	public float alphaRate;
	private bool showing;
	private UnityEngine.AudioSource bgmSound;
	public UStory() : 
		base()
	{
		this.timeForSilentImages = 5;
		this.alphaRate = 0.03f;
	}
	public static UStory Get()
	{
		return self;
	}
	public override  void Awake()
	{
		self = this;
		// Stays hidden until Show enables it.
		this.enabled = false;
	}
	public override  void update(UnityEngine.Vector3 tPosition, UnityEngine.Vector3 tScale)
	{
		base.update(tPosition, tScale);
		if (this.storyDisabled)
		{
			return;
		}
		if (this.timer > 0)
		{
			this.timer = this.timer - UnityEngine.Time.deltaTime;
		}
		if ((this.currentSound != null && this.currentSound.time > this.currentSound.clip.length - 0.1f) || Persistance.DEV_MODE || (this.index < UnityScript.Lang.Extensions.get_length(this.dialogs) && this.dialogs[this.index].voice == SoundLibrary.None && !(this.timer > 0)))
		{
			if (this.index + 1 < UnityScript.Lang.Extensions.get_length(this.dialogs) && this.background.sprite.texture == this.dialogs[this.index + 1].image)
			{
				this.NextDialog();
			}
			else
			{
				this.showing = false;
			}
		}
		if (!this.showing && this.color.r > 0)
		{
			// The three-component Color keeps alpha at 1; at rate 0.03 a fade from 1 to 0 takes 34
			// updates.
			this.color = new UnityEngine.Color(this.color.r - this.alphaRate, this.color.g - this.alphaRate, this.color.b - this.alphaRate);
			if (this.color.r <= 0)
			{
				// The page changes at full black, then showing brings the colour back up.
				this.NextDialog();
				this.showing = true;
			}
		}
		if (!(this.color.r >= 1) && this.showing)
		{
			this.color = new UnityEngine.Color(this.color.r + this.alphaRate, this.color.g + this.alphaRate, this.color.b + this.alphaRate);
		}
	}
	public override  void OnClick(UGUIObject obj)
	{
		if (obj.getName() == "btnNext")
		{
			// Shortens the silent-page timer; a voiced page still waits for its clip.
			this.timer = 0.01f;
		}
	}
	public virtual  void NextDialog()
	{
		this.index++;
		if (this.index < UnityScript.Lang.Extensions.get_length(this.dialogs))
		{
			this.dialog_label.setText(this.dialogs[this.index].text);
			this.background.setTexture(this.dialogs[this.index].image);
			if (!Persistance.DEV_MODE)
			{
				this.currentSound = AudioManager.Get().playSound3D(PlayerController.getPlayer(), this.dialogs[this.index].voice);
			}
			// The timer also runs on voiced pages but only gates pages whose voice is
			// SoundLibrary.None.
			this.timer = this.timeForSilentImages;
		}
		else
		{
			this.currentSound = null;
			// Past the last page: update stops acting and the callback runs.
			this.storyDisabled = true;
			this.callback.Call(new object[0]);
			if (this.bgmSound != null)
			{
				this.bgmSound.Stop();
			}
		}
	}
	public virtual  void Show(Boo.Lang.ICallable callback)
	{
		if (!Persistance.DEV_MODE)
		{
			this.bgmSound = AudioManager.Get().playSound3D(PlayerController.getPlayer(), this.BGM);
			if (this.bgmSound != null)
			{
				this.bgmSound.loop = true;
			}
		}
		// Starts at -1 so NextDialog lands on page 0; the colour starts black and fades in.
		this.index = -1;
		this.enabled = true;
		this.color = new UnityEngine.Color(0, 0, 0, 1);
		this.showing = true;
		this.callback = callback;
		this.NextDialog();
	}
}
