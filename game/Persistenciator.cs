/*
 * Keeps one persistent instance that loads and saves the signed-in player's data through HTTP form
 * posts to server scripts built from baseURL. Start registers the instance and, unless the user is
 * the guest, asks for a load. Update then turns the mustLoad and needToSaveTheSarlangas flags into
 * coroutines, with gotData and saveingTheSarlangas gating when a save may start. Loading splits
 * the server reply into tips, achievements, tutorial bits and character records, each decoded with
 * an IOSARLANGA reader, and saving builds the same pieces with IOSARLANGA writers and posts them
 * as form fields. The encodings are positional, so writeAchievements and readAchievements, and
 * saveGameReport and loadGameReport, must list their fields in the same order, with version ints
 * gating fields added later.
 */
using System;
using System.Collections;
using System.Globalization;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Persistenciator : global::UnityEngine.MonoBehaviour
{
	// Attributes ________
	[NonSerialized]
	public static string baseURL;
	[NonSerialized]
	public static bool recentlyLoad = false;
	/// <summary>
	/// Set in the inspector and copied into the static players array when Start runs.
	/// </summary>
	public SexGO[] playersPrefab;
	[NonSerialized]
	public static SexGO[] players;
	/// <summary>
	/// Set by savePlayer and cleared at the end of the save coroutines. Update polls it every
	/// frame.
	/// </summary>
	private bool needToSaveTheSarlangas = false;
	public bool saveingTheSarlangas = false;
	[NonSerialized]
	private static Persistenciator self;
	/// <summary>
	/// True only on the instance that ran Start and became self. Update uses it to reclaim the
	/// static slot.
	/// </summary>
	private bool isUnique = false;
	private bool mustLoad = false;
	/// <summary>
	/// Starts true, so Update may save before any load has run. loadPlayerData sets it false while
	/// a load is in flight and sets it true only when the reply decodes.
	/// </summary>
	public bool gotData = true;
	/// <summary>
	/// Maximum characters per posted field in the chunked save. For example, a 2000-character
	/// record goes out as 900 + 900 + 200.
	/// </summary>
	private int CHUNK_LIMIT = 900;

	/// <summary>
	/// Version thresholds in rising order: 1, 20, 25, 30, 40. Readers compare a stored version with
	/// &gt;= against them, so any new threshold must be larger than those before it.
	/// </summary>
	[NonSerialized]
	private static int VERSION_LAUNCH = 1;
	[NonSerialized]
	private static int VERSION_EXPANSION_1 = 20;
	[NonSerialized]
	private static int VERSION_ULTIMATE = 25;
	[NonSerialized]
	private static int VERSION_CONTENT_1 = 30;
	[NonSerialized]
	private static int VERSION_CONTENT_2 = 40;
	/// <summary>
	/// Written at the head of every character record. load rejects a record whose version is above
	/// this and uses 20 and 25 to decide which portal flags are present.
	/// </summary>
	[NonSerialized]
	private static int CURRENT_CHARACTER_VERSION = VERSION_ULTIMATE;
	/// <summary>
	/// Equals 30, so readAchievements reads the block guarded by version &gt;= VERSION_CONTENT_1
	/// for every record written now.
	/// </summary>
	[NonSerialized]
	private static int CURRENT_ACHIEVEMENT_VERSION = VERSION_CONTENT_1;
	/// <summary>
	/// Written as the first int of the game report block.
	/// </summary>
	[NonSerialized]
	private static int CURRENT_GAMEREPORT_VERSION = VERSION_LAUNCH;

	// Functions ______
	public static Persistenciator getInstance(){ return self; }

	/// <summary>
	/// The implicit bool on a Unity Object is true only while it exists and has not been destroyed.
	/// A second instance therefore disables itself and destroys its whole game object.
	/// </summary>
	public virtual void Awake()
	{
		if(!!self) {
			this.enabled = false;
			global::UnityEngine.Object.Destroy( this.gameObject );
		}
	}

	/// <summary>
	/// Makes this instance the singleton and reads the login id. Only a non-guest id asks for a
	/// load, and the load itself starts on the next Update.
	/// </summary>
	public virtual void Start()
	{
		self = this;
		isUnique = true;
		players = playersPrefab;
		// Every network method below compares this value with GUEST_NAME and sends nothing when
		// they match.
		USER_NAME = GameController.Get().login.tegId;
		if( IsGuestPlayer() == false ){ hardLoad(); }
	}
	[NonSerialized]
	public static string phpLoad = "api_load.php";
	[NonSerialized]
	public static string phpSave = "api_save.php";
	[NonSerialized]
	public static string phpDelete = "api_delete.php";
	[NonSerialized]
	public static string USER_NAME = "guest";
	[NonSerialized]
	private static string GUEST_NAME = "guest";
	/// <summary>
	/// Changes the identity used by later requests only. It does not start a load.
	/// </summary>
	public static void setUSER_NAME(string name){ USER_NAME = name; }
	public static bool IsGuestPlayer(){ return USER_NAME == GUEST_NAME; }
	/// <summary>
	/// Defers the load to Update, which starts the coroutine once and clears the flag first, so
	/// repeated calls within one frame start a single load.
	/// </summary>
	public virtual void hardLoad(){ mustLoad = true; }
	public virtual void Update()
	{
		// If the static reference reads as null, for example after the referenced object was
		// destroyed, the instance that won Start registers itself again.
		if( isUnique && self == null ){ self = this; }
		if( mustLoad ){
			mustLoad = false;
			StartCoroutine_Auto( loadPlayerData() );
		}
		// saveingTheSarlangas is set true at the start of the save coroutine, so a save in flight
		// blocks a second one. needToSaveTheSarlangas is cleared only when a save runs to the end.
		// While the CONTADOR check exits early, the flag stays set and the save is tried again
		// every frame. It also waits while gotData is false, so a failed load is not overwritten.
		if( needToSaveTheSarlangas && ! saveingTheSarlangas && gotData ) { StartCoroutine_Auto( savePlayer_postaehposta() ); }
	}

	/// <summary>
	/// Posts the user id and the given player's characterID to the delete script. The reply is not
	/// inspected, and the coroutine simply ends once the request completes.
	/// </summary>
	public virtual IEnumerator deletePlayerData(GameObject player)
	{
		if( IsGuestPlayer() == false ){
			global::UnityEngine.WWWForm form = new global::UnityEngine.WWWForm();
			form.AddField( "userId", USER_NAME );
			PlayerController pc = player.GetComponent(typeof(PlayerController)) as PlayerController;
			int characterID = pc.characterID;
			form.AddField( "id", characterID );
			global::UnityEngine.WWW streamer = new global::UnityEngine.WWW( RuntimeServices.op_Addition(baseURL, phpDelete), form );
			yield return streamer;
		}
	}
	/// <summary>
	/// Requests every saved record for USER_NAME and decodes the reply. gotData is true at the end
	/// only when decoding reached the last line.
	/// </summary>
	public virtual IEnumerator loadPlayerData()
	{
		if( IsGuestPlayer() == false ){
			// While this is false, Update will not start a save.
			gotData = false;

			global::UnityEngine.WWWForm form = new global::UnityEngine.WWWForm();
			form.AddField( "userId", USER_NAME );
			global::UnityEngine.WWW streamer = new global::UnityEngine.WWW( RuntimeServices.op_Addition(baseURL, phpLoad), form );
			global::UnityEngine.Debug.Log( RuntimeServices.op_Addition (RuntimeServices.op_Addition (RuntimeServices.op_Addition (RuntimeServices.op_Addition (RuntimeServices.op_Addition("loadPlayerData() www: ", baseURL), phpLoad), " ( userId = "), USER_NAME), " )") );
			yield return streamer;
			if( streamer.error != null ){
				global::UnityEngine.Debug.Log( RuntimeServices.op_Addition("NOT OK, ERROR: ", streamer.error) );
				// Leaving here keeps gotData false, so saves stay blocked until a later load
				// succeeds.
				yield break;
			}
			
			string result_vector = streamer.text;
			global::UnityEngine.Debug.Log( RuntimeServices.op_Addition (RuntimeServices.op_Addition (RuntimeServices.op_Addition("[", (result_vector).Length), "]: "), result_vector) );

			// An empty reply yields zero parts and falls through to the else branch below, which
			// clears the tips and still sets gotData true.
			string[] parts = ((result_vector).Length > 0) ? result_vector.Split( IOSARLANGA.SEPARATOR_DATA ) : new string[0];

			// The reply must hold exactly four parts in this order: tips, achievements, tutorial
			// bit mask, and the character records. Any other count only clears the tips.
			if( parts.Length == 4 ){
				loadTips( parts[0] );
				readAchievements( parts[1] );
				loadTutorials( parts[2] );
				
				// The fourth part holds one encoded character per entry, and each one is decoded
				// by load.
				string[] results = parts[3].Split( IOSARLANGA.SEPARATOR_CHAR );
				for( int i = 0; i < results.Length; i++ ){
					UnityEngine.GameObject pj = load( results[i] );
					// A record that load rejects resets the tips, installs a fresh achievements
					// record and clears every tutorial flag. It then exits with gotData still
					// false.
					if( !pj ){
						PlayerController.tips = new bool[0];
						AchievementController.GetInstance().SetRecord( new AchievementsRecord() );
						setTutorials( 0 );
						yield break;
					}
				}
			} else {
				PlayerController.tips = new bool[0];
			}

			gotData = true;			
		}
	}
	/// <summary>
	/// Reads a one-byte count and then that many booleans into PlayerController.tips. This mirrors
	/// the tips field built by the save coroutines.
	/// </summary>
	public virtual void loadTips(string data)
	{
		// Marks that a load has just happened, so the following savePlayer call is swallowed.
		recentlyLoad = true;
		IOSARLANGA file = new IOSARLANGA( data );
		int n = file.readByte();
		PlayerController.tips = new bool[n];
		for( int i = 0; i < (PlayerController.tips).Length; i++ )
			PlayerController.tips[i] = file.readBoolean();
	}
	/// <summary>
	/// Never saves directly. It only raises the flag that Update acts on, except for the one call
	/// that consumes recentlyLoad.
	/// </summary>
	public virtual void savePlayer()
	{
		if( recentlyLoad ){
			recentlyLoad = false;
		} else {
			needToSaveTheSarlangas = true;
		}
	}
	/// <summary>
	/// Posts the character record in pieces of CHUNK_LIMIT characters, one piece per call. Field
	/// names are data, data_2, data_3 and so on, and data_count is length / 900 + 1. For 2000
	/// characters, data_count is 3: chunk 1 is [0,900), chunk 2 is [900,1800), chunk 3 is the last
	/// 200 characters, and chunk 4 exits at the length check.
	/// </summary>
	public virtual IEnumerator savePlayer_ggpuntocom(int chunkID)
	{
		// Returns before touching any flag while UUssableLink.CONTADOR is below 12.
		if(UUssableLink.CONTADOR < 12) { yield break; }
		if(IsGuestPlayer() == false) {
			string postfix = string.Empty;
			// Chunk 1 uses the bare field name, and later chunks get an underscore and their
			// number.
			if(chunkID > 1) { postfix = RuntimeServices.op_Addition("_", chunkID); }
			UnityEngine.GameObject player = PlayerController.getPlayer();
			PlayerController pc = player.GetComponent(typeof(PlayerController)) as PlayerController;
			int characterID = pc.characterID;
			// The whole record is rebuilt on every call, and only this call's slice is sent.
			string data = save(characterID).getData();
			// The start offset must not be past the end of the data. For exactly 1800 characters,
			// data_count is 3 and chunk 3 is the empty Substring(1800).
			if((data).Length >= CHUNK_LIMIT * (chunkID - 1)) {
				global::UnityEngine.Debug.Log(RuntimeServices.op_Addition("data length ", (data).Length));
				global::UnityEngine.Debug.Log(RuntimeServices.op_Addition("chunkID ", chunkID));
				global::UnityEngine.Debug.Log(RuntimeServices.op_Addition("substring from  ", CHUNK_LIMIT * (chunkID - 1)));
				string chunk = null;
        // A full 900-character slice is taken only when data remains beyond this chunk's end.
        // Otherwise the rest of the string is sent.
        if ((data).Length > CHUNK_LIMIT * chunkID) {
          chunk = data.Substring(CHUNK_LIMIT * (chunkID - 1), CHUNK_LIMIT);
        } else {
          chunk = data.Substring(CHUNK_LIMIT * (chunkID - 1));
        }

				global::UnityEngine.WWWForm form = new global::UnityEngine.WWWForm();
				form.AddField("id", RuntimeServices.op_Addition(string.Empty, characterID));
				form.AddField("userId", RuntimeServices.op_Addition(string.Empty, USER_NAME));
				form.AddField("data_count", RuntimeServices.op_Addition(string.Empty, ((data).Length / CHUNK_LIMIT + 1)));
				form.AddField( "data"+postfix, chunk );
				global::UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Sending chunk: data", postfix), " = "), chunk));
				global::UnityEngine.Debug.Log(RuntimeServices.op_Addition(string.Empty, ((object)form.data) as string));
				global::UnityEngine.WWW streamer = new global::UnityEngine.WWW(RuntimeServices.op_Addition(baseURL, phpSave), form);
				yield return streamer;
				string result_vector = streamer.text;
				if(streamer.error != null) {
					global::UnityEngine.Debug.Log(RuntimeServices.op_Addition("NOT OK, ERROR: ", streamer.error));
				}
				else {
					global::UnityEngine.Debug.Log(RuntimeServices.op_Addition("response: ", result_vector));
				}
				saveingTheSarlangas = false;
			} else {
				// Leaving here keeps needToSaveTheSarlangas set.
				yield break;
			}
		}
		// Reached after a send completes, whatever its outcome, and also for the guest, so the
		// pending save request is cleared in both cases.
		needToSaveTheSarlangas = false;
	}
	/// <summary>
	/// Posts the tips, achievements and tutorial bits for the current character without the
	/// character record itself. The form fields match those built by savePlayer_postaehposta.
	/// </summary>
	public virtual IEnumerator savePlayer_extras()
	{
		if(IsGuestPlayer() == false) {
			UnityEngine.GameObject player = PlayerController.getPlayer();
			PlayerController pc = player.GetComponent(typeof(PlayerController)) as PlayerController;
			int characterID = pc.characterID;
			global::UnityEngine.WWWForm form = new global::UnityEngine.WWWForm();
			form.AddField( "id", RuntimeServices.op_Addition(string.Empty, characterID));
			form.AddField( "userId", RuntimeServices.op_Addition(string.Empty, USER_NAME));
			IOSARLANGA infext = new IOSARLANGA();
			UTipManager tips = UTipManager.getInstance();
			if(tips){
				cTip[] tip = tips.tips;
				// Same tips encoding as the regular save: one count byte, then one boolean per
				// tip. With no tip manager only a zero count is written.
				infext.writeByte((byte)(tip).Length);
				for(int i = 0;i < (tip).Length; i++) {
					infext.writeBoolean(tip[i].shown);
				}
			}
			else {
				infext.writeByte(0);
			}
			form.AddField("tips", RuntimeServices.op_Addition(string.Empty, infext.getData()));
			IOSARLANGA achievements_data = new IOSARLANGA();
			writeAchievements(achievements_data);
			form.AddField("achs", RuntimeServices.op_Addition(string.Empty, achievements_data.getData()));
			form.AddField("tutorial", RuntimeServices.op_Addition(string.Empty, getTutorials()));
			global::UnityEngine.Debug.Log(RuntimeServices.op_Addition(string.Empty, ((object)form.data) as string));
			global::UnityEngine.WWW streamer = new global::UnityEngine.WWW(RuntimeServices.op_Addition(baseURL, phpSave), form);
			yield return streamer;
			string result_vector = streamer.text;
			if(streamer.error != null){
				global::UnityEngine.Debug.Log(RuntimeServices.op_Addition("NOT OK, ERROR: ", streamer.error));
			}
			else {
				global::UnityEngine.Debug.Log(RuntimeServices.op_Addition("response: ", result_vector));
			}
			saveingTheSarlangas = false;
		}
		// Cleared even for a guest, for whom no request is sent.
		needToSaveTheSarlangas = false;
	}
	/// <summary>
	/// The save that Update starts. It posts the full character record together with tips,
	/// achievements and tutorial bits in a single form.
	/// </summary>
	public virtual IEnumerator savePlayer_postaehposta()
	{
		// While CONTADOR is below 12, this returns with both flags unchanged, so Update starts
		// this coroutine again on the next frame.
		if(UUssableLink.CONTADOR < 12) { yield break; }
		if(IsGuestPlayer() == false) {
			// Set before the first yield, so Update cannot start a second save while the request
			// is in flight.
			saveingTheSarlangas = true;
			UnityEngine.GameObject player = PlayerController.getPlayer();
			PlayerController pc = player.GetComponent(typeof(PlayerController)) as PlayerController;
			int characterID = pc.characterID;
			global::UnityEngine.Debug.Log("Regular save");
			global::UnityEngine.WWWForm form = new global::UnityEngine.WWWForm();
			form.AddField( "id", RuntimeServices.op_Addition(string.Empty, characterID));
			form.AddField( "userId", RuntimeServices.op_Addition(string.Empty, USER_NAME));
			// Unlike savePlayer_ggpuntocom, the whole record goes in one field with no CHUNK_LIMIT
			// splitting.
			form.AddField( "data", RuntimeServices.op_Addition(string.Empty, save(characterID).getData()));
			IOSARLANGA infext = new IOSARLANGA();
			UTipManager tips = UTipManager.getInstance();
			if(tips){
				cTip[] tip = tips.tips;
				// The (byte) cast keeps only the low eight bits in unchecked C#, so a tip count of
				// 300 would be written as 44.
				infext.writeByte((byte)(tip).Length);
				for(int i = 0;i < (tip).Length; i++) {
					infext.writeBoolean(tip[i].shown);
				}
			}
			else {
				infext.writeByte(0);
			}
			form.AddField("tips", RuntimeServices.op_Addition(string.Empty, infext.getData()));
			IOSARLANGA achievements_data = new IOSARLANGA();
			writeAchievements(achievements_data);
			form.AddField("achs", RuntimeServices.op_Addition(string.Empty, achievements_data.getData()));
			form.AddField("tutorial", RuntimeServices.op_Addition(string.Empty, getTutorials()));
			global::UnityEngine.Debug.Log(RuntimeServices.op_Addition(string.Empty, ((object)form.data) as string));
			global::UnityEngine.WWW streamer = new global::UnityEngine.WWW(RuntimeServices.op_Addition(baseURL, phpSave), form);
			yield return streamer;
			string result_vector = streamer.text;
			if(streamer.error != null){
				global::UnityEngine.Debug.Log(RuntimeServices.op_Addition("NOT OK, ERROR: ", streamer.error));
			}
			else {
				global::UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("OK: ", (result_vector).Length), " -> |"), result_vector), "|"));
				// For a negative characterID, the reply body is parsed as an int and stored on the
				// PlayerController, so later saves send that id. For example, a reply of "57" sets
				// the id to 57.
				if(characterID < 0) {
					pc.characterID = global::UnityScript.Lang.UnityBuiltins.parseInt(result_vector);
				}
			}
			// Both flags are cleared even when streamer.error is set, so a failed request is not
			// retried until savePlayer is called again.
			saveingTheSarlangas = false;
		}
		needToSaveTheSarlangas = false;
	}

	/// <summary>
	/// Serializes the current player into a new IOSARLANGA in a fixed order. The order is: version
	/// int, three type bytes, name, height/hair/skin ints, six portal booleans, quest data, map
	/// type and id, position floats, component data, quickbar links, then the game report.
	/// characterID is only passed on to saveGameReport.
	/// </summary>
	private IOSARLANGA save(int characterID)
	{
		IOSARLANGA file = new IOSARLANGA();
		GameObject player = PlayerController.getPlayer();
		PlayerController pc = player.GetComponent(typeof(PlayerController)) as PlayerController;
		file.writeInt( CURRENT_CHARACTER_VERSION );
		EntityMain mainEntity = player.GetComponent(typeof(EntityMain)) as EntityMain;
		// Casting the entity type values to byte limits each to 0–255 in the stream. load uses the
		// second and third bytes as array indexes.
		file.writeByte((byte)mainEntity.entityType);
		file.writeByte((byte)mainEntity.entitySubType);
		file.writeByte((byte)mainEntity.entitySubSubType);
		// These PlayerController members are read by name through late-bound
		// UnityRuntimeServices.GetProperty, so renaming them breaks this call at run time, not at
		// compile time.
		file.writeString( (string)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(pc, "characterName"), typeof(string)) );
		file.writeInt( RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(pc, "selectedHeight")) );
		file.writeInt( RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(pc, "selectedHair")) );
		file.writeInt( RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(pc, "selectedSkin")) );
		file.writeBoolean( RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(pc, "portalCrypt")) );
		file.writeBoolean( RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(pc, "portalLava")) );
		file.writeBoolean( RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(pc, "portalIce")) );
		file.writeBoolean( RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(pc, "portalSwamp")) );
		file.writeBoolean( RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(pc, "portalScoville")) );
		file.writeBoolean( RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(pc, "portalNewport")) );
		// Each quest entry is written as script id, last quest id, a length-prefixed int array of
		// quest data, then a length-prefixed int array of kill data.
		SaveQuestData[] questDatas = QuestSystem.getSaveQuestData();
		file.writeInt( questDatas.Length );
		for( int i = 0; i < questDatas.Length; i++ ){
			file.writeInt( questDatas[i].scriptId );
			file.writeInt( questDatas[i].lastQuestId );
			file.writeInt( questDatas[i].lastQuestData.Length );
			for( int j = 0; j < questDatas[i].lastQuestData.Length; j++ ) file.writeInt( questDatas[i].lastQuestData[j] );
			file.writeInt( questDatas[i].lastQuestKillData.Length );
			for( int j = 0; j < questDatas[i].lastQuestKillData.Length; j++ ) file.writeInt( questDatas[i].lastQuestKillData[j] );
		}
		// load stores these two ints as savedMap and savedLevel, in this order.
		file.writeInt( QuestSystem.mapType );
		file.writeInt( QuestSystem.mapID );
		file.writeFloat(pc.gameObject.transform.position.x );
		file.writeFloat(pc.gameObject.transform.position.y );
		file.writeFloat(pc.gameObject.transform.position.z );
		// The component layer writes its own section here, and load hands the stream at the same
		// position to components.loadPlayer.
		pc.components.savePlayer( file );
		// Each quickbar link is written as its position, then a tag: -1 for no reference, 0 for an
		// attack, 1 plus a spell id, or 2 plus an item title and icon id.
		global::UnityScript.Lang.Array links = UUssableLink.getLinks();
		file.writeInt( links.length );
		for(int i = 0; i < links.length; i++) {
			object linkObject = links[i];
			if( !(linkObject is UUssableLink) )
        linkObject = RuntimeServices.Coerce(linkObject, typeof(UUssableLink));
			UUssableLink link = (UUssableLink)linkObject;
			Ussable reference = link.getReference();
			file.writeInt( link.getPosition() );

			// The null test comes first, so an empty slot is tagged -1 before isAttack or the
			// Spell type test is reached.
			if( RuntimeServices.EqualityOperator( reference, null ) ) {
				file.writeInt(-1);
			} else if( link.isAttack() ) {
				file.writeInt(0);
			} else if( reference is Spell ) {
				file.writeInt(1);
				file.writeInt( link.getSpellID() );
			} else {
				file.writeInt(2);
				file.writeString( reference.title );
				file.writeInt( ((reference) as Item).iconID );
			}
		}
		// The game report is the last section of the record.
		saveGameReport (pc, file, characterID);
		return file;
	}

	/// <summary>
	/// Rebuilds one character from an encoded record and returns it as an inactive GameObject, or
	/// null when the record is rejected. Each rejection after instantiation destroys the half-built
	/// object first.
	/// </summary>
	public virtual GameObject load(string data)
	{
		IOSARLANGA file = new IOSARLANGA( data );
		// This reader expects an id int ahead of the version int and stores it as characterID.
		int ch = file.readInt();
		int version = file.readInt();
		// With CURRENT_CHARACTER_VERSION at 25, any record above 25 is refused before anything is
		// instantiated.
		if( version > CURRENT_CHARACTER_VERSION ) { return null; }
		int entityType = file.readByte();
		int entitySubType = file.readByte();	
		int entitySubSubType = file.readByte();	
		// Both type bytes must index into players and then into that entry's prefab array, or the
		// record is refused.
		if( entitySubType < 0 || entitySubType >= players.Length ) { return null; }
		if( entitySubSubType < 0 || entitySubSubType >= players[entitySubType].prefab.Length ) { return null; }
		// The object is created at the origin and deactivated at once. The saved position is kept
		// on the controller as savedX, savedY and savedZ rather than applied to the transform.
		GameObject player = global::UnityEngine.Object.Instantiate( players[entitySubType].prefab[entitySubSubType], global::UnityEngine.Vector3.zero, global::UnityEngine.Quaternion.identity ) as GameObject;
		player.active = false;
		PlayerController pc = player.GetComponent(typeof(PlayerController)) as PlayerController;
		pc.characterID = ch;
		RuntimeServices.SetProperty(pc, "characterName", file.readString());
		RuntimeServices.SetProperty(pc, "selectedHeight", file.readInt());
		RuntimeServices.SetProperty(pc, "selectedHair", file.readInt());
		RuntimeServices.SetProperty(pc, "selectedSkin", file.readInt());
		RuntimeServices.SetProperty(pc, "portalCrypt", file.readBoolean());
		RuntimeServices.SetProperty(pc, "portalLava", file.readBoolean());
		RuntimeServices.SetProperty(pc, "portalIce", file.readBoolean());
		// Before version 20, swamp and scoville are forced false. Newport is read only from
		// version 25 on, and below that it is not assigned here.
		if( version >= VERSION_EXPANSION_1 ){
			RuntimeServices.SetProperty(pc, "portalSwamp", file.readBoolean());
			RuntimeServices.SetProperty(pc, "portalScoville", file.readBoolean());
			if( version >= VERSION_ULTIMATE ) { RuntimeServices.SetProperty(pc, "portalNewport", file.readBoolean()); }
		} else {
			RuntimeServices.SetProperty(pc, "portalSwamp", false);
			RuntimeServices.SetProperty(pc, "portalScoville", false);
		}
		int questCount = file.readInt();
		// Every count read from the stream is capped at the input string's length before an array
		// is allocated, so a corrupt count cannot ask for a larger array than the data could hold.
		if( questCount < 0 || questCount > data.Length ) { global::UnityEngine.Object.Destroy( player ); return null; }
		SaveQuestData[] questDatas = new SaveQuestData[ questCount ];
		for( int i = 0; i < questDatas.Length; i++ ){
			questDatas[i] = new SaveQuestData();
			questDatas[i].scriptId = file.readInt();
			questDatas[i].lastQuestId = file.readInt();
			int questDataCount = file.readInt();
			if( questDataCount < 0 || questDataCount > data.Length ) { global::UnityEngine.Object.Destroy( player ); return null; }
			questDatas[i].lastQuestData = new int[ questDataCount ];
			for( int j = 0; j < questDatas[i].lastQuestData.Length; j++ ) questDatas[i].lastQuestData[j] = file.readInt();
			int questKillCount = file.readInt();
			if( questKillCount < 0 || questKillCount > data.Length ) { global::UnityEngine.Object.Destroy( player ); return null; }
			questDatas[i].lastQuestKillData = new int[ questKillCount ];
			for( int j = 0; j < questDatas[i].lastQuestKillData.Length; j++ ) questDatas[i].lastQuestKillData[j] = file.readInt();
		}
		pc.questDatas = questDatas;
		// Mirrors save's QuestSystem.mapType then mapID.
		pc.savedMap = file.readInt();
		pc.savedLevel = file.readInt();
		pc.savedX = file.readFloat();
		pc.savedY = file.readFloat();
		pc.savedZ = file.readFloat();
		pc.components.loadPlayer( file );
		// The quickbar is initialized before any slot is filled, so getQuickbarSlots returns the
		// slots the link entries index into.
		pc.components.inventory.initializeQuickbar();
		int totalAssigment = file.readInt();
		// The loop runs for the stored link count. A negative count runs it zero times.
		for(int i = 0; i < totalAssigment; i++) {
			int position = file.readInt();
			// A position outside the quickbar rejects the whole record.
			if( position < 0 || position >= pc.components.inventory.getQuickbarSlots().Length ) { global::UnityEngine.Object.Destroy( player ); return null; }
			UssableLink slot = pc.components.inventory.getQuickbarSlots()[position];
			int command = file.readInt();
			slot.cmd = command;
			// Tag 0 needs no extra data. Tag -1, which save writes for an empty slot, and any
			// other value fall through every branch and only set cmd.
			if( command == 0 ){
				// do nothing
			} else if( command == 1 ){
				// Tag 1 carries an index into the inventory's spell array, which is bounds-checked
				// before use.
				int spellIndex = file.readInt();
				if( spellIndex < 0 || spellIndex >= pc.components.inventory.spells.Length ) { global::UnityEngine.Object.Destroy( player ); return null; }
				slot.ussableReference = pc.components.inventory.spells[ spellIndex ];
			} else if( command == 2 ){
				Item ussable = new Item();
				ussable.title = file.readString();
				ussable.iconID = file.readInt();
				// The item's picture is looked up from its icon id, and the result is coerced to
				// Texture2D when it is not one already.
				object iconObject = DropSystemScript.getGUIImage( ussable.iconID );
				if( !(iconObject is UnityEngine.Texture2D) )
				  iconObject = RuntimeServices.Coerce(iconObject, typeof(UnityEngine.Texture2D));
				ussable.guiImage = (UnityEngine.Texture2D)iconObject;
				slot.ussableReference = ussable;
			}
		}
		loadGameReport( pc, file );
		return player;
	}	
	/// <summary>
	/// Writes the achievements record as a version int followed by a fixed sequence of booleans and
	/// ints. readAchievements must read the same sequence, and fields added later belong at the end
	/// under a new version check.
	/// </summary>
	public virtual void writeAchievements(IOSARLANGA file)
	{
		AchievementsRecord stats = AchievementController.GetInstance().GetRecord();
		// The couch timer is truncated to a whole number here and then multiplied by 1000. For 5.7
		// this gives 5, which is written as 5000, and readAchievements divides by 1000 to give
		// 5.0.
		var couchTime_ms = (int)stats.couchPotatoeTimePlayingCurrent;
		file.writeInt( CURRENT_ACHIEVEMENT_VERSION );
		file.writeBoolean(stats.classActUnlocked);
		file.writeBoolean(stats.classActKnightPlayed);
		file.writeBoolean(stats.classActThugPlayed);
		file.writeBoolean(stats.classActSorcererPlayed);
		file.writeBoolean(stats.genderNeutralUnlocked);
		file.writeBoolean(stats.genderNeutralMaleHaveWon);
		file.writeBoolean(stats.genderNeutralFemaleHaveWon);
		file.writeBoolean(stats.goldMinerUnlocked);
		file.writeBoolean(stats.goblinVanquisherunlocked);
		file.writeInt(stats.goblinVanquisherGoblinsKilledCurrent);
		file.writeBoolean(stats.pWn3dUnlocked);
		file.writeInt(stats.pWn3dDiedTimesCurrent);
		file.writeBoolean(stats.couchPotatoeUnlocked);
		file.writeInt(couchTime_ms * 1000);
		file.writeBoolean(stats.speedyMcSpeederUnlocked);
		file.writeBoolean(stats.levelUpUnlocked);
		file.writeBoolean(stats.powerpuffGamerUnlocked);
		file.writeBoolean(stats.generousUnlocked);
		file.writeInt(stats.generousPotionsGivedCurrent);
		file.writeBoolean(stats.andThenThereWereNoneUnlocked);
		file.writeBoolean(stats.bossmanUnlocked);
		file.writeInt(stats.bossmanBossesKilledCurrent);
		file.writeBoolean(stats.totallyWorthitUnlocked);
		file.writeInt(stats.totallyWorthitCurrent);
		file.writeBoolean(stats.theBiggerTheyAreUnlocked);
		file.writeInt(stats.theBiggerTheyAreCurrent);
		file.writeBoolean(stats.doWantUnlocked);
		file.writeInt(stats.doWantCurrent);
		file.writeBoolean(stats.harHarUnlocked);
		file.writeInt(stats.harHarCurrent);
		file.writeBoolean(stats.jackOfAllTradesUnlocked);
		file.writeInt(stats.jackOfAllTradesStrengthCurrent);
		file.writeInt(stats.jackOfAllTradesMagicCurrent);
		file.writeInt(stats.jackOfAllTradesRangeCurrent);
		file.writeBoolean(stats.itsLikeDonkeyKongUnlocked);
		file.writeInt(stats.itsLikeDonkeyKongCurrent);
		file.writeBoolean(stats.bullyUnlocked);
		file.writeInt(stats.bullyCurrent);
		file.writeBoolean(stats.silentDungeonUnlocked);
		file.writeBoolean(stats.burningManaUnlocked);
		file.writeInt(stats.burningManaCurrent);
		file.writeBoolean(stats.fallOfTheEldersUnlocked);
		file.writeBoolean(stats.fallOfTheEldersSerpent);
		file.writeBoolean(stats.fallOfTheEldersDragon);
	}
	/// <summary>
	/// Builds a fresh AchievementsRecord and installs it on the controller even when data is null
	/// or empty. In that case the record keeps whatever values AchievementsRecord starts with.
	/// </summary>
	public virtual void readAchievements(string data)
	{
		{
		  AchievementsRecord stats = new AchievementsRecord();
		  global::System.Single couchTime_ms;
			if(!string.IsNullOrEmpty(data)){
				IOSARLANGA file = new IOSARLANGA(data);

			  int version = file.readInt();

				stats.classActUnlocked = file.readBoolean();
				stats.classActKnightPlayed = file.readBoolean();
				stats.classActThugPlayed = file.readBoolean();
				stats.classActSorcererPlayed = file.readBoolean();
				stats.genderNeutralUnlocked = file.readBoolean();
				stats.genderNeutralMaleHaveWon = file.readBoolean();
				stats.genderNeutralFemaleHaveWon = file.readBoolean();
				stats.goldMinerUnlocked = file.readBoolean();
				stats.goblinVanquisherunlocked = file.readBoolean();
				stats.goblinVanquisherGoblinsKilledCurrent = file.readInt();
				stats.pWn3dUnlocked = file.readBoolean();
				stats.pWn3dDiedTimesCurrent = file.readInt();
				stats.couchPotatoeUnlocked = file.readBoolean();
				// The int read here is stored as a float and divided by 1000, reversing the
				// multiplication done in writeAchievements.
				couchTime_ms = file.readInt();
				stats.couchPotatoeTimePlayingCurrent = couchTime_ms / 1000f;
				stats.speedyMcSpeederUnlocked = file.readBoolean();
				stats.levelUpUnlocked = file.readBoolean();
				stats.powerpuffGamerUnlocked = file.readBoolean();
				stats.generousUnlocked = file.readBoolean();
				stats.generousPotionsGivedCurrent = file.readInt();
				stats.andThenThereWereNoneUnlocked = file.readBoolean();
				stats.bossmanUnlocked = file.readBoolean();
				stats.bossmanBossesKilledCurrent = file.readInt();
				stats.totallyWorthitUnlocked = file.readBoolean();
				stats.totallyWorthitCurrent = file.readInt();
				// Records below version 30 end after totallyWorthitCurrent, so the later
				// achievement fields keep their initial values.
				if( version >= VERSION_CONTENT_1 ) {
					stats.theBiggerTheyAreUnlocked = file.readBoolean();
					stats.theBiggerTheyAreCurrent = file.readInt();
					stats.doWantUnlocked = file.readBoolean();
					stats.doWantCurrent = file.readInt();
					stats.harHarUnlocked = file.readBoolean();
					stats.harHarCurrent = file.readInt();
					stats.jackOfAllTradesUnlocked = file.readBoolean();
					stats.jackOfAllTradesStrengthCurrent = file.readInt();
					stats.jackOfAllTradesMagicCurrent = file.readInt();
					stats.jackOfAllTradesRangeCurrent = file.readInt();
					stats.itsLikeDonkeyKongUnlocked = file.readBoolean();
					stats.itsLikeDonkeyKongCurrent = file.readInt();
					stats.bullyUnlocked = file.readBoolean();
					stats.bullyCurrent = file.readInt();
					stats.silentDungeonUnlocked = file.readBoolean();
					stats.burningManaUnlocked = file.readBoolean();
					stats.burningManaCurrent = file.readInt();
					stats.fallOfTheEldersUnlocked = file.readBoolean();
					stats.fallOfTheEldersSerpent = file.readBoolean();
					stats.fallOfTheEldersDragon = file.readBoolean();
				}
			}
			AchievementController.GetInstance().SetRecord( stats );
		}
	}
	/// <summary>
	/// Appends the game report as a run of ints, starting with the report version. loadGameReport
	/// reads them back in exactly this order.
	/// </summary>
	public virtual void saveGameReport(PlayerController pc, IOSARLANGA file, int characterID)
	{
		GameReport gr = pc.gameReport;
		{
			var lastItem = 0;
			// Each writeItem call appends one int. Calls without an index still append their
			// value, so the stream layout depends only on the order of the calls, not on lastItem.
			writeItem( file, characterID, CURRENT_GAMEREPORT_VERSION, lastItem++ );
			writeItem(file, characterID, gr.enemiesDefeatedGoblinArchers, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedGoblins, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedGooblins, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedUndeadGoblins, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTotalGoblins, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedUndreads, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedCharredZombie, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedGhouls, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedCryptOKnights, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTotalGhouls, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedSingingBansheesOfDoom, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedCryingBansheesOfSorrow, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedPsychoBansheesOfHate, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedManiacalBansheesOfDeath, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTotalBanshees, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTrolls, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedMagicalFatties, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedBigFatBowlers, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTotalTrolls, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedCursingDemons, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedDemonsAid, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedRockDemons, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedArchDemons, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTotalDemons, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedOrkishOrcs, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedOrcsShaman, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedOrcsChieftain, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedDreadOrcs, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTotalOrcs, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedGreenDragons, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTotalDragons, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedGlamazons, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedGlamazonsSniper, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedGlamazonsFaery, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedGlamazonians, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTotalGlamazons, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedEvilSnowmen, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedGreatBallsOfFire, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedBallLightning, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTotalGolems, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedBosses, lastItem++);
			writeItem(file, characterID, gr.enemiesDefeatedTotal, lastItem++);
			writeItem(file, characterID, gr.powerCastFirst, lastItem++);
			writeItem(file, characterID, gr.powerCastLeftColumn1, lastItem++);
			writeItem(file, characterID, gr.powerCastRightColumn1, lastItem++);
			writeItem(file, characterID, gr.powerCastLeftColumn2, lastItem++);
			writeItem(file, characterID, gr.powerCastRightColumn2, lastItem++);
			writeItem(file, characterID, gr.powerCastLeftColumn3, lastItem++);
			writeItem(file, characterID, gr.powerCastRightColumn3, lastItem++);
			writeItem(file, characterID, gr.powerCastLeftColumn4, lastItem++);
			writeItem(file, characterID, gr.powerCastRightColumn4, lastItem++);
			writeItem(file, characterID, gr.powerCastLeftColumn5, lastItem++);
			writeItem(file, characterID, gr.powerCastRightColumn5, lastItem++);
			writeItem(file, characterID, gr.powerCastLast, lastItem++);
			writeItem(file, characterID, gr.powerCastMax);
			writeItem(file, characterID, gr.favoritePower, lastItem++);
			writeItem(file, characterID, gr.usedWeaponWithWeaponBat);
			writeItem(file, characterID, gr.usedWeaponWithWeaponSword);
			writeItem(file, characterID, gr.usedWeaponWithWeaponHammer);
			writeItem(file, characterID, gr.usedWeaponWithWeaponAxe);
			writeItem(file, characterID, gr.usedWeaponWithWeaponPistol);
			writeItem(file, characterID, gr.usedWeaponWithWeaponSMG);
			writeItem(file, characterID, gr.usedWeaponWithWeaponShattergun);
			writeItem(file, characterID, gr.usedWeaponWithWeaponWoodStaff);
			writeItem(file, characterID, gr.usedWeaponWithWeaponBladedStaff);
			writeItem(file, characterID, gr.usedWeaponWithWeaponBoneStaff);
			writeItem(file, characterID, gr.usedWeaponMax);
			writeItem(file, characterID, gr.favoriteWeapon, lastItem++);
			writeItem(file, characterID, gr.damageDoneWithWeaponBat, lastItem++);
			writeItem(file, characterID, gr.damageDoneWithWeaponSword, lastItem++);
			writeItem(file, characterID, gr.damageDoneWithWeaponHammer, lastItem++);
			writeItem(file, characterID, gr.damageDoneWithWeaponAxe, lastItem++);
			writeItem(file, characterID, gr.damageDoneWithWeaponPistol, lastItem++);
			writeItem(file, characterID, gr.damageDoneWithWeaponSMG, lastItem++);
			writeItem(file, characterID, gr.damageDoneWithWeaponShattergun, lastItem++);
			writeItem(file, characterID, gr.damageDoneWithWeaponWoodStaff, lastItem++);
			writeItem(file, characterID, gr.damageDoneWithWeaponBladedStaff, lastItem++);
			writeItem(file, characterID, gr.damageDoneWithWeaponBoneStaff, lastItem++);
			writeItem(file, characterID, gr.damageDoneTotal, lastItem++);
			writeItem(file, characterID, gr.itemsBoughtQuantity, lastItem++);
			writeItem(file, characterID, gr.itemsSoldQuantity, lastItem++);
			writeItem(file, characterID, gr.goldGathered, lastItem++);
			writeItem(file, characterID, gr.goldSpent, lastItem++);
			writeItem(file, characterID, gr.goldInWalletMax, lastItem++);
			writeItem(file, characterID, gr.potionsTakenHealth, lastItem++);
			writeItem(file, characterID, gr.potionsTakenMana, lastItem++);
			writeItem(file, characterID, gr.potionsGivenToCompanions, lastItem++);
			writeItem(file, characterID, gr.chestsOpened, lastItem++);
			writeItem(file, characterID, gr.barrelsDestroyed, lastItem++);
			writeItem(file, characterID, gr.portalsUsed, lastItem++);
			writeItem(file, characterID, gr.knockedOutTimes, lastItem++);
			writeItem(file, characterID, gr.timeInGame, lastItem++);
			writeItem(file, characterID, gr.milesWalked, lastItem++);
			writeItem(file, characterID, gr.questsCompleted, lastItem++);
		}
	}
	/// <summary>
	/// Forwards with index -1. Either overload appends exactly one int to the stream.
	/// </summary>
	public virtual void writeItem(IOSARLANGA file, int characterID, int value)
	{
		this.writeItem (file, characterID, value, -1);
	}	
	public virtual void writeItem(IOSARLANGA file, int characterID, int value, int index)
	{
		file.writeInt( value );
	}
	/// <summary>
	/// Reads the report version and then every counter, in the order saveGameReport writes them.
	/// Adding a counter means adding it at the same position in both methods.
	/// </summary>
	public virtual void loadGameReport(PlayerController pc, IOSARLANGA file)
	{
		GameReport gr = pc.gameReport;
		{
			int version = file.readInt();
			gr.enemiesDefeatedGoblinArchers = file.readInt();
			gr.enemiesDefeatedGoblins = file.readInt();
			gr.enemiesDefeatedGooblins = file.readInt();
			gr.enemiesDefeatedUndeadGoblins = file.readInt();
			gr.enemiesDefeatedTotalGoblins = file.readInt();
			gr.enemiesDefeatedUndreads = file.readInt();
			gr.enemiesDefeatedCharredZombie = file.readInt();
			gr.enemiesDefeatedGhouls = file.readInt();
			gr.enemiesDefeatedCryptOKnights = file.readInt();
			gr.enemiesDefeatedTotalGhouls = file.readInt();
			gr.enemiesDefeatedSingingBansheesOfDoom = file.readInt();
			gr.enemiesDefeatedCryingBansheesOfSorrow = file.readInt();
			gr.enemiesDefeatedPsychoBansheesOfHate = file.readInt();
			gr.enemiesDefeatedManiacalBansheesOfDeath = file.readInt();
			gr.enemiesDefeatedTotalBanshees = file.readInt();
			gr.enemiesDefeatedTrolls = file.readInt();
			gr.enemiesDefeatedMagicalFatties = file.readInt();
			gr.enemiesDefeatedBigFatBowlers = file.readInt();
			gr.enemiesDefeatedTotalTrolls = file.readInt();
			gr.enemiesDefeatedCursingDemons = file.readInt();
			gr.enemiesDefeatedDemonsAid = file.readInt();
			gr.enemiesDefeatedRockDemons = file.readInt();
			gr.enemiesDefeatedArchDemons = file.readInt();
			gr.enemiesDefeatedTotalDemons = file.readInt();
			gr.enemiesDefeatedOrkishOrcs = file.readInt();
			gr.enemiesDefeatedOrcsShaman = file.readInt();
			gr.enemiesDefeatedOrcsChieftain = file.readInt();
			gr.enemiesDefeatedDreadOrcs = file.readInt();
			gr.enemiesDefeatedTotalOrcs = file.readInt();
			gr.enemiesDefeatedGreenDragons = file.readInt();
			gr.enemiesDefeatedTotalDragons = file.readInt();
			gr.enemiesDefeatedGlamazons = file.readInt();
			gr.enemiesDefeatedGlamazonsSniper = file.readInt();
			gr.enemiesDefeatedGlamazonsFaery = file.readInt();
			gr.enemiesDefeatedGlamazonians = file.readInt();
			gr.enemiesDefeatedTotalGlamazons = file.readInt();
			gr.enemiesDefeatedEvilSnowmen = file.readInt();
			gr.enemiesDefeatedGreatBallsOfFire = file.readInt();
			gr.enemiesDefeatedBallLightning = file.readInt();
			gr.enemiesDefeatedTotalGolems = file.readInt();
			gr.enemiesDefeatedBosses = file.readInt();
			gr.enemiesDefeatedTotal = file.readInt();
			gr.powerCastFirst = file.readInt();
			gr.powerCastLeftColumn1 = file.readInt();
			gr.powerCastRightColumn1 = file.readInt();
			gr.powerCastLeftColumn2 = file.readInt();
			gr.powerCastRightColumn2 = file.readInt();
			gr.powerCastLeftColumn3 = file.readInt();
			gr.powerCastRightColumn3 = file.readInt();
			gr.powerCastLeftColumn4 = file.readInt();
			gr.powerCastRightColumn4 = file.readInt();
			gr.powerCastLeftColumn5 = file.readInt();
			gr.powerCastRightColumn5 = file.readInt();
			gr.powerCastLast = file.readInt();
			gr.powerCastMax = file.readInt();
			gr.favoritePower = file.readInt();
			gr.usedWeaponWithWeaponBat = file.readInt();
			gr.usedWeaponWithWeaponSword = file.readInt();
			gr.usedWeaponWithWeaponHammer = file.readInt();
			gr.usedWeaponWithWeaponAxe = file.readInt();
			gr.usedWeaponWithWeaponPistol = file.readInt();
			gr.usedWeaponWithWeaponSMG = file.readInt();
			gr.usedWeaponWithWeaponShattergun = file.readInt();
			gr.usedWeaponWithWeaponWoodStaff = file.readInt();
			gr.usedWeaponWithWeaponBladedStaff = file.readInt();
			gr.usedWeaponWithWeaponBoneStaff = file.readInt();
			gr.usedWeaponMax = file.readInt();
			gr.favoriteWeapon = file.readInt();
			gr.damageDoneWithWeaponBat = file.readInt();
			gr.damageDoneWithWeaponSword = file.readInt();
			gr.damageDoneWithWeaponHammer = file.readInt();
			gr.damageDoneWithWeaponAxe = file.readInt();
			gr.damageDoneWithWeaponPistol = file.readInt();
			gr.damageDoneWithWeaponSMG = file.readInt();
			gr.damageDoneWithWeaponShattergun = file.readInt();
			gr.damageDoneWithWeaponWoodStaff = file.readInt();
			gr.damageDoneWithWeaponBladedStaff = file.readInt();
			gr.damageDoneWithWeaponBoneStaff = file.readInt();
			gr.damageDoneTotal = file.readInt();
			gr.itemsBoughtQuantity = file.readInt();
			gr.itemsSoldQuantity = file.readInt();
			gr.goldGathered = file.readInt();
			gr.goldSpent = file.readInt();
			gr.goldInWalletMax = file.readInt();
			gr.potionsTakenHealth = file.readInt();
			gr.potionsTakenMana = file.readInt();
			gr.potionsGivenToCompanions = file.readInt();
			gr.chestsOpened = file.readInt();
			gr.barrelsDestroyed = file.readInt();
			gr.portalsUsed = file.readInt();
			gr.knockedOutTimes = file.readInt();
			gr.timeInGame = file.readInt();
			gr.milesWalked = file.readInt();
			gr.questsCompleted = file.readInt();
		}
	}
	/// <summary>
	/// int.Parse with the invariant culture throws FormatException for text that is not an integer,
	/// including an empty third part of the load reply.
	/// </summary>
	public virtual void loadTutorials(string data)
	{
		setTutorials( int.Parse( data, global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat ) );
	}
	/// <summary>
	/// Packs nine QuestSystem tutorial flags into bits 0–8. For example, active, welcome and combat
	/// give 1 + 2 + 16 = 19.
	/// </summary>
	public virtual int getTutorials()
	{
		int result = 0;
		if( QuestSystem.tutorialActive ) result |= (1 << 0); // 1
		if( QuestSystem.tutorialTipWelcome ) result |= (1 << 1); // 2
		if( QuestSystem.tutorialTipTalk ) result |= (1 << 2); // 4
		if( QuestSystem.tutorialTipQuestlog ) result |= (1 << 3); // 8
		if( QuestSystem.tutorialTipCombat ) result |= (1 << 4); // 16
		if( QuestSystem.tutorialTipHit ) result |= (1 << 5); // 32
		if( QuestSystem.tutorialTipItem ) result |= (1 << 6); // 64
		if( QuestSystem.tutorialTipQuickbar ) result |= (1 << 7); // 128
		if( QuestSystem.tutorialTipLevelup ) result |= (1 << 8); // 256
		return result;
	}
	/// <summary>
	/// Unpacks the bits written by getTutorials. setTutorials(19) sets active, welcome and combat
	/// and clears the other six, and bits above 8 are ignored.
	/// </summary>
	public virtual void setTutorials(int value)
	{
		QuestSystem.tutorialActive = (value & (1 << 0)) != 0;
		QuestSystem.tutorialTipWelcome = (value & (1 << 1)) != 0;
		QuestSystem.tutorialTipTalk = (value & (1 << 2)) != 0;
		QuestSystem.tutorialTipQuestlog = (value & (1 << 3)) != 0;
		QuestSystem.tutorialTipCombat = (value & (1 << 4)) != 0;
		QuestSystem.tutorialTipHit = (value & (1 << 5)) != 0;
		QuestSystem.tutorialTipItem = (value & (1 << 6)) != 0;
		QuestSystem.tutorialTipQuickbar = (value & (1 << 7)) != 0;
		QuestSystem.tutorialTipLevelup = (value & (1 << 8)) != 0;
	}
}
