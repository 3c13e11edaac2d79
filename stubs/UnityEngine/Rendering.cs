// Stand-in for Unity's camera, renderer and physics queries. Nothing is rendered and there is no
// physics world: a camera's frustum has no planes (it sees everything) and a raycast hits nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first active camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.SceneObjects())
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.isActiveAndEnabled) return cam;
                }
                return null;
            }
        }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (mOwnMaterial == null) mOwnMaterial = sharedMaterial != null ? Object.Instantiate(sharedMaterial) : new Material();
                return mOwnMaterial;
            }
        }
        Material mOwnMaterial;
    }

    public struct Bounds { }

    public struct Plane { }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit { }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera) { return new Plane[0]; }

        /// <summary>With no planes, every box is seen.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) { return true; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }
}
