/*
 * Animates a localized loading label by appending zero to five dots, adding one every 0.3 seconds.
 * The coroutine is restarted by name on each enable and stopped by name on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingObject : MonoBehaviour {
    [SerializeField]
    UILabel labelText = null;

    void Start () {
          
    }

    void OnEnable () {
        // Getting the name from a delegate keeps the string tied to the method; a string-based
        // StopCoroutine only stops coroutines that were started with that same string.
        string methodName = ((System.Func<System.Collections.IEnumerator> )TextAnimationCoroutine).Method.Name;

        StopCoroutine (methodName);
        StartCoroutine (methodName);
    }

    void OnDestroy()
    {
        string methodName = ((System.Func<System.Collections.IEnumerator>)TextAnimationCoroutine).Method.Name;

        StopCoroutine (methodName);
    }

    void Update () {
        
    }

    public IEnumerator TextAnimationCoroutine()
{
        string baseText = Localization.Get("loading");
        int dotCount = 0;
        while (true)
        {
            string addDots = baseText;

            for(int i=0; i < dotCount; i ++)
            {
                addDots += ".";
            }
            labelText.text = addDots;

            yield return new WaitForSeconds(0.3f);

            dotCount++;

            if (dotCount > 5)
            {
                dotCount = 0;
            }
        }
    }
}
