/////////////////////////////////////// Vars ///////////////////////////////////////////
using UnityEngine;

// Graphical User interface for creating menus in UnityTD.
// this has all methods for starting every menu, handles clicks and status bar.
// All in one script...
public class ToonGUI : UEventHandler
{
	//On this scene we could use unmanaged assets.
	public bool	dontWaitForAssetManagerToFinish;
	public	static	bool	dontSetQuestData;
	//ToonTD original vars...
	//Game Objects
    public  GameObject  playerPrefab;
        
	/// <summary>
	/// Created in Start by createCharacter and read by StartGame.
	/// </summary>
	private GameObject	player;
	/// <summary>
	/// Set by the guest button; lets Update enable the menu without a login.
	/// </summary>
	private	bool		playAsGuest;
	/// <summary>
	/// While true, Update disables continue, new game and about on every frame. The continue, play
	/// and yes paths set it, and the help button sets it; only the close-help button clears it.
	/// </summary>
	private bool		disableButtons;
	//GUI variables.
    
	public USprite login;
	/// <summary>
	/// Confirmation shown when a new game would overwrite an existing record.
	/// </summary>
	public USprite areYouSure;
    public UButton newGame;
    public UButton continueGame;
    public UButton about;
    public UButton btnMusic;
    public UButton btnAudio;
    public USprite help;
    public ULabel version;
    //Yeah singleton.
    private	static	ToonGUI		self;

	public ToonGUI()
	{
		dontWaitForAssetManagerToFinish = true;
	}

	//////////////////////////  FUNCTIONS //////////////////////////////////////////////
	static ToonGUI()
	{
	}
	
	public static ToonGUI getInstance()
	{
		return self;
	}

	/// <summary>
	/// Creates the player first. Without a login it disables new game and about and shows the login
	/// panel. Each audio button's alpha encodes mute: 0 when the volume is above zero, 1 when it is
	/// zero.
	/// </summary>
	public override void  Start()
	{
		createCharacter();
		if(!Persistance.Get().IsLogged())
		{
			newGame.setState(UState.DISABLED);
			about.setState(UState.DISABLED);
			login.enabled = true;
			Debug.Log("DISABLE");
		}
		if(AudioManager.Get().globalSoundVolume > 0) btnAudio.content.color.a = 0;
		else btnAudio.content.color.a = 1.0f;
        if(AudioManager.Get().globalMusicVolume > 0) btnMusic.content.color.a = 0;
        else btnMusic.content.color.a = 1.0f;
	}
	
	public override void  Update()
	{
		// Starts the intro music once that track is ready and nothing else plays, so it retries
		// every frame until loaded.
		if(AudioManager.Get().musicList[(int)AudioManager.Get().musicMenu.intro].IsReady() && !AudioManager.Get().SomeMusicIsPlaying())
			AudioManager.Get().PlayMusic(AudioManager.Get().musicMenu.intro, AudioManager.Get().musicMenu.loop);
		// Keeps continue in step with Persistance.HasRecord, but it only re-enables while
		// disableButtons is false.
		if(Persistance.HasRecord && continueGame.getState() == UState.DISABLED && !disableButtons)
			continueGame.setState(UState.IDLE);			
		else if(!Persistance.HasRecord && continueGame.getState() == UState.IDLE)
			continueGame.setState(UState.DISABLED);
		
		// Unlocks the menu once the player is logged in or playing as guest.
		if((Persistance.Get().IsLogged() || playAsGuest) &&
			newGame.getState() == UState.DISABLED && !disableButtons)
		{
			login.enabled = false;
			newGame.setState(UState.IDLE);			
			about.setState(UState.IDLE);
		}
		
		// Runs last, so it overrides any enabling done above in the same frame.
		if(disableButtons)
		{
			continueGame.setState(UState.DISABLED);			
			newGame.setState(UState.DISABLED);			
			about.setState(UState.DISABLED);			
		}
		
		// The version label shows only when cheats are enabled.
		version.enabled = Persistance.CHEATS_ENABLED;
	}
	
	public virtual	void createCharacter()
	{
        // Instantiated at the origin.
        player  = ((GameObject)(Instantiate(playerPrefab, Vector3.zero, Quaternion.identity)));
		player.transform.localPosition = Vector3.zero;
    }
	
