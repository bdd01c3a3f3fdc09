using System;
using UnityEngine;
// Animates the water offsetting the vertical texture value to create
// a flowing effect.

[Serializable]
public class Water_anim : MonoBehaviour
{
    // Axis of the movement, default is Y.
    public bool YAxis;
    // Speed to apply to the movement offset.
    public float scrollSpeed;

    /// <summary>
    /// Default scroll speed in texture units per second.
    /// </summary>
    public Water_anim()
    {
        this.scrollSpeed = 0.5f;
    }

    // Use this for initialization
    public virtual void Start()
    {

    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Time.time is absolute, so the offset keeps growing; texture wrapping makes it repeat.
        // Example: at 0.5 speed, after 4 seconds the offset is 2.0.
        float offset = Time.time * this.scrollSpeed;
        // The field reads inverted: when YAxis is false the scroll runs along V (the second
        // component), and when it is true along U.
        if (!this.YAxis)
        {
            this.renderer.material.mainTextureOffset = new Vector2(0, offset);
        }
        else
        {
            this.renderer.material.mainTextureOffset = new Vector2(offset, 0);
        }
    }
}
