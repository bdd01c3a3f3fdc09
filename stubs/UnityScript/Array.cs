// Stands in for the UnityScript runtime's UnityScript.Lang.Array: the growable, untyped JavaScript-style array.
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public class Array : IList, ICoercible
	{
		readonly List<object> items = new List<object>();

		public Array() { }
		public Array(int capacity) { items.AddRange(new object[capacity]); }
		public Array(params object[] items) { this.items.AddRange(items); }

		public object this[int index] { get { return items[index]; } set { items[index] = value; } }

		public int length
		{
			get { return items.Count; }
			set { if (value < items.Count) items.RemoveRange(value, items.Count - value); else items.AddRange(new object[value - items.Count]); }
		}
		public int Count { get { return items.Count; } }

		public void Add(object value) { items.Add(value); }
		public int Push(object value) { items.Add(value); return items.Count; }
		public int push(object value) { return Push(value); }
		public object Pop() { object o = items[items.Count - 1]; items.RemoveAt(items.Count - 1); return o; }
		public object pop() { return Pop(); }
		public object Shift() { object o = items[0]; items.RemoveAt(0); return o; }
		public object shift() { return Shift(); }
		public void RemoveAt(int index) { items.RemoveAt(index); }
		public void Remove(object value) { items.Remove(value); }
		public void remove(object value) { Remove(value); }
		public void Clear() { items.Clear(); }
		public void clear() { Clear(); }

		public string Join(string separator) { return string.Join(separator, items); }
		public string join(string separator) { return Join(separator); }
		public Array Reverse() { items.Reverse(); return this; }
		public Array reverse() { return Reverse(); }

		public System.Array ToBuiltin(Type type)
		{
			System.Array a = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(RuntimeServices.Coerce(items[i], type), i);
			return a;
		}

		public object Coerce(Type to) { return to.IsArray ? ToBuiltin(to.GetElementType()) : this; }

		public override string ToString() { return Join(","); }

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		int IList.Add(object value) { items.Add(value); return items.Count - 1; }
		bool IList.Contains(object value) { return items.Contains(value); }
		int IList.IndexOf(object value) { return items.IndexOf(value); }
		void IList.Insert(int index, object value) { items.Insert(index, value); }
		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		void ICollection.CopyTo(System.Array array, int index) { ((ICollection)items).CopyTo(array, index); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
	}
}
