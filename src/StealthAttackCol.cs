/*
 * Trigger zone that offers a stealth attack on its enemy. While the player stays inside crouched
 * and the parent enemy is not in a Shoot-tagged state, the zone hands this enemy and itself to the
 * top-down controller and shows the attack button. If the player is inside but not crouching, the
 * zone alerts the parent enemy, or every enemy when EnableAll is set, and then disables itself and
 * the button.
 */
using UnityEngine;

public class StealthAttackCol : MonoBehaviour {

    public GameObject AttackBtn;
    public bool EnableAll = false;

	public void EnableAI()
    {
        if (EnableAll)
        {
            GameObject[] EnemiesInGame = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject Ai in EnemiesInGame)
            {
                Ai.GetComponent<EnemyAiScript>().canFollow = true;
                Ai.GetComponent<EnemyAiScript>().canRoam = false;
                Ai.transform.FindChild("Canvas").gameObject.SetActive(true);
            }
        }
        else
        {            
            transform.parent.GetComponent<EnemyAiScript>().canFollow = true;           
            transform.parent.GetComponent<EnemyAiScript>().canRoam = false;
            transform.parent.transform.FindChild("Canvas").gameObject.SetActive(true);
        }
    }

    void OnTriggerStay(Collider col)
    {
        if (col.tag == "Player")
        {
            if (col.GetComponent<Animator>().GetBool("Crouch"))
            {
                if (!transform.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("Shoot"))
                {
                    // The root of this zone's hierarchy becomes the controller's stealth target,
                    // and this zone's transform becomes its reference position.
                    FindObjectOfType<Invector.CharacterController.vTopDownController>().Enemy = this.transform.root.gameObject;
                    FindObjectOfType<Invector.CharacterController.vTopDownController>().RefPos = this.gameObject.transform;
                    AttackBtn.SetActive(true);
                }
            }
            else
            {
                EnableAI();
                this.gameObject.SetActive(false);
                AttackBtn.SetActive(false);
            }
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            AttackBtn.SetActive(false);
        }
    }
}
