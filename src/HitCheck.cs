/*
 * Enemy attack hitbox that damages the player only while the parent Animator's current base-layer
 * state is tagged Attack1 or Attack2. After a hit, the collider turns off for half of that state's
 * length, so one swing lands only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HitCheck : MonoBehaviour {

    public UnityEngine.Animator ParentObj;
    public float Damageintesity = 20;

    void OnTriggerEnter(Collider col)
    {
        if (ParentObj)
        {
            if (col.tag == "Player")
            {
                if (ParentObj.GetCurrentAnimatorStateInfo(0).IsTag("Attack1") ||
                ParentObj.GetCurrentAnimatorStateInfo(0).IsTag("Attack2"))
                {
                    StartCoroutine(waitToReactiveAttack());
                    col.SendMessage("ApplyDamage", Damageintesity, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    IEnumerator waitToReactiveAttack()
    {
        GetComponent<Collider>().enabled = false;
        if (ParentObj)
        {  
            // For example, a 1.2-second attack state re-enables the collider after 0.6 seconds.
            yield return new WaitForSeconds(ParentObj.GetCurrentAnimatorStateInfo(0).length / 2);
        }else
        {
            yield return new WaitForSeconds(.5f);
        }
        GetComponent<Collider>().enabled = true;
    }
}
