/*
 * Audio resource that downloads only with a url and when not already finished, and counts as ready
 * once progress passes 0.15, before the download completes. UpdateDownloadProgress stores that
 * readiness in ready before the base completion check runs.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebAudio : WebResource {
	public bool ready;

	public WebAudio() : base(AssetType.ASSETTYPE_AUDIO) {
	}

	//------------------------
	public override void StartDownloading() {
		if (url != string.Empty && !alreadyDownloaded)
			base.StartDownloading();
	}

	//------------------------
	public override bool IsReady() {
		return GetProgress() > 0.15f;
	}

	//------------------------
	public override bool UpdateDownloadProgress() {
		ready = IsReady();
		return base.UpdateDownloadProgress();
	}

	//------------------------
	public virtual AudioClip GetClip() {
		return GetResource().GetAudioClip();
	}

	//------------------------
	public override void OnLoaded() {
		Debug.Log("WebAudio::OnLOADED");
	}
}
