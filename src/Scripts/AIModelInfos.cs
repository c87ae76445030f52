/*
 * Holds a reference to a RAIN behaviour tree asset for an AI model.
 */
using UnityEngine;
using RAIN.Core;
using RAIN.BehaviorTrees;
 
 	public class AIModelInfos : MonoBehaviour
	{
		public BTAsset 			BehaviourTree;
	}
