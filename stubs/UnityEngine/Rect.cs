// Stand-in for the engine's UnityEngine.Rect (the real engine is not on this machine): called members only.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public float xMin { get { return x; } }
		public float yMax { get { return y + height; } }
	}
}
