// Stand-in for Unity's 3D physics queries: Ray, RaycastHit, Collider, Physics.Raycast. The stand-in's scenes
// hold no colliders, so a ray hits nothing.
namespace UnityEngine
{
	public partial struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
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
			return false;
		}
	}
}
