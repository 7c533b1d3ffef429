/*
 * Moves this object around the PLAYER-tagged transform like a hovering flyer in each LateUpdate.
 * While farther than rndDist it eases toward a point past the robot; otherwise it backs away. It
 * then adds a small sine wobble, turns to face the robot, and keeps its height between 1 and 3.
 * RandomOffsetVal rerolls the wobble speeds, the retreat distance and the retreat smoothing every
 * 2 to 5 seconds.
 */
using UnityEngine;
using System.Collections;

public class FlyTestScript : MonoBehaviour
{
    public Transform robot;

    Vector3 targetPosition;
    Transform tr;
    float xSpeed;
    float ySpeed;
    Vector3 smoothV = Vector3.zero;
    float flySpeed = 1;
    float rndDist;

    float escapeSpeed = 1;

	void Start ()
    {
        tr = GetComponent<Transform>();
        robot = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<Transform>();
        StartCoroutine(RandomOffsetVal());
	}
	
    void LateUpdate()
    {
        targetPosition = robot.position;
        float _dist = Vector3.Distance(targetPosition, tr.position);
        Vector3 _toRobot = (targetPosition - transform.position);
        // The target lies beyond the robot by 30% of the current offset, and 0.5 units higher.
        Vector3 _followPosition = targetPosition + _toRobot * 0.3f + Vector3.up * 0.5f;
        // flySpeed is a SmoothDamp smoothing time, so larger values move more slowly. Within 5
        // units it is drawn from 6 to 10, which slows the approach near the robot.
        if(_dist < 5)
        {
            flySpeed = Random.Range(6f, 10f);
        }
        else
        {
            flySpeed = Random.Range(0.8f, 4f);
        }
        if(_dist > rndDist)
        {
            transform.position = Vector3.SmoothDamp(transform.position, _followPosition, ref smoothV, flySpeed);
        }
        else
        {
            // The retreat target is the world point Vector3.up * 0.5 minus twice the to-robot
            // vector, eased with escapeSpeed.
            transform.position = Vector3.SmoothDamp(transform.position, Vector3.up * 0.5f + (-_toRobot * 2), ref smoothV, escapeSpeed);
        }

        // The wobble scales with flySpeed: at 10 it moves up to 0.05 units per frame on each axis.
        float _sinX = Mathf.Sin(Time.time * xSpeed) * flySpeed * 0.005f;
        float _sinY = Mathf.Sin(Time.time * ySpeed) * flySpeed * 0.005f;

        tr.Translate(new Vector3(_sinX, _sinY, 0), Space.Self);

        transform.LookAt(robot);

        if(transform.position.y > 3)
        {
            transform.position = new Vector3(transform.position.x, 3, transform.position.z);
        }
        if(transform.position.y < 1f)
        {
            transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
        }
	}

    IEnumerator RandomOffsetVal()
    {
        while (true)
        {
            xSpeed = Random.Range(1f, 3f);
            ySpeed = Random.Range(1f, 3f);
            rndDist = Random.Range(3f, 5f);
            escapeSpeed = Random.Range(0.5f, 1.1f);
            yield return new WaitForSeconds(Random.Range(2f, 5f));
        }
    }
}
