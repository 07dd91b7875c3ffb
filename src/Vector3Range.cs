using UnityEngine;

/// <summary>
/// A box of vectors; each axis of a random pick lies between min and max.
/// </summary>
public class Vector3Range
{
	public Vector3 min;
	public Vector3 max;

	public Vector3 RandomInRange()
	{
		return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
	}
}
