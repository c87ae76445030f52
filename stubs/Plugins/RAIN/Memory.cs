// Stand-in for RAIN AI's RAIN.Memory (RAINMemory, BasicMemory): the AI's named variables.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace RAIN.Memory
{
	public abstract class RAINMemory
	{
		public abstract T GetItem<T>(string itemName);

		public abstract void SetItem<T>(string itemName, T value);
	}

	public class BasicMemory : RAINMemory
	{
		readonly Dictionary<string, object> mItems = new Dictionary<string, object>();

		public override void SetItem<T>(string itemName, T value)
		{
			mItems[itemName] = value;
		}

		public override T GetItem<T>(string itemName)
		{
			object value;
			if (itemName == null || !mItems.TryGetValue(itemName, out value) || value == null) return default(T);
			return Convert<T>(value);
		}

		// what RAIN converts for its variables: GameObject <-> components, numbers, enum names
		internal static T Convert<T>(object value)
		{
			if (value is T) return (T)value;

			Type type = typeof(T);
			GameObject go = value as GameObject;
			Component component = value as Component;
			if (go != null && typeof(Component).IsAssignableFrom(type))
			{
				object found = type == typeof(Transform) ? (object)go.transform : go.GetComponent(type);
				return found is T ? (T)found : default(T);
			}
			if (component != null && type == typeof(GameObject)) return (T)(object)component.gameObject;
			if (component != null && typeof(Component).IsAssignableFrom(type))
			{
				object found = component.GetComponent(type);
				return found is T ? (T)found : default(T);
			}
			if (type == typeof(string)) return (T)(object)value.ToString();
			try
			{
				if (type.IsEnum && value is string) return (T)Enum.Parse(type, (string)value, true);
				if (value is IConvertible) return (T)System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
			}
			return default(T);
		}
	}
}
