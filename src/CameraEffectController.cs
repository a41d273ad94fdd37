/*
 * Drives camera effects. Awake derives the visible width from the UI root's active height and the
 * camera aspect. Shake runs a coroutine of shrinking random jolts. The zoom methods write a target
 * size and duration into shared fields, and one coroutine reads those fields when it starts.
 * Coroutines are started and stopped by name, so starting an effect cancels its previous run, and
 * Reset stops all of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 카메라로 인한 이펙트들을 담당하는 클래스
/// </summary>
public class CameraEffectController : MonoBehaviour
{
    public UIRoot uiRoot; // 카메라의 스케일을 계산하기 위한 root
    new public Camera camera; // 카메라 컴포넌트

    public float width; // 카메라에 보이는 유저 Coordinate 기준 너비
    public float height; // 카메라에 보이는 유저 Coordinate 기준 높이

    //Orthographic 카메라 변경을 위한 사이즈 경계값 추가
    public static float minOrthographicSize = 1;
    public static float maxOrthographicSize = 5;
    //임시로 카메라를 움직이기 위한 변수들
    public float orghographicTargetSize = 1f;
    public float zoomInTime = 0.5f;

    //임시로 카메라를 움직이기 위한 변수들2 
    private float originTimeScale = 1f;

    void Awake()
    {
        float ratio = camera.aspect;
        height = uiRoot.activeHeight;
        // An active height of 720 with a 16:9 aspect gives a width of 1280.
        width = height * ratio;

        Reset();
    }

    void OnDestroy()
    {
    }

    public void Reset()
    {
        StopAllCoroutines();
    }

    #region Shake

    public void Shake(float distance)
    {
        // Stopping by name only works because the coroutine is also started by name.
        StopCoroutine("ShakeCoroutine");
        StartCoroutine("ShakeCoroutine", distance);
    }


    IEnumerator ShakeCoroutine(object obj)
    {
        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(gameObject);
        tb.ignoreTimeScale = true;

        // The distance arrives boxed as object through the string StartCoroutine overload.
        float distance = (float)obj;

        while (distance > 0f)
        {
            Vector3 dir = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0);
            dir.Normalize();

            dir *= distance;

            tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(Vector3.zero, dir, 0.1f, TransformMethod.Bounce));

            // Each jolt lasts 0.1 s and the distance drops by 10, so 35 gives jolts of 35, 25, 15
            // and 5, then the loop ends.
            distance -= 10f;

            yield return new WaitForSeconds(0.1f);
        }
    }
    #endregion

    public void ZoomIn()
    {
        // The step is taken from the current size, which may be mid-animation, so repeated calls
        // keep stepping further.
        orghographicTargetSize = camera.orthographicSize - 0.5f;
        zoomInTime = 0.3f;

        StopCoroutine("CameraZoomInCoroutine");
        StartCoroutine("CameraZoomInCoroutine");


    }

    public void ZoomInTarget(float targetCameraSize)
    {
        // The duration left over from the last call that set zoomInTime is reused.
        orghographicTargetSize = targetCameraSize;

        StopCoroutine("CameraZoomInCoroutine");
        StartCoroutine("CameraZoomInCoroutine");

    }

    public void ZoomOut()
    {
        orghographicTargetSize = camera.orthographicSize + 0.5f;
        zoomInTime = 0.3f;

        StopCoroutine("CameraZoomInCoroutine");
        StartCoroutine("CameraZoomInCoroutine");

    }

    public void ZoomOutTarget(float targetCameraSize, float animationTime)
    {
        orghographicTargetSize = targetCameraSize;
        zoomInTime = animationTime;

        StopCoroutine("CameraZoomInCoroutine");
        StartCoroutine("CameraZoomInCoroutine");

    }


    IEnumerator CameraZoomInCoroutine()
    {
        float startSize = camera.orthographicSize;
        // The fields are copied at start, so changing them affects only a restarted run.
        float targetSize = orghographicTargetSize;

        float accumTime = 0f;
        float aniTime = zoomInTime;

        while (accumTime < aniTime)
        {
            accumTime += Time.deltaTime;
            // From a start of 5 to a target of 4.5 over 0.3 s, at 0.15 s the size is 4.75. The
            // last frame can overshoot, because accumTime may pass aniTime.
            camera.orthographicSize = Mathf.LerpUnclamped(startSize, targetSize, accumTime / aniTime);
            yield return null;
        }

        // Snaps to the exact target after any overshoot. With a zero duration the loop is skipped
        // and the size jumps straight to the target.
        camera.orthographicSize = targetSize;

        Time.timeScale = originTimeScale;
    }
}
