/*
 * Optional effect a container sends when it pops open, if on.
 */
using System;
using UnityEngine;
[System.Serializable]
public class ContainerEffect

{
    public bool on  = false;
    public Effect properties = null;
}
