/*
 * Spins the object about the world up axis at RotationSpeed degrees per second.
 */
using UnityEngine;

public class SkyBox : MonoBehaviour
{
	public float RotationSpeed;
	
	public SkyBox()
	{
	}
	
	public void Start()
	{
		
	}
	
	public void Update()
	{
		transform.Rotate  (Vector3.up*RotationSpeed*Time.deltaTime,Space.World);
		
	}
}
