/*
 * Each Show method checks its flag, sets it, then passes the matching texture to
 * guiRefresher.showTutorial, so a tip appears only while its flag is false; callers reach the
 * component through the static Get.
 */
using UnityEngine;

/// <summary>
/// The gameplay tips (moving, swapping heroes, attacking, gold, keys, enchiridion pages, level
/// up), each shown once through the GUI's tutorial panel. The *Shown flags are saved by
/// Persistance.
/// </summary>
[System.Serializable]
public class Tutorial : MonoBehaviour {
	public Texture movementTip;
	public Texture swapTip;
	public Texture attackTip;
	public Texture goldTip;
	public Texture keysTip;
	public Texture enchidrionTip;
	public Texture levelupTip;

	public bool movementShown;
	public bool swapShown;
	public bool attackShown;
	public bool goldShown;
	public bool keysShown;
	public bool enchidrionShown;
	public bool npcShown;
	public bool levelupShown;

	/// <summary>
	/// Static, so every caller shares one component: the one whose Awake ran last.
	/// </summary>
	[System.NonSerialized]
	private static Tutorial self;

	/// <summary>
	/// Returns null until an Awake has run.
	/// </summary>
	public static Tutorial Get(){
		return self;
	}

	public virtual void Awake(){
		self = this;
	}

	/// <summary>
	/// The flag is set before the panel is shown, so a flag already true, for example restored from
	/// a save, suppresses the tip.
	/// </summary>
	public virtual void ShowMovement(){ if(!movementShown){ movementShown = true; guiRefresher.showTutorial(movementTip); } }

	public virtual void ShowSwap(){ if(!swapShown){ swapShown = true; guiRefresher.showTutorial(swapTip); } }

	public virtual void ShowAttack(){ if(!attackShown){ attackShown = true; guiRefresher.showTutorial(attackTip); } }

	public virtual void ShowGold(){ if(!goldShown){ goldShown = true; guiRefresher.showTutorial(goldTip); } }

	public virtual void ShowKeys(){ if(!keysShown){ keysShown = true; guiRefresher.showTutorial(keysTip); } }

	public virtual void ShowEnchidrion(){ if(!enchidrionShown){ enchidrionShown = true; guiRefresher.showTutorial(enchidrionTip); } }

	public virtual void ShowLevelup(){ if(!levelupShown){ levelupShown = true; guiRefresher.showTutorial(levelupTip); } }
}
