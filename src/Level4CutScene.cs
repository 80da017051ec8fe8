/*
 * After 4 s the fade object turns on, after 1.5 s more the mission text appears, and after another
 * 4 s (9.5 s in all) the Camera on "3rdPersonCamera" is enabled.
 */
using UnityEngine;
using System.Collections;

public class Level4CutScene : MonoBehaviour {

    public GameObject FadeObj;
    public GameObject MissionText;
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(wait());
	}

	IEnumerator wait()
	{
        yield return new WaitForSeconds(4f);
        FadeObj.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        MissionText.SetActive(true);
        yield return new WaitForSeconds(4f);
        GameObject.Find("3rdPersonCamera").GetComponent<Camera>().enabled = true;


	}

}
