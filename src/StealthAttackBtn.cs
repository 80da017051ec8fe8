/*
 * Performs a stealth attack when pressed or on Tab. It snaps the player to RefPos, disables the
 * enemy's and RefPos's colliders and hides the Canvas under RefPos's parent. It then fires both
 * Animator triggers and hides this button.
 */
using UnityEngine;
public class StealthAttackBtn : MonoBehaviour {

    public GameObject Player;
    public GameObject Enemy;
    public Transform RefPos;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            AttackBtnPressed();
        }
    }
    public void AttackBtnPressed()
    {
        Player.transform.position = RefPos.position;
        Player.transform.rotation = RefPos.rotation;
        Enemy.GetComponent<Collider>().enabled = false;
        RefPos.transform.parent.transform.FindChild("Canvas").gameObject.SetActive(false);
        RefPos.GetComponent<Collider>().enabled = false;
        Player.GetComponent<Animator>().SetTrigger("StealthAttack");
        Enemy.GetComponent<Animator>().SetTrigger("GetStealthAttack");
        gameObject.SetActive(false);
    }
}
