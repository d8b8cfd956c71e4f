// Part of the plain stand-in for the Unity engine (not the engine itself).
namespace UnityEngine
{
    // An area from its lower-left corner (x, y) with its width and height.
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
