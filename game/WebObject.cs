/*
 * Object resource that downloads only with a non-empty url. Once loaded into a linked parent, it
 * instantiates the downloaded prefab, keeps only the child named ObjectWanted at zero local
 * position, and attaches the instance under linkedObject.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebObject : WebResource {
	public GameObject linkedObject;
	public string ObjectWanted;

	public WebObject() : base(AssetType.ASSETTYPE_OBJECT) {
	}

	//------------------------
	public override void StartDownloading() {
		if (url != string.Empty)
			base.StartDownloading();
	}

	//------------------------
	public override void OnLoaded() {
		if (linkedObject) {
			GameObject prefab = (GameObject)GetResource().GetObject();
			// Set around the instantiate and cleanup so WebBasedCharacter.Update returns early
			// meanwhile.
			WebBasedCharacter.holdMeSucker = true;
			GameObject instance = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
			foreach (Transform child in instance.gameObject.transform) {
				if (child.name != ObjectWanted)
					Object.Destroy(child.gameObject);
				else
					child.transform.localPosition = Vector3.zero;
			}
			WebBasedCharacter.holdMeSucker = false;
			instance.transform.parent = linkedObject.transform;
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localRotation = Quaternion.identity;
			instance.SetActiveRecursively(true);
		}
	}
}
