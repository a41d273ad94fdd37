/*
 * Pops in a collected-mine sprite each time the object is enabled, scaling it from 0 to a random
 * size over animationTime.
 */
using System.Collections;
using UnityEngine;

public class MineCollectEffect : MonoBehaviour
{
    [SerializeField]
    UISprite spriteMine;

    [SerializeField]
    float animationTime = 0.4f;

    public int collectMineCount = 0; //추후 연출상 외부에서 참조해야 함으로 public으로 노출함

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    void OnEnable()
    {
        StopCoroutine("PlayAnimationCoroutine");
        StartCoroutine("PlayAnimationCoroutine");
    }
    IEnumerator PlayAnimationCoroutine()
    {
        TransformBehaviour tbMine = TransformBehaviour.GetTransformBehaviour(spriteMine.gameObject);

        // Unity's float Random.Range includes both ends, so the final scale lies anywhere from 0.5
        // to 1.2.
        float targetSize = Random.Range(0.5f, 1.2f);

        tbMine.PlayAnimation(tbMine.scaleFunc, new TransformData<float>(0, targetSize, animationTime, TransformMethod.EaseIn));
        
        yield return null;
    }
}
