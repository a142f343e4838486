namespace System.Collections.Generic
{
	/// <summary>
	/// List allocated once at its expected size (note lists of a song) and reused while playing.
	/// </summary>
	public class CachedList<T> : List<T>
	{
		public CachedList(int capacity) : base(capacity)
		{
		}
	}
}
