/*
 * Plays the opening cutscene on Start. The camera and UI go off; after 5 s the fade starts, after
 * 1 s more each PoliceToEnable object appears, and after 2 s more the camera and UI return and
 * this object deactivates itself, 8 s in all.
 */
using UnityEngine;
using System.Collections;

public class Level1CutScene : MonoBehaviour {

    public GameObject FadeObj;
    public GameObject GameCam;
    public GameObject GameUI;
	public GameObject[] PoliceToEnable;
	// Use this for initialization
	void Start () 
    {
        StartCoroutine(wait());
	}

    IEnumerator wait()
    {
        GameCam.SetActive(false);
        GameUI.SetActive(false);
        yield return new WaitForSeconds(5f);
        FadeObj.SetActive(true);
		yield return new WaitForSeconds(1f);
		foreach (GameObject go in PoliceToEnable) 
		{
			go.SetActive (true);
		}
		yield return new WaitForSeconds (2f);
        GameCam.SetActive(true);
        GameUI.SetActive(true);
        gameObject.SetActive(false);
    }
}
