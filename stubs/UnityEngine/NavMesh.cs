// Stand-in for the Unity engine (UnityEngine.dll): navigation on a flat, open "navmesh" (straight-line paths).
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public sealed class NavMeshPath
	{
		Vector3[] c = new Vector3[0];
		public Vector3[] corners { get { return (Vector3[])c.Clone(); } internal set { c = value; } }
		public NavMeshPathStatus status { get; internal set; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		/// <summary>
		/// Always returns true with a two-corner straight path and PathComplete, ignoring areaMask
		/// and obstacles, whereas Unity searches the baked navmesh and can fail or report a partial
		/// path.
		/// </summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new Vector3[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		Vector3 dest;
		bool stopped;
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool hasPath { get; private set; }
		public Vector3 destination { get { return dest; } set { SetDestination(value); } }
		public bool SetDestination(Vector3 target) { dest = target; hasPath = true; return true; }
		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, dest) : 0; } }
		public NavMeshPath path
		{
			get
			{
				NavMeshPath p = new NavMeshPath();
				p.corners = hasPath ? new Vector3[] { transform.position, dest } : new Vector3[] { transform.position };
				return p;
			}
		}

		internal override void EngineUpdate()
		{
			if (!hasPath || stopped) return;
			Vector3 pos = transform.position, to = dest - pos;
			float left = to.magnitude - stoppingDistance, step = speed * Time.deltaTime;
			if (left <= 0) return;
			Vector3 flat = new Vector3(to.x, 0, to.z);
			if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
			if (step >= left && stoppingDistance <= 0) { transform.position = dest; hasPath = false; return; }
			transform.position = pos + to.normalized * Mathf.Min(step, left);
		}
	}
}
