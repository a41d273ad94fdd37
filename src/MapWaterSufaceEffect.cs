/*
 * Makes a water surface drift and pulse forever. Two independent coroutines pass random animations
 * to a TransformBehaviour on the same GameObject, and both restart each time the object is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapWaterSufaceEffect : MonoBehaviour
{
	public AnimationCurve curve;

	TransformBehaviour tb = null;


	void Awake()
	{
		if (tb == null) {
			tb = TransformBehaviour.GetTransformBehaviour (gameObject);
		}
	}

	void OnEnable()
	{
		StopAllCoroutines ();
		StartCoroutine (WaterMoveCoroutine ());
		StartCoroutine (WaterScaleCoroutine ());
	}

	IEnumerator WaterMoveCoroutine()
	{
		while (true) {
			float time = Random.Range (2.0f, 4.0f);
			Vector3 startPos = Vector3.zero;
			Vector3 targetPos = Vector3.zero;
			// Picks a random direction of length 20: (60, -80) normalizes to (0.6, -0.8) and
			// becomes (12, -16). If both values are 0, Normalize leaves a zero vector and the
			// water stays still.
			targetPos.x = Random.Range (-100, 100);
			targetPos.y = Random.Range (-100, 100);
			targetPos.Normalize ();
			targetPos *= 20.0f;

			tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(startPos, targetPos, time, curve));

			// The wait matches the animation time, so each new move starts when the previous one
			// ends, always from the local origin.
			yield return new WaitForSeconds (time);
		}
	}

	IEnumerator WaterScaleCoroutine()
	{
		while (true) {
			float time = Random.Range (4.0f, 6.0f);
			tb.PlayAnimation<float>(tb.scaleFunc, new TransformData<float>(1.2f, Random.Range(1.2225f, 1.225f), time, curve));
			yield return new WaitForSeconds (time);
		}
	}
}
