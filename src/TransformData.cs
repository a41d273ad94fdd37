/*
 * Holds shared easing curves that run from time 0 to 1 and maps a TransformMethod to one of them.
 * SetCurveFromTransformMethod reassigns the caller's variable by reference and leaves it unchanged
 * for any other method value.
 */
using UnityEngine;

/// <summary>
/// Transform data.
/// class TransformData
/// </summary>
public static class TransformData
{
    /// <summary>
    /// Keyframe arguments are time, value, in tangent and out tangent; slope 1 at both ends makes
    /// this the straight line from (0,0) to (1,1).
    /// </summary>
    public static AnimationCurve linearCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    /// <summary>
    /// Tangents 0 then 2 give easeIn = t², so 0.25 at t 0.5; easeOut mirrors it as 2t − t², so
    /// 0.75; easeInOut has flat ends, giving 3t² − 2t³, so 0.5.
    /// </summary>
    public static AnimationCurve easeInCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 0f));
    public static AnimationCurve easeOutCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 2f), new Keyframe(1f, 1f, 0f, 0f));
    public static AnimationCurve easeInOutCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f));

    /// <summary>
    /// Rises to 1 at t 0.5 and falls back to 0 at t 1, so a value lerped with it goes out and
    /// returns to its start.
    /// </summary>
    public static AnimationCurve bounceCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f, 0f, 4f), new Keyframe(0.5f, 1f, 0f, 0f), new Keyframe(1f, 0f, -4f, 0f) });
    /// <summary>
    /// An out tangent of 8 overshoots to about 1.5 near t 0.44 before settling at 1; the unclamped
    /// lerps let the value pass its target.
    /// </summary>
    public static AnimationCurve easeOutBackCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f, 0f, 8f), new Keyframe(1f, 1f, 0f, 0f) });
    /// <summary>
    /// Arrives at t 0.5 with slope −1, so it rises just above 1 before 0.5 and then holds at 1.
    /// </summary>
    public static AnimationCurve easeOutElasticCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f, 0f, 4f), new Keyframe(0.5f, 1, -1, 0f), new Keyframe(1, 1, 0f, 0f) });

    /// <summary>
    /// Only the reference is assigned, so every caller given the same method shares one
    /// AnimationCurve instance, and editing it changes it for all of them.
    /// </summary>
    public static void SetCurveFromTransformMethod(ref AnimationCurve curve, TransformMethod method)
    {
        if (method == TransformMethod.Linear) {
            curve = linearCurve;
        }
        else if (method == TransformMethod.EaseIn) {
            curve = easeInCurve;
        }
        else if (method == TransformMethod.EaseOut) {
            curve = easeOutCurve;
        }
        else if (method == TransformMethod.EaseInOut) {
            curve = easeInOutCurve;
        }
        else if (method == TransformMethod.Bounce) {
            curve = bounceCurve;
        }
        else if (method == TransformMethod.EaseOutElastic) {
            curve = easeOutElasticCurve;
        }
        else if (method == TransformMethod.EaseOutBack) {
            curve = easeOutBackCurve;
        }
    }
}
