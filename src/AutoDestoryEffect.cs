/*
 * Returns a pooled effect to GameObjectPool after duration seconds, restarting the timer on every
 * enable.
 */
using UnityEngine;
using System.Collections;

public class AutoDestoryEffect : MonoBehaviour {
    public float duration = 1f;

    void OnEnable()
    {
        StopCoroutine("CheckAutoDestory");
        StartCoroutine("CheckAutoDestory");

    }

    IEnumerator CheckAutoDestory()
    {
        yield return new WaitForSeconds(duration);
        GameObjectPool.Destroy(gameObject);
    }
}
