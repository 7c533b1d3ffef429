/*
 * Turns this object about its vertical axis, either by a one-finger drag that starts on its own
 * collider or by coroutines that swing it to preset yaw angles. Update applies the yaw produced by
 * the latest drag every frame and then eases it toward zero, so the spin coasts to a stop after
 * the finger lifts. ResetAngle and each Turn method first stop every coroutine on this behaviour,
 * then start at most one new one.
 */
using UnityEngine;
using System.Collections;

public class RotateRobot : MonoBehaviour {
	
	public Camera cam;

    /// <summary>
    /// Yaw in degrees applied each frame. A touch drag sets it, and Update decays it.
    /// </summary>
    private float horlizental;
    /// <summary>
    /// Captured once in Start. ResetAngle restores this rotation.
    /// </summary>
    private Vector3 originRot;
    private float speedX;
    private float rotSpeed = 30;
    private Vector3 speed = new Vector3();
    private Vector3 avgSpeed = new Vector3();

    void Start () {
        originRot = transform.rotation.eulerAngles;
    }
	
	void Update () {
        if (cam.enabled)
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    ray = cam.ScreenPointToRay(Input.touches[0].position);

                    RaycastHit Hit;

                    if (Physics.Raycast(ray, out Hit, 100))
                    {
                        // Only a drag whose touch point hits a collider with the same object name
                        // as this one steers the rotation.
                        if (Hit.collider.name == transform.name)
                        {
                            // Example: deltaPosition.x = 10 px, rotSpeed 30 and deltaTime 0.016
                            // give -4.8 degrees for the frame, so dragging right turns negatively.
                            horlizental = -Input.GetTouch(0).deltaPosition.x * rotSpeed * Time.deltaTime;
                        }
                    }
                }
            }

            transform.Rotate(0, horlizental, 0);
            // At 60 fps the lerp factor is about 0.064, so each frame removes roughly 6.4% of the
            // remaining spin.
            horlizental = Mathf.Lerp(horlizental, 0, Time.deltaTime * 4.0f);
        }
    }

    public void ResetAngle()
    {
        StopAllCoroutines();
        StartCoroutine(ResetDelay());
    }

    IEnumerator ResetDelay()
    {
        // After the one-second wait the rotation snaps back instead of being interpolated.
        yield return new WaitForSeconds(1.0f);
        transform.eulerAngles = originRot;
    }

    public void TurnFront()
    {
        StopAllCoroutines();
        // Only starts when yaw is strictly between 60 and 300, so angles already near the front
        // are left alone.
        if (transform.localEulerAngles.y > 60)
        {
            if (transform.localEulerAngles.y < 300)
            {
                StartCoroutine(LerpAngle(0));
            }
        }
    }

    public void TurnBack()
    {
        StopAllCoroutines();
        // Accepts yaw in [0,100) or [220,360). Between 100 and 220 nothing starts.
        if (transform.localEulerAngles.y >= 0 && transform.localEulerAngles.y < 100 || transform.localEulerAngles.y >= 220 && transform.localEulerAngles.y < 360)
        {
            StartCoroutine(LerpAngle(140));
        }
    }

    public void TurnRWP()
    {
        StopAllCoroutines();
        if (transform.localEulerAngles.y < 230 || transform.localEulerAngles.y > 355)
        {
            StartCoroutine(LerpAngle(280));
        }
    }

    public void TurnLWP()
    {
        StopAllCoroutines();
        if (transform.localEulerAngles.y < 3 || transform.localEulerAngles.y > 90)
        {
            StartCoroutine(LerpAngle(30));
        }
    }


    IEnumerator LerpAngle(float targetAngle)
    {
        float angle = transform.eulerAngles.y;
        // Stops within 5 degrees of the target. A raw difference of 355 or more covers the wrap
        // across 0/360; for example, target 0 and angle 357 gives 357, which ends the loop. The
        // exact target is never assigned.
        while (Mathf.Abs(targetAngle - angle) > 5 && Mathf.Abs(targetAngle - angle) < 355)
        {
            yield return null;
            // LerpAngle takes the shorter way around the circle, moving about 4·deltaTime of the
            // remaining gap per frame.
            angle = Mathf.LerpAngle(angle, targetAngle, Time.deltaTime * 4);
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, angle, transform.eulerAngles.z);
        }
    }
}
