using UnityEngine;

/// <summary>
/// The end of the game: the screen and the music fade out, then the credits music starts and the
/// game goes back to the menu.
/// </summary>
[System.Serializable]
public class EndingManager : MonoBehaviour
{
	[System.NonSerialized]
	private static EndingManager self;
	private bool transition;

	public static EndingManager Get()
	{
		return self;
	}

	public virtual void Awake()
	{
		self = this;
	}

	public virtual void StartCinematicTransition()
	{
		transition = true;
		FadeScreen.DefaultFadeOut();
		AudioManager.Get().FadeOffMusic();
	}

	public virtual void Update()
	{
		if (transition && FadeScreen.isEnded())
		{
			transition = false;
			AudioManager.Get().PlayMusic(AudioManager.Get().musicCredits.intro, AudioManager.Get().musicCredits.loop);
			WebAssetsManager.Get().DownloadAndStartNextScene("Menu", 0);
		}
	}
}
