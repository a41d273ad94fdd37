/*
 * Runs tweens on a GameObject as coroutines. Awake binds each public delegate to one coroutine
 * method, and PlayAnimation starts that method by name with a TransformData payload holding start
 * and target values, a duration, an optional target object and a TransformMethod. Each coroutine
 * casts the payload to the type it expects and advances an accumulated time by Time.deltaTime
 * times TimeScale every frame. It passes that time to Evaludate for the interpolation factor,
 * writes the interpolated value, and most write the full-duration value once more after the loop.
 * The curve moves run two of these coroutines at once on one target.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Transform behaviour.
/// class TransformBehaviour
/// </summary>
public class TransformBehaviour : MonoBehaviour
{
	/// <summary>
	/// Awake fills these; PlayAnimation and the curve moves use only Method.Name, so each must
	/// point at a coroutine method of this component, and they stay null until Awake runs.
	/// </summary>
	public Func<IEnumerator, object> moveLocalFunc = null;
	public Func<IEnumerator, object> moveLocalRelativeFunc = null;
	public Func<IEnumerator, object> moveLocalFuncWithCurveAnimation = null;
	public Func<IEnumerator, object> moveWorldFunc = null;
	public Func<IEnumerator, object> moveWorldRelativeFunc = null;
	public Func<IEnumerator, object> moveWorldFuncLegacy = null;
	public Func<IEnumerator, object> moveWorldFuncWithCurveAnimation = null;
	public Func<IEnumerator, object> scaleFunc = null;
	public Func<IEnumerator, object> scaleVector3Func = null;
	public Func<IEnumerator, object> localRotateFunc = null;
	public Func<IEnumerator, object> rotateAroundFunc = null;
	public Func<IEnumerator, object> lookForwardFunc = null;
	public Func<IEnumerator, object> alphaFunc = null;

	public bool ignoreTimeScale = false;

	private float tbTimeScale = 1f;

	public float TimeScale 
	{
		get
		{
			// With ignoreTimeScale the value is divided by Time.timeScale so its product with
			// Time.deltaTime follows real time: at Time.timeScale 0.5 deltaTime is halved and the
			// getter turns tbTimeScale 1 into 2. At Time.timeScale 0 the floor keeps the division
			// finite, but deltaTime is 0, so tweens still halt.
			return this.ignoreTimeScale ? this.tbTimeScale / Mathf.Max(0.000001f, Time.timeScale) : this.tbTimeScale;
		}
		set
		{
			this.tbTimeScale = value;
		}
	}

	// Use this for initialization
	protected void Awake ()
	{
		// A component added to an inactive GameObject has not run Awake yet, so its delegates are
		// null and PlayAnimation does nothing.
		moveLocalFunc			= this.TMoveLocalCoroutine;
		moveLocalRelativeFunc 	= this.TMoveLocalRelativeCoroutine;
		moveLocalFuncWithCurveAnimation = this.TMoveLocalWithCurveAnimationCoroutine;

		moveWorldFunc 	= this.TMoveWorldCoroutine; 
		moveWorldRelativeFunc = this.TMoveWorldRelativeCoroutine;
		moveWorldFuncLegacy 	= this.TLegacyMoveWorldCoroutine;
		moveWorldFuncWithCurveAnimation = this.TMoveWorldWithCurveAnimationCoroutine;

		scaleFunc 		= this.TScaleCoroutine;
		scaleVector3Func = this.TScaleVector3Coroutine;

		localRotateFunc = this.TLocalRotateCoroutine;

		rotateAroundFunc = this.TRotateAroundCoroutine;

		lookForwardFunc = this.TLookForwardCoroutine;

		alphaFunc = this.TAlphaCoroutine;
	}

	/// <summary>
	/// Plays the animation.
	/// void TransformBehaviour.PlayAnimation (func, TransformData<T>)
	/// </summary>
	public void PlayAnimation<T>(Func<IEnumerator, object> func, TransformData<T> tData)
	{
		// this != null uses Unity's equality, which is false for a destroyed component, so it comes
		// before gameObject; activeSelf is checked because Unity will not start coroutines on an
		// inactive GameObject.
		if (func != null && this != null && gameObject.activeSelf) {
			try {
				// The string form of StartCoroutine passes a single object argument, which is why
				// every coroutine takes object and casts it; the caller must supply the
				// TransformData type that coroutine expects.
				this.StartCoroutine( func.Method.Name, tData );
			} catch (Exception e) {
				Debug.LogWarning (e);
			}
		}
	}

	/// <summary>
	/// Gets the TransformBehaviour object of specific gameObject.
	/// Return TransformBehaviour transform behaviour TransformBehaviour.GetTransformBehaviour (GameObject)
	/// </summary>
	static public TransformBehaviour GetTransformBehaviour(GameObject go)
	{
		TransformBehaviour tb = go.GetComponent<TransformBehaviour>();
		if (tb == null) {
			return go.AddComponent<TransformBehaviour>();
		} else {
			return tb;
		}
	}

	/// <summary>
	/// Plays the animation.
	/// void TransformBehaviour.PlayScaleAnimation (GameObject, TransformData<float>)
	/// </summary>
	static public void PlayScaleAnimation(GameObject go, TransformData<float> tData)
	{
		TransformBehaviour tb = go.GetComponent<TransformBehaviour>();
		if (tb == null) {
			// AddComponent on an active GameObject runs Awake at once, so scaleFunc is already
			// bound on the next call.
			tb = go.AddComponent<TransformBehaviour>();
		}

		tb.PlayAnimation(tb.scaleFunc, tData);
	}

	/// <summary>
	/// Ts the move local coroutine.
	/// IEnumerator TransformBehaviour.TMoveLocalCoroutine (obj)
	/// example - PlayAnimation (moveLocalFunc, new TransformData<Vector3> (new Vector3 (0, 0, 0), new Vector3 (0, 0, 0), 0.2f, null));
	/// </summary>
	public virtual IEnumerator TMoveLocalCoroutine(object obj)
	{
		// Snaps to startValue before the first frame, so the tween starts there whatever the
		// current position is.
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;
		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		target.transform.localPosition = tData.startValue;
		float accumTime = 0;
		// Example: time 0.2, deltaTime 0.016 and TimeScale 1 take thirteen frames to reach 0.208,
		// so the last write in the loop uses a time past the duration, and the write after the
		// loop uses exactly 0.2. A time of 0 or less skips the loop and sets start then end in the
		// same frame.
		while (accumTime < tData.time) {
			accumTime += Time.deltaTime * TimeScale;
			target.transform.localPosition = Vector3.LerpUnclamped (tData.startValue, tData.targetValue, tData.Evaludate(accumTime));
			yield return null;
		}

		target.transform.localPosition = Vector3.LerpUnclamped (tData.startValue, tData.targetValue, tData.Evaludate(tData.time));
	}

	/// <summary>
	/// Ts the move local relative coroutine.
	/// IEnumerator TransformBehaviour.TMoveLocalRelativeCoroutine (obj)
	/// </summary>
	public virtual IEnumerator TMoveLocalRelativeCoroutine(object obj)
	{
		// Applies an offset rather than a destination: nothing is snapped, and the current
		// localPosition is read back every frame before writing.
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;
		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		float accumTime = 0;
		Vector3 localPosition = Vector3.zero;
		while (accumTime < tData.time) {
			accumTime += Time.deltaTime * TimeScale;
			localPosition = target.transform.localPosition;
			// LerpUnclamped(p + s, p + t, f) equals p + LerpUnclamped(s, t, f), so every frame
			// adds the interpolated offset again. With startValue zero and targetValue (1,0,0), a
			// frame at factor 0.5 moves x by 0.5, and the total shift is the sum over all frames.
			target.transform.localPosition = Vector3.LerpUnclamped (localPosition + tData.startValue, localPosition + tData.targetValue, tData.Evaludate(accumTime));
			yield return null;
		}

		localPosition = target.transform.localPosition;
		target.transform.localPosition = Vector3.LerpUnclamped (localPosition + tData.startValue, localPosition + tData.targetValue, tData.Evaludate(tData.time));
	}

	/// <summary>
	/// Ts the move world relative coroutine.
	/// IEnumerator TransformBehaviour.TMoveWorldRelativeCoroutine (obj)
	/// </summary>
	public virtual IEnumerator TMoveWorldRelativeCoroutine(object obj)
	{
		// World-space counterpart of TMoveLocalRelativeCoroutine, with the same per-frame additive
		// offset.
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;
		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		float accumTime = 0;
		Vector3 worldPosition = Vector3.zero;
		while (accumTime < tData.time) {
			accumTime += Time.deltaTime * TimeScale;
			worldPosition = target.transform.position;
			target.transform.position = Vector3.LerpUnclamped (worldPosition + tData.startValue, worldPosition + tData.targetValue, tData.Evaludate(accumTime));
			yield return null;
		}

		worldPosition = target.transform.position;
		target.transform.position = Vector3.LerpUnclamped (worldPosition + tData.startValue, worldPosition + tData.targetValue, tData.Evaludate(tData.time));
	}

	/// <summary>
	/// Ts the move local with curve animation coroutine.
	/// IEnumerator TransformBehaviour.TMoveLocalWithCurveAnimationCoroutine (TransformData<Vector3>)
	/// </summary>
	public virtual IEnumerator TMoveLocalWithCurveAnimationCoroutine(object obj)
	{
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;

		// side becomes the start-to-target line turned a quarter turn in the XY plane by the cross
		// product with Vector3.forward, kept at full length. Example: start (2,0,0) and target
		// (0,0,0) give (2,0,0), normalized (1,0,0), crossed to (0,-1,0), times 2 is (0,-2,0).
		// Equal start and target give a zero side and a straight move.
		Vector3 side = tData.startValue - tData.targetValue;
		float distance = side.magnitude;
		Vector3 sideDir = Vector3.Cross (side.normalized, Vector3.forward);
		side = sideDir * distance;
		// -1 or 1
		int rand = UnityEngine.Random.Range(0, 2);
		if (rand == 0) {
			side = -side;
		}

		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		// The float overload includes both bounds, so the bend is 0.1 to 0.5 of the
		// start-to-target distance.
		side *= UnityEngine.Random.Range (0.1f, 0.5f);
		// Both are started on this component, with the target in their payloads. An EaseIn
		// absolute move follows the straight line, and a Bounce relative move adds the sideways
		// offset each frame; together they bend the path.
		this.StartCoroutine (moveLocalFunc.Method.Name, new TransformData<Vector3> (tData.startValue, tData.targetValue, tData.time, target, TransformMethod.EaseIn));
		this.StartCoroutine (moveLocalRelativeFunc.Method.Name, new TransformData<Vector3> (Vector3.zero, side, tData.time, target, TransformMethod.Bounce));

		// This loop only lasts the duration; the motion comes from the two coroutines started
		// above, which run on their own.
		float accumTime = 0f;
		while (accumTime < tData.time) {
			accumTime += Time.deltaTime * TimeScale;
			yield return null;
		}
	}

	/// <summary>
	/// Ts the move world coroutine.
	/// IEnumerator TransformBehaviour.TMoveWorldCoroutine (TransformData<Vector3>)
	/// </summary>
	public virtual IEnumerator TMoveWorldCoroutine(object obj)
	{
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;
		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		target.transform.position = tData.startValue;
		float accumTime = 0;
		while (accumTime < tData.time) {
			accumTime += Time.deltaTime * TimeScale;
			target.transform.position = Vector3.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate(accumTime));
			yield return null;
		}

		target.transform.position = Vector3.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate(tData.time));
	}

	/// <summary>
	/// Ts the legacy move world coroutine.
	/// IEnumerator TransformBehaviour.TLegacyMoveWorldCoroutine (TransformData<Vector3>)
	/// </summary>
	public virtual IEnumerator TLegacyMoveWorldCoroutine(object obj)
	{
		// Moves at constant speed by distance travelled; the payload's curve is never read here.
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;

		Vector3 originPosition = tData.startValue;
		Vector3 targetPosition = tData.targetValue;
		Vector3 dir = targetPosition - originPosition;
		float totalDistance =  Vector3.Distance (targetPosition, originPosition);

		float accumDistance = 0;
		float time = tData.time;

		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		target.transform.position = originPosition;

		while (true) {
			// Example: totalDistance 10, time 2, deltaTime 0.02 and TimeScale 1 give a step of 10
			// * 0.02 / 2 = 0.1 along the direction, so after about 100 frames accumDistance
			// reaches 10 and the else branch snaps to the goal.
			dir = (targetPosition - target.transform.position).normalized * totalDistance;
			Vector3 deltaPosition = dir * Time.deltaTime * TimeScale / time;
			accumDistance += deltaPosition.magnitude;
			// Ending on distance turns the last step into a snap to targetPosition rather than an
			// overshoot; a zero distance gives a zero step and snaps on the first frame.
			if (accumDistance < totalDistance) {
				target.transform.position += deltaPosition;
			} else {
				target.transform.position = targetPosition;
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// TMoveWorldWithCurveAnimationCoroutine IEnumerator TransformBehaviour.TMoveWorldWithCurveAnimationCoroutine (TransformData<Vector3>)
	/// </summary>
	public virtual IEnumerator TMoveWorldWithCurveAnimationCoroutine(object obj)
	{
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;
		Vector3 side = tData.startValue - tData.targetValue;
		float distance = side.magnitude;
		Vector3 sideDir = Vector3.Cross (side.normalized, Vector3.forward);
		side = sideDir * distance;
		// -1 or 1
		int rand = UnityEngine.Random.Range(0, 2);
		if (rand == 0) {
			side = -side;
		}

		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		side *= UnityEngine.Random.Range (0.1f, 0.5f);
		this.StartCoroutine (moveWorldFunc.Method.Name, new TransformData<Vector3> (tData.startValue, tData.targetValue, tData.time, target, TransformMethod.EaseIn));
		this.StartCoroutine (moveWorldRelativeFunc.Method.Name, new TransformData<Vector3> (Vector3.zero, side, tData.time, target, TransformMethod.Bounce));

		float accumTime = 0;
		while (accumTime < tData.time) {
			accumTime += Time.deltaTime * TimeScale;
			yield return null;
		}
	}

	/// <summary>
	/// Ts the rotate around coroutine.
	/// IEnumerator TransformBehaviour.TRotateAroundCoroutine (TransformData<Vector3, float>)
	/// </summary>
	public virtual IEnumerator TRotateAroundCoroutine(object obj)
	{
		// value1 is the pivot and value2 an angular speed in degrees per second around Z, applied
		// to the target's transform each frame. For example, 90 over time 2 turns about 180
		// degrees, plus up to one more frame's step as the loop overshoots.
		TransformData<Vector3, float> tData = (TransformData<Vector3, float>)obj;
		Vector3 point = tData.value1;
		float angle = tData.value2;
		float time = tData.time;

		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		float accumTime = 0;
		float startAngle = Vector3.Angle(point, target.transform.position);
		while (accumTime < time) {
			accumTime += Time.deltaTime * TimeScale;
			target.transform.RotateAround(point, Vector3.forward, angle * Time.deltaTime * TimeScale);
			yield return null;
		}
	}

	/// <summary>
	/// Not used
	/// TNewRotateAroundCoroutine IEnumerator TransformBehaviour.TNewRotateAroundCoroutine (TransformData<Vector3, float>)
	/// </summary>
	public virtual IEnumerator TNewRotateAroundCoroutine(object obj)
	{
		TransformData<Vector3, float> tData = (TransformData<Vector3, float>)obj;
		Vector3 point = tData.value1;
		float angle = tData.value2;
		float time = tData.time;

		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		float accumTime = 0;
		float startAngle = Vector3.Angle(point, target.transform.position);
		float targetAngle = startAngle + angle;
		while (accumTime < time) {
			accumTime += Time.deltaTime * TimeScale;
			target.transform.RotateAround(point, Vector3.forward, Mathf.LerpUnclamped(startAngle, targetAngle, tData.Evaludate( accumTime ) ) ); 
			yield return null;
		}

		target.transform.RotateAround(point, Vector3.forward, Mathf.LerpUnclamped(startAngle, targetAngle, tData.Evaludate( tData.time ) ) ); 
	}

	/// <summary>
	/// Ts the local rotate coroutine.
	/// IEnumerator TransformBehaviour.TLocalRotateCoroutine (TransformData<float>)
	/// </summary>
	public virtual IEnumerator TLocalRotateCoroutine(object obj)
	{
		// Angles are lerped in degrees about Z before building the quaternion, so a turn can
		// exceed 180 degrees: 0 to 360 gives a full spin rather than no change.
		TransformData<float> tData = (TransformData<float>)obj;
		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		target.transform.localRotation = Quaternion.AngleAxis(Mathf.LerpUnclamped(tData.startValue, tData.targetValue, 0), Vector3.forward);
		float accumTime = 0;
		while (accumTime < tData.time) {
			accumTime += Time.deltaTime * TimeScale;
			target.transform.localRotation = Quaternion.AngleAxis(Mathf.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate( accumTime )), Vector3.forward); 
			yield return null;
		}

		target.transform.localRotation = Quaternion.AngleAxis(Mathf.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate( tData.time ) ), Vector3.forward); 
	}

	/// <summary>
	/// Ts the look forward coroutine.
	/// IEnumerator TransformBehaviour.TLookForwardCoroutine (TransformData<Vector3>)
	/// </summary>
	public virtual IEnumerator TLookForwardCoroutine(object obj)
	{
		// Interpolates the facing vector component by component; opposite start and target vectors
		// pass through zero halfway, where there is no direction to face.
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;
		GameObject target = gameObject;
		if (tData.target != null) {
			target = tData.target;
		}

		target.transform.forward = tData.startValue;
		float accumTime = 0;
		while (accumTime < tData.time) {
			accumTime += Time.deltaTime * TimeScale;
			target.transform.forward = Vector3.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate( accumTime )); 
			yield return null;
		}

		target.transform.forward = Vector3.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate( tData.time ) ); 
	}

	/// <summary>
	/// Ts the scale coroutine.
	/// IEnumerator TransformBehaviour.TScaleCoroutine (TransformData<float>)
	/// </summary>
	public	IEnumerator TScaleCoroutine(object obj)
	{
		// One float drives all three axes, so the object scales uniformly.
		TransformData<float> tfData = (TransformData<float>)obj;
		GameObject target = gameObject;
		if (tfData.target != null) {
			target = tfData.target;
		}

		target.transform.localScale = Vector3.one * tfData.startValue;
		float accumTime = 0;
		while (accumTime < tfData.time) {
			accumTime += Time.deltaTime * TimeScale;
			target.transform.localScale = Vector3.one * Mathf.LerpUnclamped(tfData.startValue, tfData.targetValue, tfData.Evaludate( accumTime ) ); 
			yield return null;
		}

		target.transform.localScale = Vector3.one * Mathf.LerpUnclamped(tfData.startValue, tfData.targetValue, tfData.Evaludate( tfData.time ) ); 
	}

	/// <summary>
	/// Ts the scale vec Coroutine.
	/// IEnumerator TransformBehaviour.TScaleVector3Coroutine (TransformData<Vector3>)
	/// </summary>
	public	IEnumerator TScaleVector3Coroutine(object obj)
	{
		TransformData<Vector3> tfData = (TransformData<Vector3>)obj;
		GameObject target = gameObject;
		if (tfData.target != null) {
			target = tfData.target;
		}

		target.transform.localScale = tfData.startValue;
		Vector3 scale = tfData.startValue;
		float accumTime = 0;
		while (accumTime < tfData. time) {
			accumTime += Time.deltaTime * TimeScale;

			// A per-axis lerp with one shared factor, which gives the same result as
			// Vector3.LerpUnclamped on the two vectors.
			scale.x = Mathf.LerpUnclamped (tfData.startValue.x, tfData.targetValue.x, tfData.Evaludate( accumTime ) ); 
			scale.y = Mathf.LerpUnclamped (tfData.startValue.y, tfData.targetValue.y, tfData.Evaludate( accumTime ) ); 
			scale.z = Mathf.LerpUnclamped (tfData.startValue.z, tfData.targetValue.z, tfData.Evaludate( accumTime ) ); 
			target.transform.localScale = scale;

			yield return null;
		}

		scale.x = Mathf.LerpUnclamped (tfData.startValue.x, tfData.targetValue.x, tfData.Evaludate( tfData.time ) ); 
		scale.y = Mathf.LerpUnclamped (tfData.startValue.y, tfData.targetValue.y, tfData.Evaludate( tfData.time ) ); 
		scale.z = Mathf.LerpUnclamped (tfData.startValue.z, tfData.targetValue.z, tfData.Evaludate( tfData.time ) ); 
		target.transform.localScale = scale;
	}

	/// <summary>
	/// Ts the alpha coroutine.
	/// IEnumerator TransformBehaviour.TAlphaCoroutine (TransformData<float>)
	/// </summary>
	public IEnumerator TAlphaCoroutine(object obj)
	{
		TransformData<float> tfData = (TransformData<float>)obj;
		GameObject target = gameObject;
		if (tfData.target != null) {
			target = tfData.target;
		}

		// Fades an NGUI UIWidget's alpha; with no UIWidget on the target the coroutine ends before
		// changing anything.
		UIWidget widget = target.GetComponent<UIWidget> ();
		if (widget == null) {
			yield break;
		}

		widget.alpha = tfData.startValue;
		float accumTime = 0;
		while (accumTime < tfData.time) {
			accumTime += Time.deltaTime * TimeScale;
			widget.alpha = Mathf.LerpUnclamped (tfData.startValue, tfData.targetValue, tfData.Evaludate( accumTime ) ); 
			yield return null;
		}

		widget.alpha = Mathf.LerpUnclamped(tfData.startValue, tfData.targetValue, tfData.Evaludate( tfData.time ) ); 
	}

}
