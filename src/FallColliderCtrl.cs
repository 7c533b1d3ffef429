/*
 * Acts as a trigger volume that removes whatever falls into it. Any entering Rigidbody is put to
 * sleep first. Then, by tag: shells are unparented and deleted, players start the Dead coroutine,
 * and aliens die through AlienCtrl or else AlienTadpole. The three bools choose which tags this
 * volume handles.
 */
using UnityEngine;

public class FallColliderCtrl : MonoBehaviour
{
    public bool player;
    public bool shell;
    public bool alien;

    void OnTriggerEnter(Collider coll)
    {
        Rigidbody _collRigid = coll.transform.GetComponent<Rigidbody>();
        if(_collRigid)
        {
            _collRigid.Sleep();
        }

        if (coll.transform.CompareTag("SHELL") && shell)
        {
            ShellCtrl _shell = coll.transform.GetComponent<ShellCtrl>();
            _shell.transform.SetParent(null);
            _shell.DeletNow();
        }
        if (coll.transform.CompareTag("PLAYER") && player)
        {
            coll.transform.GetComponent<PlayerDmgCtrl>().StartCoroutine("Dead", 0);
        }
        if (coll.transform.CompareTag("ALIEN") && alien)
        {
            if (coll.transform.GetComponent<AlienCtrl>() != null)
            {
                coll.transform.GetComponent<AlienCtrl>().ActionEnd();
                coll.transform.GetComponent<AlienCtrl>().Dead(Vector3.zero);
            }
            else if(coll.transform.GetComponent<AlienTadpole>())
                coll.transform.GetComponent<AlienTadpole>().Dead(Vector3.zero);
        }
    }
}
