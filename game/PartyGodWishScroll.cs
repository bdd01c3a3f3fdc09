/*
 * Turns god mode on for the scroll's duration and off on Deactivate, which also stops and removes
 * any music from SetMusic and fades the music back.
 */
using UnityEngine;

public class PartyGodWishScroll : ScrollBase
{
	[SerializeField]public Transform finnAnimator;
	[SerializeField]public Transform jakeAnimator;
	private AudioSource scrollMusic;

	public PartyGodWishScroll()
	{
	}

	public override void Activate(ItemBase item)
	{
		base.Activate(item);
		// The animator for the current character goes first, the other character's second.
		if (PlayerController.GetPlayerRef().IsFinn())
		{
			PlayerController.GetPlayerRef().GodModeOn(true, finnAnimator, jakeAnimator);
		}
		else
		{
			PlayerController.GetPlayerRef().GodModeOn(true, jakeAnimator, finnAnimator);
		}
		
	}
	public override void Deactivate()
	{
		PlayerController.GetPlayerRef().GodModeOn(false, null, null);
		if (scrollMusic != null)
		{
			scrollMusic.Stop();
			Object.Destroy(scrollMusic);
		}
		AudioManager.Get().FadeOnMusic(2, 0);

		base.Deactivate();
	}

	public virtual void SetMusic(AudioSource music)
	{
		scrollMusic = music;
	}
}
