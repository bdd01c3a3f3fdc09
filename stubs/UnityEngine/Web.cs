// Stand-in for Unity's WWW, WWWForm and AssetBundle: real reads of file:// URLs (or plain paths)
// and real HTTP GET/POST on a background task; a downloaded bundle is a named placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
		public Hashtable headers { get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		readonly string address;
		volatile bool done;
		byte[] data;
		string err;
		AssetBundle bundle;

		public WWW(string url) { address = url; Begin(null, null); }
		public WWW(string url, WWWForm form) { address = url; Begin(form.data, form.headers); }
		public WWW(string url, byte[] postData) { address = url; Begin(postData, null); }
		public WWW(string url, byte[] postData, Hashtable headers) { address = url; Begin(postData, headers); }

		void Begin(byte[] post, Hashtable headers)
		{
			Task.Run(async () =>
			{
				try
				{
					Uri uri;
					if (!Uri.TryCreate(address, UriKind.Absolute, out uri) || uri.IsFile)
					{
						string path = uri != null && uri.IsFile ? uri.LocalPath : address;
						if (File.Exists(path)) data = File.ReadAllBytes(path); else err = "Couldn't open file " + path;
						return;
					}
					var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, uri);
					if (post != null) req.Content = new ByteArrayContent(post);
					if (headers != null)
						foreach (DictionaryEntry h in headers)
						{
							string k = h.Key.ToString(), v = h.Value == null ? "" : h.Value.ToString();
							if (req.Content != null && k.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) { req.Content.Headers.Remove(k); req.Content.Headers.TryAddWithoutValidation(k, v); }
							else req.Headers.TryAddWithoutValidation(k, v);
						}
					using (var resp = await http.SendAsync(req))
					{
						data = await resp.Content.ReadAsByteArrayAsync();
						if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e.GetBaseException().Message; }
				finally { done = true; }
			});
		}

		string FileName() { Uri u; return Path.GetFileNameWithoutExtension(Uri.TryCreate(address, UriKind.Absolute, out u) ? u.AbsolutePath : address); }
		public string url { get { return address; } }
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress here is only 0 or 1, where Unity's WWW reports fractional progress during the
		/// download.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// A new blank 2x2 texture named after the file, ignoring the downloaded bytes, where Unity
		/// decodes the image into it.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2) { name = FileName() }; } }
		public AudioClip audioClip { get { return GetAudioClip(true); } }
		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }
		/// <summary>
		/// Only a RIFF/WAVE header is read for channels, frequency and sample count; the clip holds
		/// no audio, threeD and stream are ignored, and other formats give a clip with just its
		/// name, unlike Unity, which decodes the sound.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			var clip = new AudioClip { name = FileName() };
			byte[] b = bytes;
			if (b.Length < 44 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return clip;
			int bytesPerSample = 2;
			for (int p = 12; p + 8 <= b.Length; p += 8 + BitConverter.ToInt32(b, p + 4))
			{
				string id = Encoding.ASCII.GetString(b, p, 4);
				if (id == "fmt ") { clip.channels = BitConverter.ToInt16(b, p + 10); clip.frequency = BitConverter.ToInt32(b, p + 12); bytesPerSample = Math.Max(1, BitConverter.ToInt16(b, p + 22) / 8); }
				if (id == "data") { clip.samples = BitConverter.ToInt32(b, p + 4) / (bytesPerSample * Math.Max(1, clip.channels)); break; }
			}
			return clip;
		}
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done && err == null)
				{
					bundle = new AssetBundle(FileName(), data);
					// A streamed scene's bundle (the game keeps them under scenes/) makes its scene loadable.
					if (address.Contains("/scenes/")) EngineHost.MarkSceneLoadable(bundle.name);
				}
				return bundle;
			}
		}
		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		internal readonly byte[] bytes;
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public AssetBundle(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
		// Missing art is a blank placeholder: a bundle without its main asset gets a blank one named
		// after its file, of the kind its reader returns (a Mesh for WebAsset.GetMesh), else a prefab.
		public Object mainAsset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (Load(name) == null)
				{
					Type kind = (new StackFrame(1).GetMethod() as MethodInfo)?.ReturnType;
					Object blank = kind != null && kind.IsSubclassOf(typeof(Object)) && kind != typeof(GameObject) ? (Object)Activator.CreateInstance(kind) : EngineHost.MakePrefab(new GameObject());
					blank.name = name;
					Add(name, blank);
				}
				return Load(name);
			}
		}
		public void Add(string assetName, Object asset) { assets[assetName] = asset; }
		public bool Contains(string assetName) { return assets.ContainsKey(assetName); }
		public Object Load(string assetName) { Object o; return assets.TryGetValue(assetName, out o) ? o : null; }
		public Object Load(string assetName, Type type) { var o = Load(assetName); return o != null && type.IsInstanceOfType(o) ? o : null; }
		public Object[] LoadAll() { return new List<Object>(assets.Values).ToArray(); }
		public Object[] LoadAll(Type type) { return new List<Object>(assets.Values).FindAll(type.IsInstanceOfType).ToArray(); }
		/// <summary>
		/// The flag is ignored and loaded objects are not destroyed, unlike Unity's Unload(true).
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { assets.Clear(); }
	}
}
