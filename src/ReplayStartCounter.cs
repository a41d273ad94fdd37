/*
 * Shows a three-second countdown label that pops each digit from half to full scale once per
 * second and then hides itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReplayStartCounter : MonoBehaviour
{
	[SerializeField]
	private UILabel labelCount;

	private int startTimer = 3;

	// Use this for initialization
	void Start()
	{
		labelCount.alpha = 0;
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void Disappear()
	{
		labelCount.alpha = 0;
	}

	public void StartCounter()
	{
		labelCount.alpha = 1;

		// Stopping by name works only because the coroutine is also started by name; this restart
		// keeps two countdowns from running together.
		StopCoroutine("CounterCoroutine");
		StartCoroutine("CounterCoroutine");
	}

	private IEnumerator CounterCoroutine()
	{
		int currentTime = startTimer;
		// With startTimer 3 the label shows 3, 2, 1 and is hidden one second after showing 1.
		while(currentTime > 0) { 
			labelCount.text = string.Format("{0:D}", currentTime);
			labelCount.transform.localScale = Vector3.one * 0.5f;

			TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(labelCount.gameObject);
			tb.PlayAnimation(tb.scaleFunc, new TransformData<float>(0.5f, 1, 1, TransformMethod.EaseIn));

			currentTime--;
			yield return new WaitForSeconds(1f);
		}

		Disappear();
	}
}
