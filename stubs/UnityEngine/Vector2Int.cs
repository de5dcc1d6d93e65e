// Stand-in of Unity's Vector2Int (UnityEngine), written for this project's scripts; not Unity's code.
namespace UnityEngine
{
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
