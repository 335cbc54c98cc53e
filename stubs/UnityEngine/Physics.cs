// Stand-in for Unity's 3D physics queries: Ray, RaycastHit, Collider, Physics.Raycast. There is no geometry: a
// Collider is a box of its object's scale (1 x 1 unit unscaled) around its object's position, and a ray hits the
// first active collider on the mask's layers whose box holds the ray's origin in x and y (the stand-in's camera
// turns a screen point into a ray from that same x, y; see Camera.ScreenPointToRay), however far it is.
using System;

namespace UnityEngine
{
	public partial struct Ray
	{
		public Vector3 origin { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; }
	}

	public partial struct RaycastHit
	{
		public Collider collider { get; set; }
	}

	public partial class Collider : Component { }

	public static partial class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			foreach (var c in Engine.ActiveComponents<Collider>())
			{
				Vector3 p = c.transform.position, s = c.transform.lossyScale;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (Math.Abs(ray.origin.x - p.x) > Math.Abs(s.x) / 2 || Math.Abs(ray.origin.y - p.y) > Math.Abs(s.y) / 2) continue;
				hitInfo = new RaycastHit { collider = c };
				return true;
			}
			return false;
		}
	}
}
