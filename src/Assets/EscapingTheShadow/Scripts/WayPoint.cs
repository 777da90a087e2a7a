/*
 * Caches its Transform in Awake; CachedTransform is null before Awake runs.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour
{
	private Transform _cachedTransform;

	void Awake()
	{
		_cachedTransform = transform;
	}

	public Transform CachedTransform
	{
		get { return _cachedTransform; }
	}
}
