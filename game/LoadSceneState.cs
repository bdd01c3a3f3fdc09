/*
 * Ten scene-load steps, 0 to 9, ordered from SCENE_RUN through fades, downloading and
 * initialization to INFINITE_VOID.
 */
using System;

[Serializable]
public enum LoadSceneState
{
	SCENE_RUN = 0,
	FADE_OUT_TO_LOAD_SCREEN = 1,
	FADE_IN_TO_LOAD_SCREEN = 2,
	DOWNLOADING_SCENE = 3,
	WAIT_FOR_MORE = 4,
	READY = 5,
	FADE_OUT_TO_NEXT_SCENE = 6,
	NEW_SCENE_INITIALIZATION = 7,
	FADE_IN_TO_NEXT_SCENE = 8,
	INFINITE_VOID = 9,
}
