/*
 * Clears a TrailRenderer's existing trail by setting its time to zero and restoring it at the end
 * of the frame. The coroutine runs on a MonoBehaviour the caller supplies.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Trail renderer extensions.
/// reference http://wiki.unity3d.com/index.php/TrailRendererExtensions
/// </summary>
public static class TrailRendererExtensions
{
	/// <summary>
	/// Reset the specified trail and instance.
	/// static void TrailRendererExtensions.Reset (this TrailRenderer, instance)
	/// </summary>
	public static void Reset(this TrailRenderer trail, MonoBehaviour instance)
	{
		// A trail already at zero is being reset this frame; a second reset would keep zero as its time.
		if (trail.time > 0f)
			instance.StartCoroutine(ResetTrail(trail));
	}

	/// <summary>
	/// Resets the trail.
	/// static IEnumerator TrailRendererExtensions.ResetTrail (trail)
	/// </summary>
	static IEnumerator ResetTrail(TrailRenderer trail)
	{
		float trailTime = trail.time;
		trail.time = 0f;
		// Restoring only after the end of the frame keeps the zero time in force for that whole
		// frame, so the old points are dropped before the original length returns.
		yield return new WaitForEndOfFrame();
		trail.time = trailTime;
	}
}
