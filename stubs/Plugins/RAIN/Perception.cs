// Stand-in for RAIN AI's senses (RAIN.Perception.BasicSenses, RAIN.Perception.Sensors.RAINSensor): a sensor matches the active aspects of that name on the scene's active entities.
using System.Collections.Generic;
using RAIN.Core;
using RAIN.Entities;
using RAIN.Entities.Aspects;
using RAIN.Perception.Sensors;
using UnityEngine;

namespace RAIN.Perception
{
	public class BasicSenses
	{
		readonly AI mAI;
		readonly Dictionary<string, RAINSensor> mSensors = new Dictionary<string, RAINSensor>();

		public BasicSenses(AI ai)
		{
			mAI = ai;
		}

		// the sensor of that name, as the rig's prefab would hold it
		public RAINSensor GetSensor(string sensorName)
		{
			RAINSensor sensor;
			if (!mSensors.TryGetValue(sensorName, out sensor))
			{
				sensor = new RAINSensor(mAI, sensorName);
				mSensors.Add(sensorName, sensor);
			}
			return sensor;
		}
	}
}

namespace RAIN.Perception.Sensors
{
	public class RAINSensor
	{
		public enum MatchType
		{
			ALL,
			BEST,
		}

		public RAINSensor(AI ai, string sensorName)
		{
			AI = ai;
			SensorName = sensorName;
		}

		public AI AI { get; private set; }

		public string SensorName { get; private set; }

		public float Range = float.MaxValue;

		public List<RAINAspect> Matches = new List<RAINAspect>();

		/// <summary>
		/// Checks distance only, over every EntityRig found in the scene; there is no view angle or
		/// line-of-sight test such as RAIN's visual sensors make.
		/// </summary>
		public void Sense(string aspectName, MatchType matchType)
		{
			Matches.Clear();
			Vector3 origin = AI.Kinematic.Position;
			RAINAspect best = null;
			float bestDistance = float.MaxValue;

			EntityRig[] rigs = Object.FindObjectsOfType<EntityRig>();
			for (int i = 0; i < rigs.Length; i++)
			{
				Entity entity = rigs[i].Entity;
				if (!entity.IsActive || !rigs[i].gameObject.activeInHierarchy) continue;
				for (int j = 0; j < entity.Aspects.Count; j++)
				{
					RAINAspect aspect = entity.Aspects[j];
					if (!aspect.IsActive || aspect.AspectName != aspectName || aspect.MountPoint == null) continue;
					float distance = (aspect.MountPoint.position - origin).magnitude;
					if (distance > Range) continue;
					Matches.Add(aspect);
					if (distance < bestDistance)
					{
						bestDistance = distance;
						best = aspect;
					}
				}
			}

			if (matchType == MatchType.BEST && best != null)
			{
				Matches.Clear();
				Matches.Add(best);
			}
		}
	}
}
