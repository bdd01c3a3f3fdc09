/*
 * Runs the in-game HUD. Every frame, Update pulls the player's health, experience, gold, keys, map
 * name, boss health and quest state into the sprites and labels, and blinks warnings by timer. It
 * also drives dialog sequences: ShowDialog resets the page index, and each popup's confirm
 * callback is NextDialog, so pages advance one click at a time until the end runs the pending
 * teleport and callback. OnClick and the P key handle the pause, fullscreen, sound, music and help
 * buttons. Get returns the instance only after Start has stored it, and Update relies on the
 * player data Start caches.
 */
using UnityEngine;

[System.Serializable]
public class GUIRefresh : MonoBehaviour {
	
	[System.NonSerialized]
	private static GUIRefresh self;
	
	public USprite health;
	public USprite experience;
	public UVariableSprite experienceBack;
	public ULabel gold;
	public ULabel goldShadow;
	public ULabel keys;
	public ULabel keysShadow;
	public UVariableSprite avatarSelected;
	public UVariableSprite avatarOnHold;
	public USprite activeScroll;

	public ULabel levelCaption;
	public USprite bossHealth;
	public USprite bossHealthBack;

	public ULabel[] questLines;
	
	public USprite titleScrollSprite;
	public ULabel titleScrollLabel;
	public UToggleSprite pushBar;
	private float pushTimer;
	private float titleScrollTimer;
	
	private float scrollDuration;
	
	private GameObject player;
	private Player character;
	private PlayerController controller;
	
	private float timer;
	private DialogTexts[] dialogTexts;
	/// <summary>
	/// Starts at -1 before the first page; NextDialog increments before showing, so the first call
	/// shows index 0.
	/// </summary>
	private int currentDialog;
	/// <summary>
	/// Kept so the previous page's voice can be stopped when the next page opens.
	/// </summary>
	private AudioSource lastDialogSound;
	private bool mustTeleportToNextWorld;
	private bool mustEndGame;
	
	/**
	 * Experience Bar
	 */
	private UVariableSprite experienceBar;
	
	private bool mustShowPushSpace;
	private bool mustSetWeapons;
	
	/// <summary>
	/// Called once after the last page and then cleared, so it never fires again for a later
	/// dialog.
	/// </summary>
	Boo.Lang.ICallable callbackDialog;
	
	public GUIRefresh() {
		// Weapons are pushed to the equippers once, on the first Update where both equippers
		// exist.
		mustSetWeapons = true;
	}
	
	public static GUIRefresh Get() {
		return self;
	}
	
	public virtual void ShowDialog(DialogTexts[] dialogs, Boo.Lang.ICallable callback) {
		callbackDialog = callback;
		ShowDialog(dialogs);
	}

	/// <summary>
	/// Calling this again mid-sequence restarts from the first page of the new array; an empty
	/// array goes straight to the end branch of NextDialog.
	/// </summary>
	public virtual void ShowDialog(DialogTexts[] dialogs) {
		currentDialog = -1;
		dialogTexts = dialogs;
		// When the game is ending, music fades out as soon as the final dialog starts.
		if (mustEndGame)
			AudioManager.Get().FadeOffMusic();
		NextDialog();
	}
	
	public virtual void TeleportToNextWorld() {
		mustTeleportToNextWorld = true;
	}
	
	public virtual void SetMustEndGame() {
		mustEndGame = true;
	}
	
	public virtual void QuitGame() {
		Application.LoadLevel("Startup");
	}

