// Stand-in for the spine-csharp core types the repo's Spine fragments name (Skeleton, AtlasPage, ExposedList<T>, Event): plain state holders.
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// Holds only position, flip and colour; spine-csharp's Skeleton also has its data, bones and
	/// slots.
	/// </summary>
	public class Skeleton
	{
		public float x, y;
		public bool flipX, flipY;
		public float r = 1f, g = 1f, b = 1f, a = 1f;
	}

	public class AtlasPage
	{
		public string name;
		public object rendererObject;
		public int width, height;
		public TextureWrap uWrap, vWrap;
	}

	public class Event
	{
		public string Name;
		public float Time;
		public int Int;
		public float Float;
		public string String;
	}

	public class ExposedList<T> : IEnumerable<T>
	{
		public T[] Items = new T[0];
		public int Count;

		public void Add(T item)
		{
			if (Count == Items.Length) System.Array.Resize(ref Items, Count == 0 ? 4 : Count * 2);
			Items[Count++] = item;
		}

		public void Clear()
		{
			System.Array.Clear(Items, 0, Count);
			Count = 0;
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < Count; i++) yield return Items[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
