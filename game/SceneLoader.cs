/*
 * Runs the loading screen for the next scene. Start picks a background by world name and a random
 * tip, and clears done only when a scene name is set. While done is false, Update polls
 * WebAssetsManager each frame to show progress, success or failure. OnClick shows the GUI again
 * and switches to the next scene.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SceneLoader : MonoBehaviour
{
	public ULabel labelProgress;

	public ULabel labelProgressShadow;

	private bool done;

	private float progress;

	public USprite progressBar;

	public UGUI loaderGui;

	public USprite backgroundImageRef;

	public Texture[] backTextureList;

	public string[] tips;

	public ULabel tipLabel;

	public virtual void Start()
	{
		done = true;
		int backgroundIndex = 0;
		// A missing manager or scene name becomes empty, which keeps background 0.
		string nextSceneName = (WebAssetsManager.Get() != null ? WebAssetsManager.Get().GetNextSceneName() : null) ?? string.Empty;
		if (nextSceneName.Contains("Garden"))
		{
			backgroundIndex = 0;
		}
		else if (nextSceneName.Contains("Fire"))
		{
			backgroundIndex = 1;
		}
		else if (nextSceneName.Contains("Dead"))
		{
			backgroundIndex = 2;
		}
		backgroundImageRef.setTexture(backTextureList[backgroundIndex]);
		if (Extensions.get_length(tips) != 0)
		{
			// Random.value lies in 0 to 1 and is scaled by length minus 1: with 4 tips the index
			// is 0 to 2, and 3 only when value is exactly 1.
			int tipIndex = (int)(UnityEngine.Random.value * (Extensions.get_length(tips) - 1));
			if (Extensions.get_length(tips) > 0)
			{
				tipLabel.setText(TextManager.Get().Text(tips[tipIndex]));
			}
		}
		if (WebAssetsManager.Get() != null)
		{
			string nextSceneName2 = WebAssetsManager.Get().GetNextSceneName();
			if (!string.IsNullOrEmpty(nextSceneName2))
			{
				setProgressText("Conecting to Server...");
				done = false;
			}
			else
			{
				setProgressText("No Scene defined to load.");
			}
		}
		else
		{
			setProgressText("Error! El manager no esta correctamente iniciado.");
		}
	}

	public virtual void Update()
	{
		if (loaderGui != null)
		{
			loaderGui.enabled = true;
			// Keeps the GUI width in step with the screen against a base of 900 pixels, dividing
			// out rootScale: with rootScale.x 1, an 1800-wide screen gives 2.
			float scaleX = 1 / loaderGui.rootScale.x * (Screen.width / 900f);
			Vector3 localScale = loaderGui.transform.localScale;
			localScale.x = scaleX;
			loaderGui.transform.localScale = localScale;
		}
		if (!done)
		{
			// Hides the main GUI root while the download runs.
			if (UGUI.root != null)
			{
				UGUI.root.enabled = false;
			}
			if (WebAssetsManager.Get().IsDownloading())
			{
				// Turns progress into a whole percentage: 0.456 gives 45.
				progress = UnityBuiltins.parseInt(WebAssetsManager.Get().GetDownloadProgress() * 100f);
				setProgressText(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Loading... ", progress), "%"));
				progressBar.sprite.percentage = progress;
			}
			else if (WebAssetsManager.Get().IsDownloadOK())
			{
				done = true;
				// Shows the main GUI root again once the download has finished.
				if ((bool)UGUI.root && UGUI.root != null)
				{
					UGUI.root.enabled = true;
				}
				setProgressText("Launching!");
			}
			else
			{
				// Any state that is neither downloading nor OK counts as failure, and polling
				// stops.
				setProgressText("Unable to reach the server or download error.");
				done = true;
			}
		}
	}

	public virtual void setProgressText(string _text)
	{
		labelProgress.setText(_text);
		labelProgressShadow.setText(_text);
	}

	/// <summary>
	/// Changes scene without checking whether the download has finished.
	/// </summary>
	public virtual void OnClick(UGUIObject obj)
	{
		if ((bool)UGUI.root && UGUI.root != null)
		{
			UGUI.root.enabled = true;
		}
		setProgressText("Launching!");
		WebAssetsManager.Get().ChangeToNextScene();
	}
}
