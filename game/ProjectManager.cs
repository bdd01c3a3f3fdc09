/*
 * Holds project-wide settings; the name defaults to LevelUpZero. Start sets the static instance
 * returned by Get, which is null until then.
 */
using System;
using UnityEngine;

[Serializable]
public class ProjectManager : MonoBehaviour
{
	[NonSerialized]
	public static ProjectManager instance;

	public ProjectName projectName;

	public bool barbarianEnabled;

	public bool expansionQuest1;

	public bool expansionQuest2;

	public ProjectManager()
	{
		projectName = ProjectName.LevelUpZero;
	}

	public static ProjectManager Get()
	{
		return instance;
	}

	public virtual void Start()
	{
		instance = this;
	}
}
