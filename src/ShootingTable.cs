/*
 * Collects the ShootingTarget children at Start. TableStart raises all of them and spins the table
 * about its forward axis. TimeOver lowers them and clears isOn, which ends the spin coroutine on
 * its next frame.
 */
using UnityEngine;
using System.Collections;

public class ShootingTable : MonoBehaviour {
    public ShootingTarget[] targets;
    [HideInInspector]
    public bool isOn;
    public enum TurnDir { Right, Left, STOP }
    public TurnDir turnDir = TurnDir.STOP;
    public float turnSpeed = 1.0f;

    void Start () {
        targets = gameObject.GetComponentsInChildren<ShootingTarget>();
        isOn = false;
	}

    public void TableStart()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            targets[i].StandUp();
        }
        isOn = true;

        StartCoroutine(TurnTable());
    }

    public void TimeOver()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            targets[i].StandDown();
        }

        isOn = false;
    }

    public IEnumerator TurnTable()
    {
        // The direction is fixed when the coroutine starts, so later changes to turnDir do not
        // affect a running spin. STOP gives 0, so the loop runs without rotating.
        int dir;

        if(turnDir == TurnDir.Right)
        {
            dir = 1;
            
        }
        else if(turnDir == TurnDir.Left)
        {
            dir = -1;
        }
        else
        {
            dir = 0;
        }

        while (isOn)
        {
            // turnSpeed is in degrees per second. For example, 1.0 at 60 fps turns about 0.017
            // degrees per frame.
            gameObject.transform.Rotate(Vector3.forward * Time.deltaTime * turnSpeed * dir);
            yield return null;
        }
    }
}
