// Small working replacement for the waypoint package's SWS.splineMove and SWS.PathManager (not that
// package): the path's child transforms are the waypoints, passed in order at the mover's speed.
using UnityEngine;

namespace SWS
{
	public class PathManager : MonoBehaviour
	{
	}

	public class splineMove : MonoBehaviour
	{
		public PathManager pathContainer;
		public float speed = 5f;

		int nextWaypoint = -1;

		public void StartMove()
		{
			nextWaypoint = 0;
		}

		public void Stop()
		{
			nextWaypoint = -1;
		}

		void Update()
		{
			if (nextWaypoint < 0 || nextWaypoint >= pathContainer.transform.childCount)
			{
				return;
			}
			Vector3 waypoint = pathContainer.transform.GetChild(nextWaypoint).position;
			transform.position = Vector3.MoveTowards(transform.position, waypoint, speed * Time.deltaTime);
			if (transform.position == waypoint)
			{
				nextWaypoint++;
			}
		}
	}
}
