// Stand-in for RAIN AI's RAIN.Entities (EntityRig, Entity) and RAIN.Entities.Aspects.RAINAspect: what sensors can detect on an object.
using System.Collections.Generic;
using UnityEngine;

namespace RAIN.Entities
{
	public class EntityRig : MonoBehaviour
	{
		Entity mEntity;

		public Entity Entity
		{
			get
			{
				if (mEntity == null || mEntity.Rig != this) mEntity = new Entity(this);
				return mEntity;
			}
		}
	}

	public class Entity
	{
		public Entity(EntityRig rig)
		{
			Rig = rig;
		}

		public EntityRig Rig { get; private set; }

		public bool IsActive = true;

		public List<Aspects.RAINAspect> Aspects = new List<Aspects.RAINAspect>();
	}
}

namespace RAIN.Entities.Aspects
{
	public class RAINAspect
	{
		Transform mMountPoint;

		public string AspectName = string.Empty;

		public bool IsActive = true;

		public Entity Entity;

		// where the aspect sits: its entity's object unless set
		public Transform MountPoint
		{
			get
			{
				if (mMountPoint != null) return mMountPoint;
				return Entity != null && Entity.Rig != null ? Entity.Rig.transform : null;
			}
			set { mMountPoint = value; }
		}
	}
}
