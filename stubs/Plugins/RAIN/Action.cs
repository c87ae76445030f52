// Stand-in for RAIN AI's RAIN.Action (RAINAction, ActionResult, RAINActionAttribute): the behaviour tree's leaf actions.
using System;
using RAIN.Core;

namespace RAIN.Action
{
	public class RAINAction
	{
		public enum ActionResult
		{
			NONE,
			RUNNING,
			SUCCESS,
			FAILURE,
		}

		public virtual void Start(AI ai)
		{
		}

		public virtual ActionResult Execute(AI ai)
		{
			return ActionResult.SUCCESS;
		}

		public virtual void Stop(AI ai)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RAINActionAttribute : Attribute
	{
		public RAINActionAttribute()
		{
		}

		public RAINActionAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
