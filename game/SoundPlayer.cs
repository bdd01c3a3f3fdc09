/*
 * Chooses sounds from the sounds array while remembering the last index used. Initialize picks a
 * random starting index, or 0 when the array is null or empty; the index also starts at 0 if
 * Initialize is never called.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class SoundPlayer
{
    public SoundLibrary[] sounds;
    private int currentSoundIndex;
    public virtual void Initialize()
    {
        if(HasSounds())
        {
            currentSoundIndex = UnityEngine.Random.Range(0, Extensions.get_length(sounds));
        }
        else
        {
            currentSoundIndex = 0;
        }
    }
    public virtual SoundLibrary SetAndGetNewSound()
    {
        if(!HasSounds())
        {
            return SoundLibrary.None;
        }
        if(Extensions.get_length(sounds) == 1)
        {
            return sounds[currentSoundIndex];
        }
        int auxIndex;
        auxIndex = currentSoundIndex;
        // Redraws until the index differs from the last one. Range's integer upper bound is
        // exclusive, and the length check above makes sure a different index exists.
        while(auxIndex == currentSoundIndex)
        {
            auxIndex = UnityEngine.Random.Range(0, Extensions.get_length(sounds));
        }
        currentSoundIndex = auxIndex;
        return sounds[currentSoundIndex];
    }
    public virtual bool HasSounds()
    {
        bool returnValue;
        returnValue = sounds != null;
        if(returnValue)
        {
            returnValue = Extensions.get_length(sounds) > 0;
        }
        return returnValue;
    }
    public virtual SoundLibrary GetSoundAtIndex(int index)
    {
        // An index outside 0 to length-1 leaves currentSoundIndex unchanged, so the previously
        // chosen sound is returned.
        if(index < Extensions.get_length(sounds) && index >= 0)
        {
            currentSoundIndex = index;
        }
        return sounds[currentSoundIndex];
    }
}
