/*
 * Central audio service that plays one-shot effects from soundList, background music from
 * musicList and a looping ambient track, reached through Get on the single surviving instance.
 * Each effect gets a temporary AudioSource that is destroyed after its clip's length. Music runs
 * as a small state machine: PlayMusic records a start clip and a loop clip and enters ON_START,
 * Update moves to ON_LOOP when the start clip is nearly over, and SetState swaps clips only when
 * the chosen index changes. FadeOffMusic, FadeOnMusic and StopMusic set fade timers, and Update
 * turns those timers into musicSource volume every frame.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by casting a SoundLibrary value to int, so entries must stay in the same order as
	/// that enum.
	/// </summary>
	public AudioClip[] soundList;
	/// <summary>
	/// Indexed by MusicLibrary cast to int. PrepareMusic calls StartDownloading on an entry, and
	/// PlayMusic and PlayAmbient read its clip through GetClip.
	/// </summary>
	public WebAudio[] musicList;
	public WorldMusic[] musicGarden;
	public WorldMusic[] musicFire;
	public WorldMusic[] musicDead;
	public WorldMusic musicMenu;
	public WorldMusic musicCredits;

	bool musicPlaying = false;
	[NonSerialized]
	private static AudioManager singleInstance;

	// Music source
	public AudioSource musicSource;

	/// <summary>
	/// Scales every effect and the ambient track. Update reapplies it to the ambient source each
	/// frame, so a change is heard while that track plays.
	/// </summary>
	public float globalSoundVolume;
	public float globalMusicVolume;

	public float defaultFadeOnMusic = 1;
	public float defaultFadeOffMusic = 1;
	public float defaultStopMusicFadeOffTime = 1.25f;
	/// <summary>
	/// Fraction of globalMusicVolume kept at the bottom of a fade that does not stop the music. For
	/// example, 0.25 with a volume of 0.8 leaves 0.2.
	/// </summary>
	public float defaultMinVolumePercent = 0.25f;

	// time between loops of the music
	public float defaultMusicLoopDelay = 10;

	/// <summary>
	/// Starting with no music selected lets SetState see a change the first time a real index is
	/// chosen.
	/// </summary>
	public AudioManager ()
	{
		musicState = MusicState.OFF;
		musicCurrentIndex = MusicLibrary.None;
	}

	public static AudioManager Get()
	{
	    return singleInstance;
	}

    /// <summary>
    /// The first instance to wake registers itself. Any later copy disables and destroys its own
    /// GameObject, so Get keeps returning the first.
    /// </summary>
    public virtual void  Awake ()
	{
		
		if (singleInstance != null) 
		{
			enabled = false;
			Destroy(gameObject);
			return;
		}
		singleInstance = this;
	}

	public virtual void  Start ()
	{
		
	}
	
	// SoundEffects
	public virtual AudioSource playSound3D(GameObject obj, SoundLibrary sound)
	{
		return playSoundAtObject(obj, sound, 1.0f);
	}
	
	/// <summary>
	/// Picks one entry at random. The length check keeps an empty array from being indexed and
	/// returns null instead.
	/// </summary>
	public virtual AudioSource playSounds3D(GameObject obj, SoundLibrary[] sounds)
	{
		int random = UnityEngine.Random.Range(0, sounds.Length);
		if(sounds.Length > 0)
		{
			return playSoundAtObject(obj, sounds[random], 1.0f);
		}
		return null;
	}
	
	/// <summary>
	/// The source is attached to obj itself, so the sound follows obj and goes away with it. The
	/// component is destroyed after the clip's length.
	/// </summary>
	public virtual AudioSource playSoundAtObject (GameObject obj, SoundLibrary soundIndex, float volume)
	{
		if (soundList[(int)soundIndex] && (soundIndex != SoundLibrary.None))
		{
			AudioSource src =  (AudioSource) obj.AddComponent(typeof(AudioSource));
			src.clip = soundList[(int)soundIndex];
			src.volume = volume * globalSoundVolume;
			src.Play();
			
			Destroy(src, src.clip.length);
			return src;
		}
		return null;
	}
	
	/// <summary>
	/// Plays from a new object placed at obj's current position and parented under this manager, so
	/// the sound stays where obj was even if obj later moves or is destroyed. The whole temporary
	/// object is destroyed after the clip's length.
	/// </summary>
	public virtual AudioSource playSoundAtObjectPosition (GameObject obj, SoundLibrary soundIndex, float volume)
	{
		if (soundList[(int)soundIndex] && (soundIndex != SoundLibrary.None))
		{
			GameObject newObj = new GameObject();
			newObj.transform.position = obj.transform.position;
			newObj.transform.parent = gameObject.transform;
			AudioSource src =  (AudioSource) newObj.AddComponent(typeof(AudioSource));
			src.clip = soundList[(int)soundIndex];
			src.volume = volume * globalSoundVolume;
			src.Play();
			
			Destroy(newObj, src.clip.length);
			return src;
		}
		return null;
	}
	
	public virtual AudioSource playSound (SoundLibrary soundIndex)
	{
		return playSound (soundIndex,1.0f);
	}
	
	public virtual AudioSource playSound (SoundLibrary soundIndex, float volume)
	{
		if (soundList[(int)soundIndex] && (soundIndex != SoundLibrary.None))
		{
			AudioSource src =  (AudioSource) gameObject.AddComponent(typeof(AudioSource));
			src.clip = soundList[(int)soundIndex];
			src.volume = volume * globalSoundVolume;
			src.Play();
			Destroy(src, src.clip.length);
			return src;
		}
		return null;
	}
	
	
	// MUSIC SECTION
	public virtual void PrepareMusic (MusicLibrary _musicIndex)
	{
		// Starts downloading a music entry ahead of PlayMusic. It does nothing when the list is
		// empty, the index is None or the slot is unset.
		if (musicList.Length == 0)
		{return;}
		
		if (_musicIndex == MusicLibrary.None)
		{return;}
		
		if (musicList[(int)_musicIndex] == null)
		{return;}
		
		musicList[(int)_musicIndex].StartDownloading();
	}
	public virtual void PlayMusic (MusicLibrary newMusicStartIndex, MusicLibrary newMusicLoopIndex)
	{
		PlayMusic (newMusicStartIndex, newMusicLoopIndex, defaultMusicLoopDelay);
	}
	public virtual void PlayMusic (MusicLibrary newMusicStartIndex, MusicLibrary newMusicLoopIndex, float loopDelay)
	{
		// Both indices are checked before any state changes, so a rejected call leaves the current
		// music untouched.
		if (musicList.Length == 0)
		{return;}
		
		if ((newMusicStartIndex == MusicLibrary.None) || (newMusicLoopIndex == MusicLibrary.None))
		{return;}
		
		if ((musicList[(int)newMusicStartIndex] == null) || (musicList[(int)newMusicLoopIndex] == null))
		{return;}
		
		// Keeps a dedicated music source, separate from any one-shot added by playSound.
		if (musicSource == null)
		{
			musicSource = (AudioSource) gameObject.AddComponent(typeof(AudioSource));
		}
		
		// sets the clips info
		musicStartIndex = newMusicStartIndex;
		musicLoopIndex = newMusicLoopIndex;
		
		// manage loops
		musicOffIntervalTotal = loopDelay;
		
		// Cancels any fade in progress, so Update plays at full globalMusicVolume.
		musicFadeState = MusicFadeState.NONE;
		
		musicSource.volume = globalMusicVolume;
		
		SetState (MusicState.ON_START);
	}
	/// <summary>
	/// Works out which clip the new state wants (None for OFF and OFF_INTERVAL). Only when that
	/// differs from the current index does it stop playback and start the new clip. The loop flag
	/// is set only for ON_LOOP, so the start clip plays once. When the start and loop indices are
	/// equal, the clip already playing simply continues.
	/// </summary>
	private void SetState (MusicState newMusicState)
	{
		MusicLibrary newMusicIndex = musicCurrentIndex;
		MusicLibrary musicNextIndex;
		switch (newMusicState) 
		{
		case MusicState.OFF:
			if (musicSource != null && musicSource.isPlaying)
			{
				musicSource.Stop();
			}
			musicNextIndex = MusicLibrary.None;
			break;
			
		case MusicState.ON_START:
			musicNextIndex = musicStartIndex; // start (possible transition)
			break;
			
		case MusicState.OFF_INTERVAL:
			musicNextIndex = MusicLibrary.None;
			musicOffIntervalCurrent = musicOffIntervalTotal;
			break;
			
		case MusicState.ON_LOOP:
			musicNextIndex = musicLoopIndex; // Loop
			break;
			
		default:
			musicNextIndex = 0;
			break;
		}
		if (newMusicIndex != musicNextIndex)
		{
			if (musicSource != null && musicSource.isPlaying)
			{
				musicSource.Stop();
			}
			musicCurrentIndex = musicNextIndex;
			if (musicCurrentIndex != MusicLibrary.None)
			{
				musicSource.loop = (newMusicState == MusicState.ON_LOOP);
				musicSource.clip = musicList[(int)musicCurrentIndex].GetClip();
				musicSource.Play();
			}
		}
		
		musicState = newMusicState;
	}
	
	
	public virtual void FadeOffMusic ()
	{
		FadeOffMusic (defaultFadeOffMusic);
	}
	public virtual void FadeOffMusic (float timeFading)
	{
		FadeOffMusic (timeFading, defaultMinVolumePercent, false);
	}
	/// <summary>
	/// Starts a fade-off unless one is already running. A running fade is still replaced when a
	/// stop is pending or requested, so StopMusic overrides a plain fade-off and a plain fade-off
	/// clears a pending stop. The timer starts at timeFading and Update counts it down to zero.
	/// </summary>
	public virtual void FadeOffMusic (float timeFading, float minVolumePercent, bool stopMusicWhenFadeEnds)
	{
		if ((musicStopsWhenFadesOff) || (stopMusicWhenFadeEnds) || (musicFadeState != MusicFadeState.OFF))
		{
			musicFadeMinProportion = minVolumePercent;
			musicFadeState = MusicFadeState.OFF;
			musicFadeTimeCurrent = timeFading;
			musicFadeTimeEnd = timeFading;
			
			musicStopsWhenFadesOff = stopMusicWhenFadeEnds;
		}
	}
	
	
	public virtual void FadeOnMusic ()
	{
		FadeOnMusic (defaultFadeOnMusic);
	}
	public virtual void FadeOnMusic (float timeFading)
	{
		FadeOnMusic (timeFading, defaultMinVolumePercent);
	}
	/// <summary>
	/// Ignored while a fade-on is already running. Otherwise Update counts the timer up from zero
	/// to timeFading.
	/// </summary>
	public virtual void FadeOnMusic (float timeFading, float minVolumePercent)
	{
		if ((musicFadeState != MusicFadeState.ON))
		{
			musicFadeMinProportion = minVolumePercent;
			musicFadeState = MusicFadeState.ON;
			musicFadeTimeCurrent = 0;
			musicFadeTimeEnd = timeFading;
		}
	}
	
	public virtual void StopMusic ()
	{
		StopMusic (defaultStopMusicFadeOffTime);
	}
	/// <summary>
	/// Fades off with the stop flag set. Update lowers the volume linearly to zero and then calls
	/// SetState(OFF).
	/// </summary>
	public virtual void StopMusic (float fadeOffTime)
	{
		FadeOffMusic(fadeOffTime, defaultMinVolumePercent, true);
	}
	
	public virtual MusicLibrary GetCurrentMusicPlaying ()
	{
		return musicCurrentIndex;
	}
	
	/// <summary>
	/// True in every state except OFF, including OFF_INTERVAL when no clip is playing.
	/// </summary>
	public virtual bool SomeMusicIsPlaying ()
	{
		return (musicState != MusicState.OFF);
	}
	
	
	MusicState musicState;
	MusicLibrary musicCurrentIndex;
	
	MusicLibrary musicStartIndex;
	MusicLibrary musicLoopIndex;
	float musicOffIntervalCurrent;
	float musicOffIntervalTotal;
	
	// fading
	MusicFadeState musicFadeState;
	float musicFadeTimeCurrent;
	float musicFadeTimeEnd;
	float musicFadeMinProportion;
	
	bool musicStopsWhenFadesOff;
	
	
	// manage volumes
	GameObject ambientHolder;
	AudioSource ambientSource;
	
	/// <summary>
	/// None stops the ambient track but keeps its holder. Any other index reuses or creates a child
	/// holder with one AudioSource and plays the clip on loop.
	/// </summary>
	public virtual void PlayAmbient (MusicLibrary newAmbientIndex)
	{
		if (musicList.Length == 0)
		{return;}
		
		if (newAmbientIndex == MusicLibrary.None)
		{
			if (ambientSource != null && ambientSource.isPlaying)
			{
				ambientSource.Stop();
			}
		}
		else
		{
			if (ambientHolder == null)
			{
				ambientHolder = new GameObject();
				ambientHolder.transform.position = gameObject.transform.position;
				ambientHolder.transform.parent = gameObject.transform;
			}
			
			if (ambientHolder.GetComponent(typeof(AudioSource)) == null)
			{
				ambientSource = (AudioSource)ambientHolder.AddComponent(typeof(AudioSource));
			}
			else
			{
				ambientSource = (AudioSource)ambientHolder.GetComponent(typeof(AudioSource));
			}
			
			MusicLibrary ambientTemp = newAmbientIndex;
			
			ambientSource.loop = true;
			ambientSource.volume = globalSoundVolume;
			ambientSource.clip = musicList[(int)ambientTemp].GetClip();
			ambientSource.Play();
		}
	}
	
	/// <summary>
	/// The holder is destroyed as well, so the next PlayAmbient builds a new one.
	/// </summary>
	public virtual void StopAmbient ()
	{
		if (ambientSource != null && ambientSource.isPlaying)
		{
			ambientSource.Stop();
		}
		if (ambientHolder != null)
		{
			Destroy(ambientHolder);
		}
	}
	
	
	public virtual void Update ()
	{
		if (ambientSource != null)
		{
			ambientSource.volume = globalSoundVolume;
		}
		
		// The fade runs before the start-to-loop check. A finished stop fade switches to OFF and
		// returns early.
		if ((musicState == MusicState.OFF) || (musicSource == null))
		{return;}
		
		if (musicFadeState == MusicFadeState.NONE)
		{
			musicSource.volume = globalMusicVolume;
		}
		else
		{
			if (musicFadeState == MusicFadeState.OFF)
			{
				if (musicFadeTimeCurrent > 0)
				{
					musicFadeTimeCurrent -= Time.deltaTime;
				}
				if (musicFadeTimeCurrent < 0)
				{
					musicFadeTimeCurrent = 0;
				}
			}
			else if (musicFadeState == MusicFadeState.ON)
			{
				if (musicFadeTimeCurrent < musicFadeTimeEnd)
				{
					musicFadeTimeCurrent += Time.deltaTime;
				}
				if (musicFadeTimeCurrent > musicFadeTimeEnd)
				{
					musicFadeTimeCurrent = musicFadeTimeEnd;
				}
			}
			
			// Reached on the first frame of a fade-off, because the timer still equals the end,
			// and again once a fade-on finishes; both cases give full volume.
			if (musicFadeTimeCurrent >= musicFadeTimeEnd)
			{
				musicSource.volume = globalMusicVolume;
			}
			else if ((musicFadeState == MusicFadeState.OFF) && (musicStopsWhenFadesOff))
			{
				if (musicFadeTimeCurrent > 0)
				{
					// A stop fade falls linearly to zero. For example, 0.5 s left of 1.25 s at
					// volume 1 gives 0.4.
					musicSource.volume = globalMusicVolume * musicFadeTimeCurrent / musicFadeTimeEnd;
				}
				else
				{
					musicSource.volume = 0;
				}
				
				
				if (musicFadeTimeCurrent <= 0)
				{
					SetState (MusicState.OFF);
					return;
				}
			}
			else
			{
				// A fade that does not stop the music moves between minVolume and full volume.
				// With volume 1, a minimum of 0.25 and half the time left, the result is 0.25 +
				// 0.75 × 0.5 = 0.625.
				float minVolume = globalMusicVolume * musicFadeMinProportion;
				
				if (musicFadeTimeCurrent <= 0)
				{
					musicSource.volume = minVolume;
				}
				else
				{
					musicSource.volume = minVolume + (globalMusicVolume - minVolume) * musicFadeTimeCurrent / musicFadeTimeEnd;
				}
			}
			
		}
		
		if (musicSource && (musicState == MusicState.ON_START))
		{
			// Switches to the loop clip when less than 0.16 s of the start clip remains. The
			// sample checks stop a clip that has not begun, or has no samples, from triggering the
			// switch.
			if (((musicSource.clip.length - musicSource.time) < 0.16f)
					&& ((musicSource.timeSamples > 0) && (musicSource.clip.samples > 0))
					)
			{
				SetState (MusicState.ON_LOOP);
			}
		}
	}
}
