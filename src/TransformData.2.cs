using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Transform data (UI animation 보간값 처리위한 클래스 )

public class TransformData<T>
{
	public static Queue<TransformData<T>>	pool = new Queue<TransformData<T>>();					// 풀 지정

	public T 			startValue;
	public T 			targetValue;
	public float 		time;
	public GameObject 	target;
	public AnimationCurve curve;

	// release
	private bool release = false;		// 풀 여부

	// 풀 없이 생성시
	public TransformData()
	{
		release = false;
		curve = TransformData.linearCurve;
	}
	
	// 풀 생성시
	public TransformData(bool release)													
	{
		this.release = release;
		curve = TransformData.linearCurve;
	}

	public TransformData(T startValue, T targetValue, float time)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = null;
		this.release = false;
		this.curve = TransformData.linearCurve;
	}

	public TransformData(T startValue, T targetValue, float time, GameObject target)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = target;
		this.release = false;
		this.curve = TransformData.linearCurve;
	}

	public TransformData(T startValue, T targetValue, float time, AnimationCurve curve)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = null;
		this.curve = curve;
		this.release = false;
	}

	public TransformData(T startValue, T targetValue, float time, TransformMethod method)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = null;
		this.release = false;
		TransformData.SetCurveFromTransformMethod(ref this.curve, method);
	}

	public TransformData(T startValue, T targetValue, float time, GameObject target, AnimationCurve curve)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = target;
		this.curve = curve;
		this.release = false;
	}

	public TransformData(T startValue, T targetValue, float time, GameObject target, TransformMethod method)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = target;
		this.release = false;
		TransformData.SetCurveFromTransformMethod(ref this.curve, method);
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T> Init()
	{
		TransformData<T> data = null;

		if(pool.Count > 0)
			data = pool.Dequeue();
		else
		{
			for(int i = 0; i < 511; i++)	pool.Enqueue(new TransformData<T>(true));
			
			data = new TransformData<T>(true);
		}

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T> Init(T startValue, T targetValue, float time)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = null;
		data.curve = TransformData.linearCurve;

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T> Init(T startValue, T targetValue, float time, GameObject target)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = target;
		data.curve = TransformData.linearCurve;

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T> Init(T startValue, T targetValue, float time, AnimationCurve curve)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = null;
		data.curve = curve;

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T> Init(T startValue, T targetValue, float time, TransformMethod method)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = null;
		TransformData.SetCurveFromTransformMethod(ref data.curve, method);

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T> Init(T startValue, T targetValue, float time, GameObject target, AnimationCurve curve)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = target;
		data.curve = curve;

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T> Init(T startValue, T targetValue, float time, GameObject target, TransformMethod method)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = target;
		TransformData.SetCurveFromTransformMethod(ref data.curve, method);

		return data;
	}

	public float Evaludate(float accumTime)
	{
		// 입력된 time 의 값이 0 이면
		if(time == 0f)		return 1f;

		// 입력된 time 의 값이 0 이 아니면 curve 의 데이터 보간
		return curve.Evaluate(accumTime / time);
	}

	public void Release()
	{
		if(release)
		{
			time		= 0f;
			target		= null;
			curve		= TransformData.linearCurve;

			if(!pool.Contains(this))	pool.Enqueue(this);
		}
	}

};

public class TransformData<T1, T2>
{
	public static Queue<TransformData<T1, T2>>	pool = new Queue<TransformData<T1, T2>>();		// 풀 지정

	public T1 value1;
	public T2 value2;
	public float time;
	public GameObject target;
	public AnimationCurve curve;

	// release
	private bool release = false;

	// 풀 없이 생성시
	public TransformData()
	{
		curve = TransformData.linearCurve;
	}
	
	// 풀 생성시
	public TransformData(bool release)													
	{
		this.release = release;
		curve = TransformData.linearCurve;
	}

	public TransformData(T1 value1, T2 value2, float time)
	{
		this.value1 = value1;
		this.value2 = value2;
		this.time = time;
		this.target = null;
		this.release = false;
		this.curve = TransformData.linearCurve;
	}

	public TransformData(T1 value1, T2 value2, float time, GameObject target)
	{
		this.value1 = value1;
		this.value2 = value2;
		this.time = time;
		this.target = target;
		this.release = false;
		this.curve = TransformData.linearCurve;
	}

	public TransformData(T1 value1, T2 value2, float time, AnimationCurve curve)
	{
		this.value1 = value1;
		this.value2 = value2;
		this.time = time;
		this.target = null;
		this.curve = curve;
		this.release = false;
	}

	public TransformData(T1 value1, T2 value2, float time, TransformMethod method)
	{
		this.value1 = value1;
		this.value2 = value2;
		this.time = time;
		this.target = null;
		this.release = false;
		TransformData.SetCurveFromTransformMethod(ref this.curve, method);
	}

	public TransformData(T1 value1, T2 value2, float time, GameObject target, AnimationCurve curve)
	{
		this.value1 = value1;
		this.value2 = value2;
		this.time = time;
		this.target = target;
		this.curve = curve;
		this.release = false;
	}

	public TransformData(T1 value1, T2 value2, float time, GameObject target, TransformMethod method)
	{
		this.value1 = value1;
		this.value2 = value2;
		this.time = time;
		this.target = target;
		this.release = false;
		TransformData.SetCurveFromTransformMethod(ref this.curve, method);
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T1, T2> Init()
	{
		TransformData<T1, T2> data = null;

		if(pool.Count > 0)
			data = pool.Dequeue();
		else
		{
			for(int i = 0; i < 511; i++)	pool.Enqueue(new TransformData<T1, T2>(true));

			data = new TransformData<T1, T2>(true);
		}

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time)
	{
		TransformData<T1, T2> data = Init();
		data.value1 = value1;
		data.value2 = value2;
		data.time = time;
		data.target = null;
		data.curve = TransformData.linearCurve;

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time, GameObject target)
	{
		TransformData<T1, T2> data = Init();
		data.value1 = value1;
		data.value2 = value2;
		data.time = time;
		data.target = target;
		data.curve = TransformData.linearCurve;

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time, AnimationCurve curve)
	{
		TransformData<T1, T2> data = Init();
		data.value1 = value1;
		data.value2 = value2;
		data.time = time;
		data.target = null;
		data.curve = curve;

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time, TransformMethod method)
	{
		TransformData<T1, T2> data = Init();
		data.value1 = value1;
		data.value2 = value2;
		data.time = time;
		data.target = null;
		TransformData.SetCurveFromTransformMethod(ref data.curve, method);

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time, GameObject target, AnimationCurve curve)
	{
		TransformData<T1, T2> data = Init();
		data.value1 = value1;
		data.value2 = value2;
		data.time = time;
		data.target = target;
		data.curve = curve;

		return data;
	}

	/// <summary>
	/// 새로운 TransformData 를 가져옴. 쓰고나서는 꼭 Release 해줘야 풀에 들어감.
	/// </summary>
	public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time, GameObject target, TransformMethod method)
	{
		TransformData<T1, T2> data = Init();
		data.value1 = value1;
		data.value2 = value2;
		data.time = time;
		data.target = target;
		TransformData.SetCurveFromTransformMethod(ref data.curve, method);

		return data;
	}

	public float Evaludate(float accumTime)
	{
		// 입력된 time 의 값이 0 이면
		if(time == 0f)		return 1f;

		return curve.Evaluate(accumTime / time);
	}

	public void Release()
	{
		if(release)
		{
			time		= 0f;
			target		= null;
			curve		= TransformData.linearCurve;

			if(!pool.Contains(this))	pool.Enqueue(this);
		}
	}

	
};
