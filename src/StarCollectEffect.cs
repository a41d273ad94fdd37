/*
 * Each time the object is enabled, scales the star sprite from 0 to a random size over
 * animationTime seconds with an ease-in.
 */
using UnityEngine;
using System.Collections;

public class StarCollectEffect : MonoBehaviour {

	[SerializeField]
	private UISprite spriteStar = null;

	public int collectStarCount;

	[SerializeField]
	private float animationTime = 0.4f;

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
		System.Func<IEnumerator> coroutine = PlayAnimationCoroutine;
		StopCoroutine(coroutine.Method.Name);
		StartCoroutine(coroutine.Method.Name);
	}

	private IEnumerator PlayAnimationCoroutine ()
	{
		TransformBehaviour tbStar = TransformBehaviour.GetTransformBehaviour(spriteStar.gameObject);

		// The float overload of Random.Range includes both ends, so the final scale lies between
		// 0.5 and 1.2.
		float targetSize = Random.Range(0.5f, 1.2f);
		tbStar.PlayAnimation(tbStar.scaleFunc, new TransformData<float>(0f, targetSize, animationTime, TransformMethod.EaseIn));

		yield return null;
	}
}
