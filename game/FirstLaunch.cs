/*
 * Startup step that sets the server paths and then moves on to the first scene. Start installs
 * browser focus and blur handlers, then either reads a key=value config file through loadPaths or
 * applies the default paths directly; both routes end with pathsLoaded set to true. Update then
 * counts sarlanga down and starts the first scene as a guest unless the guest button already did
 * so. alreadyStarted, set in LoadNextScene, keeps that start from happening twice.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections;

// Final del intro
[System.Serializable]
public class FirstLaunch : MonoBehaviour
{
	public bool isWebVersion = true;
	public UMoviePlayer movieIntro;
	public string configFileName;
	
	bool alreadyStarted = false;
	public string FirstSceneToLoad;
	
	public string defaultPersistenceURL = "http://game.example/api/";
	public string defaultDataBaseURL = "http://game.example/nfeditor/api/api.php";
	public string defaultAssetsURL = "http://game.example/Assets/";
	
	
	public bool pathsLoaded = false;
	
	public UGUI GuestLandingPage;
	
	private int sarlanga = 2;
	
	public virtual void Start ()
	{
		// Defines page functions that send BrowserFocus and BrowserBlur messages to a WEBCONNECTOR
		// object, then attaches them to the window's focus and blur events.
		Application.ExternalEval("function onfoc(){GetUnity().SendMessage('WEBCONNECTOR','BrowserFocus','...');}");
		Application.ExternalEval("function onblr(){GetUnity().SendMessage('WEBCONNECTOR','BrowserBlur','...');}");
		Application.ExternalEval("window.onfocus=onfoc;");
		Application.ExternalEval("window.onblur=onblr;");
		
		alreadyStarted = false;
		
		// An empty or unset scene name falls back to Menu.
		if (FirstSceneToLoad == null || FirstSceneToLoad == string.Empty)
		{
			FirstSceneToLoad = "Menu";
		}
		
		if (isWebVersion)
		{
			pathsLoaded = false;
			StartCoroutine( loadPaths() );
		}
		else
		{
			Persistance.hostURL = defaultPersistenceURL;
			Persistenciator.baseURL = defaultPersistenceURL;
			DropSystemScript.databaseHost = defaultDataBaseURL;
			WebAssetsManager.Get().hostUrl = defaultAssetsURL;
			
			pathsLoaded = true;
		}
	}
	
	public virtual void LoadNextScene()
	{
		WebAssetsManager.Get().DownloadAndStartNextScene (FirstSceneToLoad, 0);
		
		alreadyStarted = true;
		
		GameController.Get().login.FirstLaunch = null;
	}
	
	public virtual void OnClick (UGUIObject obj)
	{
		if(obj.getName() == "btnLogin") {
			Application.ExternalCall("AchievementModule.onOpenWindow","login");
		}
		else if(obj.getName() == "btnGuest" && pathsLoaded) {
			Persistance.Get().ManualStart();
			LoadNextScene();
			GuestLandingPage.dispatchChildEvents = false;
		}
	}
	
	public virtual void Update()
	{
		if ((pathsLoaded) && (!alreadyStarted) && (WebAssetsManager.Get() != null))
		{
			// Counts only frames in which paths are ready and the asset manager exists. Starting
			// from 2, the automatic guest start fires on the second such frame.
			sarlanga--;
		}
		
		if(sarlanga <= 0 && !alreadyStarted) {
			Persistance.Get().ManualStart();
			LoadNextScene();
			GuestLandingPage.dispatchChildEvents = false;
		}
	}
	
	private void loadCredits ()
	{
	}

	IEnumerator loadPaths ()
	{
		bool readSomeParams = false;
		
		if (Application.isEditor)
		{
			// In the editor, the config is read from paths.txt in the project data folder instead
			// of configFileName.
			configFileName =  "file://" + Application.dataPath + "/paths.txt";
		}
		
		WWW configRequest = new WWW (configFileName);
		yield return configRequest;
		
		if (configRequest != null)
		{
			if (configRequest.error == null)
			{
				string strPaths = configRequest.text;
				string[] lines = (strPaths.Length)==0 ? new string[0] : strPaths.Split("\n"[0]);
				foreach(string line in lines)
				{
					processLine(line);
				}
				readSomeParams = true;
			}
			else
			{
				pathsLoaded = true;
			}
		}
		else
		{
			pathsLoaded = true;
		}
		
		// Defaults are applied only when the request failed. A readable file that sets only some
		// keys leaves the other paths as they were.
		if (!readSomeParams)
		{
			Persistance.hostURL = defaultPersistenceURL;
			Persistenciator.baseURL = defaultPersistenceURL;
			DropSystemScript.databaseHost = defaultDataBaseURL;
			WebAssetsManager.Get().hostUrl = defaultAssetsURL;
		}
		
		
		pathsLoaded = true; // continue starting anyway
		
		loadCredits();
	}
	
	void processLine (string line)
	{
		// Spaces are stripped everywhere, so "AssetsPath = x" becomes "AssetsPath=x". Only the
		// text between the first and second '=' is used as the value, and unknown keys are
		// ignored.
		line = trim (line);
		line = line.Replace ("\n", string.Empty).Replace("\r", string.Empty);
		if (line.Length < 1)
		{return;}
		string[] keyValue = line.Split("="[0]);
		if (keyValue.Length < 2)
		{return;}
		string value = keyValue[1];
		if(keyValue[0]=="PersistencePath")
		{
			Persistance.hostURL = value;
			Persistenciator.baseURL = value;
			Debug.Log("Set: Persistenciator.baseURL = "+value);
		}
		else if(keyValue[0]=="ItemsPath")
		{
			DropSystemScript.databaseHost = value;
			Debug.Log("Set: DropSystemScript.databaseHost = "+value);
		}
		else if(keyValue[0]=="AssetsPath")
		{
			WebAssetsManager.Get().hostUrl = value;
			Debug.Log("Set: WebAssetsManager.hostURL = "+value);
		}
	}
	
	public virtual  string  trim(string str)
	{
		return Regex.Replace(str, " ", string.Empty);
	}
}
