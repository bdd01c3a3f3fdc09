/*
 * Rebuilds the player camera's projection every frame from its own field of view, aspect and clip
 * planes, with a sideways translation applied before projecting. The shift is offx times the
 * camera-to-player distance along z; for example, a distance of 10 and offx of 0.1 give a shift of
 * 1 unit.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class CameraMatrix : UnityEngine.MonoBehaviour
{
    private UnityEngine.Camera m_camera;
    private UnityEngine.GameObject m_player;
    public float offx = 0.0f;

    public virtual void Start()
    {
        m_player = PlayerController.getPlayer();
        m_camera = ((PlayerController) PlayerController.getPlayer().GetComponent(typeof (PlayerController))).GetCamera();
    }

    public virtual void Update()
    {
        float shift_cx = UnityEngine.Mathf.Abs(m_camera.transform.position.z - m_player.transform.position.z) * offx;
        UnityEngine.Matrix4x4 sourcecam = UnityEngine.Matrix4x4.Perspective(m_camera.fieldOfView, m_camera.aspect, m_camera.nearClipPlane, m_camera.farClipPlane);
        UnityEngine.Matrix4x4 model = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(shift_cx, 0, 0), UnityEngine.Quaternion.identity, new UnityEngine.Vector3(1, 1, 1));
        m_camera.projectionMatrix = sourcecam * model;
    }
}
