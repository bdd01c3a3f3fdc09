/*
 * One dialog page: the text shown in the popup and the voice played with it.
 */
using UnityEngine;

[System.Serializable]
public class DialogTexts {
	public string texts;
	public SoundLibrary voiceSound;
}
