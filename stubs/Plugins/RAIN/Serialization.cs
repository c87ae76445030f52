// Stand-in for RAIN AI's RAIN.Serialization.RAINSerializableClassAttribute (a marker).
using System;

namespace RAIN.Serialization
{
	[AttributeUsage(AttributeTargets.Class)]
	public class RAINSerializableClassAttribute : Attribute
	{
	}
}
