/*
 * Awake hides the player, the game camera and the sitting civilian. The bag is then shown from 10
 * s to 14 s, and at 16.5 s UIManager's level-success coroutine is started.
 */
using UnityEngine;
using System.Collections;

public class Level2CutScene : MonoBehaviour {

    public GameObject Bag;
    public GameObject Player;
    public GameObject GameCam;

    public GameObject SittingCivilian;
	// Use this for initialization
	void Awake () 
    {
        Player.SetActive(false);
        GameCam.SetActive(false);
        SittingCivilian.SetActive(false);
        StartCoroutine(wait());
	}

    IEnumerator wait()
    {
        yield return new WaitForSeconds(10);
        Bag.SetActive(true);
        yield return new WaitForSeconds(4f);
        Bag.SetActive(false);
        yield return new WaitForSeconds(2.5f);
        StartCoroutine(FindObjectOfType<UIManager>().ShowLevelSuccess());
    }
}