	public virtual void NextDialog() {
		currentDialog++;
		
		//Stop last dialog sound
		if (lastDialogSound != null) {
			lastDialogSound.Stop();
		}
		
		if (currentDialog < dialogTexts.Length) {
			//Stop all player sounds
			Component[] comps = PlayerController.getPlayer().GetComponents(typeof(AudioSource));
			for (int i = 0; i < comps.Length; i++) {
				AudioSource source = (AudioSource) comps[i];
				source.Stop();
			}
			
			// Passing NextDialog as the confirm callback chains the pages: confirming this popup
			// shows the next one.
			UPopChoice.Get().Show(dialogTexts[currentDialog].texts, new DelegateCallable(NextDialog), true);
			lastDialogSound = AudioManager.Get().playSound3D(
				PlayerController.getPlayer(),
				dialogTexts[currentDialog].voiceSound
			);
		} else {
			// After the last page, the tutorial movement hint is shown first, then any pending
			// teleport runs, then the stored callback, in that order.
			Tutorial.Get().ShowMovement();
			if (mustTeleportToNextWorld) {
				PlayerController.GetPlayerRef().GotoNextWorld();
				// The flag is cleared so each request teleports only once.
				mustTeleportToNextWorld = false;
			}
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(callbackDialog, null)) {
				callbackDialog.Call(new object[0]);
				callbackDialog = null;
			}
		}
	}
	
	public virtual void Start() {
		player = PlayerController.getPlayer();
		controller = (PlayerController) player.GetComponent(typeof(PlayerController));
		character = controller.components;
		
		WorldArtifact.ResetArtifactCount();
		// Until this runs, Get returns null.
		self = this;
		
		//Spawn companion
		if (QuestSystem.MUST_SPAWN_COMPANION) QuestSystem.getQuestSystem().HackCompanionAT();
		
		// A button's content alpha doubles as its mute state: 0 while the volume is on, 1 while
		// muted. OnClick reads it back to decide which way to toggle.
		if (AudioManager.Get().globalSoundVolume > 0)
			btnAudio.content.color.a = 0;
		else	
			btnAudio.content.color.a = 1;

		if (AudioManager.Get().globalMusicVolume > 0)
			btnMusic.content.color.a = 0;
		else	
			btnMusic.content.color.a = 1;

		
	}
	
	public virtual void ShowScrollTitle(string title) {
		titleScrollSprite.enabled = true;
		titleScrollLabel.setText(title);
		// Update counts this down and hides the title after 3.5 seconds.
		titleScrollTimer = 3.5f;
	}
	
	
	public virtual void TogglePause() {
		// With timeScale at 1 this gives 0 and shows the paused sprite; at 0 it gives 1 and hides
		// it.
		Time.timeScale = 1 - Time.timeScale;
		paused.enabled = Time.timeScale < 1.0;
	}
	
	public UButton btnMusic;
	public UButton btnAudio;
	public USprite paused;
	public USprite help;
	public virtual void OnClick(UGUIObject obj) {
	  UButton activeObject = (UButton) obj;
	  // Pause is ignored while help is open, since help already holds timeScale at 0 and closing
	  // it sets 1.
	  if (obj.getName() == "btnPause" && !help.enabled) {
	  	TogglePause();
	  } else if (obj.getName() == "btnFull") {
	  	if (!Screen.fullScreen) {
	  		// Going fullscreen uses the last entry of Screen.resolutions; leaving fullscreen
	  		// always returns to a 900x600 window.
	  		Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length-1].width, Screen.resolutions[Screen.resolutions.Length-1].height, true);
	  	} else {
	  		Screen.SetResolution(900, 600, false);
	  	}
	  } else if (obj.getName() == "btnAudio") {
	    activeObject = (UButton) obj;
        // Alpha below 1 means sound is on, so this click mutes; unmuting sets 0.45, not whatever
        // volume was in use before muting.
        if (activeObject.content.color.a < 1) {
          AudioManager.Get().globalSoundVolume = 0;
          activeObject.content.color.a = 1;
        } else {
          AudioManager.Get().globalSoundVolume = 0.45f;
          activeObject.content.color.a = 0;
        }
      } else if (obj.getName() == "btnMusic") {
	    activeObject = (UButton) obj;
        if (activeObject.content.color.a < 1) {
          AudioManager.Get().globalMusicVolume = 0;
          activeObject.content.color.a = 1;
        } else {
          AudioManager.Get().globalMusicVolume = 0.45f;
          activeObject.content.color.a = 0;
        }
      } else if (obj.getName() == "btnHelp") {
        // Help freezes time; btnCloseHelp restores timeScale to 1.
        Time.timeScale = 0;
        help.enabled = true;
      } else if (obj.getName() == "btnCloseHelp") {
        Time.timeScale = 1;
        help.enabled = false;
      }
	}
	
	public virtual void Update() {
		// With cheats on, M hides or shows the whole GUI.
		if (Persistance.CHEATS_ENABLED && Input.GetKeyDown(KeyCode.M))
			UGUI.root.enabled = !UGUI.root.enabled;
	
		if (Input.GetKeyDown(KeyCode.P) && !help.enabled) {
		  	TogglePause();
		}
		
		// Running clock for the low-health blink.
		timer += Time.deltaTime;
		
		if (mustSetWeapons && SwordEquipper.Get() != null && HandEquipper.Get() != null) {
			mustSetWeapons = false;
			SwordEquipper.Get().SetSword(PlayerController.GetPlayerRef().GetActiveWeapon());
			HandEquipper.Get().SetHand(PlayerController.GetPlayerRef().GetActiveHand());
		}
		
		if (mustShowPushSpace) {
			pushBar.active = true;
			pushTimer += Time.deltaTime;
			// Toggles the push bar every 0.09 seconds, giving a fast blink while it is requested.
			if (pushTimer > 0.09) {
				pushTimer = 0;
				pushBar.Toggle();
			}
		} else {
			pushBar.active = false;
		}
		
		if (titleScrollSprite.enabled) {
			titleScrollTimer -= Time.deltaTime;
			if (titleScrollTimer < 0)
				titleScrollSprite.enabled = false;
		}
		
		
		/* Player Guage */
		float healthPercent = character.GetFinalStats().main.health*100f / character.GetFinalStats().main.healthMax;
		// Below 25% the bar blinks: for health 20 of 100 it shows 20 during the first 0.33 s of
		// each 0.66 s cycle and 0 for the rest.
		if (healthPercent < 25 && Mathf.Repeat(timer, 0.66f) > 0.33) healthPercent = 0;
		health.sprite.percentage = healthPercent;
		
		/* Boss Health Bar */
		EnemyBehaviour boss = EntityManager.getManager().GetBoss();
		// The boss bar is hidden when there is no boss or the boss does not ask to show its
		// health.
		if (boss) {
			float bossHealthPercent = boss.components.GetFinalStats().main.health*100f / boss.components.GetFinalStats().main.healthMax;
			if (boss.MustShowHealth()) {
				bossHealth.enabled = true;
				bossHealthBack.enabled = true;
				bossHealth.sprite.percentage = bossHealthPercent;
			} else {
				bossHealth.enabled = false;
				bossHealthBack.enabled = false;
			}
		} else {
			bossHealth.enabled = false;
			bossHealthBack.enabled = false;
		}

		
		
		
		/* Experience Guage */

		experience.sprite.percentage = controller.GetExperiencePercent();
		// Level 1 maps to background state 0.
		experienceBack.SetState(PlayerController.GetPlayerRef().components.level - 1);
		gold.setText("" + character.gold);
		goldShadow.setText("" + character.gold);
		keys.setText("" + PlayerInventory.getInventory().keysCount);
		keysShadow.setText("" + PlayerInventory.getInventory().keysCount);
		levelCaption.setText(QuestSystem.QS.GetMapName());
		
		//Avatar
		refreshAvatars((healthPercent < 25f));
		
		updateActiveScroll();
		
		
		int missingArtifacts = 0;
		// The count shown subtracts 3 on mapType 1 and 6 on mapType 2, and the total is 3, or 4 on
		// mapType 2. For example, mapType 1 with artifactsTOTAL 5 reads Find 2/3 Artifacts.
		if (QuestSystem.mapType == 1) {
			missingArtifacts = 3;
		} else if (QuestSystem.mapType == 2) {
			missingArtifacts = 3*2;
		}
		questLines[0].setText("Find "+(PlayerInventory.getInventory().artifactsTOTAL-missingArtifacts)+"/"+(QuestSystem.mapType != 2?3:4)+" Artifacts");
		string questTextPerNpc = "No active quest";
		if (KeyPerNPC.Get()) questTextPerNpc = KeyPerNPC.Get().GetQuestText();
		// While this level still holds an unpicked artifact, the hint takes the second line and
		// the NPC quest moves to the third. Otherwise the NPC quest moves up and the third line is
		// blanked.
		if (WorldArtifact.artifactsOnThisLevel - WorldArtifact.pickedArtifacts > 0) {
			questLines[1].setText("There's one in this level!");
			questLines[2].setText(questTextPerNpc);
		} else {
			questLines[1].setText(questTextPerNpc);
			questLines[2].setText(" ");
		}
	}
	
	public virtual void refreshAvatars(bool showDestroyed) {
		// Avatar states add 2 for the destroyed look. With selectedCharacter 0, the selected
		// avatar gets state 0 and the one on hold state 1, or 2 and 3 when destroyed.
		avatarSelected.SetState(PlayerController.GetPlayerRef().selectedCharacter+0 + (!showDestroyed?0:2));
		avatarOnHold.SetState(1-PlayerController.GetPlayerRef().selectedCharacter+0 + (!showDestroyed?0:2));
		
		//If it's a partner in special freedom idle state
		if (PlayerController.GetPlayerRef().directCompanion != null && PlayerController.GetPlayerRef().directCompanion.freedomMode) {
			avatarSelected.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		} else {
			avatarSelected.color = new Color(1.0f, 1f, 1f, 1f);
		}
		
		// If the other character can't swap now
		if (!PlayerController.GetPlayerRef().CanSwap()) {
			avatarOnHold.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		} else {
			avatarOnHold.color = new Color(1.0f, 1f, 1f, 1f);
		}
	}
	
	public virtual void ShowActiveScroll(ItemBase item, float remainingTime) {
		// Only the texture and the countdown are set here; updateActiveScroll zeroes the countdown
		// whenever the player has no active scroll.
		activeScroll.sprite.texture = item.guiThumbailSmall;
		scrollDuration = remainingTime;

	}
	
	public virtual void updateActiveScroll() {
		if (PlayerController.GetPlayerRef() != null) if ( PlayerController.GetPlayerRef().activeScroll == null || !PlayerController.GetPlayerRef().activeScroll.IsActive()) scrollDuration = 0;
		
		scrollDuration -= Time.deltaTime;
		
		// In the last three seconds the icon blinks; each band uses a 0.5 s period and is visible
		// for the first half. With 2.9 s left, 2900 mod 500 is 400, which is not below 250, so the
		// icon is hidden.
		if (scrollDuration <= 0) {
			activeScroll.active = false;
		} else if (scrollDuration < 1) {
			activeScroll.active = (( (scrollDuration*300)%150 ) < 75);
		} else if (scrollDuration < 2) {
			activeScroll.active = (( (scrollDuration*500)%250 ) < 125);
		} else if (scrollDuration < 3) {
			activeScroll.active = (( (scrollDuration*1000)%500 ) < 250);
		} else {
			activeScroll.active = true;
		}
		// Once the countdown ends, the slot switches to the player's attack or interact icon and
		// stays visible.
		if (scrollDuration <= 0) {
			//Attack/Interact Icon
			activeScroll.sprite.texture = PlayerController.GetPlayerRef().GetAttackInteractIcon();
			activeScroll.active = true;
		}
	}
	
	public virtual void MustShowPushBar(bool show) {
		// Update reads this flag each frame to blink or hide the push bar.
		mustShowPushSpace = show;
	}	
	

	
}
