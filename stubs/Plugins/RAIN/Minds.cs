// Stand-in for RAIN AI's RAIN.Minds (RAINMind, BasicMind): the mind runs its behaviour tree once a frame.
using System.Collections.Generic;
using RAIN.BehaviorTrees;
using RAIN.Core;

namespace RAIN.Minds
{
	public abstract class RAINMind
	{
		public AI AI { get; set; }

		public abstract void Think();
	}

	public class BasicMind : RAINMind
	{
		// the tree the units' rig prefab carries, used until the game sets one
		public const string DefaultBehaviorTree = "AI/UnitBehaviour";

		BTNode mRoot;

		public BTAsset BehaviorTree;

		public void SetBehavior(BTAsset behaviorTree, List<BTAssetBinding> bindings)
		{
			BehaviorTree = behaviorTree;
			mRoot = null;
		}

		public override void Think()
		{
			if (mRoot == null)
			{
				if (BehaviorTree == null) BehaviorTree = new BTAsset(DefaultBehaviorTree);
				mRoot = BehaviorTree.Build();
				if (mRoot == null) return;
			}
			mRoot.Run(AI);
		}
	}
}
