/*
 * While a Player-tagged collider stays in this trigger, sets that player's ShootTarget to this
 * object's parent.
 */
using UnityEngine;

public class EnemyBulletDetect : MonoBehaviour
{

	void OnTriggerStay (Collider col)
	{
		if (col.tag == "Player") {
			col.GetComponent<Invector.CharacterController.vTopDownController> ().ShootTarget = gameObject.transform.parent;
		}
	}
}
