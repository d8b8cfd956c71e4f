// Part of the plain stand-in for the Unity engine (not the engine itself).
namespace UnityEngine
{
    // A half-line from origin along direction (kept normalized).
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }
}
