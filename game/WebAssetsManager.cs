/*
 * Drives scene changes as a state machine over LoadSceneState and keeps one shared list of
 * web-downloaded assets. DownloadAndStartNextScene records the target scene and level, picks a
 * world index from the name, preloads music and enters the first state. UpdateDownloadProgress,
 * polled repeatedly, advances the states when FadeScreen reports a finished fade or a download
 * completes. ChangeLoadSceneState runs each state's entry action, and InitializeNextScene tears
 * down old local assets and loads the scene additively. The instance is reached through the static
 * Get, which returns null until Set or CreateSingleton supplies it.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebAssetsManager {
	[System.NonSerialized]
	private static WebAssetsManager manager;

	public bool verboseOn;
	public string hostUrl;
	public WebScene nextScene;
	public GameObject screenLoaderPrefab;
	public GameObject coreManagersPrefab;

	/// <summary>
	/// Calls left to wait in WAIT_FOR_MORE before the asset progress check; set to 2 on entry.
	/// </summary>
	private int updatesCounter;
	/// <summary>
	/// Holds every WebAsset handed out by GetWebAsset; it is searched by name, so a repeated
	/// request reuses the existing download.
	/// </summary>
	private UnityScript.Lang.Array assets = new UnityScript.Lang.Array();
	private string nextSceneName;
	/// <summary>
	/// Target of the previous request; compared with nextSceneName to tell a reload of the same
	/// scene from a change.
	/// </summary>
	private string prevSceneName;
	private FadeScreen fade;
	private LoadSceneState loadSceneState;
	/// <summary>
	/// Level passed to DownloadAndStartNextScene; used as the index into the per-world music
	/// arrays.
	/// </summary>
	private int downloadedLevel;

	public WebAssetsManager() {
	}

	//------------------------
	public static WebAssetsManager Get() {
		return manager;
	}

	//------------------------
	public static void Set(WebAssetsManager unique) {
		manager = unique;
	}

	//------------------------
	public static WebAssetsManager CreateSingleton() {
		// Creates the instance only if none exists, so later calls return the one already set.
		if (manager == null)
			manager = new WebAssetsManager();
		return manager;
	}

	//------------------------
	public virtual WebAsset GetWebAsset(string assetName, AssetType type) {
		// Linear search by name; a match is returned whatever its download state, and no second
		// download starts.
		foreach (WebAsset a in assets) {
			if (a.GetName() == assetName)
				return a;
		}
		WebAsset w = new WebAsset();
		w.StartDownloading(assetName, type);
		assets.push(w);
		return w;
	}

	//------------------------
	private bool CheckLoadSceneState (LoadSceneState stateToCheck) {
		return loadSceneState == stateToCheck;
	}

	//------------------------
	public virtual float GetAssetsDownLoadProgress () {
		// Averages progress only over assets still downloading. Example: two downloading at 0.2
		// and 0.6 give 0.4; with none downloading the result is exactly 1.
		int count = 0;
		float progress = 0.0f;
		foreach (WebAsset a in assets) {
			if (a.IsDownloading()) {
				count++;
				progress += (a.GetProgress ());
			}
		}
		if (count == 0)
			return 1.0f;
		else
			return progress / count;
	}

	//------------------------
	public virtual float UnloadAllAssets () {
		// Unload all assets
		{
			// Each asset is unloaded but stays in the list.
			foreach (WebAsset a in assets) {
				a.Unload ();
			}
		}

		return 0.0f;
	}

	//------------------------
	public virtual void ChangeToNextScene () {
		ChangeLoadSceneState(LoadSceneState.FADE_OUT_TO_NEXT_SCENE);
		Debug.Log("DownloadAndStartNextScene( " + nextSceneName + ")\n");
	}

	//------------------------
	public virtual void StartDownloadingNextScene () {
		Debug.Log("Cargando escena: " + nextSceneName);
		// The path is relative; WebScene.Load prefixes the manager's hostUrl.
		nextScene.url = "scenes/" + nextSceneName + ".unity3d";
		nextScene.Load ();
	}

	//------------------------
	public virtual float GetDownloadProgress () {
		// Relies on the declaration order of LoadSceneState: states after DOWNLOADING_SCENE report
		// scene progress until the scene is done, then averaged asset progress; earlier ones
		// report 0.
		if (loadSceneState > LoadSceneState.DOWNLOADING_SCENE) {
			if (nextScene != null && !nextScene.IsDone())
				return nextScene.GetProgress ();
			else
				return GetAssetsDownLoadProgress ();
		} else {
			return 0.0f;
		}
	}

	//------------------------
	public virtual void DownloadAndStartNextScene (string sceneName, int level) {
		// The outgoing target becomes the previous scene, which InitializeNextScene and the
		// load-screen step compare against.
		prevSceneName 				= nextSceneName;
		nextSceneName 				= sceneName;
		downloadedLevel 				= level;

		// A substring match sets world index 0, 1 or 2; a name matching none keeps the index left
		// by the last call.
		if (sceneName.Contains("Garden"))
			QuestSystem.lastAskedScene_World = 0;
		else if (sceneName.Contains("Fire"))
			QuestSystem.lastAskedScene_World = 1;
		else if (sceneName.Contains("Dead"))
			QuestSystem.lastAskedScene_World = 2;

		// Runs after downloadedLevel and the world index are set, since PrepareMusic reads both.
		PrepareMusic();

		if (QuestSystem.lastAskedScene_World == 0 || QuestSystem.lastAskedScene_World == 1 || QuestSystem.lastAskedScene_World == 2)
			DungeonSelector.SetNextLevel(level, QuestSystem.lastAskedScene_World);
		else
			QuestSystem.comingFromToonSelect = true;

		// Three ways to start: with a LocalAssets object present, fade out first; otherwise, if
		// Unity can already load the scene, initialize it at once; else show the load screen and
		// download.
		if (GameObject.Find("LocalAssets") != null)
		{
			ChangeLoadSceneState(LoadSceneState.FADE_OUT_TO_LOAD_SCREEN);
		}
		else {
			Debug.Log("can? " + Application.CanStreamedLevelBeLoaded(nextSceneName));
			if ( Application.CanStreamedLevelBeLoaded( nextSceneName ) )
			{
				ChangeLoadSceneState(LoadSceneState.NEW_SCENE_INITIALIZATION);
			}
			else
			{
				ChangeLoadSceneState(LoadSceneState.FADE_IN_TO_LOAD_SCREEN);
			}
		}

		// Menu scenes also preload the menu and credits tracks.
		if (sceneName.Contains("Menu"))
		{
			AudioManager.Get().PrepareMusic(AudioManager.Get().musicMenu.intro);
			AudioManager.Get().PrepareMusic(AudioManager.Get().musicMenu.loop);
			AudioManager.Get().PrepareMusic(AudioManager.Get().musicMenu.ambient);

			AudioManager.Get().PrepareMusic(AudioManager.Get().musicCredits.intro);
			AudioManager.Get().PrepareMusic(AudioManager.Get().musicCredits.loop);
			AudioManager.Get().PrepareMusic(AudioManager.Get().musicCredits.ambient);
		}

	}

	public virtual void PrepareMusic() {
		int level = downloadedLevel;

		// An out-of-range level skips the preload but still goes to DungeonSelector. Example:
		// musicFire of length 3 and level 3 preloads nothing.
		if (QuestSystem.lastAskedScene_World == 0)
		{

			if ((AudioManager.Get().musicGarden.Length) > level ) {
				AudioManager.Get().PrepareMusic(AudioManager.Get().musicGarden[level].intro);
				AudioManager.Get().PrepareMusic(AudioManager.Get().musicGarden[level].loop);
				AudioManager.Get().PrepareMusic(AudioManager.Get().musicGarden[level].ambient);
			}
			DungeonSelector.SetNextLevel(level, QuestSystem.lastAskedScene_World);
		}

		else if (QuestSystem.lastAskedScene_World == 1)
		{

			if (AudioManager.Get().musicFire.Length > level)
			{
				AudioManager.Get().PrepareMusic(AudioManager.Get().musicFire[level].intro);
				AudioManager.Get().PrepareMusic(AudioManager.Get().musicFire[level].loop);
				AudioManager.Get().PrepareMusic(AudioManager.Get().musicFire[level].ambient);

			}
			DungeonSelector.SetNextLevel(level, QuestSystem.lastAskedScene_World);
		}

		else if (QuestSystem.lastAskedScene_World == 2)
		{

			if (AudioManager.Get().musicDead.Length > level) {
				AudioManager.Get().PrepareMusic(AudioManager.Get().musicDead[level].intro);
				AudioManager.Get().PrepareMusic(AudioManager.Get().musicDead[level].loop);
				AudioManager.Get().PrepareMusic(AudioManager.Get().musicDead[level].ambient);
			}

			DungeonSelector.SetNextLevel(level, QuestSystem.lastAskedScene_World);
		}
		else QuestSystem.comingFromToonSelect = true;

	}

	//------------------------
	private void ChangeLoadSceneState (LoadSceneState nextState) {
		// Each branch is the entry action of nextState; the field changes only afterwards, so
		// during an action CheckLoadSceneState still sees the old state.
		if (nextState == LoadSceneState.FADE_OUT_TO_LOAD_SCREEN) {
			FadeScreen.DefaultFadeOut();

			// Music stops here; CheckAndPlayMusic starts it again when the next scene fades in.
			AudioManager.Get().StopMusic();
			AudioManager.Get().StopAmbient();
		} else if (nextState == LoadSceneState.FADE_IN_TO_LOAD_SCREEN) {
			GameObject LoadScreenObj = (GameObject)Object.Instantiate(screenLoaderPrefab, Vector3.zero, Quaternion.identity);
			LoadScreenObj.transform.name = "LoadScreen";
			LoadScreenObj.transform.parent = null;
			LoadScreenObj.transform.localPosition = Vector3.zero;
			LoadScreenObj.transform.localRotation = Quaternion.identity;
			LoadScreenObj.SetActiveRecursively(true);
			// LocalAssets survives when the previous scene was VillageToonSelect.
			if (prevSceneName != "VillageToonSelect")
			DestroyGameObject("LocalAssets");
			FadeScreen.DefaultFadeIn();
		} else if (nextState == LoadSceneState.WAIT_FOR_MORE) {
			updatesCounter = 2;
		} else if (nextState == LoadSceneState.DOWNLOADING_SCENE) {
			// Goes through the static instance, so Get must return this manager.
			Get().StartDownloadingNextScene ();
		} else if (nextState == LoadSceneState.FADE_OUT_TO_NEXT_SCENE) {
			FadeScreen.DefaultFadeOut();
		} else if (nextState == LoadSceneState.NEW_SCENE_INITIALIZATION) {
			InitializeNextScene();
		} else if (nextState == LoadSceneState.FADE_IN_TO_NEXT_SCENE) {
			FadeScreen.DefaultFadeIn();
		}


		loadSceneState = nextState;

	}

	//------------------------

	public virtual void UpdateDownloadProgress () {
		if (nextScene != null && nextScene.IsDownloading ()) {
			nextScene.UpdateDownloadProgress ();
		}
		foreach (WebAsset a in assets) {
			a.UpdateDownloadProgress ();
		}
		// WebScene.IsDone is also true after a download error, so this step moves on either way.
		if (nextScene != null && nextScene.IsDone() && CheckLoadSceneState(LoadSceneState.DOWNLOADING_SCENE)) {
			ChangeLoadSceneState(LoadSceneState.WAIT_FOR_MORE);
		}
		// Trace: the call that enters WAIT_FOR_MORE sets the counter to 2 and reaches this check
		// at once, lowering it to 1; the next call lowers it to 0; the call after that changes
		// scene if no asset is still downloading.
		if (CheckLoadSceneState(LoadSceneState.WAIT_FOR_MORE)) {
			if (updatesCounter > 0)
				updatesCounter--;
			else {
				if (GetAssetsDownLoadProgress() == 1f)
					ChangeToNextScene ();
			}
		}

		EntityManager manager = EntityManager.getManager();
		// Every transition below waits for the current fade to end, so at most one happens per
		// call.
		if (FadeScreen.isEnded())
		{
			if (CheckLoadSceneState(LoadSceneState.FADE_OUT_TO_LOAD_SCREEN))
			{
				if (manager)
					manager.OnLevelFinish();
				MiniMap.ReadyForThis = false;
				if ( Application.CanStreamedLevelBeLoaded( nextSceneName ) )
				{
					ChangeLoadSceneState(LoadSceneState.NEW_SCENE_INITIALIZATION);
				} else {
					ChangeLoadSceneState(LoadSceneState.FADE_IN_TO_LOAD_SCREEN);
				}
			} else if (CheckLoadSceneState(LoadSceneState.FADE_IN_TO_LOAD_SCREEN)) {
				ChangeLoadSceneState(LoadSceneState.DOWNLOADING_SCENE);
			} else if (CheckLoadSceneState(LoadSceneState.FADE_OUT_TO_NEXT_SCENE)) {
				ChangeLoadSceneState(LoadSceneState.NEW_SCENE_INITIALIZATION);
			} else if (CheckLoadSceneState(LoadSceneState.NEW_SCENE_INITIALIZATION)) {
				// Waits while a Generator exists and is not ready; without a Generator it fades in
				// straight away.
				if (!Generator.Existe() || Generator.EstaTodoListo())
					ChangeLoadSceneState(LoadSceneState.FADE_IN_TO_NEXT_SCENE);
			} else if (CheckLoadSceneState(LoadSceneState.FADE_IN_TO_NEXT_SCENE)) {
				if (manager)
					manager.OnLevelWasLoadedFadeFinished();
				// Music starts before SCENE_RUN, the state at which IsDownloading turns false.
				CheckAndPlayMusic();
				ChangeLoadSceneState(LoadSceneState.SCENE_RUN);
			}
		}
	}

	private void CheckAndPlayMusic() {
		// A world index outside 0 to 2, or a level past the array end, leaves all three tracks as
		// None.
		MusicLibrary intro = MusicLibrary.None;
		MusicLibrary loop = MusicLibrary.None;
		MusicLibrary ambient = MusicLibrary.None;

		int level = downloadedLevel;

		if (QuestSystem.lastAskedScene_World == 0)
		{
			if (AudioManager.Get().musicGarden.Length > level ) {
				intro = AudioManager.Get().musicGarden[level].intro;
				loop = AudioManager.Get().musicGarden[level].loop;
				ambient = AudioManager.Get().musicGarden[level].ambient;
			}
		}

		else if (QuestSystem.lastAskedScene_World == 1)
		{
			if (AudioManager.Get().musicFire.Length > level)
			{
				intro = AudioManager.Get().musicFire[level].intro;
				loop = AudioManager.Get().musicFire[level].loop;
				ambient = AudioManager.Get().musicFire[level].ambient;

			}
		}

		else if (QuestSystem.lastAskedScene_World == 2)
		{
			if (AudioManager.Get().musicDead.Length > level) {
				intro = AudioManager.Get().musicDead[level].intro;
				loop = AudioManager.Get().musicDead[level].loop;
				ambient = AudioManager.Get().musicDead[level].ambient;
			}

		}
		else {
			intro = MusicLibrary.None;
			loop = MusicLibrary.None;
			ambient = MusicLibrary.None;
		}
		// Nothing starts while music is already playing, so a track carried across scenes is not
		// restarted.
		if (!AudioManager.Get().SomeMusicIsPlaying())
		{
			AudioManager.Get().PlayMusic(intro, loop);
			AudioManager.Get().PlayAmbient(ambient);
		}
	}

	//------------------------
	public virtual string GetNextSceneName () {
		return nextSceneName;
	}

	//------------------------
	public virtual string GetSceneName () {
		return nextSceneName;
	}

	//------------------------
	public virtual bool IsDownloading () {
		// Every state but SCENE_RUN counts as still loading.
		return (loadSceneState != LoadSceneState.SCENE_RUN);
	}


	//------------------------
	public virtual bool IsDownloadOK () {
		// SCENE_RUN and any state declared after it count as success.
		return (loadSceneState >= LoadSceneState.SCENE_RUN);
	}


	//------------------------
	private void InitializeNextScene () {
		// A scene change destroys the whole LocalAssets object; a reload of the same scene keeps
		// the root and destroys only its children, which Unity removes at the end of the frame.
		if (nextSceneName != prevSceneName)
		{
			Debug.Log("destroy local assets normally");
			DestroyGameObject("LocalAssets");
		}
		else
		{
			GameObject scene = GameObject.Find ("LocalAssets");
			if (scene)
			{
				Debug.Log("found destroyable local assets");
				foreach (Transform t in scene.transform)
				{
					Debug.Log("destroy!! " + t.gameObject);

					Object.Destroy(t.gameObject);
				}
			}
		}
		// For every scene but Menu, INIT_LEVEL becomes true here, so the check below loads
		// additively only when the name changed; reloading the same non-Menu scene skips
		// LoadLevelAdditive.
		if (nextSceneName != "Menu") {
			Debug.Log("set DungeonSelector init for next level");
			DungeonSelector.INIT_LEVEL =  true;
		}
		DestroyGameObject("LoadScreen");

		// Core managers are created only when missing, and never for VillageToonSelect.
		if (GameObject.Find("Core") == null && nextSceneName != "VillageToonSelect")
		{
			GameObject coreObj = (GameObject)Object.Instantiate(coreManagersPrefab, Vector3.zero, Quaternion.identity);
			coreObj.transform.name = "Core";
			coreObj.transform.parent = null;
			coreObj.transform.localPosition = Vector3.zero;
			coreObj.transform.localRotation = Quaternion.identity;
			coreObj.SetActiveRecursively(true);
		}


		if (!DungeonSelector.INIT_LEVEL || nextSceneName != prevSceneName) {
			Debug.Log("load level additive normal");

			Application.LoadLevelAdditive(nextSceneName);

		}

		// Frees assets left unreferenced by the teardown, then notifies EntityManager if one
		// exists.
		Resources.UnloadUnusedAssets();
		EntityManager manager = EntityManager.getManager();
		if (manager)
			manager.OnLevelWasLoaded();
	}


	//------------------------
	public virtual void DestroyGameObject ( string goName )
	{
		// A missing object is ignored.
		GameObject go = GameObject.Find ( goName );
		if ( go ) GameObject.Destroy ( go );
	}
}
