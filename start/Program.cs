// The program's start: does the host's part and no more. It starts the game server stand-in,
// writes paths.txt pointing the game's hosts at it, builds the objects of the first scene
// ("Startup") and runs frames until the first scene change ("Menu") is done, printing what the
// game logs. A signed-in user is named by the first argument or the GAME_USER variable; without
// one the web page stand-in answers as a guest.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Stubs;
using UnityEngine;

public static class Program
{
	static int Main(string[] args)
	{
		string user = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_USER");
		WebPage.SignedInUser = string.IsNullOrEmpty(user) ? null : user;

		string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
		var server = new GameServer(Path.Combine(dataPath, "items"));
		server.Start();
		Application.dataPath = dataPath;
		File.WriteAllText(Path.Combine(dataPath, "paths.txt"),
			"PersistencePath=" + server.PersistencePath + "\n" +
			"ItemsPath=" + server.ItemsPath("items.txt") + "\n" +
			"AssetsPath=" + server.AssetsPath + "\n");

		EngineHost.Log += Console.WriteLine;
		EngineHost.RegisterScene("Startup", () => BuildStartup("file://" + dataPath + "/paths.txt"), true);
		EngineHost.LoadScene("Startup");

		bool menuReady = false;
		var clock = Stopwatch.StartNew();
		while (!menuReady && clock.Elapsed.TotalSeconds < 60)
		{
			EngineHost.RunFrame();
			Thread.Sleep(2);
			menuReady = Application.loadedLevelName == "Menu" && !WebAssetsManager.Get().IsDownloading()
				&& Persistenciator.getInstance() != null && Persistenciator.getInstance().gotData;
		}
		server.Stop();
		Console.WriteLine(menuReady
			? "Boot done: scene Menu loaded after " + Time.frameCount + " frames, as " + (WebPage.SignedInUser ?? "guest") + "."
			: "Boot did not reach the Menu scene.");
		return menuReady ? 0 : 1;
	}

	static readonly List<GameObject> sleeping = new List<GameObject>();

	static T Add<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		sleeping.Add(go);
		return go.AddComponent<T>();
	}

	// The objects of the first scene with the fields the boot code reads; each object is woken
	// once its fields are set, as a loaded scene would be.
	public static FirstLaunch BuildStartup(string configFile)
	{
		var loader = Add<SceneLoader>("ScreenLoader");
		loader.loaderGui = loader.gameObject.AddComponent<UGUI>();
		loader.labelProgress = Child<ULabel>(loader, "labelProgress");
		loader.labelProgressShadow = Child<ULabel>(loader, "labelProgressShadow");
		loader.tipLabel = Child<ULabel>(loader, "tipLabel");
		loader.progressBar = Child<USprite>(loader, "progressBar");
		loader.backgroundImageRef = Child<USprite>(loader, "background");
		loader.backTextureList = new Texture[] { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
		loader.tips = new string[0];
		// The managers made again for each scene: Persistenciator starts there, once the hosts and
		// the sign-in are known.
		var core = new GameObject("CoreManagers");
		core.SetActive(false);
		core.AddComponent<Persistenciator>().playersPrefab = new SexGO[0];

		var game = Add<GameController>("GameController");
		var wam = new WebAssetsManager();
		wam.nextScene = new WebScene();
		wam.screenLoaderPrefab = loader.gameObject;
		wam.coreManagersPrefab = core;
		game.webAssetManager = wam;
		game.login = Add<LoginChecker>("LoginChecker");

		var first = Add<FirstLaunch>("FirstLaunch");
		first.isWebVersion = true;
		first.configFileName = configFile;
		first.FirstSceneToLoad = "Menu";
		first.GuestLandingPage = Add<UGUI>("GuestLandingPage");
		game.login.FirstLaunch = first.gameObject;

		Add<Persistance>("Persistance");
		Add<FadeScreen>("FadeScreen");
		var audio = Add<AudioManager>("AudioManager");
		// A blank entry for each cue and track, as the scene holds them: the menu indexes both lists.
		audio.soundList = Blank(typeof(SoundLibrary), i => new AudioClip { name = ((SoundLibrary)i).ToString() });
		audio.musicList = Blank(typeof(MusicLibrary), i => new WebAudio());
		audio.musicGarden = audio.musicFire = audio.musicDead = new WorldMusic[0];
		audio.musicMenu = new WorldMusic();
		audio.musicCredits = new WorldMusic();
		var text = Add<TextManager>("TextManager");
		text.unicodeFonts = new TextManager.UnicodeFontClass[0];
		text.localizedImages = new LocalizedImage[0];
		Add<ProjectManager>("ProjectManager");
		Add<PrefabSndSet>("PrefabSndSet").prefabs = new GameObject[0];

		sleeping.Remove(loader.gameObject);
		foreach (GameObject go in sleeping) go.SetActive(true);
		sleeping.Clear();
		return first;
	}

	static T[] Blank<T>(Type library, Func<int, T> entry)
	{
		return Enumerable.Range(0, Enum.GetValues(library).Cast<int>().Max() + 1).Select(entry).ToArray();
	}

	static T Child<T>(Component parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}
}
