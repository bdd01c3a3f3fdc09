/*
 * Holds an inspector-set array of item prefabs and exposes the most recently started instance
 * through static Get(), which is null before Start.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemFactory : MonoBehaviour
{
    public GameObject[] items = null;
    [NonSerialized]
    public static ItemFactory self = null;

    public static ItemFactory Get()
    {
        return ItemFactory.self;
    }

    public virtual void Start()
    {
        ItemFactory.self = this;
    }

    public virtual void Update()
    {
    }
}
