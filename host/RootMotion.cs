// Stands in for the root motion of the robot's walk clips, which the engine stand-in plays for their events only:
// each frame the root moves along its own forward by the animator's valMovV and along its right by valMovH, at
// walkSpeed × valRobotSpeed units a second. A dead or escaped robot plays other clips, so it stays put.
using UnityEngine;

public class RootMotion : MonoBehaviour
{
    public float walkSpeed = 6f;
    Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void LateUpdate()
    {
        if (Player.isDie) return;
        Vector3 step = transform.forward * anim.GetFloat("valMovV") + transform.right * anim.GetFloat("valMovH");
        transform.position = transform.position + step * walkSpeed * anim.GetFloat("valRobotSpeed") * Time.deltaTime;
    }
}
