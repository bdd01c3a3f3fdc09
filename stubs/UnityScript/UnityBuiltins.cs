// Stands in for the UnityScript runtime's UnityScript.Lang.UnityBuiltins: the global functions of UnityScript.
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
		public static int parseInt(float value) { return (int)value; }
	}
}
