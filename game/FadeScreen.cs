/*
 * Full-screen fade overlay driven by static calls on a single instance. Out and DefaultFadeOut
 * raise alpha from 0 to 1, In and DefaultFadeIn lower it from 1 to 0, Update moves alpha by frame
 * time, and OnGUI draws blackTexture over the whole screen at that alpha. The static calls do
 * nothing until an instance has registered itself in Start or Update.
 */
using UnityEngine;
using System;

[System.Serializable]
public class FadeScreen : MonoBehaviour
{
	[NonSerialized]
	public static FadeScreen singleInstance;
	
	public float alphaFadeValue;
	public float fadeTime;
	public Color clr;
	public Texture blackTexture;
	private FadeState state;
	
	public static void Out (Color _clr, float time) {
		if (singleInstance) {
			singleInstance.clr = _clr;
			singleInstance.fadeTime = time;
			singleInstance.alphaFadeValue = 0;
			singleInstance.state = FadeState.FADE_OUT;
		}
	} 
	
	public static void In (Color _clr, float time) {
		if (singleInstance) {
			singleInstance.clr = _clr;
			singleInstance.fadeTime = time;
			singleInstance.alphaFadeValue = 1;
			singleInstance.state = FadeState.FADE_IN;
		}
	} 
	
	public static void DefaultFadeOut () {
		if (singleInstance) {
			singleInstance.clr = Color.black;
			singleInstance.fadeTime = 0.4f;
			singleInstance.alphaFadeValue = 0;
			singleInstance.state = FadeState.FADE_OUT;
		}
	} 
	
	public static void DefaultFadeIn () {
		if (singleInstance) {
			singleInstance.clr = Color.black;
			singleInstance.fadeTime = 1.25f;
			singleInstance.alphaFadeValue = 1;
			singleInstance.state = FadeState.FADE_IN;
		}
	} 
	
	/// <summary>
	/// Returns false when no instance exists. FILL counts as ended, so a fade-out reports done
	/// while the screen stays covered.
	/// </summary>
	public static bool isEnded ()
	{
		if (singleInstance == null)
		{
			return false;
		}
		else
		{
			return ((singleInstance.state == FadeState.NONE) || (singleInstance.state == FadeState.FILL));
		}
	}
	
	public virtual void Start () {	
		if(singleInstance == null) {
			singleInstance = this;
			state = FadeState.NONE;
		} 
	}
	
	public virtual void Update () {
		if (singleInstance == null)
		{singleInstance = this;}
		if(singleInstance != null) {
			if(state == FadeState.FADE_IN) {
				// Each frame's step is deltaTime/fadeTime capped at 1. For example, a 0.02 s frame
				// over 0.4 s adds 0.05, so the fade takes about 20 frames.
				alphaFadeValue -= Mathf.Clamp01(Time.deltaTime/fadeTime);
				if(alphaFadeValue < 0) {
					alphaFadeValue = 0;
					state = FadeState.NONE;
				}
			} else if(state == FadeState.FADE_OUT) {
				alphaFadeValue += Mathf.Clamp01(Time.deltaTime/fadeTime);
				if(alphaFadeValue > 1) {
					alphaFadeValue = 1;
					state = FadeState.FILL;
				}
			} 
		}
		
	}
	
	public virtual void OnGUI () {
		if(singleInstance!=null && blackTexture!=null)
		{
			// FILL keeps drawing at full alpha; only NONE removes the overlay.
			if (state != FadeState.NONE) {
				GUI.color = new Color(0,0,0,alphaFadeValue);
				GUI.depth = -500;
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
			}   
		}
	}
}
