/*
 * A trigger child of an enemy that alerts it when the player enters, unless the parent's layer-0
 * animator state is tagged "GetStealthAttack". Without EnableAll, only the parent switches from
 * roaming to following, shows its "Canvas" child and turns this vision object off. With EnableAll,
 * every object tagged "Enemy" is alerted the same way and its "EyeVision" child is turned off.
 */
using UnityEngine;

public class EyeVision : MonoBehaviour {

    public bool EnableAll;
    void OnTriggerEnter(Collider col) 
    {
        if(col.tag == "Player")
        {
            if (!transform.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("GetStealthAttack"))
            {
                print("Enable Ai , my parent "+transform.parent);
                if (!EnableAll)
                {
                    transform.parent.GetComponent<EnemyAiScript>().canFollow = true;
                    transform.parent.GetComponent<EnemyAiScript>().canRoam = false;
                    transform.parent.transform.FindChild("Canvas").gameObject.SetActive(true);
                    gameObject.SetActive(false);
                }
                else
                {
                    EnableAllNow();
                }
            }
        }
    }

    void EnableAllNow()
    {
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            obj.GetComponent<EnemyAiScript>().canFollow = true;
            obj.GetComponent<EnemyAiScript>().canRoam = false;
            obj.transform.FindChild("Canvas").gameObject.SetActive(true);
            
            // Enemies without an "EyeVision" child are still alerted; this check only skips the
            // deactivation.
            if (obj.transform.FindChild("EyeVision"))
            {
                obj.transform.FindChild("EyeVision").gameObject.SetActive(false);
            }
        }
    }
}
