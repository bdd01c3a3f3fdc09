// Stands in for the game's web hosts on one loopback HTTP server: the asset host (/assets/...,
// every asset a blank placeholder unless a file of that path lies in AssetsFolder), the
// level-progress backend (/api/ GET and JSON POST), the character backend (/api/api_load.php,
// api_save.php, api_delete.php form posts) and the item database (/items/<file> from ItemsFolder).
// It keeps what is posted, in memory, and returns it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Stubs
{
	public class GameServer
	{
		// The character records' own separators (IOSARLANGA): field, character, data.
		const char Field = '\u001F', CharSep = '\u001E', DataSep = '\u001D';

		class User
		{
			public string tips = "", achs = "", tutorial = "0";
			public SortedDictionary<int, string> characters = new SortedDictionary<int, string>();
		}

		readonly object gate = new object();
		readonly Dictionary<string, KeyValuePair<string, int>> progress = new Dictionary<string, KeyValuePair<string, int>>();
		readonly Dictionary<string, User> users = new Dictionary<string, User>();
		int nextCharacterId = 1;
		HttpListener listener;

		public string AssetsFolder { get; set; }
		public string ItemsFolder { get; set; }
		public string BaseUrl { get; private set; }
		public string AssetsPath => BaseUrl + "assets/";
		public string PersistencePath => BaseUrl + "api/";
		public string ItemsPath(string file) => BaseUrl + "items/" + file;

		public GameServer(string itemsFolder = null, string assetsFolder = null)
		{
			ItemsFolder = itemsFolder;
			AssetsFolder = assetsFolder;
		}

		public string Start()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "GameServer" }.Start();
			return BaseUrl;
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}

		void Serve()
		{
			HttpListener l = listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); } catch (Exception) { return; }
				try { Answer(ctx); }
				catch (Exception e)
				{
					// A server stopped while answering has closed the response already.
					try { Reply(ctx, 500, Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
				}
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
			string body;
			using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			if (path.StartsWith("/assets/"))
				Reply(ctx, 200, ReadFile(AssetsFolder, path.Substring(8)) ?? new byte[0]);
			else if (path.StartsWith("/items/"))
			{
				byte[] file = ReadFile(ItemsFolder, path.Substring(7));
				Reply(ctx, file == null ? 404 : 200, file ?? new byte[0]);
			}
			else if (path == "/api/")
				Reply(ctx, 200, Encoding.UTF8.GetBytes(Progress(ctx.Request.Url.Query.TrimStart('?'), ctx.Request.HttpMethod == "POST" ? body : null)));
			else if (path.StartsWith("/api/") && ctx.Request.HttpMethod == "POST")
			{
				string answer = Characters(path.Substring(5), ParseForm(body));
				Reply(ctx, answer == null ? 404 : 200, Encoding.UTF8.GetBytes(answer ?? ""));
			}
			else
				Reply(ctx, 404, new byte[0]);
		}

		static byte[] ReadFile(string folder, string relative)
		{
			if (string.IsNullOrEmpty(folder)) return null;
			string full = Path.GetFullPath(Path.Combine(folder, relative));
			return full.StartsWith(Path.GetFullPath(folder)) && File.Exists(full) ? File.ReadAllBytes(full) : null;
		}

		static void Reply(HttpListenerContext ctx, int status, byte[] data)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
			ctx.Response.Close();
		}

		// The progress record of one player, keyed by the query without its version; a POST of
		// {"recordset":"..."} with ?version=N stores it, a GET returns {"recordset":"...","version":N}.
		string Progress(string query, string posted)
		{
			int version = 0;
			var rest = new List<string>();
			foreach (string part in query.Split('&'))
			{
				if (part.StartsWith("version=")) int.TryParse(part.Substring(8), out version);
				else if (part.Length > 0) rest.Add(part);
			}
			string key = string.Join("&", rest);
			lock (gate)
			{
				if (posted != null)
				{
					using (JsonDocument doc = JsonDocument.Parse(posted))
						progress[key] = new KeyValuePair<string, int>(doc.RootElement.GetProperty("recordset").GetString(), version);
				}
				KeyValuePair<string, int> record;
				if (!progress.TryGetValue(key, out record)) return "";
				return "{\"recordset\":\"" + record.Key + "\",\"version\":" + record.Value + "}";
			}
		}

		static Dictionary<string, string> ParseForm(string body)
		{
			var form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
				form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
			}
			return form;
		}

		// The character backend: each user's tips, achievements, tutorial flags and characters.
		string Characters(string script, Dictionary<string, string> form)
		{
			string userId, v;
			if (!form.TryGetValue("userId", out userId)) return null;
			lock (gate)
			{
				User user;
				if (!users.TryGetValue(userId, out user))
				{
					if (script != "api_save.php") return "";
					users[userId] = user = new User();
				}
				int id;
				int.TryParse(form.TryGetValue("id", out v) ? v : "", out id);
				if (script == "api_load.php")
				{
					string reply = user.tips + DataSep + user.achs + DataSep + user.tutorial;
					if (user.characters.Count == 0) return reply;
					return reply + DataSep + string.Join(CharSep.ToString(), user.characters.Select(c => c.Key.ToString() + Field + c.Value));
				}
				if (script == "api_delete.php")
					return user.characters.Remove(id) ? id.ToString() : "";
				if (script != "api_save.php") return null;
				if (form.TryGetValue("tips", out v)) user.tips = v;
				if (form.TryGetValue("achs", out v)) user.achs = v;
				if (form.TryGetValue("tutorial", out v)) user.tutorial = v;
				foreach (var field in form.Where(f => f.Key == "data" || (f.Key.StartsWith("data_") && f.Key != "data_count")))
				{
					if (id < 0) id = nextCharacterId++;
					string kept;
					user.characters[id] = field.Key == "data" || !user.characters.TryGetValue(id, out kept) ? field.Value : kept + field.Value;
				}
				if (id >= nextCharacterId) nextCharacterId = id + 1;
				return id.ToString();
			}
		}
	}
}
