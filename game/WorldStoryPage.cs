/*
 * A story page that plays a sound, shows its dialog and can teleport to the next world when the
 * player comes within pickupDistance horizontally. When autoActivateOnEnterLevel is set, this
 * happens on the first eligible frame. The page is flagged in Persistance by its start position,
 * so a page already collected is destroyed on start.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class WorldStoryPage : MonoBehaviour
{
	public float pickupDistance;
	private Vector3 originalPos;
	public bool autoActivateOnEnterLevel;
	public SoundLibrary soundOnPick;
	public DialogTexts[] dialog;
	public bool teleportsToNextWorld;
	private  bool shouldDestroy;
	private  int dialogFixTimer;

	public WorldStoryPage()
	{
pickupDistance = 0.3f;
dialogFixTimer = 10;
}
public virtual void  Start()
{
originalPos = transform.position;
// Destroy is deferred, so shouldDestroy stops Update from picking up this already collected page.
if (Persistance.Get().ReportEntity(originalPos)) 
{
    shouldDestroy = true;
    GameObject.Destroy(gameObject);
}
if (autoActivateOnEnterLevel) 
{
    // Auto-activated pages are lifted to a height of 1000; they still fire, because activation
    // doesn't depend on distance.
    int level = 1000;
    Vector3 V6 = transform.position;
    V6.y = level;
    transform.position = V6;
}
}
public virtual void  Update()
{
// Nothing happens for the first 10 Update calls.
if (dialogFixTimer > 0)
{
    dialogFixTimer--;
    return;
}
if (shouldDestroy) return;
// Waits while the loader screen is enabled or no GUIRefresh exists, since PickUp shows its dialog
// through GUIRefresh.
if (ULoaderScreen.Get() && ULoaderScreen.Get().enabled || !GUIRefresh.Get()) return;
PlayerController player = PlayerController.GetPlayerRef();
Vector3 p = player.transform.position;
Vector3 V1 = new Vector3(p.x, 0, p.z) - new Vector3(transform.position.x, 0, transform.position.z);
float distance = V1.magnitude;
if (distance < pickupDistance || autoActivateOnEnterLevel) PickUp();
}
public virtual void  PickUp()
{
AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnPick);
GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PICKUP, Quaternion.identity, new Vector3(0.0f, 0.5f, 0.0f), this.transform.position);
Persistance.Get().FlagEntity(originalPos);
// In DEV_MODE the dialog is skipped unless the page teleports.
if (!Persistance.DEV_MODE || teleportsToNextWorld) GUIRefresh.Get().ShowDialog(dialog);
if (teleportsToNextWorld) GUIRefresh.Get().TeleportToNextWorld();
GameObject.Destroy(gameObject);
}
}
