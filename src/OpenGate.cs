/*
 * Shows a button while the player is inside this trigger; clicking it snaps the player here, plays
 * an unlock animation, then opens the gate, shows a hint and disables the trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenGate : MonoBehaviour
{
    public GameObject Player;
    public GameObject PoliceMan;
    public GameObject Gate;
    public GameObject OpenGateBtn;
    public GameObject HintImage;
    private void OnTriggerEnter(Collider col)
    {
        if(col.tag=="Player")
        {
            OpenGateBtn.SetActive(true);
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            OpenGateBtn.SetActive(false);
        }
    }
    public void GateBtnClicked()
    {
        OpenGateBtn.SetActive(false);
        StartCoroutine(wait());
        // Checked at click time and again after the delay, so chasing starts if the officer is
        // heading to its second waypoint at either moment.
        if (PoliceMan.GetComponent<EnemyAiScript>().followTarget == PoliceMan.GetComponent<EnemyAiScript>().Waypoints[1])
        {
            EnableAi();
        }
    }
    IEnumerator wait()
    {
        // These steps run at once within the click, before the first yield.
        Player.transform.position = gameObject.transform.position;
        Player.transform.rotation = gameObject.transform.rotation;
        Player.GetComponent<Animator>().SetTrigger("Unlock");
        yield return new WaitForSeconds(3.5f);
        if (PoliceMan.GetComponent<EnemyAiScript>().followTarget == PoliceMan.GetComponent<EnemyAiScript>().Waypoints[1])
        {
           EnableAi();
        }
        Gate.GetComponent<TweenRotation>().PlayForward();
        HintImage.SetActive(true);
        // Deactivating this object stops further trigger events, so the button cannot reappear.
        gameObject.SetActive(false);
    }
    void EnableAi()
    {
        print("Enable Ai");
        PoliceMan.GetComponent<EnemyAiScript>().canFollow = true;
        PoliceMan.GetComponent<EnemyAiScript>().canRoam = false;
    }
}
