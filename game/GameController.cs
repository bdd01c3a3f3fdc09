/*
 * Keeps one persistent controller that holds the WebAssetsManager registration. Awake registers
 * the first instance's manager, while later copies deactivate and destroy themselves. Update
 * registers the manager again if it is missing and advances download progress every frame, and
 * quitting unloads all assets.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GameController : MonoBehaviour
{
	[NonSerialized]
	public static GameController singleInstance;
	public bool debugMode;
	public bool isUnique;
	
	
	public WebAssetsManager webAssetManager = null;
	public LoginChecker login;
	
	public static GameController Get ()
	{
		return singleInstance;
	}
	
	public virtual void Update ()
	{
		if (!singleInstance && isUnique)
		{
			singleInstance = this;
		}
		
		if (isUnique && WebAssetsManager.Get() == null && webAssetManager != null)
		{
			WebAssetsManager.Set(webAssetManager);
		}
		
		WebAssetsManager.Get().UpdateDownloadProgress();
		WebAssetsManager.Get().GetDownloadProgress();
	}
	
	public virtual void Awake ()
	{
		WebAssetsManager tempWAM = WebAssetsManager.Get();
		if (tempWAM == null)
		{
			WebAssetsManager.Set(webAssetManager);
			isUnique = true;
			singleInstance = this;
		}
		else
		{
			// Deactivating before Destroy stops the duplicate from running Update for the rest of
			// the frame.
			gameObject.active = false;
			isUnique = false;
			Destroy(gameObject);
		}
	}
	
	public virtual void OnApplicationQuit ()
	{
		webAssetManager.UnloadAllAssets();
	}
}
