/*
 * Drifts the texture of the mesh renderer's first material along a slow looping path, one small
 * step each frame.
 */
using System;
using UnityEngine;

[Serializable]
public class BackPlane : MonoBehaviour
{
	public Material material;

	public float angle1;

	public float angle2;

	public virtual void Start()
	{
		material = ((MeshRenderer)GetComponent(typeof(MeshRenderer))).materials[0];
	}

	public virtual void Update()
	{
		angle1 += 0.0044f;
		angle2 += 0.0023f;
		// The offset stays within ±0.05 in x and ±0.2 in y.
		material.mainTextureOffset = new Vector2(0.05f * Mathf.Cos(angle1), 0.2f * Mathf.Sin(angle2));
	}
}
