/*
 * MonoBehaviour whose constructor, Start and Main have empty bodies.
 */
using System;
using UnityEngine;

[Serializable]
public class VillageStart : MonoBehaviour
{
    public VillageStart() : base()
    {
    }
    public virtual void Start()
    {
    }
    public virtual void Main()
    {
    }
}
