/*
 * Keeps one active manager and a fixed-size table of registered GUI objects. Copies that wake
 * after the first disable themselves. registerChild fills the first empty slot, and
 * unregisterChild clears the first slot holding the object.
 */
using System;
using UnityEngine;

[Serializable]
public class UGUIManager : MonoBehaviour
{
	[NonSerialized]
	private static UGUIManager instance;

	public UGUIObject[] updateList;

	private object numGuiRegistered;

	public int maxGuiToRegister;

	public UGUIManager()
	{
		maxGuiToRegister = 50;
	}

	public static UGUIManager Get()
	{
		return instance;
	}

	public virtual void Awake()
	{
		if (instance == null)
		{
			instance = this;
			updateList = new UGUIObject[maxGuiToRegister];
			numGuiRegistered = 0;
		}
		else
		{
			enabled = false;
		}
	}

	/// <summary>
	/// When all maxGuiToRegister slots are taken, the object is not registered. The same object can
	/// be registered twice.
	/// </summary>
	public virtual void registerChild(UGUIObject guio)
	{
		for (int i = 0; i < maxGuiToRegister; i++)
		{
			if (updateList[i] == null)
			{
				updateList[i] = guio;
				break;
			}
		}
	}

	public virtual void unregisterChild(UGUIObject guio)
	{
		for (int i = 0; i < maxGuiToRegister; i++)
		{
			if (updateList[i] == guio)
			{
				updateList[i] = null;
				break;
			}
		}
	}

	public virtual void Update()
	{
		// Takes over as the shared instance if none is recorded or the recorded one has been
		// destroyed.
		if (instance == null)
		{
			instance = this;
		}
	}
}
