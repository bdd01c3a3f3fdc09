// Stands in for the web page that hosts the player: it records every Application.ExternalCall and
// ExternalEval, and answers the page's "UnityRequest" handshake by SendMessage to the named object,
// as a guest unless SignedInUser names a signed-in user.
using System.Collections.Generic;
using UnityEngine;

namespace Stubs
{
	public static class WebPage
	{
		public sealed class Call
		{
			public string Function;
			public object[] Args;
			public override string ToString() => Function + "(" + string.Join(", ", Args ?? new object[0]) + ")";
		}

		public static readonly List<Call> Calls = new List<Call>();
		public static readonly List<string> Evals = new List<string>();

		// The id of the signed-in user; null means the visitor is a guest.
		public static string SignedInUser { get; set; }

		public static void Reset()
		{
			Calls.Clear();
			Evals.Clear();
			SignedInUser = null;
		}

		public static void ExternalCall(string functionName, object[] args)
		{
			Calls.Add(new Call { Function = functionName, Args = args });
			if (functionName == "UnityRequest" && args != null && args.Length >= 4)
				Answer(args[0] as string, args[1] as string, args[2] as string, args[3] as string);
		}

		public static void ExternalEval(string script)
		{
			Evals.Add(script);
		}

		static void Answer(string objectName, string method, string request, string param)
		{
			bool signedIn = !string.IsNullOrEmpty(SignedInUser);
			string value;
			switch (request)
			{
				case "isLoggedIn": value = signedIn ? "LOGGED" : "NOT_LOGGED"; break;
				case "checkAuthorization": value = signedIn ? "AUTHORIZED" : "NOT_AUTHORIZED"; break;
				case "readCookie": value = signedIn ? SignedInUser : string.Empty; break;
				default: return;
			}
			GameObject target = GameObject.Find(objectName);
			if (target != null)
				target.SendMessage(method, value);
		}
	}
}
