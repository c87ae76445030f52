/*
 * Holds one integer count, starting at 0, with no other behavior.
 */
using UnityEngine;

public class NewSenarioCount : MonoSingleton<NewSenarioCount>
{
	private int senarioCount = 0;
	public int SenarioCount
	{
		get { return senarioCount; }
		set { senarioCount = value; }
	}
}
