/*
 * Hides its game object waitTime seconds after each enable, using a coroutine started from
 * OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HintDisable : MonoBehaviour
{
    public float waitTime = 3f;
    private void OnEnable()
    {
        StartCoroutine(Disable());
    }
    IEnumerator Disable()
    {
        yield return new WaitForSeconds(waitTime);
        gameObject.SetActive(false);
    }
}
