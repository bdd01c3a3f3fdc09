/*
 * Switches the player into Lady mode with this scroll's animator on Activate and back on
 * Deactivate, which also stops and removes any music source handed in through SetMusic and fades
 * the music back.
 */
using UnityEngine;

public class LadyRainicornScroll : ScrollBase
{
	[SerializeField]public Transform animator;
	[SerializeField]public float velocity;
	private AudioSource scrollMusic;

	public LadyRainicornScroll()
	{
		velocity = 10;
	}

	public override void Activate(ItemBase item)
	{
		base.Activate(item);
		PlayerController.GetPlayerRef().TurnLadyOn(true, animator);
		UChest.GetChest().Open(false);
	}

	public override void Deactivate()
	{
		if (scrollMusic != null)
		{
			scrollMusic.Stop();
			Object.Destroy(scrollMusic);
		}
		AudioManager.Get().FadeOnMusic(2, 0);
		PlayerController.GetPlayerRef().TurnLadyOn(false, null);
		base.Deactivate();
	}

	public virtual void SetMusic(AudioSource music)
	{
		scrollMusic = music;
	}
}
