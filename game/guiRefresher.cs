using System;
using UnityEngine;

/// <summary>
/// Shows the quest texts and tutorial images of the quest scripts; a click on a button inside
/// either box closes it, which the scripts wait for.
/// </summary>
[Serializable]
public class guiRefresher : MonoBehaviour
{
	[NonSerialized] private static guiRefresher self;
	public ULabel questText;
	public USprite tutorialContainer;
	public USprite signGameContainer;

	public static guiRefresher getGuiRefresher() { return self; }

	public virtual void Awake()
	{
		self = this;
	}

	public static void showQuestText(string text)
	{
		self.questText.setText(text);
		self.questText.parent.gameObject.active = true;
	}

	public static void showTutorial(Texture tutorial)
	{
		self.tutorialContainer.setTexture(tutorial);
		self.tutorialContainer.gameObject.active = true;
	}

	public virtual void OnClick(UGUIObject obj)
	{
		if (obj.transform.IsChildOf(questText.parent.transform)) questText.parent.gameObject.active = false;
		if (obj.transform.IsChildOf(tutorialContainer.transform)) tutorialContainer.gameObject.active = false;
	}
}
