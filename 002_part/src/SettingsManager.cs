using System;
using UnityEngine;

/// <summary>
/// Settings panel object; most handlers are empty, and only the shared-instance setup and
/// visibility state are implemented.
/// </summary>
[Serializable]
public class SettingsManager : USprite
{

    // ----------------------------------------
    // Basic Settings
    // ----------------------------------------
    public UGUIObject containerofall;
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
    /// <summary>
    /// GetInstance returns null until initialize has run; a later instance replaces the earlier
    /// one.
    /// </summary>
    public override void initialize()
    {
        self = this;
    }

    /// <summary>
    /// Visibility is only the showSettings flag, so hide just clears it.
    /// </summary>
    public override bool isActive() { return showSettings; }
    public override void hide() { showSettings = false; }

    public override void OnChange(UGUIObject ugui)
    {
    }

    public override void OnKeyAction(UGUIObject ugui)
    {
    }

    public override void Show()
    {
    }

    public override void refreshFS()
    {
    }
    public override void FullScreenToggle()
    {
    }

    public override void OnClick(UGUIObject ugui)
    {
    }

    public override void applySettings()
    {
    }

    public override void update(Vector3 tPosition, Vector3 tScale)
    {
    }
    /// <summary>
    /// Only forwards to the base sprite rendering.
    /// </summary>
    public override void render(Color parentColor)
    {
        base.render(parentColor);
    }
}
