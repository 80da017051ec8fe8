/*
 * Drives an enemy through a NavMeshAgent and an Animator. Start sets combat animator flags and an
 * optional weapon, and when roaming points the enemy at the first waypoint. Each Update, unless
 * the enemy is dead, it either walks to the current waypoint or measures the distance to Target
 * and picks one band: rifle or pistol, melee, shuriken, follow, or stop. Every band is a multiple
 * of the agent's stopping distance. Attacks wait for a timer and then pulse an animator bool.
 * Trigger hits on waypoint colliders advance the route, and OnAnimatorMove keeps agent speed in
 * step with animation velocity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class EnemyAiScript : MonoBehaviour
{
	[HideInInspector]
	public Transform followTarget;
	public Transform Target;
	private NavMeshAgent agent;
	private Animator Anim;
	private int currentPoint;
	/// <summary>
	/// Once makes the Update weapon switch happen a single time; isDone blocks further waypoint
	/// advances until waitToReactive clears it.
	/// </summary>
	private bool isDone,Once;

	[Header("Ranges")]
	private bool isMoving;
	public float FollowRange = 20;
	public bool canFollow,canRoam;
	private float AttackRange,tempAttackTime;
	[Header ("Attack Times")]
	public float repeatAttackAfter = 1.5f;

	[Header ("Attack Conditions")]
	public Collider[] OtherAttackColliders;
	public GameObject Bat,Gun;
	public bool canHit,hasBat,hasGun,hasRifle,hasShuriken,canKick,canHitCombo;

	public Transform[] Waypoints;


	void Awake ()
	{
		Anim = GetComponent<Animator> ();
	}

	void Start ()
	{
		Once = false;
		if (canHitCombo)
			Anim.SetBool ("ComboAttack", true);
		
		if (!hasShuriken) {
			if (hasBat)
				StartCoroutine (EnableWeapon ("Sword"));
			else if (hasGun)
				StartCoroutine (EnableWeapon ("Pistol"));
		}

		//If this enemy can roam following the waypoints
		if (canRoam) {
			Anim.SetBool ("Walking", true);
			Anim.SetFloat ("AxisY", -1);
			isMoving = true;

			isDone = false;
			currentPoint = 0;
			// With an empty Waypoints array followTarget stays null, so Update skips roaming and
			// falls through to the Target logic.
			if (Waypoints.Length > 0) {
				followTarget = Waypoints [currentPoint];
			}
		}

		agent = GetComponent<NavMeshAgent> ();
		// All ranges derive from this; with stoppingDistance 2, guns fire within 30, shuriken
		// between 8 and 16, melee within 2.
		AttackRange = agent.stoppingDistance;
	}

	IEnumerator EnableWeapon (string weaponType)
	{
		Anim.SetBool (weaponType, true);
		Anim.SetBool ("InCombat", true);
		// Equipping a weapon disables the other attack colliders at once, but the weapon object
		// only appears after one second.
		foreach (Collider c in OtherAttackColliders) {
			c.enabled = false;
		}
		yield return new WaitForSeconds (1f);
		// Rifle and Pistol share the Gun object; any other type shows Bat.
		if (weaponType == "Pistol" || weaponType == "Rifle") {
			Gun.SetActive (true);
		} else {
			Bat.SetActive (true);
		}		
	}


	void Update ()
	{
		if (GetComponent<HealthScript> ().isDead) {
			return;

		}
		//If this enemy can roam following the waypoints
		if (followTarget && canRoam) {
			transform.LookAt (followTarget);
			agent.SetDestination (followTarget.position);
			return;
		}

		if (!canFollow || !Target || Target.GetComponent<HealthScript> ().isDead) {
			return;
		}

		float distance = Vector3.Distance (transform.position, Target.position);
		transform.LookAt (Target);

		// Order matters: rifle is tested before pistol and both before melee, and a set Sword flag
		// rules out ranged attacks.
		if (distance <= AttackRange * 15 && hasRifle && !Anim.GetBool ("Sword")) {
			print ("Shoot");
			if (!Once) {
				StartCoroutine (EnableWeapon ("Rifle"));
				Once = true;
			}

			if (isMoving)
				StopMoving ();
			
			// The timer accumulates frame time; with repeatAttackAfter 1.5 it fires about every
			// 1.5 seconds and then resets to 0.
			tempAttackTime = tempAttackTime + Time.deltaTime;
			if (repeatAttackAfter <= tempAttackTime) {
				transform.LookAt (Target);
				tempAttackTime = 0;
				StartCoroutine (Attack ("Attack1"));
				return;
			}

		} else if (distance <= AttackRange * 15 && hasGun && !Anim.GetBool ("Sword")) {
			print ("Shoot");
			if (!Once) {
				StartCoroutine (EnableWeapon ("Pistol"));
				Once = true;
			}

			if (isMoving)
				StopMoving ();
			
			tempAttackTime = tempAttackTime + Time.deltaTime;
			if (repeatAttackAfter <= tempAttackTime) {
				transform.LookAt (Target);
				tempAttackTime = 0;
				StartCoroutine (Attack ("Attack1"));
				return;
			}

		} else if (distance <= AttackRange) {
			if (isMoving) {
				if (hasBat && !Once) {
					Once = true;
					StartCoroutine (EnableWeapon ("Sword"));
				}
				StopMoving ();
			}

			tempAttackTime = tempAttackTime + Time.deltaTime;
			if (repeatAttackAfter <= tempAttackTime) {
				tempAttackTime = 0;
				if (canHit) {
					if (canKick) {  // If melee attack combo
						// Integer Random.Range excludes 3, so Attack1 plays one time in three and
						// Attack2 two times in three.
						int i = Random.Range (0, 3);
						if (i == 0)
							StartCoroutine (Attack ("Attack1"));
						else
							StartCoroutine (Attack ("Attack2"));
					} else {
						StartCoroutine (Attack ("Attack1"));
					}
				}
			}	
		} else if (distance <= AttackRange * 8f && distance > AttackRange * 4 && hasShuriken && !Anim.GetBool ("Sword")) {
			if (isMoving)
				StopMoving ();
			tempAttackTime = tempAttackTime + Time.deltaTime;
			if (repeatAttackAfter <= tempAttackTime) {
				transform.LookAt (Target);
				tempAttackTime = 0;
				StartCoroutine (Attack ("Throw"));
				return;
			}

		} else if (distance <= FollowRange && !isAttacking ()) {
			if (!isMoving) {
				agent.Resume ();
				isMoving = true;
				if (!Anim.GetBool ("Sword"))
					Anim.SetBool ("Walking", true);
				Anim.SetFloat ("AxisY", 1);
			}
			agent.SetDestination (Target.position);
		} else if (isMoving) {
			StopMoving ();
		}
	}

	bool isAttacking ()
	{
		// Only layer 0 of the animator is checked, by state tag.
		if (Anim.GetCurrentAnimatorStateInfo (0).IsTag ("Attack1") || Anim.GetCurrentAnimatorStateInfo (0).IsTag ("Attack2")) {
			return true;
		}
		return false;
	}

	void StopMoving ()
	{
		// Repeat calls are harmless because the body runs only while moving.
		if (isMoving) {
			isMoving = false;
			agent.Stop ();
			Anim.SetFloat ("AxisY", 0);
			Anim.SetBool ("Walking", false);
		}
	}

	IEnumerator Attack (string AnimParameter)
	{
		Anim.SetBool (AnimParameter, true);
		// The bool is held for 0.1 s so the animator can take the transition, then cleared so it
		// does not loop.
		yield return new WaitForSeconds (0.1f);
		Anim.SetBool (AnimParameter, false);
	}

	void OnTriggerEnter (Collider col)
	{
		if (!isDone && canRoam) {
			// The entered collider is matched against each waypoint; hitting the last one wraps to
			// 0, so with three waypoints index 2 leads to 0.
			for (int i = 0; i < Waypoints.Length; i++) {
				Collider collide = Waypoints [i].GetComponent<Collider> ();
				if (collide == col) {
					isDone = true;
					StartCoroutine (waitToReactive (col, 3f));
					if (i == Waypoints.Length - 1) {
						currentPoint = 0;
					} else {
						currentPoint = i + 1;
					}
					followTarget = Waypoints [currentPoint];
				}
			}
		}
	}

	IEnumerator waitToReactive (Collider c, float time)
	{
		yield return new WaitForSeconds (time);
		// Clearing isDone after the delay lets waypoint triggers advance the route again.
		isDone = false;

	}

	void OnAnimatorMove ()
	{
		// Roaming always copies animation speed to the agent; otherwise this happens only while
		// moving and walking or in a MoveTree state.
		if (canRoam) {
			agent.speed = Anim.velocity.magnitude;
			return;
		} else {
			if (Anim.GetBool ("Walking") || Anim.GetCurrentAnimatorStateInfo (0).IsTag ("MoveTree")) {
				if (isMoving)
					agent.speed = Anim.velocity.magnitude;
			}
		}
	}

}