	// Important, OnClick() manage in wish menu we are now regard a button click or another one.
	public override	void	 OnClick(UGUIObject obj)
	{
		UButton btn = null;
		// Login, guest, audio and music buttons work even while the login panel is visible.
		if(obj.getName() == "btnGuest")
		{
			login.enabled = false;
			playAsGuest = true;
		}
		else if(obj.getName() == "btnLogin")
		{
			Application.ExternalCall("LoginModule.showLoginWindow({visible: true}, 'login')");
		}
		if(obj.getName() == "btnAudio")
		{
			btn = ((UButton)(obj));
			// An alpha below 1 means sound is on, so the click mutes it and sets alpha 1.
			// Otherwise the volume is restored to 0.45 and alpha returns to 0.
			if(btn.content.color.a < 1.0f)			
			{
				AudioManager.Get().globalSoundVolume = 0;
				btn.content.color.a = 1;
			}
			else
			{
				AudioManager.Get().globalSoundVolume = 0.45f;
				btn.content.color.a = 0;				
			}
		}
		else if(obj.getName() == "btnMusic")
        {
            btn = ((UButton)(obj));
			if(btn.content.color.a < 1.0f)			
			{
				AudioManager.Get().globalMusicVolume = 0;
                btn.content.color.a = 1;
			}
			else
			{
				AudioManager.Get().globalMusicVolume = 0.45f;
                btn.content.color.a = 0;				
			}
        }
        // While the login panel is shown, every button below is ignored.
        if(login.enabled) return;
		if(obj.getName() == "btnContinue")
		{
			disableButtons = true;
			Persistance.Get().SetProgress(true);
			StartGame();
		}
		else if (obj.getName() == "btnPlay")
		{
			// An existing record asks for confirmation first. Otherwise progress resets to map
			// type 0 and map 0, and the story plays with StartGame as its callback.
			if(Persistance.HasRecord)
				areYouSure.enabled = true;
			else
			{
				disableButtons = true;
				QuestSystem.mapType = 0;
				QuestSystem.mapID = 0;
				Persistance.Get().ResetProgress();
				Persistance.Get().SetProgress(true);
				UStory.Get().Show(new DelegateCallable(StartGame));
			}
		}
		else if(obj.getName() == "btnYes")
		{
			// Confirmed new game: clears the record and then follows the same path as a fresh
			// start.
			disableButtons = true;
			areYouSure.enabled = false;
			Persistance.HasRecord = false;
			Persistance.Get().ResetProgress();
			Persistance.Get().SetProgress(true);
			QuestSystem.mapType = 0;
			QuestSystem.mapID = 0;
			UStory.Get().Show(new DelegateCallable(StartGame));
		}
		else if(obj.getName() == "btnNo")
			areYouSure.enabled = false;
		else if(obj.getName() == "btnAbout")
            return;
		if(obj.getName() == "btnFull")
        {
            // Switches to fullscreen at the last entry of Screen.resolutions, or back to a 900x600
            // window.
            if(Screen.fullScreen == false)
                Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length-1].width, 
                    Screen.resolutions[Screen.resolutions.Length-1].height, true);
            else    
                Screen.SetResolution(900, 600, false);
        }
        else if(obj.getName() == "btnHelp")
        {
            // Help blocks the menu buttons until the close-help button clears disableButtons.
            help.enabled = true;
            disableButtons = true;
        }
        else if(obj.getName() == "btnCloseHelp")
        {
            help.enabled = false;
            disableButtons = false;
        }
	}
	
	/// <summary>
	/// Sets the static flags the next scene reads, then downloads and starts the scene for
	/// QuestSystem.mapType at QuestSystem.mapID.
	/// </summary>
	public virtual	void	StartGame()
	{
		PlayerController playerController = ((PlayerController)(player.GetComponent(typeof(PlayerController))));
		QuestSystem.MUST_SPAWN_COMPANION = true;
		MapType.needResetQS = true;
        MiniMap.ReadyForThis = false;
		WebAssetsManager.Get().DownloadAndStartNextScene(QuestSystem.getSceneName(QuestSystem.mapType,0), QuestSystem.mapID);
	}
}
//EndState.
//////////////////////// end functions /////////////////////////////////////////////
