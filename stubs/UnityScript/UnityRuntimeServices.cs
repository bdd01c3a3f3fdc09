// Stands in for the UnityScript runtime's UnityScript.Lang.UnityRuntimeServices: late-bound access as UnityScript
// compiles it (a called coroutine starts itself; `for (x in builtinArray)` writes a changed struct back).
using System;
using System.Collections;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

		public static object GetProperty(object target, string name) { return RuntimeServices.GetProperty(target, name); }

		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			object result = RuntimeServices.Invoke(target, name, args);
			if (!(result is IEnumerator) || !scriptBaseType.IsInstanceOfType(target)) return result;
			return RuntimeServices.Invoke(target, "StartCoroutine", new[] { result });
		}

		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return EmptyEnumerator;
			if (obj is Array || obj is System.Array a && a.GetType().GetElementType().IsValueType) return new ListUpdateableEnumerator((IList)obj);
			if (obj is IEnumerable e) return e.GetEnumerator();
			if (obj is IEnumerator r) return r;
			throw new ArgumentException("Cannot iterate over " + obj.GetType().FullName);
		}

		public static void Update(IEnumerator e, object newValue)
		{
			if (e is ListUpdateableEnumerator u) u.Update(newValue);
		}

		sealed class ListUpdateableEnumerator : IEnumerator
		{
			readonly IList list;
			int index = -1;
			public ListUpdateableEnumerator(IList list) { this.list = list; }
			public object Current { get { return list[index]; } }
			public bool MoveNext() { return ++index < list.Count; }
			public void Reset() { index = -1; }
			public void Update(object newValue) { list[index] = newValue; }
		}
	}
}
