using System;
using UnityEngine;

/// <summary>
/// Lines a character says on air (a text above its head) on some event: each try speaks with
/// the given chances, never twice within the cooldown. Texts are keys for TextManager.
/// </summary>
[Serializable]
public class TalkOnAirSystem
{
	public string[] texts;
	public float chances = 100;
	public float cooldown = 5;
	public float showingDuration = 2;
	public Color color = Color.white;
	private float nextTalkTime;

	public virtual void Start()
	{
		nextTalkTime = 0;
	}

	public virtual void CheckAndTalk(GameObject talker)
	{
		if (texts == null || texts.Length == 0 || Time.time < nextTalkTime || !SymeriaUtils.PercentChancesAcert(chances))
			return;
		nextTalkTime = Time.time + cooldown;
		EntityMain entityMain = (EntityMain)talker.GetComponent(typeof(EntityMain));
		string line = TextManager.Get().Text(texts[UnityEngine.Random.Range(0, texts.Length)]);
		entityMain.DropText(line, FeedbackTextType.DIALOGUE, entityMain.GetCharacterReference(CharacterRefference.FEEDBACK_START_LOCATION).position, 1, showingDuration, 1, color.r, color.g, color.b, talker);
	}
}
