/*
 * Moves the mine sprite from startPos to explosionPos with an ease-in over animationTime seconds,
 * then hides the sprite and shows the firework particles. PlayEffect restarts that sequence, and
 * enabling or disabling the object hides the particles.
 */
using UnityEngine;
using System.Collections;

public class MineFireworkEffect : MonoBehaviour {

	[SerializeField]
	private UISprite spriteMine = null;

	[SerializeField]
	private GameObject particleFirework = null;

	public Vector3 startPos;
	public Vector3 explosionPos;

	[SerializeField]
	private float animationTime = 3f;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnEnable ()
	{
		particleFirework.SetActive(false);
	}

	void OnDisable ()
	{
		particleFirework.SetActive(false);
	}

	public void PlayEffect ()
	{
		particleFirework.SetActive(false);

		// StopCoroutine by name only stops coroutines started by name, so both calls use the
		// method's name; repeated calls restart rather than overlap.
		System.Func<IEnumerator> coroutine = PlayAnimationCoroutine;
		StopCoroutine(coroutine.Method.Name);
		StartCoroutine(coroutine.Method.Name);
	}

	private IEnumerator PlayAnimationCoroutine ()
	{
		spriteMine.alpha = 1f;

		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(gameObject);

		tb.PlayAnimation(tb.moveLocalFunc, new TransformData<Vector3>(startPos, explosionPos, animationTime, TransformMethod.EaseIn));

		// Waits exactly as long as the move, so the firework appears when the sprite arrives.
		yield return new WaitForSeconds(animationTime);

		particleFirework.SetActive(true);
		spriteMine.alpha = 0f;
		
		yield return null;
	}
}
