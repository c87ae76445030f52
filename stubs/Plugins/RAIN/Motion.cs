// Stand-in for RAIN AI's RAIN.Motion (RAINMotor, BasicMotor, MoveLookTarget): the motor moves the AI's body toward its move target at its speed.
using RAIN.Core;
using UnityEngine;

namespace RAIN.Motion
{
	public class MoveLookTarget
	{
		Vector3 mVector;
		Transform mTransform;
		GameObject mObject;

		public float CloseEnoughDistance = 0f;

		public Vector3 VectorTarget
		{
			get { return mVector; }
			set { mVector = value; mTransform = null; mObject = null; }
		}

		public Transform TransformTarget
		{
			get { return mTransform != null ? mTransform : (mObject != null ? mObject.transform : null); }
			set { mTransform = value; mObject = null; }
		}

		public GameObject ObjectTarget
		{
			get { return mObject != null ? mObject : (mTransform != null ? mTransform.gameObject : null); }
			set { mObject = value; mTransform = null; }
		}

		public Vector3 Position
		{
			get
			{
				Transform t = TransformTarget;
				return t != null ? t.position : mVector;
			}
		}
	}

	public abstract class RAINMotor
	{
		float mSpeed;

		public AI AI { get; set; }

		public float DefaultSpeed = 5f;

		public float DefaultCloseEnoughDistance = 0.1f;

		public float CloseEnoughDistance = 0.1f;

		// 0 until an action sets it: the motor then moves at DefaultSpeed
		public float Speed
		{
			get { return mSpeed > 0f ? mSpeed : DefaultSpeed; }
			set { mSpeed = value; }
		}

		public MoveLookTarget MoveTarget = new MoveLookTarget();

		public MoveLookTarget FaceTarget = new MoveLookTarget();

		public bool IsAtMoveTarget
		{
			get { return IsAt(MoveTarget); }
		}

		public virtual bool IsAt(MoveLookTarget aTarget)
		{
			float close = Mathf.Max(CloseEnoughDistance, aTarget.CloseEnoughDistance);
			return (AI.Kinematic.Position - aTarget.Position).sqrMagnitude <= close * close;
		}

		// one step toward the move target; true once there
		public abstract bool Move();
	}

	public class BasicMotor : RAINMotor
	{
		/// <summary>
		/// Moves the body's transform in a straight line only; FaceTarget is never read here, so
		/// the body is not turned toward anything.
		/// </summary>
		public override bool Move()
		{
			if (IsAt(MoveTarget)) return true;
			if (AI.Body == null) return false;

			Transform body = AI.Body.transform;
			Vector3 diff = MoveTarget.Position - body.position;
			float distance = diff.magnitude;
			float step = Speed * AI.DeltaTime;
			body.position = step >= distance ? MoveTarget.Position : body.position + diff * (step / distance);
			return IsAt(MoveTarget);
		}
	}
}
