/*
 * Keeps the player's saved progress between levels and syncs it with a web service. ResetProgress
 * builds empty per-level records, GrabProgress copies live game state into the private fields, and
 * SetProgress copies it back into the scene. LoadFromDB and SaveToDB read and write those same
 * fields as one pipe-delimited text record, so their field order must match. Update polls the
 * login state through the hosting page and also watches for a key sequence that toggles cheats.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Persistance : MonoBehaviour
{
	public Persistance()
	{
		
	}

	/// <summary>
	/// One record per map, indexed by mapType * 10 + mapID (see CurrentData); ResetProgress
	/// allocates 30 of them.
	/// </summary>
	private LevelData[] levelData;

	private int playerGold;
	private int playerArtifacts;
	private int artifactsTOTAL;
	private int playerKeys;
	private int[] items;
	private bool[] scrollLearned;

	private int experience;

	private int currentSword;
	private int currentHand;

	private int mapType;
	private int mapID;

	/// <summary>
	/// Written first in every saved record; LoadFromDB reads it back to decide which trailing
	/// fields exist (1010 adds sword and hand, 1020 adds scrolls).
	/// </summary>
	private int CURRENT_VERSION = 1020;

	private bool movementShown;
	private bool swapShown;
	private bool attackShown;
	private bool goldShown;
	private bool keysShown;
	private bool enchidrionShown;
	private bool npcShown;
	private bool levelupShown;

	[System.NonSerialized]
	public static bool HasRecord;

	/// <summary>
	/// Server-side record version: -1 until a load finishes, 0 when no usable record came back,
	/// then incremented after each save request.
	/// </summary>
	public int pAPI_VERSION = -1;

	[System.NonSerialized]
	public static string hostURL;

	public bool isLogged;

	[System.NonSerialized]
	private static Persistance self;

	[System.NonSerialized]
	public static bool DEV_MODE;
	[System.NonSerialized]
	public static bool CHEATS_ENABLED;
	[System.NonSerialized]
	public static bool OPTIMIZE_RENDERING = true;

	public string fakeTeg = string.Empty;

	private string[] cheat_sequence;
	private int cheat_index;

	/// <summary>
	/// Asks the hosting web page to run its UnityRequest function, passing this object's name and
	/// the method that should receive the answer, such as CheckLoginCallback.
	/// </summary>
	public virtual void DoExternalCall (string responce_func, string request_name, string request_param) 
	{
		Application.ExternalCall("UnityRequest", this.gameObject.name, responce_func, request_name, request_param);
	}

	public static Persistance Get () 
	{
		return self;
	}

	public virtual LevelData CurrentData () 
	{
		// For example mapType 2 and mapID 3 select entry 23; valid only while mapType * 10 + mapID
		// stays below the array length of 30.
		return levelData[QuestSystem.mapType * 10 + QuestSystem.mapID];
	}

	public virtual System.Collections.Hashtable CurrentObjects () 
	{
		return CurrentData().objects;
	}

	public virtual bool ReportEntity (Vector3 originalPos) 
	{
		// Entities are keyed by their x and z only, so a position of (3, 0, 5) gives "3x5"; height
		// is ignored.
		string identifier = (originalPos.x + "x" + originalPos.z);

		if ( CurrentObjects().Contains( identifier ) ) 
			return true;
		else
			return false;
	}

	public virtual void FlagEntity (Vector3 originalPos) 
	{
		Debug.Log("mira como me reportan ");
		string identifier = (originalPos.x + "x" + originalPos.z);
		// The Contains check keeps Hashtable.Add from throwing on a key that is already flagged.
		if ( ! CurrentObjects().Contains( identifier ) )
			CurrentObjects().Add(identifier, true);
	}

	public virtual void CheckLogin () 
	{
		if ( ! Application.isEditor ) {
			// In the editor there is no hosting page to call, so the login state is never
			// refreshed there.
			DoExternalCall("CheckLoginCallback", "readCookie", "username");
		}
	}

	public virtual void CheckLoginCallback (string param) 
	{
		// Any answer longer than one character counts as logged in; only the first switch from
		// logged out starts a load, so repeated polls don't reload.
		if ( param.Length > 1 ) {
			if ( ! isLogged ) {
				isLogged = true;
				StartCoroutine(LoadFromDB());
			}
			isLogged = true;
		} else {
			isLogged = false;
		}
	}

	public virtual void Start () 
	{
		cheat_sequence = new string[5];
		cheat_sequence[0] = "i";
		cheat_sequence[1] = "d";
		cheat_sequence[2] = "d";
		cheat_sequence[3] = "q";
		cheat_sequence[4] = "d";
		// Get() returns null until this Start has run.
		self = this;
		CheckLogin();
	}

	public virtual void ResetProgress () 
	{
		Debug.Log ("ResetProgress!");

		// Size must cover every mapType * 10 + mapID used by CurrentData, and LoadFromDB fills
		// these records in place, so this must run before a load.
		levelData = new LevelData[30];

		playerGold = 0;
		playerArtifacts = 0;
		artifactsTOTAL = 0;
		playerKeys = 0;
		items = new int[0];

		mapType = 0;
		mapID = 0;

		experience = 0;

		currentSword = (int)SwordNames.GOLDEN_SWORD_OLD;
		currentHand = (int)HandNames.NONE;

		movementShown = false;
		movementShown = false;
		swapShown = false;
		attackShown = false;
		goldShown = false;
		keysShown = false;
		enchidrionShown = false;
		npcShown = false;
		levelupShown = false;

		// Only indices 9 to 20 are ever read or written, as learned-scroll flags for ItemEnum
		// values 9 to 20.
		scrollLearned = new bool[21];

		for (int i = 0; i < levelData.Length; i++) {
			levelData[i] = new LevelData();
			levelData[i].objects = new Hashtable();

			levelData[i].actions = new int[6];
			levelData[i].enemiesKilledOf = new int[15];
			levelData[i].scrolls = new bool[4];
			for ( int c = 0 ; c < 4 ; c++ ) {
				// Each level starts with all four shop scrolls available; Commerce later reports
				// which remain.
				levelData[i].scrolls[c] = true;
			}
		}
	}

	public virtual void ManualStart () 
	{
		ResetProgress();
		// Starts from empty progress so that a failed or empty load still leaves valid defaults.
		StartCoroutine(LoadFromDB());
	}
	
	private float cookieCheck;

	[System.NonSerialized]
	private bool loadFailed;

	public virtual void Update () 
	{
		cookieCheck += Time.deltaTime;
		// Polls the login about once per second while logged out; while logged in the timer
		// restarts at -4, so the next poll comes about five seconds later.
		if ( cookieCheck > 1 ) {
			if (isLogged)
				cookieCheck = -4f;
			else
				cookieCheck = 0f;
			CheckLogin();
		}


		if (Input.anyKeyDown) 
		{
			// A correct key advances through the five-key sequence; any other key restarts it from
			// the beginning.
			if (Input.GetKeyDown(cheat_sequence[cheat_index])) 
			{
				++cheat_index;
				if (cheat_index >= cheat_sequence.Length) 
				{
					CHEATS_ENABLED = !CHEATS_ENABLED;
					cheat_index = 0;
					if (CHEATS_ENABLED) 
					{
						AudioManager.Get().playSound3D(PlayerController.getPlayer(), SoundLibrary.v_Jake_Thanks1);
					} 
					else 
					{
						AudioManager.Get().playSound3D(PlayerController.getPlayer(), SoundLibrary.v_Finn_Dying);
						// Turning cheats off also forces developer mode off, since F4 only works
						// while cheats are on.
						DEV_MODE = false;
					}
				}
			}
			else 
			{
				cheat_index = 0;
			}
		}

		if (Input.GetKeyDown(KeyCode.F4) && CHEATS_ENABLED ) 
		{
			DEV_MODE = !DEV_MODE;
			
			if (DEV_MODE) 
			{
				Debug.LogWarning(" *** DEV MODE ON *** \n *** DEV MODE ON ***");
			} 
			else 
			{
				Debug.LogWarning(" *** DEV MODE OFF *** \n *** DEV MODE OFF ***");
			}
		}
	}

	public virtual void LeavingLevel () 
	{
		GrabProgress();
	}

	public virtual void LevelHasLoaded () 
	{
		// Pushes the stored progress into the new scene, reads it straight back (picking up the
		// new level's quest and shop state), then saves.
		SetProgress(false);
		GrabProgress();
		StartCoroutine(SaveToDB());
	}

	/// <summary>
	/// fromMenu decides whether the saved map replaces QuestSystem's current map; after a level
	/// load the loaded map must stay.
	/// </summary>
	public virtual void SetProgress (bool fromMenu) 
	{
		Debug.Log("SET PROGRESS TO GAME");
		((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).components.gold = playerGold;
		PlayerInventory.getInventory().artifactsCount = playerArtifacts;
		PlayerInventory.getInventory().artifactsTOTAL = artifactsTOTAL;
		PlayerInventory.getInventory().keysCount = playerKeys;

		PlayerController.GetPlayerRef().SetActiveWeapon((SwordNames) currentSword);
		PlayerController.GetPlayerRef().SetActiveHand((HandNames) currentHand);

		PlayerController.GetPlayerRef().components.SetExperience(experience);


		//learnSpell crapola!
		for (int i = 9; i < scrollLearned.Length; ++i) 
		{
			if ( scrollLearned[i] ) 
				ScrollIconFactory.Instance.LearnScroll( (ItemEnum) i );
		}

		PlayerInventory.getInventory().items.Clear();
		for (int i = 0; i < items.Length; i++) 
		{
			// Saved items are item IDs; each one is used as an index into ItemFactory's prefab
			// list to rebuild the inventory item.
			WorldItem wi = (WorldItem)ItemFactory.Get().items[items[i]].GetComponent(typeof(WorldItem));
			PlayerInventory.getInventory().items.Push(wi.item);
		} 
		if ( GUIRefresh.Get() != null)
			PlayerInventory.getInventory().RefreshInventory();

		// Must come before CurrentData below, because CurrentData reads QuestSystem's map to pick
		// the level record.
		if ( fromMenu )
		{
			QuestSystem.mapType = mapType;
			QuestSystem.mapID = mapID;
		}

		if ( KeyPerNPC.Get() ) 
		{
			KeyPerNPC.Get().questState = CurrentData().questState;
			KeyPerNPC.Get().enemiesKilledOf = CurrentData().enemiesKilledOf;
			KeyPerNPC.Get().actions = CurrentData().actions;
		}
		if ( Commerce.Get() && CurrentData().scrolls != null) 
		{
			Commerce.Get().RefreshAvailables( CurrentData().scrolls );
		}

		Tutorial.Get().movementShown = movementShown;
		Tutorial.Get().swapShown = swapShown;
		Tutorial.Get().attackShown = attackShown;
		Tutorial.Get().goldShown = goldShown;
		Tutorial.Get().keysShown = keysShown;
		Tutorial.Get().enchidrionShown = enchidrionShown;
		Tutorial.Get().npcShown = npcShown;
		Tutorial.Get().levelupShown = levelupShown;
	}


	/// <summary>
	/// Reverse of SetProgress: reads the live player, inventory, quest, shop and tutorial state
	/// into the fields that SaveToDB serializes.
	/// </summary>
	public virtual void GrabProgress () 
	{
		Debug.Log("GRAB PROGRESS FROM GAME");
		playerGold = ((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).components.gold;
		playerArtifacts = PlayerInventory.getInventory().artifactsCount;
		artifactsTOTAL = PlayerInventory.getInventory().artifactsTOTAL;
		playerKeys = PlayerInventory.getInventory().keysCount;
		experience = PlayerController.GetPlayerRef().components.GetExperience();

		currentSword = (int)PlayerController.GetPlayerRef().GetActiveWeapon();
		currentHand = (int)PlayerController.GetPlayerRef().GetActiveHand();

		items = new int[PlayerInventory.getInventory().items.length];
		for ( int i = 0 ; i < PlayerInventory.getInventory().items.length ; i++ ) 
		{
			ItemBase ib = (ItemBase) PlayerInventory.getInventory().items[i];
			items[i] = (int)ib.itemID;
		}
		mapType = QuestSystem.mapType;
		mapID = QuestSystem.mapID;

		for ( int j = 9 ; j < scrollLearned.Length ; j++ ) 
		{
			scrollLearned[j] = ScrollIconFactory.Instance.IsScrollLearned( (ItemEnum) j );
		}

		if ( KeyPerNPC.Get() ) 
		{
			// Level-specific state is stored under the current map only, so it must be grabbed
			// before QuestSystem switches maps.
			CurrentData().questState = KeyPerNPC.Get().questState;
			CurrentData().enemiesKilledOf = KeyPerNPC.Get().enemiesKilledOf;
			CurrentData().actions = KeyPerNPC.Get().actions;
		}
		if ( Commerce.Get() ) 
			CurrentData().scrolls = Commerce.Get().GetAvailables();

		movementShown = Tutorial.Get().movementShown;
		swapShown = Tutorial.Get().swapShown;
		attackShown = Tutorial.Get().attackShown;
		goldShown = Tutorial.Get().goldShown;
		keysShown = Tutorial.Get().keysShown;
		enchidrionShown = Tutorial.Get().enchidrionShown;
		npcShown = Tutorial.Get().npcShown;
		levelupShown = Tutorial.Get().levelupShown;
	}

	public virtual bool IsLogged () 
	{
		return isLogged;
	}
	
	public virtual IEnumerator LoadFromDB () 
	{
		Debug.Log("LOOOOOOOAD FROM DB!! MOFO!!");
		// fakeTeg is appended as the query string as it stands.
		var w = new WWW(hostURL + "?" + fakeTeg);
		yield return w;

		// A failed load also blocks SaveToDB so the server record isn't overwritten with default
		// progress.
		loadFailed = !string.IsNullOrEmpty(w.error);
		if (loadFailed) 
		{
			Debug.LogWarning("Load failed: " + w.error);
			yield break;
		}

		var dataStr = w.text;

		Debug.Log(dataStr);

		// Short responses are treated as no record: under 50 characters as no user data, under 100
		// as not logged in; stored fields keep their current values.
		if (dataStr.Length < 50) 
		{
			Debug.LogWarning("No user data");
			pAPI_VERSION = 0;
		} 
		else if (dataStr.Length < 100) 
		{
			Debug.LogWarning("Not logged in");
			pAPI_VERSION = 0;
		} 
		else 
		{
			int indexS = dataStr.IndexOf("\"version\":");
			int indexE = dataStr.IndexOf("}", indexS);
			// The search key "version": is 10 characters long, so the number starts right after it
			// and runs up to the next closing brace.
			pAPI_VERSION = (int)float.Parse(dataStr.Substring((indexS+10), (indexE-(indexS+10))));
			Debug.Log("pAPI_VERSION " + pAPI_VERSION);


			int indexMessageS = dataStr.IndexOf("\"recordset\":");
			int indexMessageE = dataStr.IndexOf("\"", (indexMessageS + 14));
			// The key "recordset": is 12 characters, so +13 also skips the opening quote; the
			// closing quote is searched from just past that.
			dataStr = dataStr.Substring((indexMessageS + 13), (indexMessageE-(indexMessageS+13)));
			
			Debug.Log("data " + dataStr);

			// Top-level fields in SaveToDB order: 0 version, 1-3 gold, artifacts, keys, 4-5 map,
			// 6-13 tutorial flags, 14 experience, 15 artifact total, 16 items, 17 level records,
			// 18-19 sword and hand, 20 scrolls.
			string[] FIRST_parts = dataStr.Split("|"[0]);
			int version = (int)float.Parse(FIRST_parts[0]);

			playerGold = (int)float.Parse(FIRST_parts[1]);
			playerArtifacts = (int)float.Parse(FIRST_parts[2]);
			playerKeys = (int)float.Parse(FIRST_parts[3]);

			mapType = (int)float.Parse(FIRST_parts[4]);
			mapID = (int)float.Parse(FIRST_parts[5]);

			movementShown = float.Parse(FIRST_parts[6]) > 0 ? true : false;
			swapShown = float.Parse(FIRST_parts[7]) > 0 ? true : false;
			attackShown = float.Parse(FIRST_parts[8]) > 0 ? true : false;
			goldShown = float.Parse(FIRST_parts[9]) > 0 ? true : false;
			keysShown = float.Parse(FIRST_parts[10]) > 0 ? true : false;
			enchidrionShown = float.Parse(FIRST_parts[11]) > 0 ? true : false;
			npcShown = float.Parse(FIRST_parts[12]) > 0 ? true : false;
			levelupShown = float.Parse(FIRST_parts[13]) > 0 ? true : false;
			experience = (int)float.Parse(FIRST_parts[14]);
			artifactsTOTAL = (int)float.Parse(FIRST_parts[15]);

			string[] SECOND_parts = FIRST_parts[16].Split(","[0]);
			// Every list entry is written with a trailing comma, so the last split piece is empty
			// and is skipped; "4,7," gives two items.
			items = new int[SECOND_parts.Length - 1];
			for ( int g = 0 ; g < (SECOND_parts.Length - 1) ; g++ ) 
			{
				items[g] = (int)float.Parse(SECOND_parts[g]);
			}

			// Level records are separated by "%" (also trailing); each splits on ";" into quest
			// state, object keys, kill counts and actions.
			string[] THIRD_parts = FIRST_parts[17].Split("%"[0]);

			for ( int k = 0; k < (THIRD_parts.Length - 1); k++ ) 
			{
				int i = 0;

				string[] FOURTH_parts = THIRD_parts[k].Split(";"[0]);

				/* QUESTSTATE */
				int questState = (int)float.Parse(FOURTH_parts[0]);
				// Written into the records ResetProgress created, so levelData must already exist.
				levelData[k].questState = (QuestState) (0 + questState);

				/* OBJECTS IN THE MAP */
				string[] FIFTH_parts = FOURTH_parts[1].Split(","[0]);
				levelData[k].objects = new Hashtable();
				Hashtable objects = levelData[k].objects;
				for ( i = 0; i < FIFTH_parts.Length - 1 ; i++ ) 
				{
					objects.Add(FIFTH_parts[i], true);
				}

				/* ENEMIES KILLED DISTINGUIDOS */
				string[] SIXTH_parts = FOURTH_parts[2].Split(","[0]);
				// Extra kill counts or actions beyond the arrays' sizes (15 and 6 after a reset)
				// are ignored.
				for ( i = 0; i < SIXTH_parts.Length - 1 && i < levelData[k].enemiesKilledOf.Length ; i++ ) 
				{
					levelData[k].enemiesKilledOf[i] = (int)float.Parse(SIXTH_parts[i]);
				}

				/* ACTIONS defined by the KeyNPCs */
				string[] SEPTH_parts = FOURTH_parts[3].Split(","[0]);
				for ( i = 0; i < SEPTH_parts.Length - 1 && i < levelData[k].actions.Length ; i++ ) 
				{
					levelData[k].actions[i] = (int)float.Parse(SEPTH_parts[i]);
				}
			}


			// Older records lack these fields, so the defaults already in the fields stay.
			if ( version >= 1010 ) {
				currentSword = (int)float.Parse(FIRST_parts[18]);
				currentHand = (int)float.Parse(FIRST_parts[19]);
			}


			if ( version >= 1020 ) 
			{
				string[] FOURTH_parts = FIRST_parts[20].Split(","[0]);
				for ( int i = 0; i < FOURTH_parts.Length - 1 ; i++ ) 
				{
					// Entry i maps to scroll index 9 + i, matching the loop in SaveToDB.
					if ( float.Parse(FOURTH_parts[i]) > 0 )
						scrollLearned[9 + i] = true;
				}
			}
			

			// A record counts as real progress if the player moved past the first map or has
			// items, gold or experience.
			if (
				(mapID > 0) || (mapType > 0) ||
				(items.Length > 0) || 
				(playerGold > 0) ||
				(experience > 0)
			) 
			{
				HasRecord = true;
			}
			else 
				HasRecord = false;
		}

	}

	public virtual IEnumerator SaveToDB () 
	{
		if (loadFailed)
			yield break;

		var content = string.Empty;

		// Fields are written in the exact order LoadFromDB reads them, each ending in "|".
		content += CURRENT_VERSION + "|" + playerGold + "|" + playerArtifacts + "|" + playerKeys + "|";

		content += mapType + "|" + mapID + "|";

		content += ((movementShown) ? 1 : 0) + "|";
		content += ((swapShown) ? 1 : 0) + "|";
		content += ((attackShown) ? 1 : 0) + "|";
		content += ((goldShown) ? 1 : 0) + "|";
		content += ((keysShown) ? 1 : 0) + "|";
		content += ((enchidrionShown) ? 1 : 0) + "|";
		content += ((npcShown) ? 1 : 0) + "|";
		content += ((levelupShown) ? 1 : 0) + "|";

		content += experience + "|";
		content += artifactsTOTAL + "|";
		
		for ( int i = 0; i < items.Length; i++ )
			content += items[i] + ",";
		content += "|";
		
		

		// Every level record is written, even untouched ones, so the "%"-separated sections line
		// up with levelData indices on load.
		for ( int j = 0; j < levelData.Length ; j++ ) 
		{
			var d = levelData[j];

			int questState = (int)d.questState;
			content += questState + ";";

			foreach ( DictionaryEntry objectRecord in d.objects ) 
			{
				content += objectRecord.Key + ",";
			}
			content += ";";

			for ( int i = 0; i < d.enemiesKilledOf.Length ; i++ ) 
			{
				content += d.enemiesKilledOf[i] + ",";
			}
			content += ";";

			for ( int i = 0; i < d.actions.Length ; i++ ) 
			{
				content += d.actions[i] + ",";
			}
			content += ";";

			content += "%";
		}

		content += "|";

		content += currentSword + "|";
		content += currentHand + "|";
		for ( int i = 9; i < scrollLearned.Length ; i++ ) 
		{
			content += ((scrollLearned[i]) ? "1" : "0") + ",";
		}
		content += "|";

		Debug.Log(content);

		// The record is wrapped as the JSON value of "recordset", the key LoadFromDB searches for.
		string data = ("{\"recordset\":\"" + content + "\"}");
		System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
		Hashtable headers = new Hashtable();
		headers.Add("Content-Type", "application/json");
		var endpointURL = (hostURL + "?version=" + pAPI_VERSION + "&" + fakeTeg);
		var request = new WWW(endpointURL, encoder.GetBytes(data), headers);
		yield return request;
		// Raised after the request returns, whatever the response, so the next save sends the next
		// version number.
		pAPI_VERSION = pAPI_VERSION+1;

		Debug.Log("response data: " + request.text);
		Debug.Log("response err: " + request.error);
	}
}
