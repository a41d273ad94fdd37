/*
 * Plays a flag-landing animation each time the object is enabled. The flag drops from 100 units
 * above, shrinks from double size and fades out, while the target sprite grows from 0.4 to 2 and
 * fades. All tweens start at once and last animationTime.
 */
using UnityEngine;
using System.Collections;

public class FlagEffect : MonoBehaviour {
    [SerializeField]
    UISprite spriteFlag;
    [SerializeField]
    UISprite spriteTarget;

    [SerializeField]
    float animationTime = 0.3f;
    
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
    void OnEnable()
    {
        // Stopping first keeps a re-enabled pooled object from running two copies.
        StopCoroutine("PlayAnimationCoroutine");
        StartCoroutine("PlayAnimationCoroutine");
    }
    IEnumerator PlayAnimationCoroutine()
    {
        TransformBehaviour tbFlag = TransformBehaviour.GetTransformBehaviour(spriteFlag.gameObject);
        tbFlag.PlayAnimation(tbFlag.moveLocalFunc, new TransformData<Vector3>(new Vector3(0, 100, 0), Vector3.zero, animationTime, TransformMethod.EaseOut));
        tbFlag.PlayAnimation(tbFlag.alphaFunc, new TransformData<float>(1, 0, animationTime, TransformMethod.EaseIn));
        tbFlag.PlayAnimation(tbFlag.scaleFunc, new TransformData<float>(2, 1, animationTime, TransformMethod.EaseOut));

        TransformBehaviour tbTarget = TransformBehaviour.GetTransformBehaviour(spriteTarget.gameObject);
        tbTarget.PlayAnimation(tbFlag.scaleFunc, new TransformData<float>(0.4f, 2, animationTime, TransformMethod.EaseOut));
        tbTarget.PlayAnimation(tbFlag.alphaFunc, new TransformData<float>(1, 0, animationTime, TransformMethod.EaseIn));

        // The tweens run on their own, so the coroutine only starts them and ends after one frame.
        yield return null;
    }
}
