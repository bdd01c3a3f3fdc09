// Stand-in for Unity's Camera: nothing is rendered, but the maths between world, viewport and
// screen points is real and goes through the view and projection matrices (a set one included).
namespace UnityEngine
{

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
		public bool orthographic;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		float aspectSet = -1f;
		Matrix4x4? projSet;

		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.all)
				{
					if (go == null || !go.activeInHierarchy || go.tag != "MainCamera") continue;
					var c = go.GetComponent(typeof(Camera)) as Camera;
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public Rect pixelRect
		{
			get { float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height; return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h); }
		}
		public float aspect { get { var r = pixelRect; return aspectSet > 0 ? aspectSet : r.height > 0 ? r.width / r.height : 1f; } set { aspectSet = value; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (projSet.HasValue) return projSet.Value;
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
			set { projSet = value; }
		}
		public Matrix4x4 cameraToWorldMatrix { get { return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one) * Matrix4x4.Scale(new Vector3(1, 1, -1)); } }
		public Matrix4x4 worldToCameraMatrix { get { return cameraToWorldMatrix.inverse; } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(p);
			Vector4 c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			if (c.w == 0f) return new Vector3(0.5f, 0.5f, -v.z);
			return new Vector3((c.x / c.w + 1f) * 0.5f, (c.y / c.w + 1f) * 0.5f, -v.z);
		}
		// The camera-space points on the near and far planes under a viewport point.
		void Unproject(Vector3 vp, out Vector3 near, out Vector3 far)
		{
			Matrix4x4 inv = projectionMatrix.inverse;
			float x = vp.x * 2f - 1f, y = vp.y * 2f - 1f;
			near = inv.MultiplyPoint(new Vector3(x, y, -1f));
			far = inv.MultiplyPoint(new Vector3(x, y, 1f));
		}
		public Ray ViewportPointToRay(Vector3 vp)
		{
			Vector3 n, f;
			Unproject(vp, out n, out f);
			Matrix4x4 m = cameraToWorldMatrix;
			return new Ray(m.MultiplyPoint3x4(n), m.MultiplyVector(f - n).normalized);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}
}
