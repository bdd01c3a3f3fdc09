/*
 * Registers myPlayer with PlayerController in Awake, before scene Start methods run.
 */
using System;

[Serializable]
public class gameGUISymeriaTestHelper : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject myPlayer;

    public virtual void Awake()
    {
        PlayerController.setPlayer(myPlayer);
    }
}
