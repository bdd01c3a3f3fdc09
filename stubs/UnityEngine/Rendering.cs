// Stand-in for Unity's rendering types (renderers, meshes, materials, shaders, textures, lights,
// render settings): nothing is drawn; they hold their values, and meshes do their own maths.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		internal static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();
		/// <summary>
		/// Any name gives a shader here, made on first request and then reused, whereas Unity
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!known.TryGetValue(name, out s)) known[name] = s = new Shader { name = name };
			return s;
		}
		public static void SetGlobalFloat(string name, float value) { globalFloats[name] = value; }
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, object> props = new Dictionary<string, object>();
		Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }

		T Get<T>(string n, T def) { object v; return props.TryGetValue(n, out v) && v is T ? (T)v : def; }
		public void SetColor(string n, Color c) { props[n] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetFloat(string n, float f) { props[n] = f; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST_offset"] = v; }
		public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_offset", Vector2.zero); }
		public void CopyPropertiesFromMaterial(Material m) { props = new Dictionary<string, object>(m.props); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
	}

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Apply does nothing here, while Unity uploads the texture's changed pixels to the
		/// graphics card.
		/// </summary>
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public void Clear()
		{
			vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; bounds = new Bounds();
		}
		public void Optimize() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = vertices[0], max = vertices[0];
			foreach (var v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
		public void RecalculateNormals()
		{
			var n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				var f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
		/// <summary>
		/// The mergeSubMeshes argument is ignored here, and vertex colours are not carried over, so
		/// the combined mesh ends with an empty colors array, whereas Unity combines colours and
		/// honours the sub-mesh setting.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var v = new List<Vector3>(); var nr = new List<Vector3>(); var u = new List<Vector2>(); var t = new List<int>();
			foreach (var ci in combine)
			{
				if (ci.mesh == null) continue;
				int off = v.Count;
				foreach (var p in ci.mesh.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
				foreach (var p in ci.mesh.normals) nr.Add(useMatrices ? ci.transform.MultiplyVector(p).normalized : p);
				u.AddRange(ci.mesh.uv);
				foreach (var i in ci.mesh.triangles) t.Add(i + off);
			}
			Clear();
			vertices = v.ToArray(); normals = nr.ToArray(); uv = u.ToArray(); triangles = t.ToArray();
			RecalculateBounds();
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true, castShadows = true, receiveShadows = true;
		[SerializeField] Material[] mats = new Material[0];
		bool instanced;

		/// <summary>
		/// This stub counts a renderer as visible when it is enabled and its object is active,
		/// whereas Unity's isVisible is true only when some camera actually sees it.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { SetFirst(value); } }
		public Material[] sharedMaterials { get { return mats; } set { mats = value ?? new Material[0]; instanced = false; } }
		public Material material
		{
			get { if (mats.Length == 0) mats = new[] { new Material(Shader.Find("Diffuse")) }; return materials[0]; }
			set { SetFirst(value); instanced = true; }
		}
		public Material[] materials
		{
			get
			{
				if (!instanced) { for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" }; instanced = true; }
				return mats;
			}
			set { mats = value ?? new Material[0]; instanced = true; }
		}
		void SetFirst(Material m) { if (mats.Length == 0) mats = new Material[1]; mats[0] = m; }

		public Bounds bounds
		{
			get
			{
				var mf = GetComponent(typeof(MeshFilter)) as MeshFilter;
				var smr = this as SkinnedMeshRenderer;
				var mesh = smr != null ? smr.sharedMesh : mf != null ? mf.sharedMesh : null;
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				var b = mesh.bounds;
				// The mesh box is moved and scaled but not rotated here, whereas Unity's renderer
				// bounds enclose the rotated mesh in world space.
				return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public SkinQuality quality;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float range = 10f;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray, ambientLight = Color.gray;
		public static float fogDensity = 0.01f;
		public static Material skybox;
	}
}
