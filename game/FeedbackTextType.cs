/*
 * Two feedback text kinds: DIALOGUE is 0 and GAME_RESULT is 1.
 */
using System;

[Serializable]
public enum FeedbackTextType
{
	DIALOGUE = 0,
	GAME_RESULT = 1,
}
