/*
 * Drives the settings panel: Show copies the current audio volumes into the two sliders and
 * refreshes the full-screen label, slider changes write straight back to AudioManager, and button
 * clicks toggle full screen or cycle the quality and resolution choices. The update override fades
 * the panel container in or out each frame according to showSettings, which Show sets and hide
 * clears. initialize must run before GetInstance returns anything but null.
 */
using System;
using UnityEngine;

/// <summary>
/// Settings panel object: volume sliders, full screen, quality and resolution choices.
/// </summary>
[Serializable]
public class SettingsManager : USprite
{

    // ----------------------------------------
    // Basic Settings
    // ----------------------------------------
    public UGUIObject containerofall;
    /// <summary>
    /// Alpha change per second in update; at 12 a full fade takes about 0.08 s.
    /// </summary>
    public float animateSpeed = 12.0f;

    // Text arrays containing names for buttons
    public string[] qualityTexts;
    public string[] fullScreenTexts;
    public string[] resolutionTexts;

    // Here we store the actual references to the UI elements
    public ULabel qualityLabel;
    public ULabel fullScreenLabel;
    public ULabel resolutionLabel;
    public UButton qualityButton;
    public UButton fullScreenButton;
    public UButton resolutionButton;

    // Counters (for the textarrays)
    public int qualityOptionCounter;
    public int resolutionOptionCounter;

    // Sliders
    public USlidder musicSlider;
    public USlidder soundSlider;

    // Showing Settings and Credits
    public bool showSettings = false;

    // --------------------------------------------
    // Help Menu
    // --------------------------------------------

    // Controls Help Menu
    public USprite helpMenu;
    public USprite helpBackstory;
    public USprite helpControls;
    public USprite helpMovie;

    // Help Menu
    public bool helpScreenInit = false;

    // Setup the static instance reference
    [NonSerialized]
    static SettingsManager self;

    // ************************************************************
    // ************************************************************

    public static SettingsManager GetInstance() { return self; }
    public override void initialize()
    {
        self = this;
    }

    public virtual bool isActive() { return showSettings; }
    public override void hide() { showSettings = false; }

    public override void OnChange(UGUIObject ugui)
    {
        // Volumes flow one way here, from slider to AudioManager; Show copies them the other way
        // when the panel opens.
        if (ugui == musicSlider) AudioManager.Get().globalMusicVolume = musicSlider.value;
        else if (ugui == soundSlider) AudioManager.Get().globalSoundVolume = soundSlider.value;
    }

    public override void OnKeyAction(UGUIObject ugui)
    {
    }

    public override void Show()
    {
        showSettings = true;
        musicSlider.value = AudioManager.Get().globalMusicVolume;
        soundSlider.value = AudioManager.Get().globalSoundVolume;
        refreshFS();
    }

    public virtual void refreshFS()
    {
        // Index 0 labels windowed mode and index 1 full screen, so fullScreenTexts needs at least
        // two entries.
        fullScreenLabel.setText(fullScreenTexts[Screen.fullScreen ? 1 : 0]);
    }
    public virtual void FullScreenToggle()
    {
        Screen.fullScreen = !Screen.fullScreen;
        refreshFS();
    }

    public override void OnClick(UGUIObject ugui)
    {
        if (ugui == fullScreenButton) FullScreenToggle();
        // Counters wrap with modulo, e.g. with three quality texts the counter goes 0, 1, 2, 0.
        if (ugui == qualityButton) qualityOptionCounter = (qualityOptionCounter + 1) % qualityTexts.Length;
        if (ugui == resolutionButton) resolutionOptionCounter = (resolutionOptionCounter + 1) % resolutionTexts.Length;
        // Only quality and resolution clicks reapply settings; the full-screen click has already
        // refreshed its own label.
        if (ugui == qualityButton || ugui == resolutionButton) applySettings();
    }

    /// <summary>
    /// Updates both labels and switches to the system resolution at the counter's index, wrapped by
    /// the number of available resolutions, keeping the current full-screen state;
    /// qualityOptionCounter affects only the label here.
    /// </summary>
    public virtual void applySettings()
    {
        qualityLabel.setText(qualityTexts[qualityOptionCounter]);
        resolutionLabel.setText(resolutionTexts[resolutionOptionCounter]);
        Resolution r = Screen.resolutions[resolutionOptionCounter % Screen.resolutions.Length];
        Screen.SetResolution(r.width, r.height, Screen.fullScreen);
    }

    public override void update(Vector3 tPosition, Vector3 tScale)
    {
        base.update(tPosition, tScale);
        // MoveTowards steps alpha toward 1 while shown or 0 while hidden, without overshooting.
        containerofall.color.a = Mathf.MoveTowards(containerofall.color.a, showSettings ? 1 : 0, animateSpeed * Time.deltaTime);
        // The container is disabled once fully faded out and re-enabled as soon as alpha rises
        // above 0.
        containerofall.enabled = containerofall.color.a > 0;
    }
    public override void render(Color parentColor)
    {
        base.render(parentColor);
    }
}
