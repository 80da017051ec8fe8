/*
 * Keeps the object facing its current waypoint and advances to the next waypoint when it enters
 * that waypoint's trigger, looping from the last back to the first. The Animator switches to idle
 * while the player is inside this object's trigger and back to walking when the player leaves.
 * After a waypoint is reached, further waypoint hits are ignored for three seconds.
 */
using UnityEngine;
using System.Collections;

public class MoveToWaypoints : MonoBehaviour {

    public Transform[] Waypoints;
    private Transform followTarget;
    int currentPoint;
    private UnityEngine.Animator Anim;

    bool isDone;

	// Use this for initialization
	void Start () {
        isDone = false;
        Anim = GetComponent<UnityEngine.Animator>();
        currentPoint = 0;

        if (Waypoints.Length > 0)
        {
            followTarget = Waypoints[currentPoint];
        }
	}
	// Update is called once per frame
	void Update () {
        if (followTarget)
        {
            this.gameObject.transform.LookAt(followTarget);
        }
	}
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            Anim.SetBool("ToWalk", false);
            Anim.SetBool("ToIdle", true);
        }
        else
        {
            // isDone stays set for three seconds via waitToReactive, so lingering in a waypoint's
            // collider cannot advance the target twice.
            if (!isDone)
            {
                print("Neah");
                for (int i = 0; i < Waypoints.Length; i++)
                {
                    Collider wayPoint = Waypoints[i].GetComponent<Collider>();
                    if (wayPoint == col)
                    {
                        print("Yeah");
                        isDone = true;
                        StartCoroutine(waitToReactive(col, 3));

                        // With four waypoints, reaching index 3 wraps the target to 0, while
                        // reaching index 1 targets index 2.
                        if (i == Waypoints.Length - 1)
                        {
                            currentPoint = 0;
                        }
                        else
                        {
                            currentPoint = i + 1;
                        }
                        followTarget = Waypoints[currentPoint];
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            Anim.SetBool("ToWalk", true);
            Anim.SetBool("ToIdle", false);
        }
    }

    IEnumerator waitToReactive(Collider c, float time)
    {
        yield return new WaitForSeconds(time);
        isDone = false;
    }
}
