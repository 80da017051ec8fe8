/*
 * After the end of the first frame, it instantiates the given prefab if the scene has no
 * EventSystem.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour {
    public GameObject eventSystem;
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        if(FindObjectOfType<EventSystem>() == null)
            Instantiate(eventSystem);
    }
}
