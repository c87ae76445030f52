// Stand-in for RAIN AI's RAIN.Core (AIRig, AI, Kinematic): the rig runs its AI's mind once a frame while the AI is active.
using RAIN.Memory;
using RAIN.Minds;
using RAIN.Motion;
using RAIN.Perception;
using UnityEngine;

namespace RAIN.Core
{
	public class AIRig : MonoBehaviour
	{
		AI mAI;

		public AI AI
		{
			get
			{
				// a copied rig gets its own AI
				if (mAI == null || mAI.Rig != this) mAI = new AI(this);
				return mAI;
			}
		}

		/// <summary>
		/// RAIN's rig also senses and acts each frame; this stub only thinks.
		/// </summary>
		protected virtual void Update()
		{
			AI ai = AI;
			ai.DeltaTime = Time.deltaTime;
			if (ai.IsActive) ai.Think();
		}
	}

	public class AI
	{
		GameObject mBody;

		public AI(AIRig rig)
		{
			Rig = rig;
			Motor = new BasicMotor();
			Motor.AI = this;
			Mind = new BasicMind();
			Mind.AI = this;
			Senses = new BasicSenses(this);
			WorkingMemory = new BasicMemory();
			Kinematic = new Kinematic(this);
		}

		public AIRig Rig { get; private set; }

		// as in RAIN, the body is the rig object's parent unless set
		public GameObject Body
		{
			get
			{
				if (mBody != null) return mBody;
				if (Rig == null) return null;
				Transform parent = Rig.transform.parent;
				return parent != null ? parent.gameObject : Rig.gameObject;
			}
			set { mBody = value; }
		}

		public bool IsActive = true;

		public float DeltaTime;

		public RAINMotor Motor;

		public RAINMind Mind;

		public BasicSenses Senses;

		public RAINMemory WorkingMemory;

		public Kinematic Kinematic;

		public void Think()
		{
			if (Mind != null) Mind.Think();
		}
	}

	public class Kinematic
	{
		readonly AI mAI;

		public Kinematic(AI ai)
		{
			mAI = ai;
		}

		public Vector3 Position
		{
			get { return mAI.Body != null ? mAI.Body.transform.position : Vector3.zero; }
		}
	}
}
