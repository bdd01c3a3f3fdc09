/*
 * On Awake, disables each listed script and deactivates each listed GameObject; when self is true
 * it also deactivates its own GameObject and disables itself. Main does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class AutoDisable : MonoBehaviour
{
    public MonoBehaviour[] scripts;
    public GameObject[] gameObjects;

    public bool self = false;
    public AutoDisable() : base()
    {
    }
    public virtual void Awake()
    {
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].enabled = false;
        }

        for (int i = 0; i < gameObjects.Length; i++)
        {
            gameObjects[i].active = false;
        }

        if (self == true)
        {
            gameObject.active = false;
            enabled = false;
        }
    }
    public virtual void Main()
    {
    }
}
