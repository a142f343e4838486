using UnityEngine;

/// <summary>Small numeric helpers.</summary>
public static class MathHelper
{
	/// <summary>
	/// Time-paced progress target: moves from prev toward target by the fraction of the minimum
	/// duration (delay seconds since startTime) that has passed, so a fast load does not jump the bar
	/// ahead of the clock. Never returns less than prev.
	/// </summary>
	public static float CalculateATS(float startTime, float delay, float target, float prev)
	{
		if (target <= prev) {
			return prev;
		}
		float t = delay > 0f ? Mathf.Clamp01((Time.time - startTime) / delay) : 1f;
		return prev + (target - prev) * t;
	}
}
