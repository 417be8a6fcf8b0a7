// Stand-in for UnityScript's runtime (UnityScript.Lang.Array), which no registry serves: a plain
// list of objects with the members the game's scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		List<object> items;

		public Array(params object[] items)
		{
			this.items = new List<object>(items);
		}

		// Holds the numbers boxed, as UnityScript does.
		public static implicit operator Array(int[] values)
		{
			Array array = new Array();
			foreach (int v in values)
				array.items.Add(v);
			return array;
		}

		public int Count => items.Count;
		public int length => items.Count;

		public object this[int index] {
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Add(object value)
		{
			items.Add(value);
		}

		public void push(object value)
		{
			items.Add(value);
		}

		// Removes and returns the first item.
		public object shift()
		{
			object first = items[0];
			items.RemoveAt(0);
			return first;
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public void splice(int index, int count)
		{
			items.RemoveRange(index, count);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
