/*
 * Groups three music entries, named intro, loop and ambient, as one serializable set.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class WorldMusic
{
    public MusicLibrary intro;
    public MusicLibrary loop;
    public MusicLibrary ambient;
}
